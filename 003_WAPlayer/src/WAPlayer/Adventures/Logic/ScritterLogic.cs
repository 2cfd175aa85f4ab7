/*
 * Each frame, a scritter's update first runs the Frozen counter. Values 1, -1 and 10001 start a
 * freeze, and 2 and 10002 end one. Other values outside 0 to 2 tick down by one and return early,
 * skipping the rest of the update. SubType then follows the Caged flag that CageLogic sets.
 * Becoming caged lowers the remaining-scritter count and adds 100 score; being freed undoes both
 * and tries to hop to a neighbouring tile. Last come a one-time collision setup and facing toward
 * the scritter's move direction or the player.
 */
using System;
using BlitzEngine;
using static BlitzEngine.Blitz3D;
using QuaveRia;
using static QuaveRia.GlobalDefines;
using static QuaveRia.GameMath;
using static QuaveRia.ObjectsWOITypeDefine;
using Particles = QuaveRia.Particles;
using Sound = WAPlayer.Core.Sound;
using static WAPlayer.Core.SoundDefine;
using static WAPlayer.Adventures.AdventuresCore;
using static WAPlayer.Adventures.ObjectsCore;
namespace WAPlayer.Adventures.Logic
{
    public class ScritterLogic : BaseLogic
    {
        public override void Update(int i, Level level, WOI woi)
        {
            // Indigo State
            if (woi.Active == 1001) // Indigo Green (transparent)
            {
                // This runs only for Active 1001: the scritter is opaque while Indigo is 0 and
                // faint otherwise.
                if (woi.Indigo == 0)
                {
                    EntityAlpha(woi.Entity, 1);
                }
                else
                {
                    EntityAlpha(woi.Entity, 0.2f);
                }
            }

            // Frozen
            if ((woi.Frozen == 1) ||
                (woi.Frozen == 10001) ||
                (woi.Frozen == -1))
            {
                // 10001 becomes 11000 and 1 becomes 1000. Both are above 2, so the countdown below
                // starts in the same call. Starting from 1000 it reaches 2 and thaws. Starting
                // from 11000 it reaches 10002 and thaws, staying at or above 10000, the range
                // CageLogic will not cage, until then.
                if (woi.Frozen == 10001)
                {
                    woi.Frozen = woi.Frozen + 999;
                }
                else
                {
                    woi.Frozen = 1000 * woi.Frozen;
                }
                // A frozen scritter gets a random tilt of up to 30 on pitch and roll, and is
                // raised to 0.3.
                woi.Pitch = Rand(-30, 30);
                woi.Roll = Rand(-30, 30);
                woi.Z = 0.3f;
            }

            if ((woi.Frozen == 2) ||
                (woi.Frozen == 10002))
            {
                // Thawing clears the tilt and height set when freezing.
                woi.Frozen = 0;
                woi.Pitch = 0;
                woi.Roll = 0;
                woi.Z = 0;
            }
            if ((woi.Frozen > 2) ||
                (woi.Frozen < 0))
            {
                // The early return means a frozen scritter does not react to cage changes, set up
                // collision or turn this frame.
                woi.Frozen--;
                return;
            }

            // Caged Scritter Logic
            if ((woi.Caged && (woi.SubType == 0)))
            {
                woi.SubType = 1; // caged lock
                NofScrittersInAdventure = NofScrittersInAdventure - 1;
                Sound.PlaySoundFX(101, woi.TileX, woi.TileY);
                Particles.AddParticle(14, (woi.TileX) + 0.5f, 1.6f, -(woi.TileY) - 0.5f, 0, 1, 0, 0.01f, 0, 0, 0.01f, 0, 0, 0, 50, 3, 255, 255, 255);
                PlayerScore = PlayerScore + 100;
                CurrentAdventureScore = CurrentAdventureScore + 100;
            }

            // Freed Scritter logic
            if ((!woi.Caged && (woi.SubType == 1)))
            {
                woi.SubType = 0;
                NofScrittersInAdventure++;
                PlayerScore = PlayerScore - 100;
                CurrentAdventureScore = CurrentAdventureScore - 100;
                // A hop is only tried when the scritter is not already moving. A random sign for
                // each axis varies which neighbour is tried first.
                if (woi.MovementTimer == 0)
                {
                    int xdir = 1;
                    int ydir = 1;
                    if (Rand(0, 100) < 50)
                    {
                        xdir = -1;
                    }
                    if (Rand(0, 100) < 50)
                    {
                        ydir = -1;
                    }
                    // The 3 by 3 scan takes the first tile CanObjectMoveToTile accepts. Setting m
                    // and n to 2 exits both loops. For example, with xdir = -1 and ydir = 1, the
                    // first tile tried is (TileX + 1, TileY - 1).
                    for (int m = -1; m <= 1; m++)
                    {
                        for (int n = -1; n <= 1; n++)
                        {
                            if (Objects_Tiles.CanObjectMoveToTile(i, woi.TileX + (m * xdir), woi.TileY + (n * ydir), true, true))
                            {
                                Objects_Tiles.MoveObjectToTile(i, woi.TileX + (m * xdir), woi.TileY + (n * ydir));
                                Sound.PlaySoundFX(100, woi.TileX, woi.TileY);
                                woi.MoveXGoal = woi.TileX + (m * xdir);
                                woi.MoveYGoal = woi.TileY + (n * ydir);
                                m = 2;
                                n = 2;
                            }
                        }
                    }
                }
            }
            // Immobile Scritters need movement and collision changed
            if (woi.TileTypeCollision == 0)
            {
                woi.TileTypeCollision = 24089;
                woi.TileX = (int)Floor((woi.X));
                woi.TileY = (int)Floor((woi.Y));
                woi.TileX2 = (int)Floor((woi.X));
                woi.TileY2 = (int)Floor((woi.Y));
                woi.MovementTimer = 0;
                woi.MovementSpeed = 50;
                woi.ObjectTypeCollision = 64; // Green Force Field
            }
            // Bob around
            if (woi.MovementTimer > 0)
            {
                // While moving, the height follows the absolute sine of the timer scaled by 360 /
                // 1000, up to 0.4. The scritter turns toward TileX2/TileY2 relative to its tile.
                woi.Z = 0 + 0.4f * Math.Abs(Sin(woi.MovementTimer * 360 / 1000));
                TurnObjectTowardDirection(i, woi.TileX2 - woi.TileX, woi.TileY2 - woi.TileY, 10, 0);
            }
            else //Mimic player
            {
                // When idle, the scritter turns to face the player's tile, with 6 passed where the
                // moving case passes 10.
                TurnObjectTowardDirection(i,
                    GameObjects[PlayerObject].TileX - woi.TileX,
                    GameObjects[PlayerObject].TileY - woi.TileY,
                    6, 0);
            }
        }
    }
}
