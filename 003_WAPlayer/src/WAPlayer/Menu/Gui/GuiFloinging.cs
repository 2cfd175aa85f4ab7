/*
 * Lets the player pick a completed adventure to replay. Adventure numbers run from 1 to 499, and a
 * number is accepted only when AdventureCompleted marks it and its master.dat file exists; the
 * first string in that file is the displayed name. OnInit finds the first accepted adventure, or
 * sets a fixed name for the built-in episodes, then leaves any rucksack state, switches to
 * InGameMenus and sizes the dialog backdrop. On each frame OnUpdate animates the title scenery,
 * draws the text and tests a mouse press against fixed screen boxes. The choice is held in the
 * shared CurrentReplayAdventure.
 */
using BlitzEngine;
using Sound = WAPlayer.Core.Sound;
using System.IO;
using WAPlayer.Adventures;
using WAPlayer.Core;
using QuaveRia;
using static WAPlayer.Adventures.AdventuresCore;
using static QuaveRia.WAExtensions;

namespace WAPlayer.Menu.Gui
{
    public class GuiFloinging : GuiBase
    {
        public GuiFloinging()
        {
            EndLevelOnClose = false;
        }

        /// <summary>
        /// Builds the master.dat path for CurrentReplayAdventure. While InCustomHub is set it
        /// points into the GlobalDirName/Custom/Hubs folder named by InCustomHubNameTruncated;
        /// otherwise it points under Player.AdvDirPath. Every step in OnUpdate both tests and opens
        /// this path.
        /// </summary>
        private static string ReplayMasterPath()
        {
            return MenuDefine.InCustomHub ? GlobalDefines.GlobalDirName + @"/Custom/Hubs/" + MenuDefine.InCustomHubNameTruncated + @"/Adventure" + CurrentReplayAdventure + @"/master.dat" : Player.AdvDirPath + @"/Adventure" + CurrentReplayAdventure + @"/master.dat";
        }

