/*
 * Plays the episode 1 title sequence and three scripted scenes, one call per frame each. The title
 * steps through fixed MenuTimer windows and returns after the first one that matches. The scenes
 * read DialogTimer, and once it passes their last window they call Menu.EndMenu and then either
 * start a hub level or show the main menu. None of these methods advance DialogTimer themselves.
 */
using BlitzEngine;
using QuaveRia;
using WAPlayer.Core;
using WAPlayer.Adventures;
using WAPlayer.Menu.Gui;

namespace WAPlayer.Menu
{
    public static class MenuWA1Cutscenes
    {
        // the episode 1 title (built by GuiTitle.OnInit): moon [1], synergy [2], logo [3], stars [11..30]
        public static void WA1UpdateTitleMenu()
        {
            GlobalDefines.LevelTimer++;

            // MenuTimer rises by one per call and stops at 1000 here; the windows below are chosen
            // by its value.
            if (MenuDefine.MenuTimer < 1000) MenuDefine.MenuTimer++;

            // Entity 60 is kept invisible on the title; WA1StartNewGameEffect is the scene that
            // fades it.
            Blitz3D.EntityAlpha(MenuDefine.TitleMenuEntity[60], 0);
            for (int i = 11; i <= 30; i++)
            {
                // Star i drifts i/10000 left and twice that down per frame, so higher-numbered
                // stars move faster. For example, star 20 moves 0.002 left and 0.004 down.
                Blitz3D.TranslateEntity(MenuDefine.TitleMenuEntity[i], -(i / 10000f), -(i * 2 / 10000f), 0);
                if (Blitz3D.EntityZ(MenuDefine.TitleMenuEntity[i]) < 1 || Blitz3D.EntityY(MenuDefine.TitleMenuEntity[i]) < -12)
                {
                    // A star leaving the field is put back at z 145 with a random x from -60 to
                    // 90. A star found below z 1 gets a random y, while one that fell below y -12
                    // restarts at the top, y 65.
                    Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[i], GameMath.Rnd(-60f, 90f), Blitz3D.EntityZ(MenuDefine.TitleMenuEntity[i]) < 1 ? GameMath.Rnd(-12f, 65f) : 65, 145);
                }
                Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[i], 0, 0.5f, 0);
                // Stars stay transparent up to MenuTimer 1000 and would reach full alpha at 2000.
                Blitz3D.EntityAlpha(MenuDefine.TitleMenuEntity[i], MenuDefine.MenuTimer > 1000 ? (MenuDefine.MenuTimer - 1000) / 1000.0f : 0);
            }
            Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[1], 0, -0.2f, 0);

            if (MenuDefine.MenuTimer < 500)
            {
                // Over the first 500 frames the moon slides linearly from (1.5, 1, 0.5) to (-0.85,
                // 1.1, 5). For example, at 250 it is at (0.325, 1.05, 2.75).
                Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[1], 1.5f - 2.35f * (MenuDefine.MenuTimer / 500.0f), 1 + 0.1f * (MenuDefine.MenuTimer / 500.0f), 0.5f + 4.5f * (MenuDefine.MenuTimer / 500.0f));
                Blitz3D.EntityAlpha(MenuDefine.TitleMenuEntity[1], 1);
                Blitz3D.EntityAlpha(MenuDefine.TitleMenuEntity[2], 0);
                return;
            }

            if (MenuDefine.MenuTimer < 700)
            {
                // From 500 the moon fades out over 200 frames while the second entity fades in
                // over 300; at 600 they stand at 0.5 and about 0.33.
                Blitz3D.EntityAlpha(MenuDefine.TitleMenuEntity[1], 1 - (MenuDefine.MenuTimer - 500) / 200.0f);
                Blitz3D.EntityAlpha(MenuDefine.TitleMenuEntity[2], (MenuDefine.MenuTimer - 500) / 300.0f);
                return;
            }

            if (MenuDefine.MenuTimer < 900)
            {
                Blitz3D.EntityAlpha(MenuDefine.TitleMenuEntity[1], 0);
                Blitz3D.EntityAlpha(MenuDefine.TitleMenuEntity[2], (MenuDefine.MenuTimer - 500) / 300.0f);
                // The caption's grey rises from 55 at frame 700 to 154 at 899.
                int c = 55 + (MenuDefine.MenuTimer - 700) / 2;
                Particles.DisplayText("PRESENTS", 21, 7.5f, 0.8f, 1.25f, c, c, c);
                return;
            }

            if (MenuDefine.MenuTimer < 1000)
            {
                // In the last 100 frames before 1000, the second entity fades from 0.99 to 0 and
                // the caption's grey falls from 100 to 1.
                Blitz3D.EntityAlpha(MenuDefine.TitleMenuEntity[2], (999 - MenuDefine.MenuTimer) / 100.0f);
                Particles.DisplayText("PRESENTS", 21, 7.5f, 0.8f, 1.25f, 1000 - MenuDefine.MenuTimer, 1000 - MenuDefine.MenuTimer, 1000 - MenuDefine.MenuTimer);
                return;
            }

            if (MenuDefine.MenuTimer < 2000)
            {
                // the game logo comes out of the stars
                if (MenuDefine.MenuTimer < 1800) Blitz3D.EntityAlpha(MenuDefine.TitleMenuEntity[3], (MenuDefine.MenuTimer - 1000f) / 800.0f);
                Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[3], 0, 0.2f, 0.2f + (MenuDefine.MenuTimer - 1000f) * 0.0018f);
                return;
            }

            // After the logo window the title ends and the main menu takes over.
            Menu.EndMenu();
            MenuManager.SetContent(new GuiMainMenu());
        }

        // scene 0: the new game fades out and the first hub level starts
        public static void WA1StartNewGameEffect()
        {
            // Alpha goes from 1 to 0 over 200 frames of DialogTimer, reaching 0.5 at 100. At 200
            // the menu ends, fog is switched off and the hub level starts.
            Blitz3D.EntityAlpha(MenuDefine.TitleMenuEntity[60], 1 - MenuDefine.DialogTimer / 200f);
            if (MenuDefine.DialogTimer >= 200)
            {
                Menu.EndMenu();
                Blitz3D.CameraFogMode(GlobalDefines.LevelCamera, 0);
                AdventuresCore.StartHubLevel(-1, 37, 8, false);
            }
        }

        // scene 1: a caption, then back where the adventure was won
        public static void WA1UpdateCutscene2()
        {
            // Ambient light is kept black while the caption shows.
            Blitz3D.AmbientLight(0, 0, 0);
            if (MenuDefine.DialogTimer < 400)
            {
                Particles.DisplayText("Meanwhile...", 19, 20, 1, 1, 255, 255, 255);
                return;
            }

            Menu.EndMenu();
            // The level number is passed negated, together with the saved exit coordinates.
            AdventuresCore.StartHubLevel(-AdventuresCore.AdventureExitWonLevel, AdventuresCore.AdventureExitWonX, AdventuresCore.AdventureExitWonY, false);
        }

        // scene 2: the end of the game
        public static void WA1UpdateCutscene3()
        {
            Blitz3D.AmbientLight(0, 0, 0);
            if (MenuDefine.DialogTimer < 300)
            {
                Particles.DisplayText("THE END", 21.5f, 20, 1, 1, 255, 255, 0);
            }
            else if (MenuDefine.DialogTimer < 700)
            {
                Particles.DisplayText("Congratulations!", 17, 12, 1, 1, 255, 255, 0);
                Particles.DisplayText("You have completed", 16, 16, 1, 1, 255, 255, 255);
                Particles.DisplayText("WONDERLAND ADVENTURES", 14.5f, 17, 1, 1, 255, 255, 0);
                Particles.DisplayText("Thank you for playing!", 14, 22, 1, 1, 255, 255, 255);
                // From frame 601 the music fades linearly to silence by 700; at 650 it plays at
                // half the global music volume.
                if (MenuDefine.DialogTimer > 600)
                    Blitz3D.ChannelVolume(SoundDefine.MusicChannel, SoundDefine.GlobalMusicVolume * (1 - (MenuDefine.DialogTimer - 600) / 100f));
            }
            else
            {
                // At 700 the scene ends and the main menu returns.
                Menu.EndMenu();
                MenuManager.SetContent(new GuiMainMenu());
            }
        }
    }
}
