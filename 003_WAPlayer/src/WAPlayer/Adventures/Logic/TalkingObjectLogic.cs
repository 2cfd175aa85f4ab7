/*
 * Controls an object that can stand, walk to a tile goal, spin or bob in place, and show a
 * one-shot exclamation particle when the player object comes near. It thaws with the same Frozen
 * countdown as the other logics and does one-time setup on its first unfrozen update. Dead values
 * 1 and 3 override everything with a spin-and-rise or a settle-and-sink. Otherwise, unless the
 * current dialog is with this object, it takes a move queued in Data10 and turns along its path
 * while MovementType is nonzero. When not moving, ObjData[7] sets its idle facing and bobbing.
 */
using System;
using BlitzEngine;
using WAPlayer.Core;
using WAPlayer.Menu;
using QuaveRia;
using static QuaveRia.ObjectsWOITypeDefine;

namespace WAPlayer.Adventures.Logic
{
    public class TalkingObjectLogic : BaseLogic
    {
        public override void Update(int i, Level level, WOI woi)
        {
            if (woi.Active == 1001)
            {
                if (woi.Indigo == 0)
                {
                    Blitz3D.EntityAlpha(woi.Entity, 1f);
                }
                else
                {
                    Blitz3D.EntityAlpha(woi.Entity, 0.2f);
                }
            }
            // Positive 1 or 10001 start a countdown of about a thousand updates; -1 becomes -1000
            // and never thaws.
            if (woi.Frozen == 1 || woi.Frozen == 10001 || woi.Frozen == -1)
            {
                if (woi.Frozen == 10001)
                {
                    woi.Frozen += 999;
                }
                else
                {
                    woi.Frozen *= 1000;
                }
            }
            if (woi.Frozen == 2 || woi.Frozen == 10002)
            {
                woi.Frozen = 0;
            }
            if (woi.Frozen > 2 || woi.Frozen < 0)
            {
                woi.Frozen--;
            }
            else
            {
                if (woi.TileTypeCollision == 0)
                {
                    // A Data10 of -1 means no move is queued. A goal of (0,0) counts as unset and
                    // is replaced by the object's own tile, so it starts with nowhere to go.
                    woi.Data10 = -1;
                    woi.TileTypeCollision = 23065;
                    woi.ObjectTypeCollision = 64;
                    woi.TileX = (int)GameMath.Floor(woi.X);
                    woi.TileY = (int)GameMath.Floor(woi.Y);
                    woi.TileX2 = (int)GameMath.Floor(woi.X);
                    woi.TileY2 = (int)GameMath.Floor(woi.Y);
                    woi.ActivationSpeed = 50;
                    if (woi.MoveXGoal == 0 && woi.MoveYGoal == 0)
                    {
                        woi.MoveXGoal = (int)GameMath.Floor(woi.X);
                        woi.MoveYGoal = (int)GameMath.Floor(woi.Y);
                    }
                }
                if (woi.Dead == 1)
                {
                    // Dead 1 spins 10 degrees and rises 0.01 per frame; Dead 3 faces forward and
                    // sinks 0.005 per frame.
                    woi.Yaw = (woi.Yaw + 10) % 360;
                    woi.Z += 0.01f;
                }
                else if (woi.Dead == 3)
                {
                    woi.Yaw = 0;
                    woi.Z -= 0.005f;
                }
                else
                {
                    if (woi.Active == 0)
                    {
                        Blitz3D.HideEntity(woi.Entity);
                    }
                    else
                    {
                        Blitz3D.ShowEntity(woi.Entity);
                    }
                    // Built from the absolute x and y tile offsets to the player object.
                    float maxDistance = AdventuresCore.Maximum2(Math.Abs(woi.TileX - ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].TileX),
                        Math.Abs(woi.TileY - ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].TileY));
                    // Exclamation 0..99 is an armed particle texture and 100..199 the same texture
                    // already shown. A shown one re-arms past distance 4 and an armed one fires
                    // under 4, so at exactly 4 neither happens. For example, 5 spawns texture 5
                    // and becomes 105, then returns to 5 when the player walks away; values
                    // outside 0..199 are ignored.
                    if (woi.Exclamation >= 100 && woi.Exclamation < 200)
                    {
                        if (maxDistance > 4)
                        {
                            woi.Exclamation -= 100;
                        }
                    }
                    if (woi.Exclamation >= 0 && woi.Exclamation < 100)
                    {
                        if (maxDistance < 4)
                        {
                            Particles.AddParticle(woi.Exclamation, woi.TileX + 0.5f, 1.3f, (-woi.TileY) - 0.5f, 0, 0.5f, 0f, 0.0125f, 0, 0, 0.004f, 0, -0.0001f, 0, 150, 3, 255, 255, 255);
                            woi.Exclamation += 100;
                        }
                    }
                    // A queued move waits while this object is in dialog or while Linked is not
                    // -1.
                    if (AdventuresCore.GameMode != AdventuresCore.GameStates.DialogInterchange ||
                        MenuDefine.DialogObject1 != i)
                    {
                        if (woi.Linked == -1 && woi.Data10 >= 0)
                        {
                            // Data10 packs the goal as x + 200*y, so 1005 decodes to (5, 5); it is
                            // cleared to -1 once used.
                            woi.MoveXGoal = woi.Data10 % 200;
                            woi.MoveYGoal = woi.Data10 / 200;
                            woi.MovementType = 10;
                            woi.Data10 = -1;
                        }
                    }

                    // While talking it stays on the ground and skips all turning and bobbing.
                    if (AdventuresCore.GameMode == AdventuresCore.GameStates.DialogInterchange &&
                        MenuDefine.DialogObject1 == i)
                    {
                        woi.Z = 0;
                    }
                    else
                    {
                        if (woi.MovementType > 0)
                        {
                            // ObjData[9] counts consecutive frames with no step in progress and
                            // goes back to 0 while stepping.
                            if (woi.MovementTimer == 0)
                            {
                                woi.ObjData[9]++;
                            }
                            if (woi.MovementTimer > 0)
                            {
                                woi.ObjData[9] = 0;
                            }
                            woi.Z = 0;
                            // After more than ten still frames it faces the final goal, and before
                            // that the next tile TileX2/TileY2; each negated difference equals
                            // target minus current tile.
                            if (woi.ObjData[9] > 10)
                            {
                                ObjectsCore.TurnObjectTowardDirection(i, -(woi.TileX - woi.MoveXGoal), -(woi.TileY - woi.MoveYGoal), 4, (int)(-woi.YawAdjust));
                            }
                            else
                            {
                                ObjectsCore.TurnObjectTowardDirection(i, -(woi.TileX - woi.TileX2), -(woi.TileY - woi.TileY2), 4, (int)(-woi.YawAdjust));
                            }
                            // Arrival is only recognised between steps, when the current tile
                            // matches both goal coordinates.
                            if (woi.MovementTimer == 0)
                            {
                                if (woi.TileX == woi.MoveXGoal)
                                {
                                    if (woi.TileY == woi.MoveYGoal)
                                    {
                                        woi.MovementType = 0;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // The tens digit of Flying chooses the idle mode: 1 faces the next
                            // tile quickly, 2 leaves facing alone, and any other value uses
                            // ObjData[7].
                            if (woi.Flying / 10 == 1)
                            {
                                ObjectsCore.TurnObjectTowardDirection(i, -(woi.TileX - woi.TileX2), -(woi.TileY - woi.TileY2), 10, (int)(-woi.YawAdjust));
                            }
                            else
                            {
                                if (woi.Flying / 10 != 2)
                                {
                                    // The ones digit of ObjData[7] sets idle facing. 0 turns back
                                    // toward direction (0,1) and 1 faces the player. 2 and 3 turn
                                    // yaw down by 0.5 or 2 degrees and 4 and 5 turn it up, while
                                    // 6..9 do nothing. C# % keeps the sign, so turning down can
                                    // leave Yaw negative.
                                    switch (woi.ObjData[7] % 10)
                                    {
                                        case 0:
                                            if (woi.Yaw != 0)
                                            {
                                                ObjectsCore.TurnObjectTowardDirection(i, 0f, 1f, 4, 0);
                                            }
                                            break;
                                        case 1:
                                            ObjectsCore.TurnObjectTowardDirection(i, ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].X - woi.X, ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].Y - woi.Y, 6, (int)(-woi.YawAdjust));
                                            break;
                                        case 2:
                                            woi.Yaw = (woi.Yaw - 0.5f) % 360;
                                            break;
                                        case 3:
                                            woi.Yaw = (woi.Yaw - 2) % 360;
                                            break;
                                        case 4:
                                            woi.Yaw = (woi.Yaw + 0.5f) % 360;
                                            break;
                                        case 5:
                                            woi.Yaw = (woi.Yaw + 2) % 360;
                                            break;
                                    }
                                    // Tens digit 1 bobs up to 0.4 with a bounce every 50
                                    // level-timer ticks at 3.6 degrees per tick, and tens digit 2
                                    // bobs up to 0.2 twice as often. For example, ObjData[7] = 13
                                    // turns down 2 degrees a frame and bobs 0.4.
                                    if (woi.ObjData[7] / 10 == 1)
                                    {
                                        woi.Z = 0.4f * Math.Abs(GameMath.Sin((QuaveRia.GlobalDefines.LevelTimer * 3.6f) % 360));
                                    }
                                    else if (woi.ObjData[7] / 10 == 2)
                                    {
                                        woi.Z = 0.2f * Math.Abs(GameMath.Sin((QuaveRia.GlobalDefines.LevelTimer * (2 * 3.6f)) % 360));
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
