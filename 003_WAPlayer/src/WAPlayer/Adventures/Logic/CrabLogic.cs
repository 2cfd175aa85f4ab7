/*
 * Drives one crab object per frame. The first call is detected by a zero TileTypeCollision and
 * sets the collision masks, scale, movement type and tile fields; after that the same fields carry
 * the crab's state from call to call. Each call picks an animation from Frozen, MovementTimer and
 * CurrentAnim, then runs the freeze countdown, returning early while it lasts. Otherwise the crab
 * hops away when the player stands on it, dormant crabs wake up, and the adventure's crab count
 * and score are kept in step with the caged state. The last steps retarget chasing crabs, turn the
 * crab, and play a step sound when a move begins.
 */
using System;
using BlitzEngine;
using Sound = WAPlayer.Core.Sound;
using WAPlayer.Core;
using QuaveRia;


namespace WAPlayer.Adventures.Logic
{
    public class CrabLogic : BaseLogic
    {
        public override void Update(Int32 i, Level level, ObjectsWOITypeDefine.WOI woi)
        {
            if (woi.Active == 1001)
            {
                // Alpha is only rewritten while Active equals 1001: a nonzero Indigo gives 0.2,
                // and zero gives full opacity.
                if (woi.Indigo == 0) { Blitz3D.EntityAlpha(woi.Entity, 1.0f); }
                else { Blitz3D.EntityAlpha(woi.Entity, 0.2f); }
            }

            // TileTypeCollision doubles as the initialised flag. This block sets it to a nonzero
            // mask, so the block runs once per object.
            if (woi.TileTypeCollision == 0)
            {
                if (woi.SubType == 0)
                {
                    woi.TileTypeCollision = 24089;
                    woi.ObjectTypeCollision = 64;
                    switch (woi.ObjData[1])
                    {
                        case 0: { woi.MovementType = 0; break; }
                        case 1: { woi.MovementType = 14; break; }
                        case 2:
                        case 3: { woi.MovementType = 0; Blitz3D.AnimateMD2(woi.Entity, (Int32)AnimationModes.Pause, 1.0f, 48, 49, 0.0f); break; }
                    }
                    woi.XScale = 0.006f;
                    woi.YScale = 0.006f;
                    woi.ZScale = 0.006f;
                }
                else
                {
                    woi.TileTypeCollision = 24093;
                    woi.ObjectTypeCollision = 64;
                    switch (woi.ObjData[1])
                    {
                        case 0: { woi.MovementType = 32; break; }
                        case 1: { woi.MovementType = 14; break; }
                        case 2:
                        case 3: { woi.MovementType = 0; Blitz3D.AnimateMD2(woi.Entity, (Int32)AnimationModes.Pause, 1.0f, 48, 49, 0.0f); break; }
                    }
                }
                // The current tile and the second tile pair both start on the floored position, so
                // a fresh crab does not begin mid-move.
                woi.TileX = (Int32)GameMath.Floor(woi.X);
                woi.TileY = (Int32)GameMath.Floor(woi.Y);
                woi.TileX2 = (Int32)GameMath.Floor(woi.X);
                woi.TileY2 = (Int32)GameMath.Floor(woi.Y);
                woi.MovementTimer = 0;
                woi.CurrentAnim = 0;
                woi.MovementSpeed = 40;
            }

            // Any positive Frozen holds the slow two-frame loop, including the large countdown
            // values set below. CurrentAnim is reset so that normal animation restarts from idle
            // after a thaw.
            if (woi.Frozen > 0)
            {
                Blitz3D.AnimateMD2(woi.Entity, (Int32)AnimationModes.Loop, 0.01f, 1, 2, 0.0f);
                woi.CurrentAnim = 0;
            }
            else
            {
                // CurrentAnim works as a small state machine: 1 is the idle loop, 2 means a walk
                // has just started, 3 means the walk is running, 5-19 is a wake-up count and 20
                // ends the wake-up. Idle only starts when the crab is stopped and in state 0 or 3,
                // and never for dormant crabs (ObjData[1] of 2 or 3).
                if (woi.MovementTimer == 0 && (woi.CurrentAnim == 0 || woi.CurrentAnim == 3) && woi.ObjData[1] < 2)
                {
                    Blitz3D.AnimateMD2(woi.Entity, (Int32)AnimationModes.Loop, GameMath.Rnd(0.02f, 0.04f), 1, 13, 0.0f); woi.CurrentAnim = 1;
                }
                else
                {
                    // State 2 lasts a single frame, so the walk animation is not restarted every
                    // frame. State 3 lets the idle check above fire again once MovementTimer is
                    // back to 0.
                    if (woi.CurrentAnim == 2)      { woi.CurrentAnim = 3; }
                    else if (woi.MovementTimer > 0 && (woi.CurrentAnim == 0 || woi.CurrentAnim == 1 || woi.CurrentAnim == 20 ))
                    { Blitz3D.AnimateMD2(woi.Entity, (Int32)AnimationModes.Forward, 1.0f, 1, 30, 0.0f); woi.CurrentAnim = 2; }
                    else if (woi.CurrentAnim >= 5 && woi.CurrentAnim < 20) { woi.CurrentAnim++; }
                }
            }


            if (woi.Frozen == 1 || woi.Frozen == 10001 || woi.Frozen == -1)
            {
                if (woi.Frozen == 10001) { woi.Frozen += 999; }
                else { woi.Frozen = 1000 * woi.Frozen; }
                woi.Pitch = GameMath.Rand(-30, 30);
                woi.Roll = GameMath.Rand(-30, 30);
                woi.Z = 0.3f;
            }
            // The thaw clears tilt and height and puts the crab back in ObjData[1] mode 0 (awake
            // and standing). It also restores SubType 1's movement type.
            if (woi.Frozen == 2 || woi.Frozen == 10002)
            {
                woi.Frozen = 0;
                woi.Pitch = 0;
                woi.Roll = 0;
                woi.Z = 0.0f;
                woi.CurrentAnim = 0;
                woi.ObjData[1] = 0;
                if (woi.SubType == 1) {woi.MovementType = 32; }
            }

            // While a countdown runs, the rest of the update is skipped, so a frozen crab does not
            // flee, chase or turn.
            if (woi.Frozen > 2 || woi.Frozen < 0) { woi.Frozen--; return; }

            // The player overlap test compares continuous positions within half a tile on each
            // axis. Only a stationary crab with Status 0 reacts.
            if (woi.Status == 0 && woi.MovementTimer == 0 && Math.Abs(woi.X - ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].X) < 0.5 && Math.Abs(woi.Y - ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].Y) < 0.5)
            {
                // The random signs flip the scan order so the escape is not always toward the same
                // neighbour. For example, i_xi = -1 makes the first column tested (i_x = -1) the
                // one at TileX + 1.
                Int32 i_xi = 1;
                Int32 i_yi = 1;
                if (GameMath.Rand(0, 100) < 50) { i_xi = -1; }
                if (GameMath.Rand(0, 100) < 50) { i_yi = -1; }
                for (int i_x = -1 * 1; i_x <= 1 * 1; i_x++) for (int i_y = -1 * 1; i_y <= 1 * 1; i_y++)
                        {
                            if (!(i_x == 0 && i_y == 0))
                            {
                                if (Objects_Tiles.CanObjectMoveToTile(i, woi.TileX + i_x * i_xi, woi.TileY + i_y * i_yi, true, true))
                                {
                                    Objects_Tiles.MoveObjectToTile(i, woi.TileX + i_x * i_xi, woi.TileY + i_y * i_yi);
                                    woi.MoveXGoal = woi.TileX + i_x * i_xi;
                                    woi.MoveYGoal = woi.TileY + i_y * i_yi;
                                    // Setting both counters to 2 ends the inner loop and, after
                                    // the outer increment, the outer loop too, so only the first
                                    // free neighbour is used. If no neighbour is free, the crab
                                    // stays where it is.
                                    i_x = 1 * 2; i_y = 1 * 2;
                                }
                            }
                        }
            }

