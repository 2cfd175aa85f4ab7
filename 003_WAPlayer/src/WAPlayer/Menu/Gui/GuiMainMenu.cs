/*
 * Runs the title menu screen. GetMenuText supplies default row labels. OnInit adjusts those
 * labels, the row activity flags and the title scene for the current episode, and also writes the
 * player's global settings to disk. OnUpdate animates the background entities and draws the player
 * and version text each frame. OnClick and OnEscape leave the screen by calling Menu.EndMenu and
 * then MenuManager.SetContent with a new screen object. No instance fields are used; all state
 * lives in static MenuDefine, GlobalDefines, Player and SoundDefine fields, so the title entities
 * set up here are the same ones GuiOptions animates.
 */
using WAPlayer.Adventures;
using WAPlayer.Core;
using QuaveRia;
using System.Collections.Generic;
using System.IO;
using BlitzEngine;
using Sound = WAPlayer.Core.Sound;

namespace WAPlayer.Menu.Gui
{
    public class GuiMainMenu: GuiScreen
    {
        public GuiMainMenu()
        {
            EndLevelOnClose = false;
        }

        /// <summary>
        /// Labels are indexed by menu row. Rows 0 and 1 stay blank because OnUpdate draws the
        /// player line itself. OnInit rewrites rows 3, 4, 7 and 8 depending on episode and build,
        /// so these are only the starting texts.
        /// </summary>
        public override List<string> GetMenuText()
        {
            return new List<string>().Add(new[] {
             "", //Title
             "", //Player Name / Select Player
             "",
             "Play Custom Adventure",
             "Play Custom Hub",
             "Load Saved Game",
             "Options",
             "Exit Game"
       });
        }

        public override void OnInit()
        {
            // Every menu type except the Turok one gets entities 78 to 99 made fully opaque. Vina
            // then halves entity 79 back to 0.5, so that assignment must stay after the loop.
            if (MenuDefine.menuType != Episodes.TurokMenu)
            {
                for (int i = 78; i <= 99; ++i)
                {
                    Blitz3D.EntityAlpha(MenuDefine.TitleMenuEntity[i], 1.0f);
                }
                
                if (MenuDefine.menuType == Episodes.Vina)
                {
                    Blitz3D.EntityAlpha(MenuDefine.TitleMenuEntity[79], 0.5f);
                }
            }
            else if (MenuDefine.menuType == Episodes.TurokMenu)
            {
                // The backdrop plane is created only when its slot is still empty; later visits
                // just show it. GuiOptions holds the same block, so whichever screen opens first
                // builds it and the other reuses it.
                if (MenuDefine.TitleMenuEntity[0] == null)
                {
                    MenuDefine.TitleMenuEntity[0] = Blitz3D.CreatePlane(1, null);
                    Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[0], 0, -75, 200);
                    Blitz3D.RotateEntity(MenuDefine.TitleMenuEntity[0], -90, 0, 0);
                    Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[0], 0, 180, 0);
                    MenuDefine.TitleMenuTexture[0] = Content.MyLoadTexture("data/graphics/logos/starpapera.jpg", 1);
                    Blitz3D.ScaleTexture(MenuDefine.TitleMenuTexture[0], 70, 70);
                    Blitz3D.EntityTexture(MenuDefine.TitleMenuEntity[0], MenuDefine.TitleMenuTexture[0]);
                    Blitz3D.EntityFX(MenuDefine.TitleMenuEntity[0], 1);
                }

                Blitz3D.ShowEntity(MenuDefine.TitleMenuEntity[0]);
            }

            Blitz3D.EntityAlpha(MenuDefine.TitleMenuEntity[60], 1.0f);

