/*
 * Runs per-update behaviour for the retro objects: collectible rainbow coins, laser gates, enemies
 * that shoot spell balls or hop at random, and a shooter that fires one way on a timer. They share
 * the globals AdventuresCore.LevelTileLogic (where 1 marks a tile the shooters treat as blocked),
 * ObjectTileLogic and ObjectsWOITypeDefine.GameObjects, in which Active == 1001 means fully
 * present and AdventuresCore.PlayerObject indexes the player. Several classes run one-time setup
 * the first time TileTypeCollision is 0 and then set it non-zero so the setup is skipped
 * afterwards. The enemies share a Frozen countdown that suspends their normal behaviour, and all
 * shots go through Objects_WA1.CreateSpellBall.
 */
using System;
using BlitzEngine;
using Sound = WAPlayer.Core.Sound;

using WAPlayer.Core;
using QuaveRia;

namespace WAPlayer.Adventures.Logic.Retro
{
    public class RetroRainbowCoinLogic : BaseLogic
    {
        public override void Update(int i, Level level, ObjectsWOITypeDefine.WOI woi)
        {
            // TileTypeCollision doubles as an initialised flag here. Both the current and second
            // tile coordinates are pinned to the coin's floor position, and the pickup test relies
            // on them.
            if (woi.TileTypeCollision == 0)
            {
                woi.TileTypeCollision = 1;
                woi.TileX = (int)GameMath.Floor(woi.X);
                woi.TileY = (int)GameMath.Floor(woi.Y);
                woi.TileX2 = (int)GameMath.Floor(woi.X);
                woi.TileY2 = (int)GameMath.Floor(woi.Y);
            }

            // Active 1001 is the coin waiting on the map; any lower value plays its collection
            // animation instead.
            if (woi.Active < 1001)
            {
                woi.Yaw += 10;

                // From Active 1000 down to 600 the coin rises from 1.2 to 2.2; for example, Active
                // 800 gives Z = 1.2 + 200/400 = 1.7. At 600 and below it holds at 2.2.
                if (woi.Active > 600)
                {
                    woi.Z = 1.2f + (1000 - woi.Active) / 400f;
                }
                else
                {
                    woi.Z = 2.2f;
                }

                // Only at exactly Active 400 do 20 particles burst from the centre of the coin's
                // tile at height 2.6, each with a random spin and drift.
                if (woi.Active == 400)
                {
                    for (int j = 1; j <= 20; j += 1)
                    {
                        Particles.AddParticle(19,
                                                woi.TileX + 0.5f,
                                                2.6f,
                                                -woi.TileY - 0.5f,
                                                GameMath.Rand(0, 360),
                                                0.15f,
                                                GameMath.Rnd(-0.035f, 0.035f),
                                                GameMath.Rnd(-0.015f, 0.015f),
                                                GameMath.Rnd(-0.035f, 0.035f),
                                                0,
                                                0,
                                                0,
                                                0,
                                                0,
                                                50,
                                                3);
                    }
                }
                // Below 600 the coin shrinks in proportion: Active 300 scales every axis to 0.5,
                // and Active 0 makes it invisible.
                if (woi.Active < 600)
                {
                    woi.ScaleXAdjust = woi.Active / 600.0f;
                    woi.ScaleYAdjust = woi.Active / 600.0f;
                    woi.ScaleZAdjust = woi.Active / 600.0f;
                }
            }
            else
            {
                woi.Yaw += 3;
                woi.Z = 0;

                // Pickup needs Maximum2 of the absolute tile differences to the player to be 0 and
                // the player not to be mid-move (MovementTimer 0).
                float dist = AdventuresCore.Maximum2(Math.Abs(woi.TileX - ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].TileX),
                                                            Math.Abs(woi.TileY - ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].TileY));
                if (ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].MovementTimer == 0 && dist == 0)
                {
                    // Bit 16 is subtracted only when it is set, so the other bits of
                    // ObjectTileLogic stay untouched.
                    if ((AdventuresCore.ObjectTileLogic[woi.TileX, woi.TileY] & 16) > 0)
                    { AdventuresCore.ObjectTileLogic[woi.TileX, woi.TileY] -= 16; }
                    ObjectsCore.DeactivateObject(woi);
                    Sound.PlaySoundFX(173);

                    // The scan checks whether any type-425 object is still at Active 1001. Only
                    // when none is left is every type-426 object at 1001 deactivated, and each one
                    // plays its own sound.
                    bool allOthersCollected = true;
                    for (int j = 0; j < ObjectsWOITypeDefine.NofObjects; j++)
                    {
                        if (ObjectsWOITypeDefine.GameObjects[j].ObjType == 425 && ObjectsWOITypeDefine.GameObjects[j].Active == 1001)
                        {
                            allOthersCollected = false;
                        }
                    }
                    if (allOthersCollected)
                    {
                        for (int j = 0; j < ObjectsWOITypeDefine.NofObjects; j++)
                        {
                            if (ObjectsWOITypeDefine.GameObjects[j].ObjType == 426 && ObjectsWOITypeDefine.GameObjects[j].Active == 1001)
                            {
                                ObjectsCore.DeactivateObject(ObjectsWOITypeDefine.GameObjects[j]);
                                Sound.PlaySoundFX(12);
                            }
                        }
                    }
                }
            }
        }
    }

    public class RetroLaserGateLogic : BaseLogic
    {
        public override void Update(int i, Level level, ObjectsWOITypeDefine.WOI woi)
        {
            if (woi.ID == -1)
            {
                // ID -1 means unassigned. The ID is derived once as 500 + 5·ObjData[0] +
                // ObjData[1]; for example, ObjData 2 and 3 give 513.
                woi.ID = 500 + woi.ObjData[0] * 5 + woi.ObjData[1];
            }

            woi.TileX = (int)GameMath.Floor(woi.X);
            woi.TileY = (int)GameMath.Floor(woi.Y);
            // The gate's tile mirrors Active. Inactive clears the tile to 0 and hides the entity;
            // active sets the tile to 1 and draws the entity at half alpha. The inner checks write
            // only when the stored value differs.
            if (woi.Active == 0)
            {
                if (AdventuresCore.LevelTileLogic[woi.TileX, woi.TileY] != 0)
                {
                    AdventuresCore.LevelTileLogic[woi.TileX, woi.TileY] = 0;
                }
                Blitz3D.EntityAlpha(woi.Entity, 0f);
            }
            else
            {
                if (AdventuresCore.LevelTileLogic[woi.TileX, woi.TileY] != 1)
                {
                    AdventuresCore.LevelTileLogic[woi.TileX, woi.TileY] = 1;
                }
                Blitz3D.EntityAlpha(woi.Entity, 0.5f);
            }

            // Gates with YawAdjust 0 or 180 spin about pitch and all others about roll, 2 degrees
            // per update.
            if (woi.YawAdjust == 0 || woi.YawAdjust == 180)
            {
                woi.Pitch = (woi.Pitch + 2) % 360;
            }
            else
            {
                woi.Roll = (woi.Roll + 2) % 360;
            }

            // The texture is reapplied on every update using ObjData[0] as the index into
            // ColorTexture, so ObjData[0] has to be a valid index.
            Blitz3D.EntityTexture(woi.Entity, GlobalGraphicsDefine.ColorTexture[woi.ObjData[0]], 0, 0);
        }
    }

    public class RetroZBotUFOLogic : BaseLogic
    {
        public override void Update(int i, Level level, ObjectsWOITypeDefine.WOI woi)
        {
            // A fully present enemy is drawn at alpha 0.2 while Indigo is non-zero and solid
            // otherwise; other Active values leave alpha alone.
            if (woi.Active == 1001)
            {
                if (woi.Indigo == 0)
                {
                    Blitz3D.EntityAlpha(woi.Entity, 1);
                }
                else
                {
                    Blitz3D.EntityAlpha(woi.Entity, 0.2f);
                }
            }

            if (woi.ObjData[9] == -1)
            {
                // ObjData[9] of -1 is replaced once by the level tile texture under the object.
                woi.ObjData[9] = level.LevelTileTexture[(int)GameMath.Floor(woi.X), (int)GameMath.Floor(woi.Y)];
            }

            //Check if you killed the enemy
            for (int ii = 0; ii < ObjectsWOITypeDefine.NofObjects; ii++)
            {
                // Any fully present object of type 1, 120, 400, 110 or 390 within squared distance
                // 0.5 (about 0.71 tiles) of this enemy is destroyed.
                if (ObjectsWOITypeDefine.GameObjects[ii].Active == 1001)
                {
                    if (ObjectsWOITypeDefine.GameObjects[ii].ObjType == 1 ||
                        ObjectsWOITypeDefine.GameObjects[ii].ObjType == 120 ||
                        ObjectsWOITypeDefine.GameObjects[ii].ObjType == 400 ||
                        ObjectsWOITypeDefine.GameObjects[ii].ObjType == 110 ||
                        ObjectsWOITypeDefine.GameObjects[ii].ObjType == 390)
                    {
                        if ((Math.Pow(woi.X - ObjectsWOITypeDefine.GameObjects[ii].X, 2) + Math.Pow(woi.Y - ObjectsWOITypeDefine.GameObjects[ii].Y, 2)) < 0.5)
                        {
                            ObjectsCore.DestroyObject(ObjectsWOITypeDefine.GameObjects[ii], 0);
                        }
                    }
                }
            }

            // The entry values 1, 10001 and -1 become countdowns. 1 becomes 1000 and counts down
            // to 2, and 10001 becomes 11000 and counts down to 10002, so both last about a
            // thousand updates before the reset below. -1 becomes -1000, and this method only
            // keeps decrementing it.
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

                // On entering the freeze the model tilts at random and lifts to 0.3; type 431
                // picks one of four sounds at random.
                woi.Pitch = GameMath.Rand(-30, 30);
                woi.Roll = GameMath.Rand(-30, 30);
                woi.Z = 0.3f;
                if (woi.ObjType == 431)
                {
                    Sound.PlaySoundFX(143 + GameMath.Rand(1, 4), (int)woi.X, (int)woi.Y);
                }
                else
                {
                    Sound.PlaySoundFX(86, (int)woi.X, (int)woi.Y);
                }
            }
            // Reaching 2 or 10002 ends the freeze and restores pose and height. The same update
            // then goes on into normal behaviour, because 0 fails the countdown test below.
            if (woi.Frozen == 2 || woi.Frozen == 10002)
            {
                woi.Frozen = 0;
                woi.Pitch = 0;
                woi.Roll = 0;
                woi.Z = 0;
            }

            // While the countdown runs, no setup, turning or shooting happens.
            if (woi.Frozen > 2 || woi.Frozen < 0)
            {
                woi.Frozen--;
            }
            else
            {
                // One-time setup per type. It sets the speed (431 uses 20 × ObjData[2]), the tile
                // and object collision masks, and MovementType = 41 + 2·ObjData[0] + ObjData[1];
                // for example, ObjData 1 and 1 give 44. Type 430 replaces tile mask 24125 with
                // 24121.
                if (woi.TileTypeCollision == 0)
                {
                    if (woi.ObjType == 423)
                    {
                        woi.MovementSpeed = 60;
                    }
                    else if (woi.ObjType == 422)
                    {
                        woi.MovementSpeed = 20;
                    }
                    else if (woi.ObjType == 430)
                    {
                        woi.MovementSpeed = 120;
                    }
                    else if (woi.ObjType == 431)
                    {
                        woi.MovementSpeed = 20 * woi.ObjData[2];
                    }

                    woi.TileX = (int)GameMath.Floor(woi.X);
                    woi.TileY = (int)GameMath.Floor(woi.Y);
                    woi.TileTypeCollision = 24125;

                    if (woi.ObjType == 431 || woi.ObjType == 422)
                    {
                        woi.ObjectTypeCollision = 72;
                    }
                    else if (woi.ObjType == 430)
                    {
                        woi.ObjectTypeCollision = 74;
                        woi.TileTypeCollision = 24121;
                    }
                    else
                    {
                        woi.ObjectTypeCollision = 74;
                    }

                    woi.MovementType = 41 + 2 * woi.ObjData[0] + woi.ObjData[1];
                }

                // Types 423 and 430 turn toward their travel direction (TileX2 − TileX, TileY2 −
                // TileY), with an angle offset chosen by ObjData[0] in 90-degree steps from -180
                // to 90. Type 430 passes 12 where 423 passes 4. ObjData[0] values outside 0 to 3
                // leave them unturned, and all other types just spin.
                if (woi.ObjType == 423)
                {
                    if (woi.ObjData[0] == 0)
                    {
                        ObjectsCore.TurnObjectTowardDirection(i, woi.TileX2 - woi.TileX, woi.TileY2 - woi.TileY, 4, -180);
                    }
                    else if (woi.ObjData[0] == 1)
                    {
                        ObjectsCore.TurnObjectTowardDirection(i, woi.TileX2 - woi.TileX, woi.TileY2 - woi.TileY, 4, -90);
                    }
                    else if (woi.ObjData[0] == 2)
                    {
                        ObjectsCore.TurnObjectTowardDirection(i, woi.TileX2 - woi.TileX, woi.TileY2 - woi.TileY, 4, 0);
                    }
                    else if (woi.ObjData[0] == 3)
                    {
                        ObjectsCore.TurnObjectTowardDirection(i, woi.TileX2 - woi.TileX, woi.TileY2 - woi.TileY, 4, 90);
                    }
                }
                else if (woi.ObjType == 430)
                {
                    if (woi.ObjData[0] == 0)
                    {
                        ObjectsCore.TurnObjectTowardDirection(i, woi.TileX2 - woi.TileX, woi.TileY2 - woi.TileY, 12, -180);
                    }
                    else if (woi.ObjData[0] == 1)
                    {
                        ObjectsCore.TurnObjectTowardDirection(i, woi.TileX2 - woi.TileX, woi.TileY2 - woi.TileY, 12, -90);
                    }
                    else if (woi.ObjData[0] == 2)
                    {
                        ObjectsCore.TurnObjectTowardDirection(i, woi.TileX2 - woi.TileX, woi.TileY2 - woi.TileY, 12, 0);
                    }
                    else if (woi.ObjData[0] == 3)
                    {
                        ObjectsCore.TurnObjectTowardDirection(i, woi.TileX2 - woi.TileX, woi.TileY2 - woi.TileY, 12, 90);
                    }
                }
                else
                {
                    woi.Yaw += 2;
                }

                // Data10 records this update's MovementTimer.
                woi.Data10 = woi.MovementTimer;


                // Type 422 fires only when its ObjData[8] cooldown is 0 and Indigo is 0. When it
                // shares the player's column or row, it sends a 0.1-speed ball toward the player
                // if the adjacent tile that way is not 1, then waits 60 updates. Equal coordinates
                // take the negative-direction branch, so sharing the player's tile can fire once
                // on each axis in the same update.
                if (woi.ObjType == 422)
                {
                    if (woi.ObjData[8] > 0)
                    {
                        woi.ObjData[8] -= 1;
                    }
                    else
                    {
                        if (woi.Indigo == 0)
                        {
                            if (woi.TileX == ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].TileX)
                            {
                                if (woi.TileY < ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].TileY)
                                {
                                    if (AdventuresCore.LevelTileLogic[woi.TileX, woi.TileY + 1] != 1)
                                    {
                                        Objects_WA1.CreateSpellBall(woi.X, woi.Y + 0.5f, 0.5f, 0, 0.1f, 1, -1, -1, 0, 300);
                                        woi.ObjData[8] = 60;
                                    }
                                }
                                else
                                {
                                    if (AdventuresCore.LevelTileLogic[woi.TileX, woi.TileY - 1] != 1)
                                    {
                                        Objects_WA1.CreateSpellBall(woi.X, woi.Y - 0.5f, 0.5f, 0, -0.1f, 1, -1, -1, 0, 300);
                                        woi.ObjData[8] = 60;
                                    }
                                }
                            }

                            if (woi.TileY == ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].TileY)
                            {
                                if (woi.TileX < ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].TileX)
                                {
                                    if (AdventuresCore.LevelTileLogic[woi.TileX + 1, woi.TileY] != 1)
                                    {
                                        Objects_WA1.CreateSpellBall(woi.X + 0.5f, woi.Y, 0.5f, 0.1f, 0, 1, -1, -1, 0, 300);
                                        woi.ObjData[8] = 60;
                                    }
                                }
                                else
                                {
                                    if (AdventuresCore.LevelTileLogic[woi.TileX - 1, woi.TileY] != 1)
                                    {
                                        Objects_WA1.CreateSpellBall(woi.X - 0.5f, woi.Y, 0.5f, -0.1f, 0, 1, -1, -1, 0, 300);
                                        woi.ObjData[8] = 60;
                                    }
                                }
                            }
                        }
                    }
                }


                // canAttack is set true once per update and is not reset between the column and
                // row checks, so a failed column check also blocks the row shot in that update.
                bool canAttack = true;
                // Type 431 runs its ambient effects and attacks only while LevelTimer is below
                // 1000001000.
                if (woi.ObjType == 431 && GlobalDefines.LevelTimer < 1000001000)
                {
                    // Ambient effects are timed off LevelTimer: a sound every 50 ticks, a particle
                    // every 4 ticks during the first 20 of each 1000, and one of two sounds chosen
                    // at random every 1000.
                    if (GlobalDefines.LevelTimer % 50 == 0)
                    {
                        Sound.PlaySoundFX(91, (int)woi.X, (int)woi.Y);
                    }
                    if (GlobalDefines.LevelTimer % 1000 < 20 && GlobalDefines.LevelTimer % 4 == 0)
                    {
                        Particles.AddParticle(32, woi.X, 0.7f, -woi.Y, 0, 1, 0, 0.01f, 0, 0, 0.02f, 0, 0, 0, 2, 4);
                    }

                    if (GlobalDefines.LevelTimer % 1000 == 0)
                    {
                        if (GameMath.Rand(0, 100) < 50)
                        {
                            Sound.PlaySoundFX(140, (int)woi.X, (int)woi.Y);
                        }
                        else
                        {
                            Sound.PlaySoundFX(159, (int)woi.X, (int)woi.Y);
                        }
                    }

                    if (woi.ObjData[8] > 0)
                    {
                        woi.ObjData[8] -= 1;
                    }
                    else
                    {
                        if (woi.Indigo == 0)
                        {
                            // Unlike 422, this also matches the player's destination tile
                            // (TileX2/TileY2), limits range to ObjData[3] tiles, and passes -99
                            // where 422 passes 0. For example, with the enemy at Y 2, the player
                            // at Y 6 and ObjData[3] 5, the distance of 4 fits and tiles 3 to 6 are
                            // checked.
                            if (woi.TileX == ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].TileX ||
                                woi.TileX == ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].TileX2)
                            {
                                if (woi.TileY < ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].TileY)
                                {
                                    if (ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].TileY - woi.TileY > woi.ObjData[3])
                                    {
                                        canAttack = false;
                                    }

                                    // The scan runs from the tile next to the enemy up to and
                                    // including the player's tile, so a 1 anywhere on that line,
                                    // even under the player, stops the shot.
                                    for (int j = 1; j <= ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].TileY - woi.TileY; j += 1)
                                    {
                                        if (AdventuresCore.LevelTileLogic[woi.TileX, woi.TileY + j] == 1)
                                        {
                                            canAttack = false;
                                        }
                                    }

                                    if (canAttack)
                                    {
                                        Objects_WA1.CreateSpellBall(woi.X, woi.Y + 0.2f, 0.5f, 0, 1, 1, -1, -1, -99, 300);
                                        // After firing, the enemy faces yaw 0 and its cooldown is
                                        // only 1 update.
                                        woi.Yaw = 0;
                                        woi.ObjData[8] = 1;
                                    }
                                }
                                else
                                {
                                    if (woi.TileY - ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].TileY > woi.ObjData[3])
                                    {
                                        canAttack = false;
                                    }

                                    for (int j = 1; j <= woi.TileY - ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].TileY; j += 1)
                                    {
                                        if (AdventuresCore.LevelTileLogic[woi.TileX, woi.TileY - j] == 1)
                                        {
                                            canAttack = false;
                                        }
                                    }

                                    if (canAttack)
                                    {
                                        Objects_WA1.CreateSpellBall(woi.X, woi.Y - 0.2f, 0.5f, 0, -1, 1, -1, -1, -99, 300);
                                        woi.Yaw = 0;
                                        woi.ObjData[8] = 1;
                                    }
                                }
                            }

                            // The row check mirrors the column check along X, with the same range
                            // and blocking rules.
                            if (woi.TileY == ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].TileY ||
                                woi.TileY == ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].TileY2)
                            {
                                if (woi.TileX < ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].TileX)
                                {
                                    if (ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].TileX - woi.TileX > woi.ObjData[3])
                                    {
                                        canAttack = false;
                                    }

                                    for (int j = 1; j <= ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].TileX - woi.TileX; j += 1)
                                    {
                                        if (AdventuresCore.LevelTileLogic[woi.TileX + j, woi.TileY] == 1)
                                        {
                                            canAttack = false;
                                        }
                                    }

                                    if (canAttack)
                                    {
                                        Objects_WA1.CreateSpellBall(woi.X + 0.2f, woi.Y, 0.5f, 1, 0, 1, -1, -1, -99, 300);
                                        woi.Yaw = 0;
                                        woi.ObjData[8] = 1;
                                    }
                                }
                                else
                                {
                                    if (woi.TileX - ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].TileX > woi.ObjData[3])
                                    {
                                        canAttack = false;
                                    }

                                    for (int j = 1; j <= woi.TileX - ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].TileX; j += 1)
                                    {
                                        if (AdventuresCore.LevelTileLogic[woi.TileX - j, woi.TileY] == 1)
                                        {
                                            canAttack = false;
                                        }
                                    }

                                    if (canAttack)
                                    {
                                        Objects_WA1.CreateSpellBall(woi.X - 0.2f, woi.Y, 0.5f, -1, 0, 1, -1, -1, -99, 300);
                                        woi.Yaw = 0;
                                        woi.ObjData[8] = 1;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    public class RetroScougeLogic : BaseLogic
    {
        public override void Update(int i, Level level, ObjectsWOITypeDefine.WOI woi)
        {
            // One-time setup, the same as for the coin: the flag is set and both tile pairs are
            // taken from the floor position.
            if (woi.TileTypeCollision == 0)
            {
                woi.TileTypeCollision = 1;
                woi.TileX = (int)GameMath.Floor(woi.X);
                woi.TileY = (int)GameMath.Floor(woi.Y);
                woi.TileX2 = (int)GameMath.Floor(woi.X);
                woi.TileY2 = (int)GameMath.Floor(woi.Y);
            }

            // Timer counts down on every update, even while Indigo is set, so a Timer already
            // below 0 fires on the first update after Indigo clears.
            woi.Timer -= 1;

            int x = woi.TileX;
            int y = woi.TileY;
            // Its own tile is marked 1 on every update, so it counts as blocked for the
            // line-of-fire checks in this file.
            AdventuresCore.LevelTileLogic[x, y] = 1;

            int xAdd = 0;
            int yAdd = 0;

            // ObjData[0] picks the firing direction: 0 is −Y, 1 is +X, 2 is +Y and 3 is −X. Any
            // other value leaves both steps at 0.
            switch (woi.ObjData[0])
            {
                case 0:
                    xAdd = 0;
                    yAdd = -1;
                    break;
                case 1:
                    xAdd = 1;
                    yAdd = 0;
                    break;
                case 2:
                    xAdd = 0;
                    yAdd = 1;
                    break;
                case 3:
                    xAdd = -1;
                    yAdd = 0;
                    break;
            }

            if (woi.Timer < 0 && woi.Indigo == 0)
            {
                // Resetting to TimerMax1 sets the period, since Timer must drop below 0 again; for
                // example, TimerMax1 = 90 fires every 91 updates.
                woi.Timer = woi.TimerMax1;
                // Only non-negative neighbour indices are checked. The ball appears 0.6 tiles out,
                // moving 0.1 per axis step, only if that tile is not 1, but the sound plays on
                // every firing cycle.
                if (woi.TileX + xAdd >= 0 && woi.TileY + yAdd >= 0)
                {
                    if (AdventuresCore.LevelTileLogic[woi.TileX + xAdd, woi.TileY + yAdd] != 1)
                    {
                        Objects_WA1.CreateSpellBall(woi.X + 0.6f * xAdd, woi.Y + 0.6f * yAdd, 0.5f, 0.1f * xAdd, 0.1f * yAdd, 1, -1, -1, 0, 300);
                    }
                }
                Sound.PlaySoundFX(103, woi.TileX, woi.TileY);
            }
        }
    }

    public class RetroCoilyLogic : BaseLogic
    {
        public override void Update(int i, Level level, ObjectsWOITypeDefine.WOI woi)
        {
            // The same alpha rule as RetroZBotUFOLogic: a fully present object fades to 0.2 while
            // Indigo is non-zero.
            if (woi.Active == 1001)
            {
                if (woi.Indigo == 0)
                {
                    Blitz3D.EntityAlpha(woi.Entity, 1);
                }
                else
                {
                    Blitz3D.EntityAlpha(woi.Entity, 0.2f);
                }
            }

            //Check if you killed the enemy
            if (woi.Indigo == 0)
            {
                // Only while Indigo is 0 does it destroy fully present objects of types 1, 120,
                // 400, 110 or 390 within squared distance 0.5, and it destroys them by index here.
                for (int ii = 0; ii < ObjectsWOITypeDefine.NofObjects; ii++)
                {
                    if (ObjectsWOITypeDefine.GameObjects[ii].Active == 1001)
                    {
                        if (ObjectsWOITypeDefine.GameObjects[ii].ObjType == 1 ||
                            ObjectsWOITypeDefine.GameObjects[ii].ObjType == 120 ||
                            ObjectsWOITypeDefine.GameObjects[ii].ObjType == 400 ||
                            ObjectsWOITypeDefine.GameObjects[ii].ObjType == 110 ||
                            ObjectsWOITypeDefine.GameObjects[ii].ObjType == 390)
                        {
                            if ((Math.Pow(woi.X - ObjectsWOITypeDefine.GameObjects[ii].X, 2) + Math.Pow(woi.Y - ObjectsWOITypeDefine.GameObjects[ii].Y, 2)) < 0.5)
                            {
                                ObjectsCore.DestroyObject(ii, 0);
                            }
                        }
                    }
                }
            }

            // This is the same freeze countdown as in RetroZBotUFOLogic, except that it always
            // plays one sound.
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

                woi.Pitch = GameMath.Rand(-30, 30);
                woi.Roll = GameMath.Rand(-30, 30);
                woi.Z = 0.3f;

                Sound.PlaySoundFX(86, (int)woi.X, (int)woi.Y);
            }
            if (woi.Frozen == 2 || woi.Frozen == 10002)
            {
                woi.Frozen = 0;
                woi.Pitch = 0;
                woi.Roll = 0;
                woi.Z = 0;
            }

            if (woi.Frozen > 2 || woi.Frozen < 0)
            {
                woi.Frozen--;
                // Returning here skips setup, spinning and movement for the whole freeze.
                return;
            }

            // One-time setup gives speed 30, tile mask 17929, object mask 74 and MovementType = 41
            // + 2·ObjData[0] + ObjData[1].
            if (woi.TileTypeCollision == 0)
            {
                woi.MovementSpeed = 30;

                woi.TileX = (int)GameMath.Floor(woi.X);
                woi.TileY = (int)GameMath.Floor(woi.Y);
                woi.TileTypeCollision = 17929;
                woi.ObjectTypeCollision = 74;
                woi.MovementType = 41 + 2 * woi.ObjData[0] + woi.ObjData[1];
            }
            woi.Yaw += 2;

            // A new hop starts only when the object is not mid-move. The random number maps to the
            // four directions as in RetroScougeLogic, and if CanObjectMoveToTile rejects the
            // target, nothing moves and MovementTimer stays 0 for the next update.
            if (woi.MovementTimer == 0)
            {
                woi.Z = 0;

                //move in a random direction
                int randNum = GameMath.Rand(0, 3);
                int xAdd = 0;
                int yAdd = 0;
                switch (randNum)
                {
                    case 0:
                        xAdd = 0;
                        yAdd = -1;
                        break;
                    case 1:
                        xAdd = 1;
                        yAdd = 0;
                        break;
                    case 2:
                        xAdd = 0;
                        yAdd = 1;
                        break;
                    case 3:
                        xAdd = -1;
                        yAdd = 0;
                        break;
                }

                if (Objects_Tiles.CanObjectMoveToTile(i, woi.TileX + xAdd, woi.TileY + yAdd, false, true))
                {
                    Objects_Tiles.MoveObjectToTile(i, woi.TileX + xAdd, woi.TileY + yAdd);
                    Sound.PlaySoundFX(118, (int)woi.X, (int)woi.Y);
                }
            }
            else
            {
                // Mid-move, height follows a sine arc over MovementTimer/1001 × 180 degrees; for
                // example, MovementTimer 500 gives about sin 90° ≈ 1, falling back toward 0 at
                // either end.
                woi.Z = GameMath.Sin((woi.MovementTimer / 1001f) * 180);
            }
        }
    }
}