        public override void OnInit()
        {
            MenuDefine.CurrentMenuNofItems = 8;
            // Default for the built-in episodes: no search runs, so the stats drawn in OnUpdate
            // are those of adventure 1 under the fixed name.
            AdventuresCore.CurrentReplayAdventure = 1;
            switch (GlobalDefines.WAEpisode)
            {
                case Episodes.Custom:
                    if (GlobalDefines.CompleteCustomHub)
                    {
                        // Starting at 0 makes the pre-increment test 1 first. The scan stops at
                        // the lowest number that is completed and has a master.dat under
                        // Player.AdvDirPath. It has no upper bound, so at least one such adventure
                        // must exist.
                        AdventuresCore.CurrentReplayAdventure = 0;
                        do
                        {
                            AdventuresCore.CurrentReplayAdventure++;
                        } while (!AdventuresCore.AdventureCompleted[AdventuresCore.CurrentReplayAdventure] || !File.Exists(Player.AdvDirPath + @"/Adventure" + CurrentReplayAdventure + @"/master.dat"));
                        using (BinaryReader file = new BinaryReader(File.OpenRead(Player.AdvDirPath + @"/Adventure" + CurrentReplayAdventure + @"/master.dat")))
                        {
                            // The adventure name is the first string stored in master.dat, read by
                            // ReadBlitzString.
                            AdventuresCore.CurrentReplayAdventureName = file.ReadBlitzString();
                        }
                    }
                    else
                    {
                        // Same scan, but checked against the hub folder under
                        // GlobalDirName/Custom/Hubs.
                        AdventuresCore.CurrentReplayAdventure = 0;
                        do
                        {
                            AdventuresCore.CurrentReplayAdventure++;
                        } while (!AdventuresCore.AdventureCompleted[AdventuresCore.CurrentReplayAdventure] || !File.Exists(GlobalDefines.GlobalDirName + @"/Custom/Hubs/" + MenuDefine.InCustomHubNameTruncated + @"/Adventure" + CurrentReplayAdventure + @"/master.dat"));
                        using (BinaryReader file = new BinaryReader(File.OpenRead(GlobalDefines.GlobalDirName + @"/Custom/Hubs/" + MenuDefine.InCustomHubNameTruncated + @"/Adventure" + CurrentReplayAdventure + @"/master.dat")))
                        {
                            AdventuresCore.CurrentReplayAdventureName = file.ReadBlitzString();
                        }
                    }
                    break;
                case Episodes.Episode1:
                    AdventuresCore.CurrentReplayAdventureName = "Stinker Rescue";
                    break;
                case Episodes.Episode2:
                    AdventuresCore.CurrentReplayAdventureName = "Stalagmite Cavern";
                    break;
                case Episodes.Episode3:
                    AdventuresCore.CurrentReplayAdventureName = "Bridge Control Alpha";
                    break;
            }
            // Closing the rucksack first means OldGameMode records InGame rather than a rucksack
            // state.
            if (GameMode == GameStates.RucksackOpen || GameMode == GameStates.RucksackSwap)
            {
                GameMode = GameStates.InGame;
                MenuIcons.CloseRucksack();
            }
            OldGameMode = GameMode;
            GameMode = GameStates.InGameMenus;
            MenuDefine.IconSize[9] = 1;
            MenuDefine.DialogTimer = 0;
            MenuDefine.IconHelpText[9] = @"Close";
            float Dx;
            Dx = 0.0f;
            // Widescreen widens the backdrop by 0.8 on each side, from ±2.2 to ±3.0.
            if (GlobalDefines.Widescreen)
            {
                Dx = 0.8f;
            }
            Surface Surf;
            // Reshapes the dialog quad at depth 5. Vertices 0 and 1 form the top edge and 2 and 3
            // the bottom, and the height grows by 0.16 per row. With 8 rows the top is 0.2 + 1.28
            // = 1.48 and the bottom is -1.28.
            Surf = Blitz3D.GetSurface(MenuDefine.DialogBackgroundEntity, 1);
            Blitz3D.VertexCoords(Surf, 0, -2.2f - Dx, 0.2f + 0.16f * MenuDefine.CurrentMenuNofItems, 5);
            Blitz3D.VertexCoords(Surf, 1, 2.2f + Dx, 0.2f + 0.16f * MenuDefine.CurrentMenuNofItems, 5);
            Blitz3D.VertexCoords(Surf, 2, -2.2f - Dx, -0.16f * MenuDefine.CurrentMenuNofItems, 5);
            Blitz3D.VertexCoords(Surf, 3, 2.2f + Dx, -0.16f * MenuDefine.CurrentMenuNofItems, 5);
            Blitz3D.ShowEntity(MenuDefine.DialogBackgroundEntity);
            MenuDefine.DialogBackgroundSize = 70;
        }

