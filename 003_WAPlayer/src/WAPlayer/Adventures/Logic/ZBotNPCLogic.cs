/*
 * This drives a ZBot NPC: a removal countdown in ObjData[0], the same freeze countdown as push
 * bots, walking to goal tiles, and facing or shooting at the player. New goals arrive packed in
 * Data10 and are unpacked while the NPC is unlinked and is not the current dialog partner. When it
 * is not moving, Flying/10 chooses between waiting, alert and facing the player. A positive
 * ObjData[6] enables a timed spell-ball attack paced by Timer and ObjData[7]. Each early return
 * skips the final copy of MovementTimer into ObjData[3].
 */
using BlitzEngine;

namespace WAPlayer.Adventures.Logic
{
    public class ZBotNPCLogic : BaseLogic
    {
        public override void Update(int i, Level level, QuaveRia.ObjectsWOITypeDefine.WOI woi)
        {
            // A positive ObjData[0] counts up once per frame while Indigo is 0. Starting from 1,
            // the object is destroyed on the 119th frame, when the count reaches 120.
            if (woi.ObjData[0] > 0 && woi.Indigo == 0)
            {
                woi.ObjData[0] = woi.ObjData[0] + 1;
                if (woi.ObjData[0] == 120)
                {
                    ObjectsCore.DestroyObject(woi, 0);
                    return;
                }
            }
            if (woi.Active == 1001)
            {
                if (woi.Indigo == 0)
                {
                    Blitz3D.EntityAlpha(woi.Entity, 1.0F);
                }
                else
                {
                    Blitz3D.EntityAlpha(woi.Entity, 0.2F);
                }
            }
            // As with push bots, the triggers become 1000, 11000 or -1000, and the countdown below
            // returns in this same frame.
            if (woi.Frozen == 1 || woi.Frozen == 10001 || woi.Frozen == -1)
            {
                if (woi.Frozen == 10001)
                    woi.Frozen += 999;
                else
                    woi.Frozen = 1000 * woi.Frozen;
                WAPlayer.Core.Sound.PlaySoundFX(143 + QuaveRia.GameMath.Rand(1, 4), (int)woi.X, (int)woi.Y);
            }
            // Unfreezing reloads Timer from ObjData[7], so the attack cycle starts again from its
            // full delay.
            if (woi.Frozen == 2 || woi.Frozen == 10002)
            {
                WAPlayer.Core.Sound.PlaySoundFX(QuaveRia.GameMath.Rand(141, 142), (int)woi.X, (int)woi.Y);
                woi.CurrentAnim = 10;
                woi.Timer = woi.ObjData[7];
                woi.Frozen = 0;
            }
            if (woi.Frozen > 2 || woi.Frozen < 0)
            {
                woi.Frozen--;
                return;
            }
            // During the removal countdown the spin grows with the count (for example, 6 degrees
            // per frame at 60) and Z rises 0.002 per frame. Nothing else runs.
            if (woi.ObjData[0] > 0 && woi.Indigo == 0)
            {
                woi.Yaw += woi.ObjData[0] / 10.0F;
                woi.Z += 0.002F;
                return;
            }
            // Active values from 1 to 1000 emit particles; 1001 is the state handled by the alpha
            // code above.
            if (woi.Active > 0 && woi.Active < 1001)
            {
                if (QuaveRia.GameMath.Rand(0, 100) < 50)
                {
                    int j;
                    float k;
                    j = QuaveRia.GameMath.Rand(0, 360);
                    k = QuaveRia.GameMath.Rnd(0.002F, 0.006F);
                    // Each particle starts 0.5 from the centre at the random angle j, moves along
                    // that same angle with speed k, and rises at 0.015.
                    QuaveRia.Particles.AddParticle(23, woi.X + 0.5F * QuaveRia.GameMath.Sin((float)j), 0.0F, -woi.Y - 0.5F * QuaveRia.GameMath.Cos((float)j), 0.0F, 0.2F, k * QuaveRia.GameMath.Sin((float)j), 0.015F, -k * QuaveRia.GameMath.Cos((float)j), 1.0F, 0.0F, 0.0F, 0.0F, 0.0F, 150, 3, 255, 255, 255);
                }
            }
            // Init
            if (woi.TileTypeCollision == 0)
            {
                // Data10 of -1 means no goal is pending. A goal of (0,0) is replaced by the
                // current tile, so the NPC starts at rest.
                woi.Data10 = -1;
                woi.TileTypeCollision = 23065;
                woi.ObjectTypeCollision = 64;
                woi.TileX = (int)QuaveRia.GameMath.Floor(woi.X);
                woi.TileY = (int)QuaveRia.GameMath.Floor(woi.Y);
                woi.TileX2 = (int)QuaveRia.GameMath.Floor(woi.X);
                woi.TileY2 = (int)QuaveRia.GameMath.Floor(woi.Y);
                if (woi.MoveXGoal == 0 && woi.MoveYGoal == 0)
                {
                    woi.MoveXGoal = (int)QuaveRia.GameMath.Floor(woi.X);
                    woi.MoveYGoal = (int)QuaveRia.GameMath.Floor(woi.Y);
                    woi.CurrentAnim = 10;
                }
            }
            // This sound plays only on the frame when Active goes from 0 to a positive value.
            if (woi.Active > 0 && woi.LastActive == 0)
            {
                WAPlayer.Core.Sound.PlaySoundFX(143, -1, -1);
            }
            if (QuaveRia.GameMath.Rand(1, 10000) == 1)
            {
                WAPlayer.Core.Sound.PlaySoundFX(QuaveRia.GameMath.Rand(141, 143), -1, -1);
            }
            AdventuresCore.Maximum2(System.Math.Abs(woi.TileX - QuaveRia.ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].TileX), System.Math.Abs(woi.TileY - QuaveRia.ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].TileY));
            // Goals are packed as x + y×200, so Data10=1005 unpacks to tile (5,5). Data10 is then
            // reset to -1 so that each goal is used only once.
            if (AdventuresCore.GameMode != AdventuresCore.GameStates.DialogInterchange || WAPlayer.Menu.MenuDefine.DialogObject1 != i)
            {
                if (woi.Linked == -1 && woi.Data10 >= 0)
                {
                    woi.MoveXGoal = woi.Data10 % 200;
                    woi.MoveYGoal = woi.Data10 / 200;
                    woi.MovementType = 10;
                    woi.Data10 = -1;
                }
            }
            if (woi.MovementType > 0)
            {
                // ObjData[9] counts consecutive moving frames with MovementTimer at 0. Any frame
                // with the timer running resets it.
                if (woi.MovementTimer == 0)
                {
                    woi.ObjData[9] = woi.ObjData[9] + 1;
                }
                if (woi.MovementTimer > 0)
                {
                    woi.ObjData[9] = 0;
                }
                // After more than 10 stalled frames, the NPC turns toward its goal instead of
                // along its last step (TileX/TileY minus TileX2/TileY2).
                if (woi.ObjData[9] > 10)
                {
                    ObjectsCore.TurnObjectTowardDirection(i, woi.TileX - woi.MoveXGoal, woi.TileY - woi.MoveYGoal, 4, (int)-woi.YawAdjust);
                }
                else
                {
                    ObjectsCore.TurnObjectTowardDirection(i, woi.TileX - woi.TileX2, woi.TileY - woi.TileY2, 4, (int)-woi.YawAdjust);
                }
                if (woi.MovementTimer == 0)
                {
                    // Arrival is checked only between steps, so movement stops when MovementTimer
                    // is 0 and the current tile equals the goal.
                    if (woi.TileX == woi.MoveXGoal && woi.TileY == woi.MoveYGoal)
                    {
                        woi.MovementType = 0;
                        woi.CurrentAnim = 10;
                    }
                }
            }
            else
            {
                if (woi.Flying / 10 == 1)
                {
                    // Wait
                    ObjectsCore.TurnObjectTowardDirection(i, woi.TileX - woi.TileX2, woi.TileY - woi.TileY2, 10, (int)-woi.YawAdjust);
                }
                else if (woi.Flying / 10 == 2)
                {
                    // Alert
                }
                else
                {
                    // Face player
                    if (QuaveRia.ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].ObjType == 1 && AdventuresCore.PlayerObject < QuaveRia.ObjectsWOITypeDefine.NofObjects)
                    {
                        // A nonzero ObjData[2] turns off facing the player.
                        if (woi.ObjData[2] == 0)
                        {
                            ObjectsCore.TurnObjectTowardDirection(i, -QuaveRia.ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].X + woi.X, -QuaveRia.ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].Y + woi.Y, 6, (int)-woi.YawAdjust);
                        }
                    }
                    else
                    {
                        // Without a type 1 player object, Yaw is flipped by 180 once, and Status 1
                        // stops the flip from repeating.
                        if (woi.Status == 0)
                        {
                            woi.Yaw += 180.0F;
                            woi.Status = 1;
                        }
                    }
                    if (woi.ObjData[6] > 0 && woi.Indigo == 0)
                    {
                        float deltaX;
                        float deltaY;
                        float dist;
                        deltaX = QuaveRia.ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].X - woi.X;
                        deltaY = QuaveRia.ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].Y - woi.Y;
                        dist = QuaveRia.GameMath.CalculateDistance(deltaX, deltaY, 0.0F, 0.0F);
                        deltaX = deltaX / dist;
                        deltaY = deltaY / dist;
                        woi.Timer--;
                        // Once Timer is below 0, frame -10 stores the aim, -30 fires using it and
                        // -40 reloads Timer from ObjData[7]. The shot therefore follows the
                        // player's direction from 20 frames earlier.
                        if (woi.Timer < 0)
                        {
                            if (woi.Timer == -10)
                            {
                                // The aim is stored as integers scaled by 10000, so 0.6 becomes
                                // 6000 and four decimal places are kept.
                                woi.ObjData[4] = (int)(deltaX * 10000.0F);
                                woi.ObjData[5] = (int)(deltaY * 10000.0F);
                            }
                            if (woi.Timer == -40)
                            {
                                woi.Timer = woi.ObjData[7];
                            }
                            if (woi.Timer == -30)
                            {
                                deltaX = (float)woi.ObjData[4] / 10000.0F;
                                deltaY = (float)woi.ObjData[5] / 10000.0F;
                                // The aimed tile is the rounded neighbour in the shot direction:
                                // aim (0.6,0.8) from tile (4,4) rounds to (5,5). The check keeps
                                // the index from going below zero.
                                if ((woi.TileX + deltaX) >= 0.0F && (woi.TileY + deltaY) >= 0.0F)
                                {
                                    int tileDestX;
                                    int tileDestY;
                                    tileDestX = (int)System.Math.Round((woi.TileX + deltaX));
                                    tileDestY = (int)System.Math.Round((woi.TileY + deltaY));
                                    // A tile holding 1, as set by lurkers, blocks the ball, but
                                    // the sound below plays either way.
                                    if (AdventuresCore.LevelTileLogic[tileDestX, tileDestY] != 1)
                                    {
                                        // The ball spawns 0.6 from the tile centre along the aim,
                                        // at height 1.1, with a velocity of 0.1 times the aim.
                                        Objects_WA1.CreateSpellBall(woi.TileX + 0.5F + 0.6F * deltaX, woi.TileY + 0.5F + 0.6F * deltaY, 1.1F, 0.1F * deltaX, 0.1F * deltaY, 1, -1, -1, 0, 300, false, false);
                                    }
                                }
                                WAPlayer.Core.Sound.PlaySoundFX(103, woi.TileX, woi.TileY);
                            }
                        }
                    }
                }
            }
            // This is reached only on frames without an early return, so ObjData[3] keeps the
            // MovementTimer from the last full update.
            woi.ObjData[3] = woi.MovementTimer;
        }
    }
}
