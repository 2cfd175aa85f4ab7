/*
 * Runs the options screen. OnInit relabels the rows from the current settings, OnUpdate animates
 * the same shared title scene as GuiMainMenu, and OnClick changes settings. Changes to keyboard
 * mode or dialog contrast rebuild the screen with a new GuiOptions so OnInit relabels it, while
 * volume changes edit their row text in place. Nothing is written to disk here: Back and Escape
 * return to GuiMainMenu, whose OnInit writes the settings file.
 */
using WAPlayer.Adventures;
using WAPlayer.Core;
using QuaveRia;
using System.Collections.Generic;
using BlitzEngine;
using Sound = WAPlayer.Core.Sound;

namespace WAPlayer.Menu.Gui
{
    public class GuiOptions : GuiScreen
    {
        /// <summary>
        /// The rows follow OnClick's case numbers: 2 changes player, 3 toggles mouse mode, 4 and 5
        /// step the volumes, 6 cycles the dialog style, 7 shows credits and 8 goes back. OnInit
        /// overwrites rows 3 to 7.
        /// </summary>
        public override List<string> GetMenuText()
        {
            return new List<string>().Add(new[] {
                "Options",
                "",
                "Change Player", 
                "Mouse Control",
                "Sound Volume: 5",
                "Music Volume: 3",
                "Text: Regular",                
                "Credits and Notes", 
                "Back"
            });
        }

        public override void OnInit()
        {
            if (MenuDefine.menuType == Episodes.TurokMenu)
            {
                // Same lazy creation as GuiMainMenu, which shares the static slot, so the plane is
                // built once by whichever screen opens first.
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

            if (MenuDefine.menuType == Episodes.Custom)
            {
                Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[60], 0, 0.3f, 2);
            }
            else
            {
                Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[60], 0, 0.35f, 2);
            }

            MenuActive[0] = 3;

            // Only MouseOnly shows "Mouse Control"; every other keyboard mode shows
            // "Mouse/Keyboard".
            if (Player.KeyboardMode == Player.KeyboardModes.MouseOnly)
            {
                MenuText[3] = "Mouse Control";
            }
            else
            {
                MenuText[3] = "Mouse/Keyboard";
            }

            MenuText[4] = "Sound Volume: " + SoundDefine.GlobalSoundVolume2;
            MenuText[5] = "Music Volume: " + SoundDefine.GlobalMusicVolume2;

            // Contrast values 0 to 3 each get a label, and any other value keeps the default
            // "Text: Regular". The OnClick cycle is modulo 4, so values set there stay inside 0 to
            // 3.
            switch (MenuDefine.DialogContrast)
            {
                case 0:
                {
                    MenuText[6] = "Dialog: Normal";
                    break;
                }
                case 1:
                {
                    MenuText[6] = "Dialog: High Contrast";
                    break;
                }
                case 2:
                {
                    MenuText[6] = "Dialog: Black";
                    break;
                }
                case 3:
                {
                    MenuText[6] = "Dialog: None";
                    break;
                }
            }

            // Uses the same condition as GuiMainMenu's "Start New Game" switch, so built-in
            // episodes and completed custom hubs get the shorter "Credits" label.
            if (GlobalDefines.WAEpisode != Episodes.Custom || GlobalDefines.CompleteCustomHub)
            {
                MenuText[7] = "Credits";
            }
        }

        /// <summary>
        /// Runs every frame and always returns true. It matches GuiMainMenu.OnUpdate except that
        /// the Custom branch hides entities 1 and 2, and the Vina branch only sets alpha to 0 for
        /// stars outside z 1 to 170 without setting it back to 1.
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
                Blitz3D.HideEntity(MenuDefine.TitleMenuEntity[1]);
                Blitz3D.HideEntity(MenuDefine.TitleMenuEntity[2]);

