/*
 * Per-frame behaviour for several level objects. Each class overrides BaseLogic.Update, which
 * receives an index, the level and one WOI record, and changes that record in place. Along the way
 * it reads shared state such as ObjectsWOITypeDefine.GameObjects, GlobalDefines.LevelTimer, the
 * tile logic grids and the player object index. Several classes share parts of one sequence:
 * transparency that depends on Indigo, destruction of nearby objects of listed types, a freeze
 * countdown in Frozen that returns early, and a one-time setup that runs while TileTypeCollision
 * is 0. After that, each class drives its own animation, facing, height and sounds, and the
 * chomper picks one of two private controllers by SubType. Freeze handling comes before setup, so
 * a frozen object is neither initialised nor moved until it thaws.
 */
namespace WAPlayer.Adventures.Logic
{
    using System;
    using QuaveRia;
    using BlitzEngine;
    
   
    /// <summary>
    /// Rolling hazard that follows a movement pattern chosen from ObjData at setup, spins its
    /// Pitch2, bobs in Z and clears certain object types it touches.
    /// </summary>
    public class BowlerLogic : BaseLogic
    {
        public override void Update(int i, Level level, QuaveRia.ObjectsWOITypeDefine.WOI woi)
        {
            // The alpha is only updated while Active is 1001; a nonzero Indigo makes the entity
            // 20% opaque, otherwise it is fully opaque.
            if (woi.Active == 1001)
            {
                if (woi.Indigo == 0)
                {
                    Blitz3D.EntityAlpha(woi.Entity, 1);
                }
                else
                {
                    Blitz3D.EntityAlpha(woi.Entity, 0.2F);
                }
            }

            // Skipped entirely while Indigo is nonzero. Otherwise every object slot is scanned: an
            // object with Active 1001 and type 1, 110, 120, 390, 400, 433, 472 or tens value 24
            // (240–249) is destroyed when its squared distance is under 0.5, a true distance under
            // about 0.707 tiles.
            if (woi.Indigo == 0)
            {
                for (int Q = 0; Q <= ObjectsWOITypeDefine.NofObjects - 1; Q++)
                {
                    if ((woi.Indigo == 0) && (ObjectsWOITypeDefine.GameObjects[Q].Active == 1001) && (ObjectsWOITypeDefine.GameObjects[Q].ObjType == 1 || ObjectsWOITypeDefine.GameObjects[Q].ObjType == 120 || ObjectsWOITypeDefine.GameObjects[Q].ObjType == 110 || (GameMath.Floor(ObjectsWOITypeDefine.GameObjects[Q].ObjType / 10) == 24) || ObjectsWOITypeDefine.GameObjects[Q].ObjType == 400 || ObjectsWOITypeDefine.GameObjects[Q].ObjType == 390 || ObjectsWOITypeDefine.GameObjects[Q].ObjType == 433 || ObjectsWOITypeDefine.GameObjects[Q].ObjType == 472))
                    {
                        if (System.Math.Pow(woi.X - ObjectsWOITypeDefine.GameObjects[Q].X, 2) + System.Math.Pow(woi.Y - ObjectsWOITypeDefine.GameObjects[Q].Y, 2) < 0.5)
                        {
                            ObjectsCore.DestroyObject(ObjectsWOITypeDefine.GameObjects[Q], 0);
                        }
                    }
                }
            }

            // Freeze start. A value of 1 becomes 1000 and 10001 becomes 11000 (10001 + 999), so
            // both then count down 998 steps to their thaw value, 2 or 10002. This frame falls
            // through to the countdown below, so 1000 drops to 999 at once.
            if ((woi.Frozen == 1) || (woi.Frozen == 10001) || (woi.Frozen == -1))
            {
                if (woi.Frozen == 10001)
                {
                    woi.Frozen += 999;
                }
                else
                {
                    woi.Frozen = 1000 * woi.Frozen;
                }
                woi.Pitch = GameMath.Rand(-30, 30);
                woi.Roll = GameMath.Rand(-30, 30);
                woi.Z = 0.3f;
            }
            // Thaw, reached when the countdown lands on 2 or 10002. Clearing Frozen lets the
            // normal logic below run in this same frame.
            if ((woi.Frozen == 2) || (woi.Frozen == 10002))
            {
                woi.Frozen = 0;
                woi.Pitch = 0;
                woi.Roll = 0;
                woi.Z = 0;
            }

            // While frozen, each frame only decrements the counter and returns, so setup, turning,
            // bobbing and sound are all skipped. A freeze started from 1 spends roughly a thousand
            // frames here.
            if ((woi.Frozen > 2) || (woi.Frozen < 0))
            {
                woi.Frozen--;
                return;
            }

            //Initialize
            if (woi.TileTypeCollision == 0)
            {
                // One-time setup: it runs while TileTypeCollision is still 0, and assigning 24125
                // below makes later frames skip it. The modulo keeps a non-negative direction in
                // 0–7; a negative ObjData[0] stays negative because C# % keeps the sign.
                woi.ObjData[0] = woi.ObjData[0] % 8;

                //Determine movement
                woi.YawAdjust = 0f;
                // Speed grows by 5 per ObjData[2] step; for example, ObjData[2] = 2 gives 35.
                woi.MovementSpeed = 25 + (5 * woi.ObjData[2]);
                woi.TileX = (int)GameMath.Floor(woi.X);
                woi.TileY = (int)GameMath.Floor(woi.Y);
                woi.TileTypeCollision = 24125;
                woi.ObjectTypeCollision = 590;

                // ObjData[1] of 0 or 1 selects from 41–56, two types per direction; direction 3
                // with ObjData[1] = 1 gives 41 + 6 + 1 = 48. ObjData[1] = 2 selects 71–78, and any
                // other value leaves MovementType unchanged.
                if (woi.ObjData[1] == 0 || woi.ObjData[1] == 1)
                {
                    woi.MovementType = 41 + (woi.ObjData[0] * 2) + woi.ObjData[1];
                }
                else if (woi.ObjData[1] == 2)
                {
                    woi.MovementType = 71 + woi.ObjData[0];
                }
            }


            // Step from the current tile to the TileX2/TileY2 pair. Turning is skipped when both
            // parts are zero, so a bowler without a step keeps its last facing.
            float tx = woi.TileX2 - woi.TileX;
            float ty = woi.TileY2 - woi.TileY;

            if (tx != 0 || ty != 0)
            {
                ObjectsCore.TurnObjectTowardDirection(i, tx, ty, 4, 180);
            }


            // Pitch2 advances a random 3–5 units per frame and wraps at 360, giving a continuous
            // tumble.
            woi.Pitch2 = ((woi.Pitch2 + GameMath.Rnd(3f, 5f)) % 360);
            // The argument LevelTimer * 4 % 180 wraps every 45 ticks, so the bob repeats every 45
            // ticks. This Z replaces the 0.3 set when freezing and the 0 set on thaw.
            woi.Z = 0.4f + 0.4f * GameMath.Sin(GlobalDefines.LevelTimer * 4 % 180);

            // Sound 109 plays on every 45th tick, the same tick on which the bob argument wraps
            // back to 0.
            if ((GlobalDefines.LevelTimer % 45 == 0))
            {
                WAPlayer.Core.Sound.PlaySoundFX(109, woi.TileX, woi.TileY);
            }
        }
    }

