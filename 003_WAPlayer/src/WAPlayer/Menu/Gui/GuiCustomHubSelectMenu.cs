/*
 * Runs the custom hub picker. OnInit sets up the camera, lighting, menu music and title-menu
 * entities, loads the hub list through GetCurrentCustomHubs, and starts with nothing selected
 * (-16) at the saved scroll position CustomHubStart. Each Update animates the shared star field
 * and draws up to 15 hub names from CustomHubListName, starting at CustomLevelListStart. It also
 * handles clicks, paging and the mouse wheel. Choosing a row stores its absolute index in
 * CustomLevelListSelected and loads that hub's logo onto TitleMenuEntity[61]. PLAY calls
 * EndCustomHubSelectMenu then StartCustomHub, CANCEL clears the selection, EXIT returns to
 * GuiMainMenu, and the scroll start is clamped at the end of every frame.
 */
using BlitzEngine;
using BlitzEngine.Enums;
using System.IO;
using QuaveRia;
using WAPlayer.Adventures;
using WAPlayer.Core;
using static BlitzEngine.Blitz3D;
using static QuaveRia.GlobalDefines;
using static QuaveRia.GlobalGraphicsDefine;
using static QuaveRia.Particles;
using static QuaveRia.GameMath;
using static QuaveRia.Content;
using static WAPlayer.Adventures.AdventuresCore;
using static WAPlayer.Adventures.Level;
using static WAPlayer.Menu.MenuDefine;
using static WAPlayer.Player;
using static WAPlayer.Menu.Menu;
using static WAPlayer.Core.Sound;
using static WAPlayer.Core.SoundDefine;

namespace WAPlayer.Menu.Gui
{
    public class GuiCustomHubSelectMenu : GuiBase
    {

        public override void Init()
        {
            OnInit();
        }


        public override void OnInit()
        {
            // Switches to menu mode and resets the scene: camera at the origin with no rotation,
            // full ambient light, fog off and a 0.1–1000 view range.
            GameMode = GameStates.InGameMenus;
            MenuTimer = 0;
            HideEntity(TitleMenuEntity[60]);
            ShowEntity(TitleMenuEntity[61]);
            PositionEntity(LevelCamera, 0f, 0f, 0f, false);
            RotateEntity(LevelCamera, 0f, 0f, 0f, false);
            AmbientLight(255f, 255f, 255f);
            RotateEntity(LevelLight, 35f, -35f, 0f, false);
            CameraFogMode(LevelCamera, 0);
            CameraRange(LevelCamera, 0.1f, 1000f);
            // Music changes only when another track is current. With GlobalMusicVolume2 above
            // zero, the menu track is started from Data/music and the level music volume and pitch
            // values are reset. Otherwise -99 is recorded instead of starting playback.
            if (CurrentMusic != MenuMusicTrack)
            {
                if (GlobalMusicVolume2 > 0)
                {
                    if (BlitzEngine.Blitz3D.ChannelPlaying(MusicChannel))
                    {
                        StopChannel(MusicChannel);
                    }
                    CurrentMusic = MenuMusicTrack;
                    MusicChannel = PlayMusic(string.Format("Data/music/{0}.ogg", CurrentMusic.ToString()), 1f);
                    ChannelVolume(MusicChannel, GlobalMusicVolume);
                    LevelMusicCustomVolume = 100;
                    LevelMusicCustomPitch = 44;
                }
                else
                {
                    CurrentMusic = -99;
                }
            }
            // Shows entity 79 and stars 80–99, and removes menu icons 0–79 left by earlier
            // screens.
            for (int i = 79; i <= 99; i++)
            {
                ShowEntity(TitleMenuEntity[i]);
            }
            for (int i = 0; i <= 79; i++)
            {
                MenuIcons.DeleteIcon(i);
            }
            ShowEntity(MouseCursor);
            MouseCursorVisible = true;
            // Refreshes the hub arrays that Update reads, then clears the selection and restores
            // the list position from CustomHubStart.
            GetCurrentCustomHubs();
            CustomLevelListSelected = -16;
            CustomLevelListStart = CustomHubStart;
        }


