/*
 * Runs the per-update behaviour of a walking creature that can fade, freeze, follow a goal tile,
 * be flown, and spit projectiles at the player. While Frozen is above 2 or below 0 the update only
 * counts down and returns, skipping everything after it. Movement goals arrive packed in Data10
 * and are unpacked outside dialog. The attack uses Timer as a phase clock and ObjData[4] and
 * ObjData[5] to hold an aim latched between phases, and ObjData[3] remembers the previous
 * MovementTimer so a step sound plays when movement starts.
 */
using System;
using QuaveRia;
using BlitzEngine;
using Sound = WAPlayer.Core.Sound;
using WAPlayer.Core;
using WAPlayer.Menu;

namespace WAPlayer.Adventures.Logic
{
    public class ThwartLogic : BaseLogic
    {
        public override void Update(int i, Level level, ObjectsWOITypeDefine.WOI woi)
        {
            if (woi.Active == 1001)
            {
                if (woi.Indigo == 0)
                    Blitz3D.EntityAlpha(woi.Entity, 1f);
                else
                    Blitz3D.EntityAlpha(woi.Entity, 0.2f);
            }

            // A freeze starts on 1, -1 or 10001: 1 becomes 1000, -1 becomes -1000 and 10001
            // becomes 11000. The countdown below then subtracts one in this same update.
            if (woi.Frozen == 1 || woi.Frozen == 10001 || woi.Frozen == -1)
            {

                if (woi.Frozen == 10001)
                    woi.Frozen = woi.Frozen + 999;
                else
                    woi.Frozen = woi.Frozen * 1000;

                Blitz3D.AnimateMD2(woi.Entity, 3, 0.5f, 121, 135);
                Blitz3D.SoundPitch(SoundDefine.SoundFX[87], 44000);
                Sound.PlaySoundFX(87, (int)woi.X, (int)woi.Y);

            }


            //unfreeze
            if (woi.Frozen == 2 || woi.Frozen == 10002)
            {
                // A countdown from 1000 reaches 2, and one from 11000 reaches 10002; either is
                // caught here on the next update, which resets to the idle frames and reloads the
                // attack Timer from ObjData[7].
                Blitz3D.AnimateMD2(woi.Entity, 2, 0.005f, 81, 82);
                woi.CurrentAnim = 10;
                woi.Timer = woi.ObjData[7];
                woi.Frozen = 0;
            }

            // A negative value only moves further from zero as it is decremented, so this method
            // never returns it to 0.
            if (woi.Frozen > 2 || woi.Frozen < 0)
            {
                woi.Frozen--;
                return;
            }

            // Runs once, since it makes the collision mask nonzero: sets both collision masks,
            // clears any pending goal in Data10 and aligns both tile pairs with the position.
            if (woi.TileTypeCollision == 0)
            {
                woi.Data10 = -1;
                woi.TileTypeCollision = 23065;
                woi.ObjectTypeCollision = 80;
                woi.TileX = (int)GameMath.Floor(woi.X);
                woi.TileY = (int)GameMath.Floor(woi.Y);
                woi.TileX2 = (int)GameMath.Floor(woi.X);
                woi.TileY2 = (int)GameMath.Floor(woi.Y);

                // A goal of (0,0) is treated as unset and replaced by the current tile, which also
                // puts the creature into its idle frames.
                if ((woi.MoveXGoal == 0) && (woi.MoveYGoal == 0))
                {
                    woi.MoveXGoal = (int)GameMath.Floor(woi.X);
                    woi.MoveYGoal = (int)GameMath.Floor(woi.Y);
                    Blitz3D.AnimateMD2(woi.Entity, 2, 0.005f, 81, 82);
                    woi.CurrentAnim = 10;
                }
            }

            // The texture index wraps with % 8, and an ObjData[2] of 0 leaves the current texture
            // in place.
            if (woi.ObjData[2] > 0)
                Blitz3D.EntityTexture(woi.Entity, GlobalGraphicsDefine.ThwartTexture[woi.ObjData[2] % 8]);

            if (woi.Active == 0)
                Blitz3D.HideEntity(woi.Entity);
            else
                Blitz3D.ShowEntity(woi.Entity);

            AdventuresCore.Maximum2(
                    Math.Abs(woi.TileX - ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].TileX),
                    Math.Abs(woi.TileY - ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].TileY));

