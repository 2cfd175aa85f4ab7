/*
 * Runs a nine-slot save and load dialog in one of three modes set by the constructor argument.
 * Mode 0 saves, mode 1 copies the current level and player into SaveFiles/0 before loading, and
 * mode 2 loads over an animated backdrop and returns to GuiMainMenu on cancel. OnInit switches
 * GameMode to InGameMenus, sizes the dialog backdrop and, in mode 2, sets up the scene and menu
 * music. OnUpdate animates that scene each frame, hit-tests the mouse against the slots and
 * previews the hovered one, and PostDraw acts on a click over a slot. Slot data comes from the
 * shared SaveSlotDateTime, SaveSlotLevelName and SaveSlotTexture arrays, where an empty date
 * string marks an empty slot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BlitzEngine;
using Sound = WAPlayer.Core.Sound;
using static BlitzEngine.Blitz3D;
using WAPlayer.Adventures;
using QuaveRia;
using static QuaveRia.GlobalDefines;
using static QuaveRia.GlobalGraphicsDefine;
using static QuaveRia.WAExtensions;
using static WAPlayer.Menu.MenuDefine;
using static WAPlayer.Menu.MenuIcons;
using static WAPlayer.Core.SoundDefine;
using System.IO;
using static WAPlayer.Adventures.AdventuresCore;
using Level = WAPlayer.Adventures.Level;
using WAPlayer.Core;
namespace WAPlayer.Menu.Gui
{
    public class GuiSelectSave : GuiBase
    {
        /// <summary>
        /// Selects the behaviour of every override: 0 saves, 1 and 2 load and differ in set-up,
        /// folder backup and where Cancel leads; any other value falls back to the base menu text
        /// and does nothing on Cancel or Escape.
        /// </summary>
        int _mode;
        public GuiSelectSave(int mode)
        {
            _mode = mode;
            // Only the two modes that work over a running game clear EndLevelOnClose; mode 2 keeps
            // whatever the base class sets.
            if (_mode == 0 || _mode == 1)
            {
                EndLevelOnClose = false;
            }
        }
        public override List<string> GetMenuText()
        {
            // Each list has ten entries, so the "Cancel" line sits at index 9, which is the line
            // OnClick and OnEscape react to.
            switch (_mode)
            {
                case 0:
                    return new List<string>().Add("Save Game", "Select A Save Slot:", "", "", "", "", "", "", "", "Cancel");
                case 1:
                    return new List<string>().Add("Load Game", "Select A Save Slot:", "", "", "", "", "", "", "", "Cancel");
                case 2:
                    return new List<string>().Add("Load Game", "Select Saved Game:", "", "", "", "", "", "", "", "Cancel");
                default:
                    return base.GetMenuText();
            }
        }
        public override void OnInit()
        {
            // Mode 2 alone builds scenery: for the TurokMenu episode a textured plane is created
            // once, on first entry, and reused on later entries because the array slot is no
            // longer null.
            if (_mode == 2)
            {
                if (menuType == Episodes.TurokMenu)
                {
                    if (TitleMenuEntity[0] == null)
                    {
                        TitleMenuEntity[0] = Blitz3D.CreatePlane();
                        Blitz3D.PositionEntity(TitleMenuEntity[0], 0, -75, 200);
                        Blitz3D.RotateEntity(TitleMenuEntity[0], -90, 0, 0);
                        Blitz3D.TurnEntity(TitleMenuEntity[0], 0, 180, 0);
                        TitleMenuTexture[0] = Content.MyLoadTexture("data/graphics/logos/starpapera.jpg", 1);
                        Blitz3D.ScaleTexture(TitleMenuTexture[0], 70, 70);
                        Blitz3D.EntityTexture(TitleMenuEntity[0], TitleMenuTexture[0], 0, 0);
                        Blitz3D.EntityFX(TitleMenuEntity[0], 1);
                    }
                    Blitz3D.ShowEntity(TitleMenuEntity[0]);
                }
                // Entity 60 is made fully opaque and placed slightly lower for Classic menus than
                // for the others.
                Blitz3D.EntityAlpha(TitleMenuEntity[60], 1);
                if (menuType == Episodes.Classic)
                {
                    Blitz3D.PositionEntity(TitleMenuEntity[60], 0, 0.3f, 2);
                }
                else
                {
                    Blitz3D.PositionEntity(TitleMenuEntity[60], 0, 0.35f, 2);
                }
            }
            MenuActive[0] = 3;
            MenuActive[1] = 3;
            // Called before anything in this class reads the SaveSlot arrays.
            Player.GetAllSaves(false);
            // The rucksack is closed and GameMode set back to InGame first, so that OldGameMode,
            // recorded next, stores InGame rather than a rucksack state.
            if (Adventures.AdventuresCore.GameMode == AdventuresCore.GameStates.RucksackOpen || AdventuresCore.GameMode == AdventuresCore.GameStates.RucksackSwap)
            {
                AdventuresCore.GameMode = AdventuresCore.GameStates.InGame;
                CloseRucksack(8);
            }
            AdventuresCore.OldGameMode = AdventuresCore.GameMode;
            AdventuresCore.GameMode = AdventuresCore.GameStates.InGameMenus;
            IconSize[9] = 1;
            DialogTimer = 0;
            IconHelpText[9] = "Close";
            // Widens the backdrop by 0.8 on each side for widescreen in modes 0 and 1, making it
            // 6.0 units across instead of 4.4.
            float f = 0;
            if (GlobalDefines.Widescreen && _mode != 2)
            {
                f = 0.8f;
            }
            // Moves the four corners of the backdrop quad so its height follows the item count:
            // with 10 items the top edge is at 0.2 + 1.6 = 1.8 and the bottom at -1.6.
            Surface m = GetSurface(DialogBackgroundEntity, 1);
            Blitz3D.VertexCoords(m, 0, -2.2f - f, 0.2f + 0.16f * CurrentMenuNofItems, 5);
            Blitz3D.VertexCoords(m, 1, 2.2f + f, 0.2f + 0.16f * CurrentMenuNofItems, 5);
            Blitz3D.VertexCoords(m, 2, -2.2f - f, -0.16f * CurrentMenuNofItems, 5);
            Blitz3D.VertexCoords(m, 3, 2.2f + f, -0.16f * CurrentMenuNofItems, 5);
            // Modes 0 and 1 draw over the game on the backdrop; mode 2 hides it and shows entities
            // 78 to 99 instead, except for TurokMenu.
            if (_mode != 2)
            {
                Blitz3D.ShowEntity(DialogBackgroundEntity);
            }
            else
            {
                Blitz3D.HideEntity(DialogBackgroundEntity);
                if (menuType != Episodes.TurokMenu)
                {
                    for (var s = 78; s <= 99; s++)
                    {
                        Blitz3D.ShowEntity(TitleMenuEntity[s]);
                    }
                }
                // The menu track is only restarted when it is not already the current one, so
                // re-entering this screen does not restart the music.
                if (SoundDefine.CurrentMusic != Player.MenuMusicTrack)
                {
                    // With GlobalMusicVolume2 at zero or below no music is started and
                    // CurrentMusic is set to -99 instead of the menu track.
                    if (SoundDefine.GlobalMusicVolume2 > 0)
                    {
                        if (Blitz3D.ChannelPlaying(SoundDefine.MusicChannel))
                        {
                            Blitz3D.StopChannel(SoundDefine.MusicChannel);
                        }
                        SoundDefine.CurrentMusic = Player.MenuMusicTrack;
                        SoundDefine.MusicChannel = Blitz3D.PlayMusic("Data/music/" + SoundDefine.CurrentMusic + ".ogg", 1);
                        Blitz3D.ChannelVolume(SoundDefine.MusicChannel, SoundDefine.GlobalMusicVolume);
                        LevelMusicCustomVolume = 100;
                        LevelMusicCustomPitch = 44;
                    }
                    else
                    {
                        SoundDefine.CurrentMusic = -99;
                    }
                }
                // Resets camera position, rotation, fog, range and lighting so the backdrop
                // scenery is seen from a fixed view.
                Blitz3D.PositionEntity(GlobalDefines.LevelCamera, 0, 0, 0);
                Blitz3D.RotateEntity(GlobalDefines.LevelCamera, 0, 0, 0);
                Blitz3D.AmbientLight(255, 255, 255);
                Blitz3D.RotateEntity(Level.LevelLight, 35, -35, 0);
                Blitz3D.CameraFogMode(GlobalDefines.LevelCamera, 0);
                Blitz3D.CameraRange(GlobalDefines.LevelCamera, 0.1f, 1000);
                // Icons 0 to 79 are removed in mode 2 only.
                for (var slot = 0; slot <= 79; slot++)
                {
                    DeleteIcon(slot);
                }
            }
            DialogBackgroundSize = 70;
        }
        public override bool OnUpdate()
        {
            // The cursor is shown again on every frame, since the slots are picked with the mouse.
            Blitz3D.ShowEntity(AdventuresCore.MouseCursor);
            AdventuresCore.MouseCursorVisible = true;
            if (_mode == 2)
            {
                if (menuType == Episodes.Classic)
                {
                    Blitz3D.EntityAlpha(TitleMenuEntity[1], 1);
                    Blitz3D.EntityAlpha(TitleMenuEntity[2], 1);
                    Blitz3D.TurnEntity(TitleMenuEntity[1], 0, 0.04f, 0);
                    Blitz3D.TurnEntity(TitleMenuEntity[79], 0, 0, 0.006f);
                    Blitz3D.HideEntity(TitleMenuEntity[1]);
                    Blitz3D.HideEntity(TitleMenuEntity[2]);
                    // Entities 81 to 99 drift down and left at a speed that grows with their
                    // index: entity 90 moves by -0.009 in x and -0.018 in y per update. Once one
                    // falls below y = -12 it is freed and replaced by a new copy of StarMesh at a
                    // random x, y 65, z 145, so the loop keeps 19 of them alive.
                    for (var i = 81; i <= 99; i++)
                    {
                        Blitz3D.TranslateEntity(TitleMenuEntity[i], -(i / 10000f), -(i * 2 / 10000f), 0);
                        if (Blitz3D.EntityY(TitleMenuEntity[i]) < -12)
                        {
                            Blitz3D.FreeEntity(TitleMenuEntity[i]);
                            TitleMenuEntity[i] = Blitz3D.CopyEntity(GlobalGraphicsDefine.StarMesh);
                            Blitz3D.RotateEntity(TitleMenuEntity[i], -90, 0, 0);
                            var scale = GameMath.Rnd(0.8f, 1);
                            Blitz3D.ScaleEntity(TitleMenuEntity[i], scale, scale, scale);
                            Blitz3D.EntityFX(TitleMenuEntity[i], 1);
                            Blitz3D.PositionEntity(TitleMenuEntity[i], GameMath.Rnd(-60, 90), 65, 145);
                        }
                        Blitz3D.TurnEntity(TitleMenuEntity[i], 0, 0.5f, 0);
                    }
                    Blitz3D.RotateEntity(TitleMenuEntity[60], -90, 0, 0);
                    // Rocks entity 60 by up to 5 degrees, following a sine of MenuTimer taken
                    // modulo 360.
                    Blitz3D.TurnEntity(TitleMenuEntity[60], 0, 5 * GameMath.Sin(MenuTimer % 360), 0);
                }
                if (menuType == Episodes.Adventure)
                {
                    // Sways entity 79 around x = 30 and z = 10; the z term uses MenuTime, not
                    // MenuTimer.
                    Blitz3D.PositionEntity(TitleMenuEntity[79], 30 + 2 * GameMath.Sin(MenuTimer / 3 % 360), -10, 10 + 6 * GameMath.Cos(MenuTime / 10 % 360));
                    for (var i = 81; i <= 99; i++)
                    {
                        Blitz3D.TranslateEntity(TitleMenuEntity[i], -(i / 10000f), -(i * 2 / 10000f), 0);
                        if (Blitz3D.EntityY(TitleMenuEntity[i]) < -12)
                        {
                            Blitz3D.FreeEntity(TitleMenuEntity[i]);
                            TitleMenuEntity[i] = Blitz3D.CopyEntity(GlobalGraphicsDefine.StarMesh);
                            Blitz3D.RotateEntity(TitleMenuEntity[i], -90, 0, 0);
                            var scale = GameMath.Rnd(0.8f, 1);
                            Blitz3D.ScaleEntity(TitleMenuEntity[i], scale, scale, scale);
                            Blitz3D.EntityFX(TitleMenuEntity[i], 1);
                            Blitz3D.PositionEntity(TitleMenuEntity[i], GameMath.Rnd(-60, 90), 65, 145);
                        }
                        Blitz3D.TurnEntity(TitleMenuEntity[i], 0, 0.5f, 0);
                    }
                    Blitz3D.RotateEntity(TitleMenuEntity[60], -90, 0, 0);
                    Blitz3D.TurnEntity(TitleMenuEntity[60], 0, 5 * GameMath.Sin(MenuTimer % 360), 0);
                }
                if (menuType == Episodes.Context)
                {
                    // Scrolls texture 79 vertically, one full cycle every 3600 ticks of MenuTimer.
                    Blitz3D.PositionTexture(TitleMenuTexture[79], 0, -(MenuTimer % 3600) / 3600f);
                    // Here the entities move toward the camera by i/200 per update, for example
                    // 0.45 for entity 90. They are set to alpha 0 outside the z range 1 to 170 and
                    // moved back to z 175 at a random x and y once z drops below 0.1.
                    for (var i = 81; i <= 99; i++)
                    {
                        Blitz3D.TranslateEntity(TitleMenuEntity[i], 0, 0, -(i / 200f));
                        if (Blitz3D.EntityZ(TitleMenuEntity[i]) < 1 || Blitz3D.EntityZ(TitleMenuEntity[i]) > 170)
                        {
                            Blitz3D.EntityAlpha(TitleMenuEntity[i], 0);
                        }
                        if (Blitz3D.EntityZ(TitleMenuEntity[i]) < 0.1f)
                        {
                            Blitz3D.PositionEntity(TitleMenuEntity[i], GameMath.Rnd(-50, 50), GameMath.Rnd(-10, 50), 175);
                        }
                        Blitz3D.TurnEntity(TitleMenuEntity[i], 0, 0.5f, 0);
                    }
                    Blitz3D.TurnEntity(TitleMenuEntity[78], 0.1f, -0.15f, 0.02f);
                    Blitz3D.RotateEntity(TitleMenuEntity[60], -90, 0, 0);
                    Blitz3D.TurnEntity(TitleMenuEntity[60], 0, 5 * GameMath.Sin(MenuTimer % 360), 0);
                }
            }
            // In save mode any hovered slot grows, empty or not, because an empty slot is a valid
            // save target; the preview and text appear only for occupied slots.
            if (_mode == 0)
            {
                var saveGameExists = false;
                Blitz3D.HideEntity(SaveSlotEntity[0]);
                for (var i = 1; i <= 9; i++)
                {
                    // The slots are hit-tested in an 800 by 600 reference layout scaled to the
                    // screen. Slot i covers x from i*75 to i*75+50 and y from 150 to 200, with
                    // strict bounds; at a width of 1024, slot 2 spans x from 192 to 256.
                    if (Blitz3D.MouseX() > i * 75 * Player.GfxWidth / 800f && Blitz3D.MouseX() < (i * 75 + 50) * Player.GfxWidth / 800f && Blitz3D.MouseY() > 150 * Player.GfxHeight / 600f && Blitz3D.MouseY() < 200 * Player.GfxHeight / 600f)
                    {
                        Blitz3D.ScaleEntity(SaveSlotEntity[i], 0.7f, 0.7f, 0.7f);
                        if (!string.IsNullOrEmpty(SaveSlotDateTime[i]))
                        {
                            Blitz3D.ShowEntity(SaveSlotEntity[0]);
                            Blitz3D.EntityTexture(SaveSlotEntity[0], SaveSlotTexture[i], 0, 0);
                            // Centres text around column 25 by starting it half its length to the
                            // left; a 34-character string starts at 8.
                            Particles.DisplayText(SaveSlotLevelName[i], 25 - 0.5f * SaveSlotLevelName[i].Length, 16.5f, 1, 1, 255, 255, 255);
                            Particles.DisplayText(SaveSlotDateTime[i], 25 - 0.5f * SaveSlotDateTime[i].Length, 17.5f, 1, 1, 255, 255, 255);
                        }
                    }
                    else
                    {
                        Blitz3D.ScaleEntity(SaveSlotEntity[i], 0.5f, 0.5f, 0.5f);
                    }
                    // saveGameExists becomes true as soon as any of the nine slots has a date
                    // string; otherwise help text is shown.
                    if (!string.IsNullOrEmpty(SaveSlotDateTime[i]))
                    {
                        saveGameExists = true;
                    }
                }
                if (saveGameExists == false)
                {
                    var text = "Select one of the nine 'Save Slots' above.";
                    Particles.DisplayText(text, 25 - 0.5f * text.Length, 12, 1, 1, 200, 200, 200);
                    text = "Once saved, you can resume your game from";
                    Particles.DisplayText(text, 25 - 0.5f * text.Length, 13, 1, 1, 200, 200, 200);
                    text = "this position using the Load Game function.";
                    Particles.DisplayText(text, 25 - 0.5f * text.Length, 14, 1, 1, 200, 200, 200);
                }

            }
            else
            {
                // In both load modes only occupied slots grow when hovered, so empty slots give no
                // hover feedback.
                var saveGameExists = false;
                Blitz3D.HideEntity(SaveSlotEntity[0]);
                for (var i = 1; i <= 9; i++)
                {
                    if (Blitz3D.MouseX() > i * 75 * Player.GfxWidth / 800f && Blitz3D.MouseX() < (i * 75 + 50) * Player.GfxWidth / 800f && Blitz3D.MouseY() > 150 * Player.GfxHeight / 600f && Blitz3D.MouseY() < 200 * Player.GfxHeight / 600f)
                    {
                        if (!string.IsNullOrEmpty(SaveSlotDateTime[i]))
                        {
                            Blitz3D.ScaleEntity(SaveSlotEntity[i], 0.7f, 0.7f, 0.7f);
                            Blitz3D.ShowEntity(SaveSlotEntity[0]);
                            Blitz3D.EntityTexture(SaveSlotEntity[0], SaveSlotTexture[i], 0, 0);
                            Particles.DisplayText(SaveSlotLevelName[i], 25 - 0.5f * SaveSlotLevelName[i].Length, 16.5f, 1, 1, 255, 255, 255);
                            Particles.DisplayText(SaveSlotDateTime[i], 25 - 0.5f * SaveSlotDateTime[i].Length, 17.5f, 1, 1, 255, 255, 255);
                        }
                    }
                    else
                    {
                        Blitz3D.ScaleEntity(SaveSlotEntity[i], 0.5f, 0.5f, 0.5f);
                    }
                    if (!string.IsNullOrEmpty(SaveSlotDateTime[i]))
                    {
                        saveGameExists = true;
                    }
                }
                if (saveGameExists == false)
                {
                    var text = "You have no Saved Games available.";
                    Particles.DisplayText(text, 25 - 0.5f * text.Length, 12, 1, 1, 200, 200, 200);
                    text = "You need to use the Save Game function";
                    Particles.DisplayText(text, 25 - 0.5f * text.Length, 13, 1, 1, 200, 200, 200);
                    text = "to be able to resume from a saved spot.";
                    Particles.DisplayText(text, 25 - 0.5f * text.Length, 14, 1, 1, 200, 200, 200);
                }
            }
            return true;
        }
        public override void PostDraw(int currentMenuLine)
        {
            // Clicks count only while Mouse1 is down and MouseGameMode is Responsive; each of the
            // nine slots is tested with the same rectangles used in OnUpdate.
            if (Player.Mouse1 && Player.MouseGameMode == Player.MouseGameModes.Responsive)
            {
                for (var i = 1; i <= 9; i++)
                {
                    if (Blitz3D.MouseX() > i * 75 * Player.GfxWidth / 800f && Blitz3D.MouseX() < (i * 75 + 50) * Player.GfxWidth / 800f && Blitz3D.MouseY() > 150 * Player.GfxHeight / 600f && Blitz3D.MouseY() < 200 * Player.GfxHeight / 600f)
                    {
                        if (_mode == 0)
                        {
                            if (string.IsNullOrEmpty(SaveSlotDateTime[i]))
                            {
                                // LightRedGoal2 equal to -1 means the secondary light and ambient
                                // goals are unset; they are filled from the current goals before
                                // saving, and values that are already set are kept.
                                if (Level.LightRedGoal2 == -1)
                                {
                                    Level.LightRedGoal2 = Level.LightRedGoal;
                                    Level.LightGreenGoal2 = Level.LightGreenGoal;
                                    Level.LightBlueGoal2 = Level.LightBlueGoal;
                                    Level.AmbientRedGoal2 = Level.AmbientRedGoal;
                                    Level.AmbientGreenGoal2 = Level.AmbientGreenGoal;
                                    Level.AmbientBlueGoal2 = Level.AmbientBlueGoal;
                                }
                                // Builds the label stored with the save: the abbreviated month
                                // plus a space (taken from characters 3 to 6 of "dd MMM yyyy",
                                // assuming a three-letter month), the two-digit day, two spaces
                                // and the time as HH:mm:ss.
                                var dateToday = DateTime.Today.ToString("dd MMM yyyy").Substring(3, 4) + DateTime.Today.ToString("dd MM yyyy").Substring(0, 2) + " ";
                                dateToday += " " + DateTime.Now.ToString("HH:mm:ss");
                                AdventuresCore.SaveGame(i, dateToday, AdventureTitle4Saving);
                                Menu.EndMenu();
                                MessageLineText1 = "Game Saved in Slot #" + i;
                                MessageLineText2 = "";
                                MessageLineTimer = 300;
                                Sound.PlaySoundFXNow(132);
                                Player.TimeOfLastGameSaved = Blitz3D.MilliSecs();
                                // When ExitAfterThisSave is set, the level and adventure are ended
                                // right after the save and control returns to GuiMainMenu.
                                if (Player.ExitAfterThisSave)
                                {
                                    AdventuresCore.EndLevel();
                                    AdventuresCore.EndAdventure();
                                    MenuManager.SetContent(new GuiMainMenu());
                                }
                            }
                            else
                            {
                                // An occupied slot is not written here: the slot number and its
                                // date are stored in GameSlotToBeSaved and GameNameToBeSaved, and
                                // the question is placed in MenuText[0] for GuiOverwriteWarn.
                                Menu.EndMenu();
                                GameSlotToBeSaved = i;
                                GameNameToBeSaved = SaveSlotDateTime[i];
                                Sound.PlaySoundFXNow(135);
                                MenuText[0] = "Overwrite Slot #" + i + "?";
                                MenuManager.SetContent(new GuiOverwriteWarn());
                            }
                            // Pushing the loop variable past 9 stops the loop, so no other slot is
                            // handled after the menu has ended or been replaced.
                            i = 10;
                        }
                        else
                        {
                            // Loading ignores clicks on empty slots.
                            if (!string.IsNullOrEmpty(SaveSlotDateTime[i]))
                            {
                                if (_mode == 1)
                                {
                                    // In mode 1 the SaveFiles/0 folder is deleted with its
                                    // contents and recreated, then the current level and player
                                    // are written into it before the running level is ended.
                                    if (Directory.Exists(GlobalDefines.GlobalDirName + "/Player Profiles/" + AdventuresCore.PlayerName + "/SaveFiles/0"))
                                    {
                                        Directory.Delete(GlobalDefines.GlobalDirName + "/Player Profiles/" + AdventuresCore.PlayerName + "/SaveFiles/0", true);
                                    }
                                    Directory.CreateDirectory(GlobalDefines.GlobalDirName + "/Player Profiles/" + AdventuresCore.PlayerName + "/SaveFiles/0");
                                    if (Level.LightRedGoal2 == -1)
                                    {
                                        Level.LightRedGoal2 = Level.LightRedGoal;
                                        Level.LightGreenGoal2 = Level.LightGreenGoal;
                                        Level.LightBlueGoal2 = Level.LightBlueGoal;
                                        Level.AmbientRedGoal2 = Level.AmbientRedGoal;
                                        Level.AmbientGreenGoal2 = Level.AmbientGreenGoal;
                                        Level.AmbientBlueGoal2 = Level.AmbientBlueGoal;
                                    }
                                    AdventuresCore.Level.Save(GlobalDefines.GlobalDirName + "/Player Profiles/" + AdventuresCore.PlayerName + "/SaveFiles/0/savelevel.wlv");
                                    AdventuresCore.SavePlayer(GlobalDefines.GlobalDirName + "/Player Profiles/" + AdventuresCore.PlayerName + "/SaveFiles/0/playerfile.wpf");
                                }
                                // The current level and adventure are ended before LoadGame; the
                                // second argument is true only in mode 1, after the SaveFiles/0
                                // copy.
                                Menu.EndMenu();
                                AdventuresCore.EndLevel();
                                AdventuresCore.EndAdventure();
                                Sound.PlaySoundFXNow(132);
                                if (_mode == 1)
                                {
                                    AdventuresCore.LoadGame(i, true);
                                }
                                else
                                {
                                    AdventuresCore.LoadGame(i, false);
                                }
                                MessageLineText1 = "Game Loaded From Slot #" + i;
                                MessageLineText2 = "";
                                MessageLineTimer = 300;
                                i = 10;
                            }
                        }
                    }
                }
            }
        }
        public override void OnClick(int currentMenuLine)
        {

            switch (_mode)
            {
                case 0:
                    if (currentMenuLine == 9)
                    {
                        Sound.PlaySoundFXNow(130);
                        Menu.EndMenu();
                    }
                    break;
                case 1:
                    if (currentMenuLine == 9)
                    {
                        Sound.PlaySoundFXNow(130);
                        Menu.EndMenu();
                    }
                    break;
                case 2:
                    if (currentMenuLine == 9)
                    {
                        Menu.EndMenu();
                        Sound.PlaySoundFXNow(130);
                        MenuManager.SetContent(new GuiMainMenu());
                    }
                    break;
            }
        }
        public override void OnEscape()
        {
            // Escape behaves like Cancel but plays no sound; modes other than 0, 1 and 2 ignore
            // it.
            switch (_mode)
            {
                case 0:
                case 1:
                    Menu.EndMenu();
                    break;
                case 2:
                    Menu.EndMenu();
                    MenuManager.SetContent(new GuiMainMenu());
                    break;
            }
        }
    }
}