            // Custom menus place entity 60 a little lower (y 0.3 instead of 0.35); OnUpdate only
            // rotates it afterwards and never moves it.
            if (MenuDefine.menuType == Episodes.Custom)
            {
                Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[60], 0, 0.3f, 2);
            }
            else
            {
                Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[60], 0, 0.35f, 2);
            }

            Blitz3D.CameraClsColor(GlobalDefines.LevelCamera, 0, 0, 0);
            Blitz3D.ShowEntity(MenuDefine.TitleMenuEntity[60]);
            MenuActive[0] = 3;

            // global.wdf is overwritten each time this screen initialises, so settings changed in
            // GuiOptions are stored once Back or Escape returns here. Field order is player name,
            // character name, sound step, music step, keyboard mode as an int, then dialog
            // contrast; any reader must use the same order.
            using(var go = new BinaryWriter(File.Create(GlobalDefines.GlobalDirName + @"/global.wdf")))
            {
                go.WriteBlitzString(Adventures.AdventuresCore.PlayerName);
                go.WriteBlitzString(AdventuresCore.PlayerCharacterName);
                go.Write(SoundDefine.GlobalSoundVolume2);
                go.Write(SoundDefine.GlobalMusicVolume2);
                go.Write((int)Player.KeyboardMode);
                go.Write(MenuDefine.DialogContrast);
            }

            // For built-in episodes, or once the custom hub is complete, row 3 is blanked and row
            // 4 becomes "Start New Game". OnClick maps a click on row 4 back to case 3 for this
            // same condition.
            if (GlobalDefines.WAEpisode != Episodes.Custom || GlobalDefines.CompleteCustomHub)
            {
                MenuText[3] = "";
                MenuText[4] = "Start New Game";
                MenuActive[3] = 1;
            }

            // The load row starts at 1 and is raised to 2 if any of save slots 1 to 9 holds a wla
            // file in the player's profile. The loop checks every slot without stopping, so a save
            // only in slot 7 still gives 2.
            MenuActive[5] = 1;

            for (int i = 1; i <= 9; ++i)
            {
                if (File.Exists(GlobalDefines.GlobalDirName + @"/Player Profiles/" + Adventures.AdventuresCore.PlayerName + @"/SaveFiles/" + i + @"/wla"))
                {
                    MenuActive[5] = 2;
                }
            }

            // A full build on a built-in episode turns row 7 into the forum entry, moves "Exit
            // Game" to row 8 and raises the item count to 9.
            if ((Player.FullVersion) && (GlobalDefines.WAEpisode != Episodes.Custom))
            {
                MenuText[7] = "Discussion Forum";
                MenuText[8] = "Exit Game";
                MenuDefine.CurrentMenuNofItems = 9;
            }

            // This runs after the block above and overrides it. A full build with PortalVersion 1
            // ends with "Exit Game" on row 7 and row 8 empty, which matches the branches in
            // OnClick cases 7 and 8.
            if ((!Player.FullVersion) || (GlobalDefines.PortalVersion == 1))
            {
                MenuText[7] = "Exit Game";
                MenuText[8] = "";
            }
        }

        /// <summary>
        /// Called every frame and always returns true; each episode block below animates only the
        /// entities that episode's title scene uses.
        /// </summary>
        public override bool OnUpdate()
        {
            Blitz3D.ShowEntity(AdventuresCore.MouseCursor);
            AdventuresCore.MouseCursorVisible = true;

            if (MenuDefine.menuType == Episodes.Custom)
            {
                Blitz3D.EntityAlpha(MenuDefine.TitleMenuEntity[1], 1.0f);
                Blitz3D.EntityAlpha(MenuDefine.TitleMenuEntity[2], 1.0f);
                Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[1], 0, (float)0.04, 0);
                Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[79], 0, 0, (float)0.006);
                Blitz3D.ShowEntity(MenuDefine.TitleMenuEntity[1]);
                Blitz3D.ShowEntity(MenuDefine.TitleMenuEntity[2]);

                // Stars 81 to 99 drift down-left at a speed that grows with the index: star 81
                // moves x -0.0081 and y -0.0162 per frame, star 99 moves x -0.0099 and y -0.0198.
                // Once a star falls below y -12, it is freed and replaced by a fresh StarMesh copy
                // with a random 0.8 to 1 scale at a random x from -60 to 90, y 65, z 145.
                for (int i = 81; i <= 99; ++i)
                {
                    Blitz3D.TranslateEntity(MenuDefine.TitleMenuEntity[i], -(float)(i) / 10000, -(float)(i * 2) / 10000, 0, false);
                    
                    if (Blitz3D.EntityY(MenuDefine.TitleMenuEntity[i]) < -12)
                    {
                        Blitz3D.FreeEntity(MenuDefine.TitleMenuEntity[i]);
                        MenuDefine.TitleMenuEntity[i] = Blitz3D.CopyEntity(GlobalGraphicsDefine.StarMesh);
                        Blitz3D.RotateEntity(MenuDefine.TitleMenuEntity[i], -90, 0, 0);
                        var ScaleNum = GameMath.Rnd(0.8f, 1);
                        Blitz3D.ScaleEntity(MenuDefine.TitleMenuEntity[i], ScaleNum, ScaleNum, ScaleNum);
                        Blitz3D.EntityFX(MenuDefine.TitleMenuEntity[i], 1);
                        Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[i], GameMath.Rnd(-60, 90), 65, 145);
                    }
                    
                    Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[i], 0, 0.5f, 0);
                }

                // The rotation is reset before the turn so the sway never accumulates. Entity 60
                // rocks by at most 5 either way, following the sine of the menu timer.
                Blitz3D.RotateEntity(MenuDefine.TitleMenuEntity[60], -90, 0, 0);
                Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[60], 0, 5 * GameMath.Sin(MenuDefine.MenuTimer % 360), 0);
            }

            if (MenuDefine.menuType == Episodes.Wasteland)
            {
                // Entity 79 moves around x 30 by up to 2 and around z 10 by up to 6. Its x is
                // driven by MenuTimer / 3 and its z by MenuTime / 10, so the two axes use separate
                // counters and rates.
                Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[79],
                    30 + 2 * GameMath.Sin(((MenuDefine.MenuTimer / 3) % 360)),
                    -10,
                    10 + 6 * GameMath.Cos(((MenuDefine.MenuTime / 10) % 360)));

                for (int i = 81; i <= 99; ++i)
                {
                    Blitz3D.TranslateEntity(MenuDefine.TitleMenuEntity[i], -(float)(i) / 10000, -(float)(i * 2) / 10000, 0, false);
                    
                    if (Blitz3D.EntityY(MenuDefine.TitleMenuEntity[i]) < -12)
                    {
                        Blitz3D.FreeEntity(MenuDefine.TitleMenuEntity[i]);
                        MenuDefine.TitleMenuEntity[i] = Blitz3D.CopyEntity(GlobalGraphicsDefine.StarMesh);
                        Blitz3D.RotateEntity(MenuDefine.TitleMenuEntity[i], -90, 0, 0);
                        var ScaleNum = GameMath.Rnd(0.8f, 1);
                        Blitz3D.ScaleEntity(MenuDefine.TitleMenuEntity[i], ScaleNum, ScaleNum, ScaleNum);
                        Blitz3D.EntityFX(MenuDefine.TitleMenuEntity[i], 1);
                        Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[i], GameMath.Rnd(-60, 90), 65, 145);
                    }
                    
                    Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[i], 0, 0.5f, 0);
                }

                Blitz3D.RotateEntity(MenuDefine.TitleMenuEntity[60], -90, 0, 0);
                Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[60], 0, 5 * GameMath.Sin(MenuDefine.MenuTimer % 360), 0);
            }

            if (MenuDefine.menuType == Episodes.Vina)
            {
                // The texture offset runs from 0 to just under -1 over 3600 timer ticks and then
                // jumps back, giving one full vertical scroll per 3600 ticks.
                Blitz3D.PositionTexture(MenuDefine.TitleMenuTexture[79], 0, -(MenuDefine.MenuTimer % 3600) / 3600f);

                for (int i = 81; i <= 99; ++i)
                {
                    // Vina stars fly toward the camera along z by index / 200 per frame, for
                    // example 0.405 for star 81 and 0.495 for star 99.
                    Blitz3D.TranslateEntity(MenuDefine.TitleMenuEntity[i], 0, 0,  -(float)(i) / 200);
                    if ((Blitz3D.EntityZ(MenuDefine.TitleMenuEntity[i]) < 1) || (Blitz3D.EntityZ(MenuDefine.TitleMenuEntity[i]) > 170))
                    {
                        Blitz3D.EntityAlpha(MenuDefine.TitleMenuEntity[i], 0);
                    }
                    else
                    {
                        Blitz3D.EntityAlpha(MenuDefine.TitleMenuEntity[i], 1);
                    }

                    // A star that passes z 0.1 is sent back to z 175 at a random x and y. Because
                    // 175 is above 170, it stays transparent until it moves back inside the 1 to
                    // 170 band.
                    if (Blitz3D.EntityZ(MenuDefine.TitleMenuEntity[i]) < 0.1f)
                    {
                        Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[i], GameMath.Rnd(-50, 50), GameMath.Rnd(-10, 50), 175);
                    }

                    Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[i], 0, 0.5f, 0);
                }

                Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[78], (float)0.1, (float)-0.15, (float)0.02);
                Blitz3D.RotateEntity(MenuDefine.TitleMenuEntity[60], -90, 0, 0);
                Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[60], 0, 5 * GameMath.Sin(MenuDefine.MenuTimer % 360), 0);
            }

            var text = "Player: " + AdventuresCore.PlayerName;
            // The x position centres the text by length: a 12-character label gives (60 + 6.5 -
            // 12) / 2 = 27.25. The "(click to change)" line uses the same formula one row lower.
            Particles.DisplayText(text, (60 + 6.5f - text.Length) / 2, 28.595f, 0.75f, 1, 255, 255, 0);
            text = "(click to change)";
            Particles.DisplayText(text, (60 + 6.5f - text.Length) / 2, 29.925f, 0.75f, 1, 255, 255, 0);

            // A click in the bottom tenth of the screen, while the mouse mode is Responsive,
            // switches the mode to NonResponsive and opens profile selection. This is how the
            // "(click to change)" prompt is answered, since that line is not a menu row.
            if ((Player.Mouse1) && (Player.MouseGameMode == Player.MouseGameModes.Responsive) && (Blitz3D.MouseY() > Player.GfxHeight * 0.9f))
            {
                Player.MouseGameMode = Player.MouseGameModes.NonResponsive;
                Menu.EndMenu();
                MenuManager.SetContent(new GuiSelectProfile());
            }

            // On widescreen the version text starts at x -12 instead of 0. The demo label below is
            // drawn on the same row with leading spaces so it follows the version text.
            if (GlobalDefines.Widescreen)
            {
                Particles.DisplayText(Player.VersionText, -12, 38, 0.6f, 1, 255, 255, 0);
            }
            else
            {
                Particles.DisplayText(Player.VersionText, 0, 38, 0.6f, 1, 255, 255, 0);
            }

            if (!Player.FullVersion)
            {
                Particles.DisplayText("      Demo", 0, 38, 0.6f, 1, 255, 255, 0);
            }

            return true;
        }

        public override void OnClick(int currentMenuLine)
        {
            // When row 4 holds "Start New Game", the click is remapped to 3, so case 4 is only
            // reached for a custom episode whose hub is not complete.
            if ((GlobalDefines.WAEpisode != Episodes.Custom) || (GlobalDefines.CompleteCustomHub))
            {
                if (currentMenuLine == 4)
                {
                    currentMenuLine = 3;
                }
            }

            switch (currentMenuLine)
            {
                case 3:
                {
                    Sound.PlaySoundFXNow((int) SoundDefine.GameSounds.ChoicePress);
                    Menu.EndMenu();

                    // The same condition as above, inverted: an unfinished custom episode opens
                    // the custom adventure picker, and every other case starts the hub directly.
                    if ((GlobalDefines.WAEpisode == Episodes.Custom) && (!GlobalDefines.CompleteCustomHub))
                    {
                        MenuManager.SetContent(new GuiCustomSelectMenu());
                    }
                    else
                    {
                        AdventuresCore.StartHub();
                    }

                    break;
                }
                case 4:
                {
                    Menu.EndMenu();
                    Sound.PlaySoundFXNow((int) SoundDefine.GameSounds.ChoicePress);
                    MenuManager.SetContent(new GuiCustomHubSelectMenu());
                    break;
                }
                case 5:
                {
                    Menu.EndMenu();
                    Sound.PlaySoundFXNow((int) SoundDefine.GameSounds.ChoicePress2);
                    MenuManager.SetContent(new GuiSelectSave(2));
                    break;
                }
                case 6:
                {
                    Menu.EndMenu();
                    Sound.PlaySoundFXNow((int) SoundDefine.GameSounds.ChoicePress);
                    MenuManager.SetContent(new GuiOptions());
                    break;
                }
                case 7:
                {
                    // Row 7 is "Exit Game" for demo, portal and custom builds, so those open the
                    // exit confirmation. Otherwise row 7 is the forum entry: the player is cleaned
                    // up, graphics are closed, the web page is opened and the program ends.
                    if ((!Player.FullVersion) || (GlobalDefines.PortalVersion == 1) ||
                        (GlobalDefines.WAEpisode == Episodes.Custom))
                    {
                        Menu.EndMenu();
                        Sound.PlaySoundFXNow((int) SoundDefine.GameSounds.ChoicePress);
                        MenuManager.SetContent(new GuiExitGame());
                    }
                    else
                    {
                        Player.CleanUp(false);
                        Blitz3D.EndGraphics();
                        Blitz3D.ExecFile("http://www.gamestudio.example/adventures/levelex/index.html");
                        Blitz3D.End();
                    }

                    break;
                }
                case 8:
                {
                    // Row 8 acts only in a full, non-portal build, where OnInit may have put "Exit
                    // Game" there; in every other case the click is ignored.
                    if ((Player.FullVersion) && (GlobalDefines.PortalVersion != 1))
                    {
                        Menu.EndMenu();
                        Sound.PlaySoundFXNow((int) SoundDefine.GameSounds.ChoicePress);
                        MenuManager.SetContent(new GuiExitGame());
                    }

                    break;
                }
            }
        }

        /// <summary>
        /// Escape always goes to the exit confirmation rather than to a previous screen.
        /// </summary>
        public override void OnEscape()
        {
            Menu.EndMenu();
            MenuManager.SetContent(new GuiExitGame());
        }
    }
}
