/*
 * Drives a ranged attacker that wakes when the player object is within ObjData[0] on both axes and
 * fades in. While awake it fires a spell ball at a locked target every ObjData[1]+1 frames.
 * ObjData[2] picks the attack kind 0, 1 or 2, which sets the warning texture, the ball type and
 * whether the target is the player's exact spot or its next tile's centre. ObjData[8] is the
 * reload counter, ObjData[6]/ObjData[7] the target in hundredths of a unit with -1 meaning none,
 * and ObjData[9] the fade level. It destroys listed object types that touch it, and only ever sets
 * MovementType to 0.
 */
using System;
using BlitzEngine;
using Sound = WAPlayer.Core.Sound;
using WAPlayer.Core;
using WAPlayer.Menu;
using QuaveRia;
using static QuaveRia.ObjectsWOITypeDefine;

namespace WAPlayer.Adventures.Logic
{
    public class WraithLogic : BaseLogic
    {
        public override void Update(int i, Level level, WOI woi)
        {
            // Stays 0 when ObjData[2] is not 0, 1 or 2.
            int particleTexture = 0;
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
            // The contact check runs even while frozen; a squared distance under 0.5 is a radius
            // of about 0.707.
            if (woi.Indigo == 0)
            {
                for (int j = 0; j < ObjectsWOITypeDefine.NofObjects; j++)
                {
                    if (ObjectsWOITypeDefine.GameObjects[j].Active == 1001)
                    {
                        if (ObjectsWOITypeDefine.GameObjects[j].ObjType == 1 || ObjectsWOITypeDefine.GameObjects[j].ObjType == 120 || ObjectsWOITypeDefine.GameObjects[j].ObjType == 400 || ObjectsWOITypeDefine.GameObjects[j].ObjType == 110 || ObjectsWOITypeDefine.GameObjects[j].ObjType == 390 || ObjectsWOITypeDefine.GameObjects[j].ObjType == 433)
                        {
                            if (Math.Pow(woi.X - ObjectsWOITypeDefine.GameObjects[j].X, 2) + Math.Pow(woi.Y - ObjectsWOITypeDefine.GameObjects[j].Y, 2) < 0.5)
                            {
                                ObjectsCore.DestroyObject(ObjectsWOITypeDefine.GameObjects[j], 0);
                            }
                        }
                    }
                }
            }
            // 1 and 10001 start a countdown of about a thousand updates; -1 becomes -1000 and
            // keeps falling, so it never thaws.
            if (woi.Frozen == 1 || woi.Frozen == 10001 || woi.Frozen == -1)
            {
                if (woi.Frozen == 10001)
                {
                    woi.Frozen += 999;
                }
                else
                {
                    woi.Frozen = 1000 * woi.Frozen;
                }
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
            }
            else
            {
                if (woi.TileTypeCollision == 0)
                {
                    woi.YawAdjust = 0;
                    // ObjData[0] is both the wake range and a speed term, so a range of 3 gives
                    // speed 35.
                    woi.MovementSpeed = 20 + 5 * woi.ObjData[0];
                    woi.TileX = (int)GameMath.Floor(woi.X);
                    woi.TileY = (int)GameMath.Floor(woi.Y);
                    woi.TileTypeCollision = 24089;
                    woi.ObjectTypeCollision = 74;
                    woi.MovementType = 0;
                }
                // The goal tracks the player object's next tile every frame.
                woi.MoveXGoal = ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].TileX2;
                woi.MoveYGoal = ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].TileY2;
                if (woi.MovementTimer > 0)
                {
                    ObjectsCore.TurnObjectTowardDirection(i, (woi.TileX2 - woi.TileX), (woi.TileY2 - woi.TileY), 3, 180);
                }
                else
                {
                    ObjectsCore.TurnObjectTowardDirection(i, ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].TileX - woi.TileX, ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].TileY - woi.TileY, 1, 180);
                }
                woi.Data10 = woi.MovementTimer;
                // While dormant it fades out by one per frame and stays put. Its reload counter is
                // held at zero, so each wake starts a full cycle.
                if (woi.Status == 0)
                {
                    Blitz3D.EntityAlpha(woi.Entity, woi.ObjData[9] / 60f);
                    if (woi.ObjData[9] > 0)
                    {
                        woi.ObjData[9]--;
                    }
                    woi.MovementType = 0;
                    if (Math.Abs(woi.X - ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].X) <= woi.ObjData[0] && Math.Abs(woi.Y - ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].Y) <= woi.ObjData[0])
                    {
                        woi.Status = 1;
                        Sound.PlaySoundFX(29, (int)woi.X, (int)woi.Y);
                    }
                    woi.ObjData[8] = 0;
                }
                else if (woi.Status == 1)
                {
                    Blitz3D.EntityAlpha(woi.Entity, woi.ObjData[9] / 60f);
                    if (woi.ObjData[9] < 50)
                    {
                        woi.ObjData[9] = woi.ObjData[9] + 2;
                    }
                    // ObjData[8] counts up to ObjData[1], and the frame after it gets there the
                    // else branch fires. With ObjData[1] = 60 the warning shows at count 40 and a
                    // shot leaves every 61 frames.
                    if (woi.ObjData[8] < woi.ObjData[1])
                    {
                        woi.ObjData[8]++;
                        // Twenty frames before the shot a ring of 30 particles, 12 degrees apart
                        // on a unit circle, moves inward. The target is locked at this moment, so
                        // the shot goes where the player was at the warning.
                        if (woi.ObjData[8] == woi.ObjData[1] - 20)
                        {
                            switch (woi.ObjData[2])
                            {
                                case 0:
                                    particleTexture = 25;
                                    break;
                                case 1:
                                    particleTexture = 28;
                                    break;
                                case 2:
                                    particleTexture = 27;
                                    break;
                            }
                            for (int k = 1; k <= 30; k++)
                            {
                                Particles.AddParticle(particleTexture, woi.X + GameMath.Sin(k * 12), 1.1f, -woi.Y + GameMath.Cos(k * 12), GameMath.Rand(0, 360), 0.3f, -0.05f * GameMath.Sin(k * 12), 0f, -0.05f * GameMath.Cos(k * 12), GameMath.Rnd(0f, 2f), 0f, 0f, 0f, 0f, 30);
                            }
                            if (woi.ObjData[2] == 2)
                            {
                                // Kind 2 aims at the centre of the player's TileX2/TileY2, so tile
                                // 7 stores 750; other kinds store X and Y times 100, truncated.
                                woi.ObjData[6] = ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].TileX2 * 100 + 50;
                                woi.ObjData[7] = ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].TileY2 * 100 + 50;
                            }
                            else
                            {
                                woi.ObjData[6] = (int)(ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].X * 100 + 0);
                                woi.ObjData[7] = (int)(ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].Y * 100 + 0);
                            }
                        }
                    }
                    else
                    {
                        // When no target is locked, for example because ObjData[1] is under 20 and
                        // the warning count is never reached, it locks one now.
                        if (woi.ObjData[6] == -1)
                        {
                            if (woi.ObjData[2] == 2)
                            {
                                woi.ObjData[6] = ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].TileX2 * 100 + 50;
                                woi.ObjData[7] = ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].TileY2 * 100 + 50;
                            }
                            else
                            {
                                woi.ObjData[6] = (int)(ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].X * 100 + 0);
                                woi.ObjData[7] = (int)(ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].Y * 100 + 0);
                            }
                        }
                        woi.ObjData[8] = 0;
                        // Converts the target back to units and normalises the offset, so every
                        // ball starts with speed 0.1.
                        float deltaX = woi.ObjData[6] / 100f - woi.X;
                        float deltaY = woi.ObjData[7] / 100f - woi.Y;
                        float dist = GameMath.CalculateDistance(deltaX, deltaY, 0, 0);
                        deltaX /= dist;
                        deltaY /= dist;
                        // A ball fires only if the rounded tile one step toward the target lies
                        // inside the level and its LevelTileLogic is not 1.
                        if (woi.TileX + deltaX >= 0 && woi.TileY + deltaY >= 0 && woi.TileX + deltaX < level.LevelWidth && woi.TileY + deltaY < level.LevelHeight)
                        {
                            int tileDestX = (int)Math.Round(woi.TileX + deltaX);
                            int tileDestY = (int)Math.Round(woi.TileY + deltaY);
                            if (AdventuresCore.LevelTileLogic[tileDestX, tileDestY] != 1)
                            {
                                // Kinds 0 and 1 spawn ball types 1 and 4. Kind 2 spawns type 3 and
                                // passes the target tile, since 750 divided by 100 gives 7.
                                if (woi.ObjData[2] == 0)
                                {
                                    Objects_WA1.CreateSpellBall(woi.X + 0.6f * deltaX, woi.Y + 0.6f * deltaY, 1.1f, 0.1f * deltaX, 0.1f * deltaY, 1, -1, -1, 0, 300, false, false);
                                }
                                else if (woi.ObjData[2] == 1)
                                {
                                    Objects_WA1.CreateSpellBall(woi.X + 0.6f * deltaX, woi.Y + 0.6f * deltaY, 1.1f, 0.1f * deltaX, 0.1f * deltaY, 4, -1, -1, 0, 300, false, false);
                                }
                                else if (woi.ObjData[2] == 2)
                                {
                                    Objects_WA1.CreateSpellBall(woi.X + 0.6f * deltaX, woi.Y + 0.6f * deltaY, 1.1f, 0.1f * deltaX, 0.1f * deltaY, 3, woi.ObjData[6] / 100, woi.ObjData[7] / 100, 0, 300, false, false);
                                }
                            }
                        }
                        // The sound plays and the target clears even when no ball was spawned.
                        Sound.PlaySoundFX(103, woi.TileX, woi.TileY);
                        woi.ObjData[6] = -1;
                    }
                    // Leaving the box on either axis resets the reload and goes dormant.
                    if (Math.Abs(woi.X - ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].X) > woi.ObjData[0] || Math.Abs(woi.Y - ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].Y) > woi.ObjData[0])
                    {
                        woi.ObjData[8] = 0;
                        woi.Status = 0;
                    }
                }
            }
        }
    }
}