    /// <summary>
    /// Chases the player. SubType 0 uses the controller without tile-2 handling; any other SubType
    /// uses the one that tracks tiles whose logic value is 2.
    /// </summary>
    public class ChomperLogic : BaseLogic
    {
        public override void Update(int i, Level level, QuaveRia.ObjectsWOITypeDefine.WOI woi)
        {
            
            if (woi.SubType == 0) {
                ControlChomper(i, woi);
            }
            else {
                ControlWaterChomper(i, woi);
            }

        }

        /// <summary>
        /// Runs contact destruction, freeze handling and one-time setup, then optional flicker,
        /// then goal and facing toward the player, with a sound at the start of each move.
        /// </summary>
        private void ControlChomper(int i, QuaveRia.ObjectsWOITypeDefine.WOI woi)
        {
            if (woi.Active == 1001)
            {
                if (woi.Indigo == 0)
                {
                    Blitz3D.EntityAlpha(woi.Entity, 1);
                }
                else
                {
                    Blitz3D.EntityAlpha(woi.Entity, 0.2F);
                }
            }
            if (woi.Indigo == 0)
            {
                for (int Q = 0; Q <= ObjectsWOITypeDefine.NofObjects - 1; Q++)
                {
                    // Same contact rule as the bowler, but with a shorter type list: 1, 110, 120,
                    // 390, 400 and 433 only.
                    if ((woi.Indigo == 0) && (ObjectsWOITypeDefine.GameObjects[Q].Active == 1001) && (ObjectsWOITypeDefine.GameObjects[Q].ObjType == 1 || ObjectsWOITypeDefine.GameObjects[Q].ObjType == 120 ||
                    ObjectsWOITypeDefine.GameObjects[Q].ObjType == 400 || ObjectsWOITypeDefine.GameObjects[Q].ObjType == 110 || ObjectsWOITypeDefine.GameObjects[Q].ObjType == 390 || ObjectsWOITypeDefine.GameObjects[Q].ObjType == 433))
                    {
                        if (System.Math.Pow((woi.X - ObjectsWOITypeDefine.GameObjects[Q].X), 2) + System.Math.Pow((woi.Y - ObjectsWOITypeDefine.GameObjects[Q].Y), 2) < 0.5)
                        {
                            ObjectsCore.DestroyObject(ObjectsWOITypeDefine.GameObjects[Q], 0);
                        }
                    }
                }
            }

            // Freeze start, using the same 1→1000 and 10001→11000 countdown. Frames 1–2 at speed
            // 0.01 hold a near-still pose, and sound 86 plays once because later frames see values
            // above 2.
            if ((woi.Frozen == 1) || (woi.Frozen == 10001) || (woi.Frozen == -1))
            {
                if (woi.Frozen == 10001)
                {
                    woi.Frozen += 999;
                }
                else
                {
                    woi.Frozen = 1000 * woi.Frozen;
                }
                Blitz3D.AnimateMD2(woi.Entity, 0, 0.01F, 1, 2);
                woi.Pitch = GameMath.Rand(-30, 30);
                woi.Roll = GameMath.Rand(-30, 30);
                woi.Z = 0.3f;

                WAPlayer.Core.Sound.PlaySoundFX(86, (int)woi.X, (int)woi.Y);
            }
            // Thaw restores the looping 1–29 animation used at setup.
            if ((woi.Frozen == 2) || (woi.Frozen == 10002))
            {
                woi.Frozen = 0;
                Blitz3D.AnimateMD2(woi.Entity, 1, 0.6F, 1, 29);
                woi.Pitch = 0;
                woi.Roll = 0;
                woi.Z = 0;
            }

            // Frozen frames stop here, so the move sound and the Data10 tracking pause as well.
            if ((woi.Frozen > 2) || (woi.Frozen < 0))
            {
                woi.Frozen--;
                return;
            }

            //Initialize
            if (woi.TileTypeCollision == 0)
            {
                // One-time setup gated on TileTypeCollision being 0. Speed is 20 plus 5 per
                // ObjData[0] step, so ObjData[0] = 1 gives 25.
                Blitz3D.AnimateMD2(woi.Entity, 1, 0.6F, 1, 29);
                woi.YawAdjust = 0f;
                woi.MovementSpeed = 20 + (5 * woi.ObjData[0]);
                woi.TileX = (int)GameMath.Floor(woi.X);
                woi.TileY = (int)GameMath.Floor(woi.Y);
                woi.TileTypeCollision = 24089;
                woi.ObjectTypeCollision = 74;
                woi.MovementType = 13;
                // ObjData[1] = 1 switches the object collision mask to 82 and uses Blitz3D blend
                // mode 3 (additive). ObjData[1] = 2 sets EntityFX 1 (full-bright).
                if (woi.ObjData[1] == 1)
                {
                    woi.ObjectTypeCollision = 82;
                    Blitz3D.EntityBlend(woi.Entity, 3);
                }
                if (woi.ObjData[1] == 2)
                {
                    Blitz3D.EntityFX(woi.Entity,1);
                }
            }

            // For ObjData[1] = 1, the alpha follows the sine of LevelTimer % 360: full strength
            // for the first 180 ticks of each 360-tick cycle and scaled to 30% for the second
            // half. This runs after the Indigo alpha above, so it overrides it.
            if (woi.ObjData[1] == 1)
            {
                if ((GlobalDefines.LevelTimer % 360) < 180)
                {
                    Blitz3D.EntityAlpha(woi.Entity, System.Math.Abs(GameMath.Sin(GlobalDefines.LevelTimer % 360)));
                }
                else
                {
                    Blitz3D.EntityAlpha(woi.Entity, 0.3f * System.Math.Abs(GameMath.Sin(GlobalDefines.LevelTimer % 360)));
                }
            }

            // The goal is refreshed every frame from the player's TileX2/TileY2, so the chomper
            // keeps retargeting.
            woi.MoveXGoal = ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].TileX2;
            woi.MoveYGoal = ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].TileY2;

