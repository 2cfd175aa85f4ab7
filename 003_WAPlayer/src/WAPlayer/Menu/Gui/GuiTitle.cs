/*
 * Runs the title screen, first building the scene and then animating it once per update. OnInit
 * points the camera and a blacked-out light, then for the WA1 episode builds a star plane, a moon
 * sphere, two logo squares and twenty star copies, starts music and records the start time.
 * OnUpdate animates the background entities for the current menuType, hides the cursors, and
 * advances either WA1UpdateTitleMenu or UpdateTitleMenu. UpdateTitleMenu is a timeline keyed on
 * MenuTimer that fades the moon, logo and "PRESENTS" text, then zooms the background entity 60
 * under rising fog. The entity and texture slots live in the shared TitleMenuEntity and
 * TitleMenuTexture arrays, so slot numbers must match across all three methods. Both a click and
 * the end of the timeline leave through OpenProfileOrMainMenu.
 */
using System.IO;
using System.Windows.Forms;
using BlitzEngine;
using WAPlayer.Adventures;
using WAPlayer.Core;
using QuaveRia;
using static BlitzEngine.Blitz3D;
using static WAPlayer.Menu.MenuManager;
using static WAPlayer.Menu.MenuDefine;
using static QuaveRia.GlobalDefines;
using static QuaveRia.GlobalGraphicsDefine;
using static WAPlayer.Adventures.AdventuresCore;
using static WAPlayer.Core.SoundDefine;
using static QuaveRia.GameMath;
using static QuaveRia.Content;
using static WAPlayer.Menu.MenuWA1Cutscenes;
using static WAPlayer.Menu.Menu;
using static WAPlayer.Adventures.Level;