            if (woi.Status == 0)
            {
                switch (woi.ObjData[1])
                {
                    case 0:
                        {
                            // Chase is triggered for SubType 0 when the player's tile is at most 3
                            // columns and 5 rows away. With the crab at (10,10), a player at
                            // (13,15) triggers it and a player at (14,10) does not.
                            if (woi.SubType == 0 && Math.Abs(woi.TileX - ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].TileX) < 1 * 4 && Math.Abs(woi.TileY - ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].TileY) < 1 * 6)
                            {
                                woi.MovementType = 14;
                            }
                            break;
                        }
                    case 2:
                    {
                        // A dormant crab wakes when the player is within 3 tiles on both axes.
                        if (Math.Abs(woi.TileX - ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].TileX) < 1 * 4 && Math.Abs(woi.TileY - ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].TileY) < 1 * 4)
                        {
                            // The tile is vacated before ObjData[1] is cleared and then occupied
                            // at TileX2/TileY2, so the tile bookkeeping matches the now-awake
                            // crab.
                            Objects_Tiles.VacateObjectTile(i); woi.ObjData[1] = 0; Objects_Tiles.OccupyObjectTile(i, woi.TileX2, woi.TileY2);
                            if (woi.SubType == 0) { woi.MovementType = 14; } else { woi.MovementType = 32; }
                            Blitz3D.AnimateMD2(woi.Entity, (Int32)AnimationModes.Pause, -0.5f, 49, 31, 0.0f); woi.CurrentAnim = 5;
                            Blitz3D.SoundPitch(SoundDefine.SoundFX[116], GameMath.Rand(39000, 42000));
                            Sound.PlaySoundFX(116, (Int32)woi.X, (Int32)woi.Y);
                        }
                        break;
                    }
                }
            }

            // ObjData[0] records whether this crab has already been counted as caged. The crab
            // count and the 100-point score change therefore happen once per transition, not every
            // frame.
            if (woi.Caged == true && woi.ObjData[0] == 0)
            {
                woi.ObjData[0] = 1;
                AdventuresCore.NofCrabsInAdventure--;
                Sound.PlaySoundFX(101, woi.TileX, woi.TileY);
                Particles.AddParticle(14, woi.TileX + 0.5f, 1.6f, -woi.TileY - 0.5f, 0f, 1f, 0f, 0.01f, 0f, 0f, 0.01f, 0f, 0f, 0f, 50, 3, 255, 255, 255);
                AdventuresCore.PlayerScore += 100; AdventuresCore.CurrentAdventureScore += 100;
            }
            // Leaving the cage reverses the count and score exactly. If the crab is stationary, it
            // then tries to hop to a neighbouring tile picked in random order.
            if (woi.Caged == false && woi.ObjData[0] == 1)
            {
                woi.ObjData[0] = 0;
                AdventuresCore.NofCrabsInAdventure++;
                AdventuresCore.PlayerScore -= 100; AdventuresCore.CurrentAdventureScore -= 100;
                if (woi.MovementTimer == 0)
                {
                    Int32 i_xi = 1;
                    Int32 i_yi = 1;
                    if (GameMath.Rand(0, 100) < 50) { i_xi = -1; }
                    if (GameMath.Rand(0, 100) < 50) { i_yi = -1; }
                    for (int i_x = -1 * 1; i_x <= 1 * 1; i_x++) for (int i_y = -1 * 1; i_y <= 1 * 1; i_y++)
                    {
                        if (Objects_Tiles.CanObjectMoveToTile(i, woi.TileX + i_x * i_xi, woi.TileY + i_y * i_yi, true, true))
                        {
                            Objects_Tiles.MoveObjectToTile(i, woi.TileX + i_x * i_xi, woi.TileY + i_y * i_yi);
                            woi.MoveXGoal = woi.TileX + i_x * i_xi;
                            woi.MoveYGoal = woi.TileY + i_y * i_yi;
                            i_x = 1 * 2; i_y = 1 * 2;
                        }
                    }
                }
            }

            // In chase mode the goal is set to the player's current tile on every frame.
            if (woi.MovementType == 14)
            {
                woi.MoveXGoal = ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].TileX;
                woi.MoveYGoal = ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].TileY;
            }

            // Status 2 lowers the model and clears the level logic value under it on every frame.
            if (woi.Status == 2)
            {
                woi.Z = -0.1f;
                AdventuresCore.LevelTileLogic[woi.TileX, woi.TileY] = 0;
            }

            if (woi.Status == 0 && woi.ObjData[1] < 2)
            {
                woi.Z = 0.0f;
                if (woi.MovementTimer > 0)
                {
                    // While moving, the heading passed is the negated tile difference
                    // TileX2-TileX, TileY2-TileY. When still, the crab turns toward the player
                    // using a smaller rate argument (6 instead of 10).
                    ObjectsCore.TurnObjectTowardDirection(i, -(woi.TileX2 - woi.TileX), -(woi.TileY2 - woi.TileY), 10, 0);
                }
                else
                {
                    ObjectsCore.TurnObjectTowardDirection(i, -(ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].X - woi.X), -(ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].Y - woi.Y), 6, 0);
                }
            }

            // Data10 holds last frame's MovementTimer, so the step sound plays only on the frame a
            // move starts (0 before, above 0 now). SubType 1 uses the lower pitch.
            if (woi.MovementTimer > 0 && woi.Data10 == 0)
            {
                if (woi.SubType == 0) { Blitz3D.SoundPitch(SoundDefine.SoundFX[115], 20000); } else { Blitz3D.SoundPitch(SoundDefine.SoundFX[115], 18000); }
                Blitz3D.SoundVolume(SoundDefine.SoundFX[115], 0.1f);
                Sound.PlaySoundFX(115, (Int32)woi.X, (Int32)woi.Y);
            }
            woi.Data10 = woi.MovementTimer;
        }
    }
}