        public override void Update()
        {
            MenuTimer++;
            if (!MouseDown(1) && !MouseDown(2))
            {
                MouseGameMode = MouseGameModes.Responsive;
            }
            // Same cursor mapping as the other menus: x spans -13.28..13.345 in widescreen or
            // -10..10 otherwise, and y spans 7.5 at the top to -7.5 at the bottom.
            if (Widescreen)
            {
                PositionEntity(MouseCursor, -13.28f + 26.625f * (MouseX() / (float)(GfxWidth)), 7.5f - 15f * (MouseY() / (float)(GfxHeight)), 20f, false);
            }
            else
            {
                PositionEntity(MouseCursor, -10f + 20f * (MouseX() / (float)(GfxWidth)), 7.5f - 15f * (MouseY() / (float)(GfxHeight)), 20f, false);
            }
            HideEntity(TitleMenuEntity[1]);
            HideEntity(TitleMenuEntity[2]);
            TurnEntity(TitleMenuEntity[79], 0f, 0f, 0.006f, false);
            // Stars drift down-left at index-dependent speeds and respawn high and far back once
            // they pass below y -12.
            for (int i = 81; i <= 99; i++)
            {
                TranslateEntity(TitleMenuEntity[i], -(i / 10000f), -(i * 2 / 10000f), 0f, false);
                if (EntityY(TitleMenuEntity[i], false) < -12f)
                {
                    FreeEntity(TitleMenuEntity[i]);
                    TitleMenuEntity[i] = CopyEntity(StarMesh, null);
                    RotateEntity(TitleMenuEntity[i], -90f, 0f, 0f, false);
                    float num = Rnd(0.8f, 1f);
                    ScaleEntity(TitleMenuEntity[i], num, num, num, false);
                    EntityFX(TitleMenuEntity[i], 1);
                    PositionEntity(TitleMenuEntity[i], Rnd(-60f, 90f), 65f, 145f, false);
                }
                TurnEntity(TitleMenuEntity[i], 0f, 0.5f, 0f, false);
            }
            // Resetting before the sine turn keeps entity 60 swaying instead of accumulating
            // rotation.
            RotateEntity(TitleMenuEntity[60], -90f, 0f, 0f, false);
            TurnEntity(TitleMenuEntity[60], 0f, 5f * Sin((MenuTimer % 360f)), 0f, false);
            if (Widescreen)
            {
                DisplayText("Select A Custom Hub:", -8f, 1f, 1f, 1f, 255, 255, 0);
                DisplayText("-----------------------------------------------------------------------------------------------", -12f, 3.6f, 0.7f, 1f, 255, 255, 0);
            }
            else
            {
                DisplayText("Select A Custom Hub:", 1f, 1f, 1f, 1f, 255, 255, 0);
                DisplayText("-----------------------------------------------------------------------", 0f, 3.6f, 0.7f, 1f, 255, 255, 0);
            }
            // Draws the visible window of 15 rows, where row i shows hub i + CustomLevelListStart.
            // Empty names are skipped, so a short list leaves blank rows.
            for (int i = 0; i <= 14; i++)
            {
                if (!string.IsNullOrEmpty(CustomHubListName[i + CustomLevelListStart]))
                {
                    int red = 200;
                    int blue = 200;
                    float num = 0f;
                    // With nothing selected, the row under the mouse turns pale yellow
                    // (255,255,150) and wobbles by 0.2. Once a hub is selected, hover is ignored
                    // and only the chosen row is drawn white.
                    if (CustomLevelListSelected == -16)
                    {
                        // Row i spans 90 + i*26.5 to 90 + (i+1)*26.5 in 600-high units, left of x
                        // 750 of 800 where the page column sits. Row 2 is 143–169.5, or 286–339
                        // pixels at a height of 1200.
                        if (MouseY() >= (90f + i * 26.5f) * GfxHeight / 600f && MouseY() < (90f + (i + 1) * 26.5f) * GfxHeight / 600f && MouseX() < 750 * GfxWidth / 800f)
                        {
                            red = 255;
                            blue = 150;
                            num = 0.2f;
                        }
                    }
                    else if (CustomLevelListSelected == i + CustomLevelListStart)
                    {
                        red = 255;
                        blue = 255;
                        num = 0f;
                    }
                    if (Widescreen)
                    {
                        DisplayText(CustomHubListName[i + CustomLevelListStart], -11f + num * Sin((MenuTimer % 360f)), 4.5f + num * Cos((MenuTimer % 360f)) + i * 1.5f, 0.7f, 1f, red, red, blue);
                    }
                    else
                    {
                        DisplayText(CustomHubListName[i + CustomLevelListStart], 1f + num * Sin((MenuTimer % 360f)), 4.5f + num * Cos((MenuTimer % 360f)) + i * 1.5f, 0.7f, 1f, red, red, blue);
                    }
                }
            }
            // The paging column appears only with more than 15 hubs; widescreen shifts it 12 units
            // right.
            if (NofCustomHubs > 15)
            {
                var widescreenOffset = 0;
                if (Widescreen)
                {
                    widescreenOffset = 12;
                }
                for (int i = 0; i <= 14; i++)
                {
                    DisplayText(":  :", 67 + widescreenOffset, 4.5f + i * 1.5f, 0.7f, 1f, 255, 255, 0);
                }
                // The Pg Up zone lies right of x 750 with y 82–142 in 800x600 units; Pg Dn below
                // uses y 422–482. The click handling tests the same zones.
                if (MouseX() > 750 * GfxWidth / 800f && MouseY() > 82 * GfxHeight / 600f && MouseY() < 142 * GfxHeight / 600f)
                {
                    DisplayText("Pg", 68 + widescreenOffset + 0.1f * Sin((MenuTimer % 360f)), 4.5f + 0.1f * Cos((MenuTimer % 360f)), 0.7f, 1f, 255, 255, 155);
                    DisplayText("Up", 68 + widescreenOffset + 0.1f * Sin((MenuTimer % 360f)), 4.5f + 0.1f * Cos((MenuTimer % 360f)) + 1.5f, 0.7f, 1f, 255, 255, 155);
                }
                else
                {
                    DisplayText("Pg", 68 + widescreenOffset, 4.5f, 0.7f, 1f, 200, 200, 200);
                    DisplayText("Up", 68 + widescreenOffset, 4.5f + 1.5f, 0.7f, 1f, 200, 200, 200);
                }
                DisplayText("--", 68 + widescreenOffset, 6.9f, 0.7f, 1f, 255, 255, 0);
                DisplayText("--", 68 + widescreenOffset, 23.1f, 0.7f, 1f, 255, 255, 0);
                if (MouseX() > 750 * GfxWidth / 800f && MouseY() > 422 * GfxHeight / 600f && MouseY() < 482 * GfxHeight / 600f)
                {
                    DisplayText("Pg", 68 + widescreenOffset + 0.1f * Sin((MenuTimer % 360f)), 24f + 0.1f * Cos((MenuTimer % 360f)), 0.7f, 1f, 255, 255, 155);
                    DisplayText("Dn", 68 + widescreenOffset + 0.1f * Sin((MenuTimer % 360f)), 1.5f + (24f + 0.1f * Cos((MenuTimer % 360f))), 0.7f, 1f, 255, 255, 155);
                }
                else
                {
                    DisplayText("Pg", 68 + widescreenOffset, 24f, 0.7f, 1f, 200, 200, 200);
                    DisplayText("Dn", 68 + widescreenOffset, 1.5f + 24f, 0.7f, 1f, 200, 200, 200);
                }
            }
            if (Widescreen)
            {
                DisplayText("-----------------------------------------------------------------------------------------------", -12f, 26.3f, 0.7f, 1f, 255, 255, 0);
            }
            else
            {
                DisplayText("-----------------------------------------------------------------------", 0f, 26.3f, 0.7f, 1f, 255, 255, 0);
            }
            // With a hub selected, the logo entity is shown with the hub's name and subtitle
            // centered beneath it. PLAY (x 270–370) and CANCEL (x 430–530) are offered below y
            // 540, and their offsets differ slightly between the two screen shapes.
            if (CustomLevelListSelected != -16)
            {
                ShowEntity(TitleMenuEntity[61]);
                DisplayText(CustomHubListName[CustomLevelListSelected], 25f - 0.5f * CustomHubListName[CustomLevelListSelected].Length, 19.3f, 1f, 1f, 255, 255, 0);
                DisplayText(CustomHubListSubTitle[CustomLevelListSelected], 25f - 0.5f * CustomHubListSubTitle[CustomLevelListSelected].Length, 20.3f, 1f, 1f, 200, 150, 0);
                if (Widescreen)
                {
                    if (MouseY() > 540 * GfxHeight / 600f && MouseX() > 270 * GfxWidth / 800f && MouseX() < 370 * GfxWidth / 800f)
                    {
                        DisplayText(">PLAY<", 15f + 0.1f * Sin((MenuTimer % 360f)), 22f + 0.1f * Cos((MenuTimer % 360f)), 1f, 1f, 255, 255, 100);
                    }
                    else
                    {
                        DisplayText("PLAY", 16f, 22f, 1f, 1f, 200, 200, 200);
                    }
                    if (MouseY() > 540 * GfxHeight / 600f && MouseX() > 430 * GfxWidth / 800f && MouseX() < 530 * GfxWidth / 800f)
                    {
                        DisplayText(">CANCEL<", 26.5f + 0.1f * Sin((MenuTimer % 360f)), 22f + 0.1f * Cos((MenuTimer % 360f)), 1f, 1f, 255, 255, 100);
                    }
                    else
                    {
                        DisplayText("CANCEL", 27.5f, 22f, 1f, 1f, 200, 200, 200);
                    }
                }
                else
                {
                    if (MouseY() > 540 * GfxHeight / 600f && MouseX() > 270 * GfxWidth / 800f && MouseX() < 370 * GfxWidth / 800f)
                    {
                        DisplayText(">PLAY<", 16f + 0.1f * Sin((MenuTimer % 360f)), 22f + 0.1f * Cos((MenuTimer % 360f)), 1f, 1f, 255, 255, 100);
                    }
                    else
                    {
                        DisplayText("PLAY", 17f, 22f, 1f, 1f, 200, 200, 200);
                    }
                    if (MouseY() > 540 * GfxHeight / 600f && MouseX() > 430 * GfxWidth / 800f && MouseX() < 530 * GfxWidth / 800f)
                    {
                        DisplayText(">CANCEL<", 25.5f + 0.1f * Sin((MenuTimer % 360f)), 22f + 0.1f * Cos((MenuTimer % 360f)), 1f, 1f, 255, 255, 100);
                    }
                    else
                    {
                        DisplayText("CANCEL", 26.5f, 22f, 1f, 1f, 200, 200, 200);
                    }
                }
            }
            else
            {
                // With no selection, the logo is hidden and only EXIT (x 350–460, below y 540) is
                // offered.
                HideEntity(TitleMenuEntity[61]);
                if (MouseY() > 540 * GfxHeight / 600f && MouseX() > 350 * GfxWidth / 800f && MouseX() < 460 * GfxWidth / 800f)
                {
                    DisplayText(" >EXIT<", 21f + 0.1f * Sin((MenuTimer % 360f)), 22f + 0.1f * Cos((MenuTimer % 360f)), 1f, 1f, 255, 255, 100);
                }
                else
                {
                    DisplayText(" EXIT", 22f, 22f, 1f, 1f, 200, 200, 200);
                }
            }
            Mouse1 = MouseDown(1);
            Mouse2 = MouseDown(2);
            // The wheel is read once per frame and handled below, independently of the click lock.
            int mouseScroll = MouseZSpeed();
            // Either button counts as a click; switching to NonResponsive makes the press act only
            // once until both buttons are released.
            if (Mouse1 || Mouse2)
            {
                if (MouseGameMode == MouseGameModes.Responsive)
                {
                    MouseGameMode = MouseGameModes.NonResponsive;
                    for (int i = 0; i <= 14; i++)
                    {
                        if (MouseY() >= (90f + i * 26.5f) * GfxHeight / 600f && MouseY() < (90f + (i + 1) * 26.5f) * GfxHeight / 600f && MouseX() < 750 * GfxWidth / 800f)
                        {
                            // Only a non-empty row changes the selection. The click sound still
                            // plays for any row hit, and the logo reloads whenever a hub is
                            // selected, even when the click lands on an empty row.
                            if (!string.IsNullOrEmpty(CustomHubListName[i + CustomLevelListStart]))
                            {
                                CustomLevelListSelected = i + CustomLevelListStart;
                            }
                            PlaySoundFXNow(130);
                            if (CustomLevelListSelected != -16)
                            {
                                // The previous logo texture is freed before the new one loads. The
                                // hub folder's hublogo.jpg is used if it exists; otherwise the
                                // default logo under Data/Graphics/logos named by LogoPath is
                                // loaded. The result is applied to entity 61.
                                FreeTexture(TitleMenuTexture[61]);
                                if (File.Exists(GlobalDirName + "/Custom/Hubs/" + CustomHubListFileName[CustomLevelListSelected] + "/hublogo.jpg"))
                                {
                                    TitleMenuTexture[61] = LoadTexture(GlobalDirName + "/Custom/Hubs/" + CustomHubListFileName[CustomLevelListSelected] + "/hublogo.jpg", 1);
                                }
                                else
                                {
                                    TitleMenuTexture[61] = MyLoadTexture("Data/Graphics/logos/" + LogoPath, 4);
                                }
                                EntityTexture(TitleMenuEntity[61], TitleMenuTexture[61], 0);
                            }
                        }
                    }
                    if (CustomLevelListSelected != -16)
                    {
                        if (MouseY() > 540 * GfxHeight / 600f && MouseX() > 270 * GfxWidth / 800f && MouseX() < 370 * GfxWidth / 800f)
                        {
                            PlaySoundFXNow(131);
                            // PLAY ends this menu before StartCustomHub runs.
                            EndCustomHubSelectMenu();
                            StartCustomHub();
                        }
                        if (MouseY() > 540 * GfxHeight / 600f && MouseX() > 430 * GfxWidth / 800f && MouseX() < 530 * GfxWidth / 800f)
                        {
                            PlaySoundFXNow(132);
                            // CANCEL only clears the selection; the list and scroll position stay
                            // as they are.
                            CustomLevelListSelected = -16;
                        }
                    }
                    else if (MouseY() > 540 * GfxHeight / 600f && MouseX() > 350 * GfxWidth / 800f && MouseX() < 460 * GfxWidth / 800f)
                    {
                        PlaySoundFXNow(132);
                        EndCustomHubSelectMenu();
                        MenuManager.SetContent(new GuiMainMenu());
                    }
                    // Page clicks are checked even with 15 or fewer hubs; the clamp below then
                    // returns the start to 0.
                    if (MouseX() > 750 * GfxWidth / 800f && MouseY() > 82 * GfxHeight / 600f && MouseY() < 142 * GfxHeight / 600f)
                    {
                    	CustomLevelListStart -= 15;
                        PlaySoundFXNow(130);
                    }
                    if (MouseX() > 750 * GfxWidth / 800f && MouseY() > 422 * GfxHeight / 600f && MouseY() < 482 * GfxHeight / 600f)
                    {
                        CustomLevelListStart += 15;
                        PlaySoundFXNow(130);
                    }
                }
            }
            // MouseZSpeed of -1 moves three rows down the list and 1 moves three rows up, but only
            // when the list is longer than one page.
            if (mouseScroll == -1 && NofCustomHubs > 15)
            {
                CustomLevelListStart += 3;
                PlaySoundFXNow(130);
            }
            if (mouseScroll == 1 && NofCustomHubs > 15)
            {
                CustomLevelListStart -= 3;
                PlaySoundFXNow(130);
            }
            // Keeps the last page full and the start never negative. With 20 hubs, a start of 15
            // becomes 5, showing hubs 5–19. With 10 hubs the upper limit is -5, and the second
            // check lifts the start to 0, so the lower bound has to be applied last.
            if (CustomLevelListStart > NofCustomHubs - 15)
            {
                CustomLevelListStart = NofCustomHubs - 15;
            }
            if (CustomLevelListStart < 0)
            {
                CustomLevelListStart = 0;
            }
            // F12 replaces the content with a new instance of this menu and plays the click sound.
            if (KeyDown(Keys.F12))
            {
                MenuManager.SetContent(new GuiCustomHubSelectMenu());
                PlaySoundFXNow(130);
            }
        }


    }
}