                for (int i = 81; i <= 99; ++i)
                {
                    Blitz3D.TranslateEntity(MenuDefine.TitleMenuEntity[i], -(float)(i) / 10000f, -(float)(i * 2) / 10000f, 0f, false);
                    if (Blitz3D.EntityY(MenuDefine.TitleMenuEntity[i]) < -12f)
                    {
                        Blitz3D.FreeEntity(MenuDefine.TitleMenuEntity[i]);
                        MenuDefine.TitleMenuEntity[i] = Blitz3D.CopyEntity(GlobalGraphicsDefine.StarMesh, null);
                        Blitz3D.RotateEntity(MenuDefine.TitleMenuEntity[i], -90, 0, 0);
                        var ScaleNum = GameMath.Rnd(0.8f, 1);
                        Blitz3D.ScaleEntity(MenuDefine.TitleMenuEntity[i], ScaleNum, ScaleNum, ScaleNum, false);
                        Blitz3D.EntityFX(MenuDefine.TitleMenuEntity[i], 1);
                        Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[i], GameMath.Rnd(-60f, 90f), 65, 145);
                    }
                    Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[i], 0, 0.5f, 0);
                }

                Blitz3D.RotateEntity(MenuDefine.TitleMenuEntity[60], -90f, 0f, 0f, false);
                Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[60], 0, 5 * GameMath.Sin(MenuDefine.MenuTimer % 360), 0, false);
            }

            if (MenuDefine.menuType == Episodes.Wasteland)
            {
                Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[79], 30 + 2 * GameMath.Sin(((MenuDefine.MenuTimer / 3) % 360)), -10, 10 + 6 * GameMath.Cos(((MenuDefine.MenuTime / 10) % 360))); 
                
                for (int i = 81; i <= 99; ++i)
                {
                    Blitz3D.TranslateEntity(MenuDefine.TitleMenuEntity[i], -(float)(i) / 10000, -(float)(i * 2) / 10000, 0, false);
                    
                    if (Blitz3D.EntityY(MenuDefine.TitleMenuEntity[i]) < -12)
                    {
                        Blitz3D.FreeEntity(MenuDefine.TitleMenuEntity[i]);
                        MenuDefine.TitleMenuEntity[i] = Blitz3D.CopyEntity(GlobalGraphicsDefine.StarMesh, (Entity)null);
                        Blitz3D.RotateEntity(MenuDefine.TitleMenuEntity[i], -90, 0, 0);
                        var ScaleNum = GameMath.Rnd(0.8f, 1);
                        Blitz3D.ScaleEntity(MenuDefine.TitleMenuEntity[i], ScaleNum, ScaleNum, ScaleNum);
                        Blitz3D.EntityFX(MenuDefine.TitleMenuEntity[i], 1);
                        Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[i], GameMath.Rnd(-60f, 90f), 65, 145);
                    }

                    Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[i], 0, 0.5f, 0);
                }

                Blitz3D.RotateEntity(MenuDefine.TitleMenuEntity[60], -90, 0, 0);
                Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[60], 0,  5 * GameMath.Sin(MenuDefine.MenuTimer % 360), 0);
            }

            if (MenuDefine.menuType == Episodes.Vina)
            {
                Blitz3D.PositionTexture(MenuDefine.TitleMenuTexture[79], 0, -(MenuDefine.MenuTimer % 3600) / 3600f);
                
                for (int i = 81; i <= 99; ++i)
                {
                    Blitz3D.TranslateEntity(MenuDefine.TitleMenuEntity[i], 0, 0, -(float)(i) / 200);

                    if ((Blitz3D.EntityZ(MenuDefine.TitleMenuEntity[i]) < 1) || (Blitz3D.EntityZ(MenuDefine.TitleMenuEntity[i]) > 170))
                    {
                        Blitz3D.EntityAlpha(MenuDefine.TitleMenuEntity[i], 0);
                    }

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
            
            return true;
        }

        public override void OnClick(int currentMenuLine)
        {
            switch (currentMenuLine)
            {
                case 2:
                {
                    Menu.EndMenu();
                    Sound.PlaySoundFXNow((int)SoundDefine.GameSounds.ChoicePress);
                    MenuManager.SetContent(new GuiSelectProfile());
                    break;
                }
                case 3:
                {
                    Sound.PlaySoundFXNow((int)SoundDefine.GameSounds.ChoiceMove);
                    // Subtracting from 3 swaps the two modes whose int values add up to 3, for
                    // example 1 to 2 and 2 to 1. The screen is rebuilt afterwards so OnInit
                    // relabels row 3.
                    Player.KeyboardMode = (Player.KeyboardModes)(3 - (int) Player.KeyboardMode);
                    Menu.EndMenu();
                    MenuManager.SetContent(new GuiOptions());
                    break;
                }
                case 4:
                {
                    // Sound volume steps 0 to 5 and wraps from 5 to 0. The float volume is step ×
                    // 0.2, so step 3 gives 0.6 and step 5 gives 1.0.
                    SoundDefine.GlobalSoundVolume2 = (SoundDefine.GlobalSoundVolume2 + 1) % 6;
                    SoundDefine.GlobalSoundVolume = SoundDefine.GlobalSoundVolume2 * 0.2f;
                    MenuText[4] = "Sound Volume: " + SoundDefine.GlobalSoundVolume2;
                    Sound.PlaySoundFXNow((int)SoundDefine.GameSounds.ChoiceMove);
                    break;
                }
                case 5:
                {
                    // Music uses the same 0 to 5 step as sound. Any playing music channel is
                    // stopped first, and the menu track is restarted at the new volume only when
                    // the step is above 0; step 0 leaves it silent and sets CurrentMusic to -99.
                    SoundDefine.GlobalMusicVolume2 = (SoundDefine.GlobalMusicVolume2 + 1) % 6;
                    SoundDefine.GlobalMusicVolume = SoundDefine.GlobalMusicVolume2 * 0.2f;
                    MenuText[5] = "Music Volume: " + SoundDefine.GlobalMusicVolume2;

                    if (Blitz3D.ChannelPlaying(SoundDefine.MusicChannel))
                    {
                        Blitz3D.StopChannel(SoundDefine.MusicChannel);
                    }

                    if (SoundDefine.GlobalMusicVolume2 > 0)
                    {
                        SoundDefine.MusicChannel = Blitz3D.PlayMusic("Data/music/" + Player.MenuMusicTrack + ".ogg");
                        Blitz3D.ChannelVolume(SoundDefine.MusicChannel, SoundDefine.GlobalMusicVolume);
                        SoundDefine.CurrentMusic = Player.MenuMusicTrack;
                        SoundDefine.LevelMusicCustomVolume = 100;
                        SoundDefine.LevelMusicCustomPitch = 44;
                    }
                    else
                    {
                        SoundDefine.CurrentMusic = -99;
                    }

                    Sound.PlaySoundFXNow((int)SoundDefine.GameSounds.ChoiceMove);
                    break;
                }
                case 6:
                {
                    Sound.PlaySoundFXNow((int)SoundDefine.GameSounds.ChoiceMove);
                    // Contrast cycles 0, 1, 2, 3 and back to 0. It is applied through
                    // Menu.SetDialogContrast before the rebuild, so the new label and the new
                    // style appear together.
                    MenuDefine.DialogContrast = (MenuDefine.DialogContrast + 1) % 4;
                    Menu.SetDialogContrast();
                    Menu.EndMenu();
                    MenuManager.SetContent(new GuiOptions());
                    break;
                }
                case 7:
                {
                    // Credits are opened without a click sound, unlike the other rows.
                    Menu.EndMenu();
                    MenuManager.SetContent(new GuiCredits());
                    break;
                }
                case 8:
                {
                    // Back plays ChoiceBack rather than ChoicePress and returns to a new
                    // GuiMainMenu. Its OnInit then saves the changed settings; Escape below takes
                    // the same path without a sound.
                    Sound.PlaySoundFXNow((int)SoundDefine.GameSounds.ChoiceBack);
                    Menu.EndMenu();
                    MenuManager.SetContent(new GuiMainMenu());
                    break;
                }
            }
        }

        public override void OnEscape()
        {
            Menu.EndMenu();
            MenuManager.SetContent(new GuiMainMenu());
        }
    }
}