        public override bool OnUpdate()
        {
            string S;
            Blitz3D.ShowEntity(AdventuresCore.MouseCursor);
            AdventuresCore.MouseCursorVisible = true;
            // Only the block that matches menuType runs, animating that episode's title scenery;
            // no block handles Episode1.
            if (MenuDefine.menuType == Episodes.Custom)
            {
                Blitz3D.EntityAlpha(MenuDefine.TitleMenuEntity[1], 1.0f);
                Blitz3D.EntityAlpha(MenuDefine.TitleMenuEntity[2], 1.0f);
                Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[1], 0.0f, 0.04f, 0.0f, false);
                Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[79], 0.0f, 0.0f, 0.006f, false);
                Blitz3D.HideEntity(MenuDefine.TitleMenuEntity[1]);
                Blitz3D.HideEntity(MenuDefine.TitleMenuEntity[2]);
                // Entities 81 to 99 drift left and down each frame by i/10000 and 2i/10000, so
                // higher indices fall faster: 81 drops 0.0162 per frame and 99 drops 0.0198.
                for (int i = 81; i <= 99; i++)
                {
                    Blitz3D.TranslateEntity(MenuDefine.TitleMenuEntity[i], -(i / 10000.0f), -(i * 2 / 10000.0f), 0.0f, false);
                    // A star that passes below y -12 is freed and replaced by a fresh StarMesh
                    // copy at y 65, z 145, with a random x between -60 and 90 and a scale between
                    // 0.8 and 1, so the field keeps looping.
                    if (Blitz3D.EntityY(MenuDefine.TitleMenuEntity[i], false) < -12.0f)
                    {
                        Blitz3D.FreeEntity(MenuDefine.TitleMenuEntity[i]);
                        MenuDefine.TitleMenuEntity[i] = Blitz3D.CopyEntity(GlobalGraphicsDefine.StarMesh);
                        Blitz3D.RotateEntity(MenuDefine.TitleMenuEntity[i], -90.0f, 0.0f, 0.0f, false);
                        float Sc;
                        Sc = GameMath.Rnd(0.8f, 1.0f);
                        Blitz3D.ScaleEntity(MenuDefine.TitleMenuEntity[i], Sc, Sc, Sc, false);
                        Blitz3D.EntityFX(MenuDefine.TitleMenuEntity[i], 1);
                        Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[i], GameMath.Rnd(-60.0f, 90.0f), 65.0f, 145.0f, false);
                    }
                    Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[i], 0.0f, 0.5f, 0.0f, false);
                }
                // Setting the absolute rotation before the relative turn keeps entity 60's yaw at
                // exactly 5*sin(timer), swinging within ±5 degrees instead of adding up over
                // frames.
                Blitz3D.RotateEntity(MenuDefine.TitleMenuEntity[60], -90.0f, 0.0f, 0.0f, false);
                Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[60], 0.0f, 5 * GameMath.Sin(MenuDefine.MenuTimer % 360), 0.0f, false);
            }
            if (MenuDefine.menuType == Episodes.Episode2)
            {
                // Entity 79 bobs around (30, -10, 10), swinging ±2 on x and ±6 on z; dividing the
                // timers by 3 and 10 slows the motion.
                Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[79], 30 + 2 * GameMath.Sin(MenuDefine.MenuTimer / 3 % 360), -10, 10 + 6 * GameMath.Cos(MenuDefine.MenuTime / 10 % 360), false);
                for (int i = 81; i <= 99; i++)
                {
                    Blitz3D.TranslateEntity(MenuDefine.TitleMenuEntity[i], -(i / 10000.0f), -(i * 2 / 10000.0f), 0.0f, false);
                    if (Blitz3D.EntityY(MenuDefine.TitleMenuEntity[i], false) < -12.0f)
                    {
                        Blitz3D.FreeEntity(MenuDefine.TitleMenuEntity[i]);
                        MenuDefine.TitleMenuEntity[i] = Blitz3D.CopyEntity(GlobalGraphicsDefine.StarMesh);
                        Blitz3D.RotateEntity(MenuDefine.TitleMenuEntity[i], -90.0f, 0.0f, 0.0f, false);
                        float Sc;
                        Sc = GameMath.Rnd(0.8f, 1.0f);
                        Blitz3D.ScaleEntity(MenuDefine.TitleMenuEntity[i], Sc, Sc, Sc, false);
                        Blitz3D.EntityFX(MenuDefine.TitleMenuEntity[i], 1);
                        Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[i], GameMath.Rnd(-60.0f, 90.0f), 65.0f, 145.0f, false);
                    }
                    Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[i], 0.0f, 0.5f, 0.0f, false);
                }
                Blitz3D.RotateEntity(MenuDefine.TitleMenuEntity[60], -90.0f, 0.0f, 0.0f, false);
                Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[60], 0.0f, 5 * GameMath.Sin(MenuDefine.MenuTimer % 360), 0.0f, false);
            }
            if (MenuDefine.menuType == Episodes.Episode3)
            {
                // Scrolls texture 79 vertically by one full repeat every 3600 timer ticks; at tick
                // 1800 the offset is -0.5.
                Blitz3D.PositionTexture(MenuDefine.TitleMenuTexture[79], 0.0f, -(MenuDefine.MenuTimer % 3600) / 3600.0f);
                for (int i = 81; i <= 99; i++)
                {
                    // Here stars fly toward the camera along z: index 81 moves 0.405 per frame and
                    // 99 moves 0.495. Outside z 1 to 170 they are made transparent, and once below
                    // 0.1 they restart at z 175 at a random x and y.
                    Blitz3D.TranslateEntity(MenuDefine.TitleMenuEntity[i], 0.0f, 0.0f, -(i / 200.0f), false);
                    if (Blitz3D.EntityZ(MenuDefine.TitleMenuEntity[i], false) < 1.0f)
                    {
                        Blitz3D.EntityAlpha(MenuDefine.TitleMenuEntity[i], 0.0f);
                    }
                    if (Blitz3D.EntityZ(MenuDefine.TitleMenuEntity[i], false) > 170.0f)
                    {
                        Blitz3D.EntityAlpha(MenuDefine.TitleMenuEntity[i], 0.0f);
                    }
                    if (Blitz3D.EntityZ(MenuDefine.TitleMenuEntity[i], false) < 0.1f)
                    {
                        Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[i], GameMath.Rnd(-50.0f, 50.0f), GameMath.Rnd(-10.0f, 50.0f), 175.0f, false);
                    }
                    Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[i], 0.0f, 0.5f, 0.0f, false);
                }
                Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[78], 0.1f, -0.15f, 0.02f, false);
                Blitz3D.RotateEntity(MenuDefine.TitleMenuEntity[60], -90.0f, 0.0f, 0.0f, false);
                Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[60], 0.0f, 5 * GameMath.Sin(MenuDefine.MenuTimer % 360), 0.0f, false);
            }
            S = @"Select Adventure To Replay:";
            // The x value is a starting column that centres the string on a 50-column line; for
            // example, the 8-character <CANCEL> starts at (50-8)/2 = 21.
            Particles.DisplayText(S, (50 - S.Length) / 2.0f, 7, 1.0f, 1.0f, 255, 255, 0);
            S = CurrentReplayAdventureName;
            Particles.DisplayText(S, (50 - S.Length) / 2.0f, 9, 1.0f, 1.0f, 255, 255, 255);
            // The stats come from per-adventure arrays indexed by CurrentReplayAdventure.
            S = @"Coins: " + AdventureCompletedCoins[CurrentReplayAdventure] + @" of " + AdventureCompletedCoinsTotal[CurrentReplayAdventure];
            S += @", Gems: " + AdventureCompletedGems[CurrentReplayAdventure] + @" of " + AdventureCompletedGemsTotal[CurrentReplayAdventure];
            S += @", Score: " + AdventureCompletedScore[CurrentReplayAdventure];
            Particles.DisplayText(S, (50 - S.Length) / 2.0f, 10, 1.0f, 1.0f, 255, 255, 255);
            // The widescreen row only widens the gaps between the labels; the hit boxes below keep
            // the same screen fractions.
            if (GlobalDefines.Widescreen)
            {
                S = @"<Back 10>       <Back>       <PLAY>       <Next>       <Next 10>";
            }
            else
            {
                S = @"<Back 10>   <Back>   <PLAY>   <Next>   <Next 10>";
            }
            Particles.DisplayText(S, (50 - S.Length) / 2.0f, 12, 1.0f, 1.0f, 255, 255, 0);
            S = @"<CANCEL>";
            Particles.DisplayText(S, (50 - S.Length) / 2.0f, 14, 1.0f, 1.0f, 255, 255, 0);
            // This block runs only while the mouse mode is Responsive. Setting it to NonResponsive
            // stops the same press from acting again on later frames until the mode is set back.
            if (Player.MouseGameMode == Player.MouseGameModes.Responsive && Player.Mouse1)
            {
                Player.MouseGameMode = Player.MouseGameModes.NonResponsive;
                // Hit boxes compare the mouse position as a fraction of the window size. This one
                // is <CANCEL> (x 0.42 to 0.58, y 0.59 to 0.65), and it leaves 0 in
                // CurrentReplayAdventure before closing the menu.
                if ((float)Blitz3D.MouseX() / Player.GfxWidth > 0.42f && (float)Blitz3D.MouseX() / Player.GfxWidth < 0.58f && (float)Blitz3D.MouseY() / Player.GfxHeight > 0.59f && (float)Blitz3D.MouseY() / Player.GfxHeight < 0.65f)
                {
                    AdventuresCore.CurrentReplayAdventure = 0;
                    Menu.EndMenu();
                    Sound.PlaySoundFXNow(130);
                }
                // Next (x 0.62 to 0.75 on the button row, y 0.5 to 0.56). The number steps upward
                // and wraps from 500 back to 1. It stops only on a completed adventure whose
                // master.dat exists at ReplayMasterPath.
                if ((float)Blitz3D.MouseX() / Player.GfxWidth > 0.62f && (float)Blitz3D.MouseX() / Player.GfxWidth < 0.75f && (float)Blitz3D.MouseY() / Player.GfxHeight > 0.5f && (float)Blitz3D.MouseY() / Player.GfxHeight < 0.56f)
                {
                    do
                    {
                        AdventuresCore.CurrentReplayAdventure++;
                        if (CurrentReplayAdventure == 500) { AdventuresCore.CurrentReplayAdventure = 1; }
                    } while (!AdventureCompleted[AdventuresCore.CurrentReplayAdventure] || !File.Exists(ReplayMasterPath()));
                    // The name is reloaded once, after the loop has settled on the new adventure.
                    using (BinaryReader file = new BinaryReader(File.OpenRead(ReplayMasterPath())))
                    {
                        AdventuresCore.CurrentReplayAdventureName = file.ReadBlitzString();
                    }
                }
                // Next 10 (x above 0.8) repeats the whole search ten times, so it skips ten
                // accepted adventures rather than ten numbers. With only 3, 7 and 12 accepted, ten
                // steps from 3 land on 7.
                if ((float)Blitz3D.MouseX() / Player.GfxWidth > 0.8f && (float)Blitz3D.MouseY() / Player.GfxHeight > 0.5f && (float)Blitz3D.MouseY() / Player.GfxHeight < 0.56f)
                {
                    for (int i = 1; i <= 10; i++)
                    {
                        do
                        {
                            AdventuresCore.CurrentReplayAdventure++;
                            if (CurrentReplayAdventure == 500) { AdventuresCore.CurrentReplayAdventure = 1; }
                        } while (!AdventureCompleted[AdventuresCore.CurrentReplayAdventure] || !File.Exists(ReplayMasterPath()));
                    }
                    using (BinaryReader file = new BinaryReader(File.OpenRead(ReplayMasterPath())))
                    {
                        AdventuresCore.CurrentReplayAdventureName = file.ReadBlitzString();
                    }
                }
                // Back (x 0.25 to 0.38) mirrors Next and wraps from 0 up to 499, so numbers cycle
                // over 1 to 499 in both directions.
                if ((float)Blitz3D.MouseX() / Player.GfxWidth > 0.25f && (float)Blitz3D.MouseX() / Player.GfxWidth < 0.38f && (float)Blitz3D.MouseY() / Player.GfxHeight > 0.5f && (float)Blitz3D.MouseY() / Player.GfxHeight < 0.56f)
                {
                    do
                    {
                        AdventuresCore.CurrentReplayAdventure--;
                        if (CurrentReplayAdventure == 0) { AdventuresCore.CurrentReplayAdventure = 499; }
                    } while (!AdventureCompleted[AdventuresCore.CurrentReplayAdventure] || !File.Exists(ReplayMasterPath()));
                    using (BinaryReader file = new BinaryReader(File.OpenRead(ReplayMasterPath())))
                    {
                        AdventuresCore.CurrentReplayAdventureName = file.ReadBlitzString();
                    }
                }
                // Back 10 (x below 0.2) runs the backward search ten times.
                if ((float)Blitz3D.MouseX() / Player.GfxWidth < 0.2f && (float)Blitz3D.MouseY() / Player.GfxHeight > 0.5f && (float)Blitz3D.MouseY() / Player.GfxHeight < 0.56f)
                {
                    for (int i = 1; i <= 10; i++)
                    {
                        do
                        {
                            AdventuresCore.CurrentReplayAdventure--;
                            if (CurrentReplayAdventure == 0) { AdventuresCore.CurrentReplayAdventure = 499; }
                        } while (!AdventureCompleted[AdventuresCore.CurrentReplayAdventure] || !File.Exists(ReplayMasterPath()));
                    }
                    using (BinaryReader file = new BinaryReader(File.OpenRead(ReplayMasterPath())))
                    {
                        AdventuresCore.CurrentReplayAdventureName = file.ReadBlitzString();
                    }
                }
                // PLAY (x 0.44 to 0.56). The menu is closed first, then command 8 is issued with
                // the chosen adventure number.
                if ((float)Blitz3D.MouseX() / Player.GfxWidth > 0.44f && (float)Blitz3D.MouseX() / Player.GfxWidth < 0.56f && (float)Blitz3D.MouseY() / Player.GfxHeight > 0.5f && (float)Blitz3D.MouseY() / Player.GfxHeight < 0.56f)
                {
                    Menu.EndMenu();
                    Commands.ActivateCommand(8, AdventuresCore.CurrentReplayAdventure);
                    Sound.PlaySoundFXNow(42);
                }
            }
            return true;
        }
    }
}
