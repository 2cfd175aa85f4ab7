/*
 * Gives full-screen menus their shared setup after init. It closes any open rucksack, enters the
 * in-game menu state, hides the dialog backdrop and shows the title entities outside TurokMenu. It
 * also switches music to the menu track and resets the camera, lighting and icons. Subclasses such
 * as GuiProfileNameWarn then animate those title entities.
 */
using BlitzEngine;
using QuaveRia;
using WAPlayer.Adventures;
using WAPlayer.Core;

namespace WAPlayer.Menu.Gui
{
    public abstract class GuiScreen : GuiBase
    {
        public override void PostInit()
        {
            // The rucksack is closed first so that OldGameMode records InGame rather than a
            // rucksack state.
            if (AdventuresCore.GameMode == AdventuresCore.GameStates.RucksackOpen ||
                AdventuresCore.GameMode == AdventuresCore.GameStates.RucksackSwap)
            {
                AdventuresCore.GameMode = AdventuresCore.GameStates.InGame;
                MenuIcons.CloseRucksack(8);
            }

            AdventuresCore.OldGameMode = AdventuresCore.GameMode;
            AdventuresCore.GameMode = AdventuresCore.GameStates.InGameMenus;
            MenuDefine.IconSize[9] = 1;
            MenuDefine.DialogTimer = 0;
            MenuDefine.IconHelpText[9] = "Close";
            float extraWidth = 0f;
            Surface surface = Blitz3D.GetSurface(MenuDefine.DialogBackgroundEntity, 0x1);
            // The backdrop quad is sized from the item count as in GuiOverwriteWarn, but here it
            // is hidden instead of shown.
            Blitz3D.VertexCoords(surface, 0, -2.2f - extraWidth, 0.2f + 0.16f * MenuDefine.CurrentMenuNofItems,
                5f);
            Blitz3D.VertexCoords(surface, 1, 2.2f + extraWidth, 0.2f + 0.16f * MenuDefine.CurrentMenuNofItems,
                5f);
            Blitz3D.VertexCoords(surface, 2, -2.2f - extraWidth, -0.16f * MenuDefine.CurrentMenuNofItems, 5f);
            Blitz3D.VertexCoords(surface, 3, 2.2f + extraWidth, -0.16f * MenuDefine.CurrentMenuNofItems, 5f);
            Blitz3D.HideEntity(MenuDefine.DialogBackgroundEntity);
            // Outside TurokMenu, the 22 entities 78 to 99 are shown, whereas TurokMenu uses the
            // plane in slot 0.
            if (MenuDefine.menuType != Episodes.TurokMenu)
            {
                int i;
                
                for (i = 78; i <= 99; ++i)
                {
                    Blitz3D.ShowEntity(MenuDefine.TitleMenuEntity[i]);
                }
            }

            // Music changes only when the menu track is not already current, so reopening a menu
            // does not restart it. When GlobalMusicVolume2 is zero or less, nothing plays and
            // CurrentMusic is set to -99.
            if (SoundDefine.CurrentMusic != Player.MenuMusicTrack)
            {
                if (SoundDefine.GlobalMusicVolume2 > 0)
                {
                    if (Blitz3D.ChannelPlaying(SoundDefine.MusicChannel))
                    {
                        Blitz3D.StopChannel(SoundDefine.MusicChannel);
                    }

                    SoundDefine.CurrentMusic = Player.MenuMusicTrack;
                    // The track number forms the file name, so track 7 loads Data/music/7.ogg.
                    SoundDefine.MusicChannel = Blitz3D.PlayMusic("Data/music/" + SoundDefine.CurrentMusic.ToString() +
                                                                 ".ogg", 1f);
                    Blitz3D.ChannelVolume(SoundDefine.MusicChannel, SoundDefine.GlobalMusicVolume);
                    SoundDefine.LevelMusicCustomVolume = 100;
                    SoundDefine.LevelMusicCustomPitch = 44;
                }
                else
                {
                    SoundDefine.CurrentMusic = -99;
                }
            }

            // The camera goes to the origin unrotated, with full ambient light, no fog and a 0.1
            // to 1000 range, regardless of the prior level state.
            Blitz3D.PositionEntity(GlobalDefines.LevelCamera, 0f, 0f, 0f, false);
            Blitz3D.RotateEntity(GlobalDefines.LevelCamera, 0f, 0f, 0f, false);
            Blitz3D.AmbientLight(255f, 255f, 255f);
            Blitz3D.RotateEntity(Level.LevelLight, 35f, -35f, 0f, false);
            Blitz3D.CameraFogMode(GlobalDefines.LevelCamera, 0);
            Blitz3D.CameraRange(GlobalDefines.LevelCamera, 0.1f, 1000f);
            int slot;

            // All 80 icon slots, 0 to 79, are deleted.
            for (slot = 0; slot <= 79; ++slot)
            {
                MenuIcons.DeleteIcon(slot);
            }

            MenuDefine.DialogBackgroundSize = 70;
        }
    }
}