namespace WAPlayer.Menu.Gui
{
    public class GuiTitle : GuiScreen
    {
        public override void OnInit()
        {
            PositionEntity(LevelCamera, 0, 0, 0);
            RotateEntity(LevelCamera, 0, 0, 0);
            RotateEntity(LevelLight, -90, 0, 0);
            TurnEntity(LevelLight, 0, -45, 0);
            // Ambient and light colour are both black, so only full-bright (EntityFX 1) entities
            // below stay visible.
            AmbientLight(0, 0, 0);
            LightColor(LevelLight, 0, 0, 0);
            // Entity 60 is shown for every episode, because the zoom phase and the per-frame sway
            // in OnUpdate both use it.
            ShowEntity(TitleMenuEntity[60]);
            if (WAEpisode == Episodes.WA1)
            {
                LevelTimer = 155;
                TitleMenuEntity[0] = CreatePlane();
                PositionEntity(TitleMenuEntity[0], 0, -75, 200);
                RotateEntity(TitleMenuEntity[0], -90, 0, 0);
                TurnEntity(TitleMenuEntity[0], 0, 180, 0);
                TitleMenuTexture[0] = MyLoadTexture("data/graphics/logos/stars.jpg", 1);
                // The plane is unbounded, so scaling the texture by 100 stretches each repeat of
                // the star image over 100 units instead of tiling it densely.
                ScaleTexture(TitleMenuTexture[0], 100, 100);
                EntityTexture(TitleMenuEntity[0], TitleMenuTexture[0]);
                EntityFX(TitleMenuEntity[0], 1);
                // The moon sphere is parented to the camera, so the positions set in
                // UpdateTitleMenu are relative to the camera.
                TitleMenuEntity[1] = CreateSphere(64, LevelCamera);
                TitleMenuTexture[1] = MyLoadTexture("data/graphics/logos/moon.jpg", 1);
                EntityTexture(TitleMenuEntity[1], TitleMenuTexture[1]);
                ScaleEntity(TitleMenuEntity[1], 0.5f, 0.5f, 0.5f);
                TitleMenuEntity[2] = CreateSquare();
                TitleMenuTexture[2] = MyLoadTexture("data/graphics/logos/synergy.jpg", 4);
                EntityTexture(TitleMenuEntity[2], TitleMenuTexture[2]);
                RotateEntity(TitleMenuEntity[2], -90, 0, 0);
                PositionEntity(TitleMenuEntity[2], 0, 0.3f, 1.5f);
                // Both logo squares start at alpha 0 and are faded in later by the timeline.
                EntityAlpha(TitleMenuEntity[2], 0);
                EntityFX(TitleMenuEntity[2], 1);
                TitleMenuEntity[3] = CreateSquare();
                TitleMenuTexture[3] = MyLoadTexture("data/graphics/logos/wonderlandadventures1.bmp", 4);
                EntityTexture(TitleMenuEntity[3], TitleMenuTexture[3]);
                RotateEntity(TitleMenuEntity[3], -90, 0, 0);
                PositionEntity(TitleMenuEntity[3], 0, 0.2f, 2);
                ScaleEntity(TitleMenuEntity[3], 1.4f, 1.4f, 1.4f);
                EntityAlpha(TitleMenuEntity[3], 0);
                EntityFX(TitleMenuEntity[3], 1);
                // Slots 11 to 30 each receive their own copy of StarMesh.
                for (int i = 11; i <= 30; i++)
                {
                    TitleMenuEntity[i] = CopyEntity(StarMesh, null);
                    RotateEntity(TitleMenuEntity[i], -90, 0, 0);
                    EntityFX(TitleMenuEntity[i], 1);
                }
                // Clears the ten MenuActive flags so no menu entry starts out active.
                for (int i = 0; i <= 9; i++) MenuActive[i] = 0;
                MusicChannel = PlayMusic("data/music/1.ogg", 1.0f);
                // The channel plays at twice GlobalMusicVolume.
                ChannelVolume(MusicChannel, GlobalMusicVolume * 2);
                CurrentMusic = 1;
                // MenuTime keeps the millisecond clock at the moment the title started.
                MenuTime = MilliSecs();
            }
            else
            {
                // Other episodes build nothing here and only hide both cursors and clear the menu
                // flags.
                HideEntity(AdventuresCore.LevelCursor);
                HideEntity(AdventuresCore.MouseCursor);
                for (int i = 0; i <= 9; i++) MenuActive[i] = 0;
            }
        }
        public override bool OnUpdate()
        {
            if (menuType == Episodes.None)
            {
                EntityAlpha(TitleMenuEntity[1], 1);
                EntityAlpha(TitleMenuEntity[2], 1);
                TurnEntity(TitleMenuEntity[1], 0, 0.04f, 0);
                TurnEntity(TitleMenuEntity[79], 0, 0, 0.006f);
                HideEntity(TitleMenuEntity[1]);
                HideEntity(TitleMenuEntity[2]);

                // Stars 81 to 99 drift left and down each update, and higher slots fall faster:
                // slot 90 moves by -0.009 in x and -0.018 in y. Once a star drops below y = -12 it
                // is replaced by a fresh StarMesh copy at y 65, z 145, with a random x and a
                // random scale from 0.8 to 1.0.
                for (int i = 81; i <= 99; i++)
                {
                    TranslateEntity(TitleMenuEntity[i], -(i / 10000f), -(i * 2 / 10000f), 0);
                    if (EntityY(TitleMenuEntity[i]) < -12)
                    {
                        FreeEntity(TitleMenuEntity[i]);
                        TitleMenuEntity[i] = CopyEntity(StarMesh, null);
                        RotateEntity(TitleMenuEntity[i], -90, 0, 0);
                        float r = GameMath.Rnd(0.8f, 1.0f);
                        ScaleEntity(TitleMenuEntity[i], r, r, r);
                        EntityFX(TitleMenuEntity[i], 1);
                        PositionEntity(TitleMenuEntity[i], GameMath.Rnd(-60, 90), 65, 145);
                    }
                    TurnEntity(TitleMenuEntity[i], 0, 0.5f, 0);
                }

                // The rotation is reset before turning so the sway stays within plus or minus 5 of
                // the base pose instead of adding up from frame to frame.
                RotateEntity(TitleMenuEntity[60], -90, 0, 0);
                TurnEntity(TitleMenuEntity[60], 0, 5 * GameMath.Sin(MenuTimer % 360), 0);
            }
            if (menuType == Episodes.T2Classic)
            {
                // The x position swings around 30 and the z position around 10, which gives entity
                // 79 a slow floating path.
                PositionEntity(TitleMenuEntity[79], 30 + 2 * GameMath.Sin((MenuTimer / 3) % 360), -10, 10 + 6 * GameMath.Cos((MenuTime / 10) % 360));
                for (int i = 81; i <= 99; i++)
                {
                    TranslateEntity(TitleMenuEntity[i], -(i / 10000f), -(i * 2 / 10000f), 0);
                    if (EntityY(TitleMenuEntity[i]) < -12)
                    {
                        FreeEntity(TitleMenuEntity[i]);
                        TitleMenuEntity[i] = CopyEntity(StarMesh, null);
                        RotateEntity(TitleMenuEntity[i], -90, 0, 0);
                        float r = GameMath.Rnd(0.8f, 1.0f);
                        ScaleEntity(TitleMenuEntity[i], r, r, r);
                        EntityFX(TitleMenuEntity[i], 1);
                        PositionEntity(TitleMenuEntity[i], GameMath.Rnd(-60, 90), 65, 145);
                    }
                    TurnEntity(TitleMenuEntity[i], 0, 0.5f, 0);
                }

                RotateEntity(TitleMenuEntity[60], -90, 0, 0);
                TurnEntity(TitleMenuEntity[60], 0, 5 * GameMath.Sin(MenuTimer % 360), 0);
            }
            if (menuType == Episodes.WA2C)
            {
                // Scrolls texture 79 vertically through one full repeat every 3600 MenuTimer
                // ticks.
                PositionTexture(TitleMenuTexture[79], 0, -(MenuTimer % 3600) / 3600.0f);
                for (int i = 81; i <= 99; i++)
                {
                    // Stars move toward the camera along z, slot 90 by 0.45 per update. Outside z
                    // 1 to 170 their alpha is set to 0, and below z 0.1 they jump back to z 175 at
                    // a random x and y. UpdateTitleMenu runs later in the same update and can set
                    // the alpha of slots 78 to 99 again.
                    TranslateEntity(TitleMenuEntity[i], 0, 0, -(i / 200f));
                    if (EntityZ(TitleMenuEntity[i]) < 1 || EntityZ(TitleMenuEntity[i]) > 170) EntityAlpha(TitleMenuEntity[i], 0);
                    if (EntityZ(TitleMenuEntity[i]) < 0.1f) PositionEntity(TitleMenuEntity[i], GameMath.Rnd(-50, 50), GameMath.Rnd(-10, 50), 175);
                    TurnEntity(TitleMenuEntity[i], 0, 0.5f, 0);
                }
                TurnEntity(TitleMenuEntity[78], 0.1f, -0.15f, 0.02f);

                RotateEntity(TitleMenuEntity[60], -90, 0, 0);
                TurnEntity(TitleMenuEntity[60], 0, 5 * GameMath.Sin(MenuTimer % 360), 0);
            }

            //Hide cursors
            HideEntity(AdventuresCore.MouseCursor);
            AdventuresCore.MouseCursorVisible = false;
            HideEntity(AdventuresCore.LevelCursor);
            HideEntity(DialogBackgroundEntity);
            // DialogTimer counts one per update while the title is open.
            DialogTimer++;

            if (WAEpisode == Episodes.WA1) WA1UpdateTitleMenu();
            else UpdateTitleMenu();

            // Any mouse button or Escape skips the intro. The mouse is set to non-responsive, the
            // moon and logo are hidden, and WA1 runs EndMenu before the next screen is set.
            if (Player.Mouse1 || Player.Mouse2 || Player.EscPressed)
            {
                Player.MouseGameMode = Player.MouseGameModes.NonResponsive;
                EntityAlpha(TitleMenuEntity[1], 0);
                EntityAlpha(TitleMenuEntity[2], 0);
                if (WAEpisode == Episodes.WA1) EndMenu();
                OpenProfileOrMainMenu();
           
                // Resets the fog range that the zoom phase narrowed, so the next screen renders
                // with a far fog distance.
                CameraFogRange(LevelCamera, 0.1f, 1000);
            }
            return true;
        }