            // Outside a dialog with this object, and only while Linked is -1, a pending goal
            // packed as x + 200*y is unpacked; Data10 = 1405 gives goal (5,7). Resetting Data10 to
            // -1 applies each goal only once.
            if ((AdventuresCore.GameMode != AdventuresCore.GameStates.DialogInterchange || MenuDefine.DialogObject1 != i))
            {
                if (woi.Linked == -1 && woi.Data10 >= 0)
                {
                    woi.MoveXGoal = woi.Data10 % 200;
                    woi.MoveYGoal = woi.Data10 / 200;
                    woi.MovementType = 10;
                    woi.Data10 = -1;
                }
            }

            // In dialog with this object, movement and attack logic are skipped, and CurrentAnim
            // is held at 10 unless ObjData[8] is 7.
            if (AdventuresCore.GameMode == AdventuresCore.GameStates.DialogInterchange && MenuDefine.DialogObject1 == i)
            {
                if (woi.CurrentAnim != 10 && woi.ObjData[8] != 7)
                    woi.CurrentAnim = 10;

            }
            else if (woi.MovementType > 0)
            {
                // ObjData[9] counts consecutive updates with no step in progress and resets during
                // a step. After more than 10 such updates the creature idles and turns using its
                // self-minus-goal tile offset.
                if (woi.MovementTimer == 0) woi.ObjData[9] = woi.ObjData[9] + 1;
                if (woi.MovementTimer > 0) woi.ObjData[9] = 0;
                if (woi.ObjData[9] > 10)
                {
                    Blitz3D.AnimateMD2(woi.Entity, 2, 0.005f, 81, 82);
                    woi.CurrentAnim = 10;
                    ObjectsCore.TurnObjectTowardDirection(i, woi.TileX - woi.MoveXGoal, woi.TileY - woi.MoveYGoal, 4, -(int)woi.YawAdjust);
                }
                else
                {
                    //turn legs if necessary
                    if (woi.CurrentAnim != 1)
                    {
                        // ObjData[1] of 1 selects walk frames 41 to 80, otherwise 1 to 40. The
                        // animation restarts only when CurrentAnim switches to 1.
                        if(woi.ObjData[1] == 1)
                            Blitz3D.AnimateMD2(woi.Entity, 2, 1f, 41, 80);
                        else
                            Blitz3D.AnimateMD2(woi.Entity, 2, 1f, 1, 40);
                        woi.CurrentAnim = 1;
                    }

                    ObjectsCore.TurnObjectTowardDirection(i, woi.TileX - woi.TileX2, woi.TileY - woi.TileY2, 4, -(int)woi.YawAdjust);
                }
                // Arrival needs both the goal tile and MovementTimer 0, so the move ends only
                // between steps.
                if ((woi.MovementTimer == 0) && (woi.TileX == woi.MoveXGoal) && (woi.TileY == woi.MoveYGoal))
                {
                    woi.MovementType = 0;
                    woi.CurrentAnim = 10;
                    Blitz3D.AnimateMD2(woi.Entity, 2, 0.005f, 81, 82);
                }
            }
            else
            {
                // Flying from 10 to 19 selects state 11 and turns the creature along its tile
                // delta; Flying from 20 to 29 selects state 13.
                if (woi.Flying / 10 == 1)
                {
                    if (woi.CurrentAnim != 11)
                    {
                        woi.CurrentAnim = 11;
                    }
                    ObjectsCore.TurnObjectTowardDirection(i, woi.TileX - woi.TileX2, woi.TileY - woi.TileY2, 10, -(int)woi.YawAdjust);
                }
                else if (woi.Flying / 10 == 2)
                {
                    if (woi.CurrentAnim != 13)
                    {
                        woi.CurrentAnim = 13;
                    }
                }
                else
                {
                    // Faces the player while the player object has type 1. Otherwise the creature
                    // turns 180 degrees once, and Status records that the turn has been done.
                    if (ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].ObjType == 1 && AdventuresCore.PlayerObject < ObjectsWOITypeDefine.NofObjects)
                        ObjectsCore.TurnObjectTowardDirection(i, -ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].X + woi.X, -ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].Y + woi.Y, 6, -(int)woi.YawAdjust);
                    else if (woi.Status == 0)
                    {
                        woi.Yaw += 180f;
                        woi.Status = 1;
                    }

                    // Attack cycle: Timer drops by one each update, and once it is negative, -1
                    // starts the attack animation, -10 latches the player direction, -30 fires
                    // along that latched direction, and -40 reloads Timer from ObjData[7]. The
                    // shot therefore aims where the player was 20 updates before firing.
                    if (woi.ObjData[6] > 0 && woi.Indigo == 0)
                    {
                        float xdir = ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].X - woi.X;
                        float ydir = ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].Y - woi.Y;
                        float distance = GameMath.CalculateDistance(xdir, ydir, 0, 0);

                        xdir = xdir / distance;
                        ydir = ydir / distance;
                        woi.Timer -= 1;

                        if (woi.Timer < 0)
                        {
                            if (woi.Timer == -10)
                            {
                                // The unit direction is stored as integers scaled by 10000, so
                                // (0.6, -0.8) is kept as 6000 and -8000.
                                woi.ObjData[4] = (int)(xdir * 10000);
                                woi.ObjData[5] = (int)(ydir * 10000);
                            }

                            if (woi.Timer == -1)
                                Blitz3D.AnimateMD2(woi.Entity, 3, 1f, 81, 120, 1f);

                            if (woi.Timer == -40)
                                woi.Timer = woi.ObjData[7];

                            if (woi.Timer == -30)
                            {
                                //latch onto direction value catcher
                                float gxdir = woi.ObjData[4] / 10000f;
                                float gydir = woi.ObjData[5] / 10000f;
                                // The checked tile is the neighbour nearest the aim: (0.6, -0.8)
                                // gives (TileX+1, TileY-1). Math.Round rounds an exact .5 to the
                                // even integer. The projectile starts 0.6 along the aim from the
                                // tile centre, with velocity 0.1 times the aim.
                                int tilex = (int)Math.Round(woi.TileX + gxdir);
                                int tiley = (int)Math.Round(woi.TileY + gydir);

                                //no web spit if target is a wall
                                if (AdventuresCore.LevelTileLogic[tilex, tiley] != 1)
                                    Objects_WA1.CreateSpellBall(woi.TileX + 0.5f + 0.6f * gxdir, woi.TileY + 0.5f + 0.6f * gydir, 1.1f, 0.1f * gxdir, 0.1f * gydir, 1, -1, -1, 0, 300);

                                // The spit sound plays even when the wall check suppresses the
                                // projectile.
                                Sound.PlaySoundFX(103, woi.TileX, woi.TileY);
                            }
                        }
                    }
                }

            }


            // Bit 16 on the creature's own tile: each active object of type 170 to 179 on that
            // tile plays sound 107, has bit 16 subtracted from the tile, and is deactivated with
            // ActivationType 0 and speed 20.
            if ((AdventuresCore.ObjectTileLogic[woi.TileX, woi.TileY] & 16) > 0)
            {
                for (int i2 = 0; i2 <= ObjectsWOITypeDefine.NofObjects - 1; i2++)
                    if (ObjectsWOITypeDefine.GameObjects[i2].ObjType / 10 == 17 && ObjectsWOITypeDefine.GameObjects[i2].Active == 1001 && ObjectsWOITypeDefine.GameObjects[i2].TileX == woi.TileX && ObjectsWOITypeDefine.GameObjects[i2].TileY == woi.TileY)
                    {
                        Sound.PlaySoundFX(107, (int)woi.X, (int)woi.Y);
                        AdventuresCore.ObjectTileLogic[woi.TileX, woi.TileY] -= 16;
                        ObjectsWOITypeDefine.GameObjects[i2].ActivationType = 0;
                        ObjectsWOITypeDefine.GameObjects[i2].ActivationSpeed = 20;
                        ObjectsCore.DeactivateObject(ObjectsWOITypeDefine.GameObjects[i2]);
                    }
            }

            // ObjData[3] holds the previous update's MovementTimer, so sound 106 plays only on the
            // update when a step starts from 0.
            if (woi.MovementTimer > 0 && woi.ObjData[3] == 0)
                Sound.PlaySoundFX(106, (int)woi.X, (int)woi.Y);

            // Stored after the check; frozen updates return earlier and leave this value
            // unchanged.
            woi.ObjData[3] = woi.MovementTimer;


        }
    }
}