            // During a move it faces along its own step at rate 3; when idle it turns slowly, at
            // rate 1, toward the player's current tile.
            if (woi.MovementTimer > 0)
            {
                ObjectsCore.TurnObjectTowardDirection(i, (woi.TileX2 - woi.TileX), (woi.TileY2 - woi.TileY), 3, 180);
            }
            else
            {
                ObjectsCore.TurnObjectTowardDirection(i, (ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].TileX - woi.TileX), (ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].TileY - woi.TileY), 1, 180);
            }

            // Data10 holds last frame's MovementTimer, so this fires only on the frame a move
            // begins (timer was 0, now positive). ObjData[1] = 3 selects sound 119 instead of 101.
            if (woi.MovementTimer > 0 && woi.Data10 == 0)
            {
                if (woi.ObjData[1] == 3)
                {
                    WAPlayer.Core.Sound.PlaySoundFX(119, (int)woi.X, (int)woi.Y);
                }
                else
                {
                    WAPlayer.Core.Sound.PlaySoundFX(101, (int)woi.X, (int)woi.Y);
                }
            }
            // This must be stored after the check above, or the rising-edge test would compare the
            // timer with itself.
            woi.Data10 = woi.MovementTimer;
        }

        /// <summary>
        /// Works like ControlChomper plus a four-state cycle in ObjData[5] keyed on tile logic 2:
        /// state 0 is at Z 0, state 3 arcs toward a tile-2 square, state 1 sits at Z -0.9, and
        /// state 2 arcs back out.
        /// </summary>
        private void ControlWaterChomper(int i, QuaveRia.ObjectsWOITypeDefine.WOI woi)
        {
            if (woi.Active == 1001)
            {
                if (woi.Indigo == 0)
                {
                    Blitz3D.EntityAlpha(woi.Entity, 1);
                }
                else
                {
                    Blitz3D.EntityAlpha(woi.Entity, 0.2F);
                }
            }

            float ymov;
            if (woi.Indigo == 0)
            {
                for (int Q = 0; Q <= ObjectsWOITypeDefine.NofObjects - 1; Q++)
                {
                    if ((woi.Indigo == 0) && (ObjectsWOITypeDefine.GameObjects[Q].Active == 1001) && (ObjectsWOITypeDefine.GameObjects[Q].ObjType == 1 || ObjectsWOITypeDefine.GameObjects[Q].ObjType == 120 ||
                    ObjectsWOITypeDefine.GameObjects[Q].ObjType == 400 || ObjectsWOITypeDefine.GameObjects[Q].ObjType == 110 || ObjectsWOITypeDefine.GameObjects[Q].ObjType == 390 || ObjectsWOITypeDefine.GameObjects[Q].ObjType == 433))
                    {
                        if (System.Math.Pow((woi.X - ObjectsWOITypeDefine.GameObjects[Q].X), 2) + System.Math.Pow((woi.Y - ObjectsWOITypeDefine.GameObjects[Q].Y), 2) < 0.5)
                        {
                            ObjectsCore.DestroyObject(ObjectsWOITypeDefine.GameObjects[Q], 0);
                        }
                    }
                }
            }

            if ((woi.Frozen == 1) || (woi.Frozen == 10001) || (woi.Frozen == -1))
            {
                if (woi.Frozen == 10001)
                {
                    woi.Frozen += 999;
                }
                else
                {
                    woi.Frozen = 1000 * woi.Frozen;
                }
                Blitz3D.AnimateMD2(woi.Entity, 0, 0.01F, 1, 2);
                woi.Pitch = GameMath.Rand(-30, 30);
                woi.Roll = GameMath.Rand(-30, 30);
                woi.Z = 0.3f;

                WAPlayer.Core.Sound.PlaySoundFX(86, (int)woi.X, (int)woi.Y);
            }
            if ((woi.Frozen == 2) || (woi.Frozen == 10002))
            {
                woi.Frozen = 0;
                Blitz3D.AnimateMD2(woi.Entity, 1, 0.6F, 1, 29);
                woi.Pitch = 0;
                woi.Roll = 0;
                woi.Z = 0;
            }

            if ((woi.Frozen > 2) || (woi.Frozen < 0))
            {
                woi.Frozen--;
                return;
            }

            // Only used at setup, as the starting depth.
            ymov = 1;
            

            //Initialize
            if (woi.TileTypeCollision == 0)
            {
                // One-time setup. TileX2/TileY2 are also set to the current tile, so the state
                // checks below read the starting tile on the first frame. Starting on tile logic 2
                // begins in state 1; the Z of -1 is replaced by -0.9 later in this same frame.
                Blitz3D.AnimateMD2(woi.Entity, 1, 0.6F, 1, 29);
                woi.YawAdjust = 0f;
                woi.MovementSpeed = 20 + (5 * woi.ObjData[0]);
                woi.TileX = (int)GameMath.Floor(woi.X);
                woi.TileY = (int)GameMath.Floor(woi.Y);
                woi.TileX2 = (int)GameMath.Floor(woi.X);
                woi.TileY2 = (int)GameMath.Floor(woi.Y);
                if (AdventuresCore.LevelTileLogic[woi.TileX2, woi.TileY2] == 2)
                {
                    woi.ObjData[5] = 1;
                    woi.Z = -ymov;
                    Blitz3D.AnimateMD2(woi.Entity, 3, 0.6F, 9, 10);
                }

                woi.TileTypeCollision = 24093;
                woi.ObjectTypeCollision = 74;
                woi.MovementType = 13;
                if (woi.ObjData[1] == 1)
                {
                    woi.ObjectTypeCollision = 82;
                    Blitz3D.EntityBlend(woi.Entity, 3);
                }
                if (woi.ObjData[1] == 2)
                {
                    Blitz3D.EntityFX(woi.Entity, 1);
                }
            }



            // State 0 moves to 3 when the TileX2/TileY2 tile has logic 2, but only while Linked is
            // -1 and Flying is 0.
            if (woi.ObjData[5] == 0 && AdventuresCore.LevelTileLogic[woi.TileX2, woi.TileY2] == 2)
            {
                if (woi.Linked == -1 && woi.Flying == 0)
                {
                    woi.ObjData[5] = 3;
                }
            }
            // State 3 moves to 1 once the current tile itself has logic 2. It plays sound 108 and
            // frames 9–10 and emits 30 particles with small random sideways and upward speeds; the
            // world Z coordinate is -Y.
            if (woi.ObjData[5] == 3 && AdventuresCore.LevelTileLogic[woi.TileX, woi.TileY] == 2)
            {
                if (woi.Linked == -1 && woi.Flying == 0)
                {
                    woi.ObjData[5] = 1;
                    WAPlayer.Core.Sound.PlaySoundFX(108, (int)woi.X, (int)woi.Y);
                    Blitz3D.AnimateMD2(woi.Entity, 3, 0.6F, 9, 10);
                    for (int Q = 1; Q <= 30; Q++)
                    {
                        Particles.AddParticle(5, woi.X, woi.Z, -woi.Y, 0, 0.2f, GameMath.Rnd(-0.04f, 0.04f), GameMath.Rnd(0.01f, 0.03f), GameMath.Rnd(-0.04f, 0.04f), 0, 0, 0, 0, 0, 50, 3, 255, 255, 255);
                    }
                }
            }

            // State 1 moves to 2 as soon as the TileX2/TileY2 tile holds any logic value other
            // than 2, and the 1–29 loop resumes.
            if (woi.ObjData[5] == 1)
            {
                if (AdventuresCore.LevelTileLogic[woi.TileX2, woi.TileY2] != 2 || AdventuresCore.LevelTileLogic[woi.TileX2, woi.TileY2] == 4)
                {
                    woi.ObjData[5] = 2;
                    WAPlayer.Core.Sound.PlaySoundFX(125, (int)woi.X, (int)woi.Y);
                    Blitz3D.AnimateMD2(woi.Entity, 1, 0.6F, 1, 29);
                }
            }
            // State 2 returns to 0 once the current tile no longer has logic 2, which completes
            // the cycle.
            if (woi.ObjData[5] == 2)
            {
                if (AdventuresCore.LevelTileLogic[woi.TileX, woi.TileY] != 2 || AdventuresCore.LevelTileLogic[woi.TileX, woi.TileY] == 4)
                {
                    woi.ObjData[5] = 0;
                }
            }

            // States 2 and 3 follow an arc. With MovementTimer at 500, the argument is (1000 -
            // 500) / 1000 * 180 = 90, the midpoint of the 0–180 sweep.
            if (woi.ObjData[5] == 2 || woi.ObjData[5] == 3)
            {
                woi.Z = 0.5f * GameMath.Sin((1000 - woi.MovementTimer) / 1000f * 180);
            }
            else if (woi.ObjData[5] == 0)
            {
                woi.Z = 0.0f;
            }
            else if (woi.ObjData[5] == 1)
            {
                woi.Z = -0.9f;
            }

            // Random particles are emitted while moving in any nonzero state.
            if (woi.ObjData[5] > 0 && woi.MovementTimer > 0)
            {
                if ((GameMath.Rand(0, 4) == 2))
                {
                    Particles.AddParticle(4, woi.X + GameMath.Rnd(-0.2f, 0.2f), woi.Z, -woi.Y + GameMath.Rnd(-0.2f, 0.2f), 0, 0.2f, 0, 0, 0, 0, 0.002f, 0, 0, 0, 100, 4, 255, 255, 255);
                }
            }
            if (woi.ObjData[1] == 1)
            {
                if ((GlobalDefines.LevelTimer % 360) < 180)
                {
                    Blitz3D.EntityAlpha(woi.Entity, System.Math.Abs(GameMath.Sin(GlobalDefines.LevelTimer % 360)));
                }
                else
                {
                    Blitz3D.EntityAlpha(woi.Entity, 0.3f * System.Math.Abs(GameMath.Sin(GlobalDefines.LevelTimer % 360)));
                }
            }

            woi.MoveXGoal = ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].TileX2;
            woi.MoveYGoal = ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].TileY2;

            if (woi.MovementTimer > 0)
            {
                ObjectsCore.TurnObjectTowardDirection(i, (woi.TileX2 - woi.TileX), (woi.TileY2 - woi.TileY), 3, 180);
            }
            else
            {
                ObjectsCore.TurnObjectTowardDirection(i, (ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].TileX - woi.TileX), (ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].TileY - woi.TileY), 1, 180);
            }

            // Same rising-edge chomp sound as the land version, but silenced in state 1.
            if (woi.MovementTimer > 0 && woi.Data10 == 0 && woi.ObjData[5] != 1)
            {
                WAPlayer.Core.Sound.PlaySoundFX(101, (int)woi.X, (int)woi.Y);
            }
            woi.Data10 = woi.MovementTimer;
        }
    }

    /// <summary>
    /// Emits particles around its tile, and keeps ObjData[5]/[6] only while they match its tile.
    /// </summary>
    public class BlinkBarrelLogic : BaseLogic
    {
        public override void Update(int i, Level level, QuaveRia.ObjectsWOITypeDefine.WOI woi)
        {
            // The random angle, multiplied by 3, places each particle on a 0.2-radius ring around
            // the tile centre. Particles spawn on even LevelTimer ticks only.
            int randir = GameMath.Rand(0, 359);
            if((GlobalDefines.LevelTimer % 2 == 0))
            {
               Particles.AddParticle(30, woi.TileX + 0.5f + 0.2f*GameMath.Sin(randir * 3),0,-woi.TileY - 0.5f - 0.2f * GameMath.Cos(randir * 3), 0, 0.3f, 0, 0.04f, 0, 4, 0, 0, 0, 0, 50, 3, 255, 255, 255);
            }

            // Once the object stands on a tile other than the one recorded in ObjData[5]/[6], both
            // values are reset to 0.
            if (woi.ObjData[5] != woi.TileX || woi.ObjData[6] != woi.TileY)
            {
                woi.ObjData[5] = 0;
                woi.ObjData[6] = 0;
            }
        }
    }

    /// <summary>
    /// Pulses uniformly in scale and can spin, with the same tile-record reset as the barrel.
    /// </summary>
    public class CuboidLogic : BaseLogic
    {
        public override void Update(int i, Level level, QuaveRia.ObjectsWOITypeDefine.WOI woi)
        {
            if (woi.ObjData[5] != woi.TileX || woi.ObjData[6] != woi.TileY)
            {
                woi.ObjData[5] = 0;
                woi.ObjData[6] = 0;
            }

            // All three axes use the same value, 0.9 ± 0.1, so the scale stays uniform between 0.8
            // and 1.0. LevelTimer * 2 % 360 repeats every 180 ticks.
            woi.XScale = 0.9f + 0.1f * GameMath.Sin(GlobalDefines.LevelTimer * 2 % 360);
            woi.YScale = 0.9f + 0.1f * GameMath.Sin(GlobalDefines.LevelTimer * 2 % 360);
            woi.ZScale = 0.9f + 0.1f * GameMath.Sin(GlobalDefines.LevelTimer * 2 % 360);
            // Any nonzero ObjData[1] adds one unit of Yaw per frame.
            if (woi.ObjData[1] != 0)
            {
                woi.Yaw++;
            }
        }
    }

    /// <summary>
    /// Only clears the ObjData[5]/[6] tile record once it no longer matches the current tile.
    /// </summary>
    public class BoxLogic : BaseLogic
    {
        public override void Update(int i, Level level, QuaveRia.ObjectsWOITypeDefine.WOI woi)
        {
            //Do not directly displace boxes
            if (woi.ObjData[5] != woi.TileX || woi.ObjData[6] != woi.TileY)
            {
                woi.ObjData[5] = 0;
                woi.ObjData[6] = 0;
            }
        }
    }

    /// <summary>
    /// Stationary shooter. Timer counts down each frame; below zero it starts the 21–60 animation,
    /// locks its aim at -10, fires at -60 and restarts at -80. ObjData[2] tracks the animation
    /// phase: 0 means the 1–20 loop is due, 1 means it is playing, and 2 means the 61–88 sequence
    /// is playing.
    /// </summary>
    public class FireFlowerLogic : BaseLogic
    {
        public override void Update(int i, Level level, QuaveRia.ObjectsWOITypeDefine.WOI woi)
        {
            //Initialize
            if (woi.TileTypeCollision == 0)
            {
                // Setup gate, where the value 1 marks setup as done. Both tile pairs start on the
                // floor of the position.
                woi.TileTypeCollision = 1;
                woi.TileX = (int)GameMath.Floor(woi.X);
                woi.TileY = (int)GameMath.Floor(woi.Y);
                woi.TileX2 = (int)GameMath.Floor(woi.X);
                woi.TileY2 = (int)GameMath.Floor(woi.Y);
            }

            // Freeze uses the shared 1→1000 and 10001→11000 countdown and plays frames 61–67.
            if ((woi.Frozen == 1) || (woi.Frozen == 10001) || (woi.Frozen == -1))
            {
                if (woi.Frozen == 10001)
                {
                    woi.Frozen += 999;
                }
                else
                {
                    woi.Frozen = 1000 * woi.Frozen;
                }
                Blitz3D.AnimateMD2(woi.Entity, 3, 0.5F, 61, 67, 1);
            }
            // Thawing restarts the cycle: Timer goes back to TimerMax1, and phase 0 makes the test
            // below restart the 1–20 loop.
            if ((woi.Frozen == 2) || (woi.Frozen == 10002))
            {
                woi.Frozen = 0;
                Blitz3D.AnimateMD2(woi.Entity, 1, 0.2F, 1, 20, 1);
                woi.Timer = woi.TimerMax1;
                woi.ObjData[2] = 0;
            }

            if ((woi.Frozen > 2) || (woi.Frozen < 0))
            {
                woi.Frozen = woi.Frozen - 1;
                return;
            }

            // ObjData[4] records the highest ObjData[3] seen so far; an increase is simply
            // adopted.
            if (woi.ObjData[3] > woi.ObjData[4])
            {
                woi.ObjData[4] = woi.ObjData[3];
            }

            // A drop below the recorded value plays sound 104 and frames 61–88, sets phase 2 and
            // sets Timer to TimerMax1 + 30. With Indigo 0 and Active 1001, Timer equals TimerMax1
            // thirty frames later, and the next test returns to the 1–20 loop.
            if (woi.ObjData[3] < woi.ObjData[4])
            {
                WAPlayer.Core.Sound.PlaySoundFX(104, woi.TileX, woi.TileY);
                woi.Timer = woi.TimerMax1 + 30;
                Blitz3D.AnimateMD2(woi.Entity, 3, 1, 61, 88, 1);
                woi.ObjData[2] = 2;
                woi.ObjData[4] = woi.ObjData[3];
            }
            // Operator precedence groups this as (Timer >= 0 and phase 0) or (phase 2 and Timer ==
            // TimerMax1).
            if (woi.Timer >= 0 && woi.ObjData[2] == 0 || woi.ObjData[2] == 2 && woi.Timer == woi.TimerMax1)
            {
                woi.ObjData[2] = 1;
                Blitz3D.AnimateMD2(woi.Entity, 1, 0.2F, 1, 20, 1);
            }
            // While Active is below 1001, the timer is pinned at TimerMax1, so no shot cycle
            // progresses. While Indigo is nonzero, it is not decremented at all.
            if (woi.Active < 1001)
            {
                woi.Timer = woi.TimerMax1;
            }

            if (woi.Indigo == 0)
            {
                woi.Timer--;
            }

            // Adding 80, a multiple of 8, leaves the remainder unchanged but lifts values as low
            // as -80 before the modulo. A direction of -1 from SubType 3 becomes 79 % 8 = 7.
            woi.ObjData[0] = (woi.ObjData[0] + 80) % 8;

            woi.YawAdjust = 0f;

            int tx = woi.TileX;
            int ty = woi.TileY;


            float dist1;

            // Sound 102 plays on the frame Active turns positive after LastActive was 0, except in
            // one episode's adventure 70.
            if (woi.Active > 0 && woi.LastActive == 0)
            {
                if ((QuaveRia.GlobalDefines.WAEpisode != Episodes.Marvin1 || WAPlayer.Adventures.AdventuresCore.AdventureCurrentNumber != 70))
                {
                    WAPlayer.Core.Sound.PlaySoundFX(102, woi.TileX, woi.TileY);
                }
            }

            // Bit 128 of ObjectTileLogic at this tile is set while Active is positive and cleared
            // when Active is 0. Each branch tests the bit first, so it is never added or removed
            // twice.
            if ((WAPlayer.Adventures.AdventuresCore.ObjectTileLogic[tx, ty] & 128) == 0 && woi.Active > 0)
            {
                WAPlayer.Adventures.AdventuresCore.ObjectTileLogic[tx, ty] += 128;
            }
            if ((WAPlayer.Adventures.AdventuresCore.ObjectTileLogic[tx, ty] & 128) == 128 && woi.Active == 0)
            {
                WAPlayer.Adventures.AdventuresCore.ObjectTileLogic[tx, ty] -= 128;
            }

            float shootXVector = 0;
            float shootYVector = 0;
            // SubType 1 aims at the player by dividing the offset by its CalculateDistance. With a
            // Euclidean distance, an offset of (3, 4) gives (0.6, 0.8).
            if (woi.SubType == 1)
            {
                shootXVector = ObjectsWOITypeDefine.GameObjects[WAPlayer.Adventures.AdventuresCore.PlayerObject].X - woi.X;
                shootYVector = ObjectsWOITypeDefine.GameObjects[WAPlayer.Adventures.AdventuresCore.PlayerObject].Y - woi.Y;

                dist1 = GameMath.CalculateDistance(shootXVector, shootYVector, 0, 0);

                shootXVector /= dist1;
                shootYVector /= dist1;
            }
            else
            {
                // Other subtypes read ObjData[0] as one of eight directions: 0 is (0,-1), 1
                // (1,-1), 2 (1,0), 3 (1,1), 4 (0,1), 5 (-1,1), 6 (-1,0) and 7 (-1,-1). Diagonals
                // keep length √2.
                if (woi.ObjData[0] > 0 && woi.ObjData[0] < 4)
                {
                    shootXVector = 1;
                }
                if (woi.ObjData[0] > 4)
                {
                    shootXVector = -1;
                }
                if (woi.ObjData[0] < 2 || woi.ObjData[0] > 6)
                {
                    shootYVector = -1;
                }
                if (woi.ObjData[0] > 2 && woi.ObjData[0] < 6)
                {
                    shootYVector = 1;
                }
            }

            // Facing follows the aim until Timer reaches -10, then holds.
            if (woi.Timer > -10)
            {
                ObjectsCore.TurnObjectTowardDirection(i, shootXVector, shootYVector, 3, 180);
            }

            if (woi.Timer < 0)
            {
                // At -10 the aim is stored in ObjData[8]/[9] as integers scaled by 10000, so 0.6
                // becomes 6000. The shot 50 ticks later uses this locked direction even if the
                // player has moved.
                if (woi.Timer == -10)
                {
                    woi.ObjData[8] = (int)(shootXVector * 10000);
                    woi.ObjData[9] = (int)(shootYVector * 10000);
                }

                // On the first negative frame with the 1–20 loop playing, the 21–60 sequence
                // starts and the phase returns to 0. The loop then restarts once Timer is back at
                // or above 0.
                if (woi.ObjData[2] == 1)
                {
                    Blitz3D.AnimateMD2(woi.Entity, 1, 0.5F, 21, 60, 1);
                    woi.ObjData[2] = 0;
                }

                // End of the cycle. With TimerMax1 = 100 and Indigo 0, one cycle from 100 down to
                // -80 spans about 180 frames.
                if (woi.Timer == -80)
                {
                    woi.Timer = woi.TimerMax1;
                }

                // The fire tick restores the locked aim from its scaled integers.
                if (woi.Timer == -60)
                {
                    shootXVector = (woi.ObjData[8] / 10000f);
                    shootYVector = (woi.ObjData[9] / 10000f);

                    //No need to shoot on map borders
                    if ((woi.TileX + shootXVector >= 0 && woi.TileY + shootYVector >= 0))
                    {
                        
                        // The target tile is the tile plus the aim, rounded (Math.Round rounds
                        // halves to even by default); tile logic 1 there blocks the shot. The ball
                        // starts 0.6 along the aim from the tile centre at height 1.1, with
                        // velocity arguments of 0.1 times the aim and a magic value derived from
                        // ObjData[1].
                        if (AdventuresCore.LevelTileLogic[System.Convert.ToInt32(System.Math.Round(woi.TileX + shootXVector)), System.Convert.ToInt32(System.Math.Round(woi.TileY + shootYVector))] != 1)
                        {
                            int tempData = ObjectsCore.GetFireFlowerMagic(woi.ObjData[1]);
                            Objects_WA1.CreateSpellBall((woi.TileX) + 0.5f + (0.6F * shootXVector), (woi.TileY) + 0.5f + (0.6F * shootYVector), 1.1F, 0.1F * shootXVector, 0.1F * shootYVector, tempData, -1, -1, 0, 300, false, false);
                        }
                    }

                    // Sound 103 plays on every fire tick, even when no ball was created.
                    WAPlayer.Core.Sound.PlaySoundFX(103, woi.TileX, woi.TileY);
                    // After each shot, SubType 2 steps the direction index up by one and SubType 3
                    // steps it down. 7 + 1 wraps to 0 here, while 0 - 1 gives -1, which the +80
                    // step wraps on the next frame.
                    if (woi.SubType == 2)
                    {
                        woi.ObjData[0] = (woi.ObjData[0] + 1) % 8;
                    }
                    if (woi.SubType == 3)
                    {
                        woi.ObjData[0] = (woi.ObjData[0] - 1) % 8;
                    }
                }
            }
        }
    }


    /// <summary>
    /// Walks a movement type fixed at setup and changes its depth and animation according to
    /// Status.
    /// </summary>
    public class TurtleLogic : BaseLogic
    {
        public override void Update(int i, Level level, QuaveRia.ObjectsWOITypeDefine.WOI woi)
        {
            if (woi.Active == 1001)
            {
                if (woi.Indigo == 0)
                {
                    Blitz3D.EntityAlpha(woi.Entity, 1);
                }
                else
                {
                    Blitz3D.EntityAlpha(woi.Entity, 0.2F);
                }
            }

         

            // Freezing also switches to the still frames 1–2 and records CurrentAnim 0, so the
            // walk loop restarts after thawing.
            if ((woi.Frozen == 1) || (woi.Frozen == 10001) || (woi.Frozen == -1))
            {
                if (woi.Frozen == 10001)
                {
                    woi.Frozen += 999;
                }
                else
                {
                    woi.Frozen = 1000 * woi.Frozen;
                }
                woi.Pitch = GameMath.Rand(-30, 30);
                woi.Roll = GameMath.Rand(-30, 30);
                woi.Z = 0.3f;

                Blitz3D.AnimateMD2(woi.Entity, 0, 0.01F, 1, 2);
                woi.CurrentAnim = 0;
            }
            if ((woi.Frozen == 2) || (woi.Frozen == 10002))
            {
                woi.Frozen = 0;
                woi.Pitch = 0;
                woi.Roll = 0;
                woi.Z = 0;
            }

            if ((woi.Frozen > 2) || (woi.Frozen < 0))
            {
                woi.Frozen--;
                return;
            }

            //Initialize
            if (woi.TileTypeCollision == 0)
            {
                // One-time setup: fixed speed 25, a 0.9 shadow, and MovementType 41 + 2·ObjData[0]
                // + ObjData[1]. For example, ObjData[0] = 2 and ObjData[1] = 1 give 46.
                woi.YawAdjust = 0f;
                woi.MovementSpeed = 25;
                woi.TileX = (int)GameMath.Floor(woi.X);
                woi.TileY = (int)GameMath.Floor(woi.Y);
                woi.TileTypeCollision = 24093;
                woi.ObjectTypeCollision = 64;
                woi.MovementType = 41 + woi.ObjData[0] * 2 + woi.ObjData[1];
                MeshControl.CreateShadow(i, 0.9f);
            }

        
            //setting turtles facing:
            //based on woi.movementtype we should get direction of moving.
            int mX =0, mY=0;

            // Only types 41–48 map to a direction here; any other type leaves (0, 0). The turn is
            // made toward the negated vector, so 43 gives mX = 1 and a turn toward (-1, 0).
            if (woi.MovementType == 41 || woi.MovementType == 42)
                mY = -1;
            else if(woi.MovementType == 43 || woi.MovementType == 44)
                mX = 1;
            else if (woi.MovementType == 45 || woi.MovementType == 46)
                mY = 1;
            else if (woi.MovementType == 47 || woi.MovementType == 48)
                mX = -1;

            ObjectsCore.TurnObjectTowardDirection(i, -mX, -mY, 4, 0);
            

           
            

            // Status 0 holds Z at 0. Moving clears the stop counter in ObjData[9] and starts the
            // 1–30 walk loop once.
            if (woi.Status == 0)
            {
                if(woi.Z !=0f)
                    woi.Z = 0f;

                if (woi.MovementTimer > 0)
                {
                    woi.ObjData[9] = 0;

                    if (woi.CurrentAnim != 1)
                    {
                        Blitz3D.AnimateMD2(woi.Entity, 1, 1f, 1, 30);
                        woi.CurrentAnim = 1;
                    }
                }
                // After moving stops, ObjData[9] counts frames, and on exactly the fifth the still
                // pose returns. Pauses shorter than five frames therefore keep the walk loop, and
                // the counter stops rising once CurrentAnim is 0.
                if (woi.CurrentAnim == 1 && woi.MovementTimer == 0) {
                    woi.ObjData[9] += 1;
                    if (woi.ObjData[9] == 5) {
                        Blitz3D.AnimateMD2(woi.Entity, 0, 0.01F, 1, 2);
                        woi.CurrentAnim = 0;
                    }
                }
              
              

            }
            // Status 1 sinks Z by 0.1 per frame until it is at or below -0.6, about six frames
            // from 0, and plays a slow version of the walk loop.
            if (woi.Status == 1)
            {
                if (woi.Z > -0.6f)
                    woi.Z -= 0.1f;
                if (woi.CurrentAnim != 3)
                {
                    Blitz3D.AnimateMD2(woi.Entity, 1, 0.1F, 1, 30);
                    woi.CurrentAnim = 3;
                }
            }

            // Status 2 nudges Z by 0.05 toward the band from -0.25 to -0.2; strictly inside that
            // band both steps apply and cancel. The tile logic under the turtle is set to 0 on
            // every frame in this status.
            if (woi.Status == 2)
            {
                if (woi.Z < -0.2)
                {
                    woi.Z += 0.05f;
                }

                if (woi.Z > -0.25)
                {
                    woi.Z -= 0.05f;
                }
                AdventuresCore.LevelTileLogic[woi.TileX, woi.TileY] = 0;
            }

        
        }
    }



}