        // the last player's main menu, or the profiles when there is none: after a click and when the intro has run out
        private static void OpenProfileOrMainMenu()
        {
            // A profile counts as usable only when PlayerName is not empty and
            // GlobalDirName/Player Profiles/<name>/Current/playerfile.wpf exists. Otherwise the
            // player must pick a profile.
            if (string.IsNullOrEmpty(PlayerName) || !System.IO.File.Exists(GlobalDirName + "/Player Profiles/" + PlayerName + "/Current/playerfile.wpf"))
            {
                SetContent(new GuiSelectProfile());
            }
            else
            {
                SetContent(new GuiMainMenu());
            }
        }

        public static void UpdateTitleMenu()
        {
            LevelTimer++;

            // The increment here stops once MenuTimer reaches 1000.
            if (MenuDefine.MenuTimer < 1000) MenuDefine.MenuTimer++;

            if (MenuDefine.menuType == Episodes.T2Classic || MenuDefine.menuType == Episodes.WA2C)
            {
                if (MenuDefine.MenuTimer > 1000)
                {
                    // Past 1000 the background fades in over 1000 ticks, and entity 79 at half
                    // that speed: at 1500 the others are at 0.5 and entity 79 at 0.25.
                    for (int i = 78; i <= 99; i++) if (i != 79) EntityAlpha(TitleMenuEntity[i], (MenuDefine.MenuTimer - 1000) / 1000.0f);
                    EntityAlpha(TitleMenuEntity[79], (MenuDefine.MenuTimer - 1000) / 2000.0f);
                }
                else
                {
                    for (int i = 78; i <= 99; i++) EntityAlpha(TitleMenuEntity[i], 0);
                }
            }
            TurnEntity(TitleMenuEntity[1], 0, -0.2f, 0);

            // Each phase returns early, so exactly one phase runs per call. Here the moon moves
            // from (1.5, 1, 0.5) toward (-0.85, 1.1, 5). At MenuTimer 250 it sits at (0.325, 1.05,
            // 2.75).
            if (MenuTimer < 500)
            {
                PositionEntity(TitleMenuEntity[1], 1.5f - 2.35f * (MenuTimer / 500.0f), 1 + 0.1f * (MenuTimer / 500.0f), 0.5f + 4.5f * (MenuTimer / 500.0f));
                EntityAlpha(TitleMenuEntity[1], 1);
                EntityAlpha(TitleMenuEntity[2], 0);

                return;
            }

            if (MenuTimer < 700)
            {
                // The moon fades out over 200 ticks while the logo fades in over 300. At 600 the
                // moon is at 0.5 and the logo at about 0.33.
                EntityAlpha(TitleMenuEntity[1], 1 - (MenuTimer - 500) / 200.0f);
                EntityAlpha(TitleMenuEntity[2], (MenuTimer - 500) / 300.0f);

                return;
            }

            if (MenuTimer < 800)
            {
                //Logo done fading in
                EntityAlpha(TitleMenuEntity[1], 0);
                EntityAlpha(TitleMenuEntity[2], (MenuTimer - 500) / 300.0f);
                // The text brightness rises from 55 with MenuTimer, reaching 80 at 750, and keeps
                // rising through the next phase.
                Particles.DisplayText("PRESENTS", 21, 7.5f, 0.8f, 1.25f, 55 + (MenuTimer - 700) / 2, 55 + (MenuTimer - 700) / 2, 55 + (MenuTimer - 700) / 2);

                return;
            }

            if (MenuTimer < 900)
            {
                //Wait for a bit after that, display logo
                Particles.DisplayText("PRESENTS", 21, 7.5f, 0.8f, 1.25f, 55 + (MenuTimer - 700) / 2, 55 + (MenuTimer - 700) / 2, 55 + (MenuTimer - 700) / 2);

                return;
            }

            if (MenuTimer < 1000)
            {
                //Second logo is about to fade out as well
                EntityAlpha(TitleMenuEntity[2], (999 - MenuTimer) / 100.0f);
                Particles.DisplayText("PRESENTS", 21, 7.5f, 0.8f, 1.25f, 1000 - MenuTimer, 1000 - MenuTimer, 1000 - MenuTimer);

                return;
            }

            if (MenuTimer < 2000)
            {
                //Display the latest game background and zoom to it
                if (MenuDefine.menuType == Episodes.T2Classic)
                {
                    for (int i = 78; i <= 99; i++) EntityAlpha(TitleMenuEntity[i], 1);
                }

                // Entity 60 fades in over 800 ticks while moving up and away from the camera. At
                // 1500 its alpha is 0.625 and it sits at y 0.175, z 1.1.
                if (MenuDefine.MenuTimer < 1800) EntityAlpha(TitleMenuEntity[60], (MenuTimer - 1000f) / 800.0f);
                PositionEntity(TitleMenuEntity[60], 0, (MenuTimer - 1000f) * (350f / 1000000), 0.2f + (MenuTimer - 1000f) * 0.0018f);
                CameraFogMode(LevelCamera, 1);
                CameraClsColor(LevelCamera, 0, 0, 0);
                CameraFogColor(LevelCamera, 0, 0, 0);
                // Fog starts black and widens with time: at 1500 it ranges from 0.05 to 500.
                CameraFogRange(LevelCamera, (MenuTimer - 1000) * 1f / 10000, MenuTimer - 1000);

                return;
            }

            // Any MenuTimer value that passes every phase above ends the intro.
            OpenProfileOrMainMenu();
        }
    }
}
