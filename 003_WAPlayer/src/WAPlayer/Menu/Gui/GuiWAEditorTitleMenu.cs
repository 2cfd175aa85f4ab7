/*
 * Drives the editor's title screen. Init just runs OnInit, which puts the game into the in-game
 * menu state and resets the camera and lighting. OnInit also starts the menu music if a different
 * track is current, shows the shared title and star entities, and deletes menu icons 0 to 79.
 * Update advances MenuTimer, maps the mouse onto the 3D cursor and animates the stars, title and
 * icons. EndWAEditorTitleMenu hides the entities that OnInit showed. The entity arrays and timer
 * are the same static MenuDefine state the trailer uses.
 */
using QuaveRia;
using WAPlayer.Adventures;
using WAPlayer.Core;
using BlitzEngine;

namespace WAPlayer.Menu.Gui
{
    public class GuiWAEditorTitleMenu : GuiBase
    {
        public override void Init()
        {
            OnInit();
        }

        public override void OnInit()
        {
            //Main Variables

            AdventuresCore.GameMode = AdventuresCore.GameStates.InGameMenus;

            //Camera
            Blitz3D.PositionEntity(GlobalDefines.LevelCamera, 0, 0, 0, false);
            Blitz3D.RotateEntity(GlobalDefines.LevelCamera, 0, 0, 0, false);

            //Lighting
            Blitz3D.AmbientLight(255, 255, 255);
            Blitz3D.RotateEntity(Level.LevelLight, 35, -35, 0, false);
            Blitz3D.CameraFogMode(GlobalDefines.LevelCamera, 0);
            Blitz3D.CameraRange(GlobalDefines.LevelCamera, .1F, 1000);

            //Music

            if (SoundDefine.CurrentMusic != Player.MenuMusicTrack)
            {
                // Music restarts only when a different track is current and the music volume is
                // above zero. At volume 0 nothing plays, and CurrentMusic is set to -99 rather
                // than to the menu track.
                if (SoundDefine.GlobalMusicVolume2 > 0)
                {
                    if (Blitz3D.ChannelPlaying(SoundDefine.MusicChannel))
                    {
                        Blitz3D.StopChannel(SoundDefine.MusicChannel);
                    }

                    SoundDefine.CurrentMusic = Player.MenuMusicTrack;

                    SoundDefine.MusicChannel = Blitz3D.PlayMusic("Data/music/" + SoundDefine.CurrentMusic + ".ogg", 1);
                    Blitz3D.ChannelVolume(SoundDefine.MusicChannel, SoundDefine.GlobalMusicVolume);
                    SoundDefine.LevelMusicCustomVolume = 100;
                    SoundDefine.LevelMusicCustomPitch = 44;
                }
                else
                {
                    SoundDefine.CurrentMusic = -99;
                }
            }

            //Create title menu
            for (int i = 60; i <= 61; i++) //Wonderland edit text
            {
                Blitz3D.ShowEntity(MenuDefine.TitleMenuEntity[i]);
            }

            for (int i = 80; i <= 99; i++) //Stars
            {
                Blitz3D.ShowEntity(MenuDefine.TitleMenuEntity[i]);
            }

            for (int i = 0; i <= 79; i++) //Icons
            {
                MenuIcons.DeleteIcon(i);
            }

            Blitz3D.ShowEntity(AdventuresCore.MouseCursor);
            AdventuresCore.MouseCursorVisible = true;
        }

        public override void Update()
        {
            MenuDefine.MenuTimer++;

            // Click handling is re-enabled only once both mouse buttons are up, so a button still
            // held from the previous screen does not register as a click.
            if (!(Blitz3D.MouseDown(1)) && !(Blitz3D.MouseDown(2)))
            {
                Player.MouseGameMode = Player.MouseGameModes.Responsive;
            }

            //Update mouse cursor
            Blitz3D.PositionEntity(AdventuresCore.MouseCursor, -10 + 20 * ((float)(Blitz3D.MouseX()) / (float)(Player.GfxWidth)), 7.5f - 15 * ((float)(Blitz3D.MouseY()) / (float)(Player.GfxHeight)), 20, false);

            //Update stars
            for (int i = 81; i <= 99; i++)
            {
                // Stars drift down and left at half the trailer's rate; star 81 moves by
                // (-0.00405, -0.0081) per call.
                Blitz3D.TranslateEntity(MenuDefine.TitleMenuEntity[i], -(i / 20000F), -(i * 2 / 20000F), 0, false);

                // A star is recycled once it passes x < -14 or y < 0. Its replacement starts at y
                // = 14 with a random x in [-10, 20] and depth in [20, 30], and unlike the
                // trailer's stars it is not rescaled.
                if ((Blitz3D.EntityX(MenuDefine.TitleMenuEntity[i], false) < -14) || (Blitz3D.EntityY(MenuDefine.TitleMenuEntity[i], false) < 0))
                {
                    Blitz3D.FreeEntity(MenuDefine.TitleMenuEntity[i]);
                    MenuDefine.TitleMenuEntity[i] = Blitz3D.CopyEntity(GlobalGraphicsDefine.StarMesh, null);
                    Blitz3D.RotateEntity(MenuDefine.TitleMenuEntity[i], -90, 0, 0, false);
                    Blitz3D.EntityFX(MenuDefine.TitleMenuEntity[i], 1);
                    Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[i], GameMath.Rnd(-10F, 20F), 14, GameMath.Rnd(20F, 30F), false);
                }

                Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[i], 0, 1, 0, false);
            }

            //Animate title text
            Blitz3D.RotateEntity(MenuDefine.TitleMenuEntity[60], -90, 0, 0, false);
            // Resetting before turning keeps the title swinging within ±5 degrees instead of
            // piling up rotation.
            Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[60], 0, 5 * GameMath.Sin(MenuDefine.MenuTimer % 360), 0, false);

            //Animate menu icons
            for (int i = 0; i <= 3; i++)
            {
                // Icon slots 61 to 64 may be empty and are skipped when null. The swing is 12
                // degrees for even i and 16 for odd i. The speed factor .4 + (i % 3) / 6 gives
                // 0.4, 0.567, 0.733 and 0.4, and each icon starts 70 degrees further along its
                // cycle.
                if (MenuDefine.TitleMenuEntity[61 + i] != null)
                {
                    Blitz3D.RotateEntity(MenuDefine.TitleMenuEntity[61 + i], 0, (12 + ((i % 2) * 4)) * GameMath.Sin(((.4f + (i % 3) / 6F) * MenuDefine.MenuTimer + i * 70) % 360), 0, false);
                }
            }

            //Draw text
            string s = "@ 2008 Lanternfold Games";
            // x = 50 minus half the string length, so this 24-character string starts at 38.
            Particles.DisplayText(s, 50 - .5f * s.Length, 43, .5f, 1, 255, 255, 0);

            s = "www.lanternfold.example";
            Particles.DisplayText(s, 50 - .5f * s.Length, 44.5f, .5f, 1, 255, 255, 0);
        }

        /// <summary>
        /// Hides exactly the ranges OnInit showed, 60 to 61 and 80 to 99. The entities are kept
        /// rather than freed, and the icons deleted in OnInit are not recreated.
        /// </summary>
        public void EndWAEditorTitleMenu()
        {
            //Hide entities
            for (int i = 60; i <= 61; i++)
            {
                Blitz3D.HideEntity(MenuDefine.TitleMenuEntity[i]);
            }

            for (int i = 80; i <= 99; i++)
            {
                Blitz3D.HideEntity(MenuDefine.TitleMenuEntity[i]);
            }
        }
    }
}
