/*
 * Drives a chaser that wakes when the object at AdventuresCore.PlayerObject is within ObjData[0]
 * on both axes, fades in and switches to MovementType 13. When the player object leaves that box,
 * the chaser fades out and stops. While Indigo is 0 it also destroys any active object of a listed
 * type within about 0.7 units, even when frozen. Status holds the awake flag, ObjData[9] the fade
 * level out of 60, ObjData[8] whether it has ever woken, and Data10 the previous MovementTimer.
 */
using System;
using BlitzEngine;
using Sound = WAPlayer.Core.Sound;
using WAPlayer.Core;
using QuaveRia;
using static QuaveRia.ObjectsWOITypeDefine;

namespace WAPlayer.Adventures.Logic
{
    public class GhostLogic : BaseLogic
    {
        public override void Update(int i, Level level, WOI woi)
        {
            // This alpha only lasts while frozen, because the unfrozen branch below sets alpha
            // again from ObjData[9].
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
            if (woi.Indigo == 0)
            {
                for (int j = 0; j < ObjectsWOITypeDefine.NofObjects; j++)
                {
                    if (ObjectsWOITypeDefine.GameObjects[j].Active == 1001)
                    {
                        if (ObjectsWOITypeDefine.GameObjects[j].ObjType == 1 || ObjectsWOITypeDefine.GameObjects[j].ObjType == 120 || ObjectsWOITypeDefine.GameObjects[j].ObjType == 400 || ObjectsWOITypeDefine.GameObjects[j].ObjType == 110 || ObjectsWOITypeDefine.GameObjects[j].ObjType == 390 || ObjectsWOITypeDefine.GameObjects[j].ObjType == 433)
                        {
                            // A squared distance under 0.5 is a true distance under about 0.707
                            // units.
                            if (Math.Pow(woi.X - ObjectsWOITypeDefine.GameObjects[j].X, 2) + Math.Pow(woi.Y - ObjectsWOITypeDefine.GameObjects[j].Y, 2) < 0.5)
                            {
                                ObjectsCore.DestroyObject(ObjectsWOITypeDefine.GameObjects[j], 0);
                            }
                        }
                    }
                }
            }
            // 1 becomes 1000 and 10001 becomes 11000, counting down to 2 or 10002, which thaws it;
            // -1 becomes -1000 and keeps falling, so it never thaws.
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
                // Thawing clears any tilt and height left on the model.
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
                // Runs once, since the nonzero TileTypeCollision written here marks it done. Speed
                // grows with ObjData[1]: 0 gives 5 and 2 gives 15.
                if (woi.TileTypeCollision == 0)
                {
                    woi.YawAdjust = 0f;
                    woi.MovementSpeed = 5 + 5 * woi.ObjData[1];
                    woi.TileX = (int)GameMath.Floor(woi.X);
                    woi.TileY = (int)GameMath.Floor(woi.Y);
                    woi.TileTypeCollision = 24089;
                    woi.ObjectTypeCollision = 74;
                    woi.MovementType = 0;
                }
                // The goal follows the player object's TileX2/TileY2 every frame.
                woi.MoveXGoal = ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].TileX2;
                woi.MoveYGoal = ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].TileY2;
                // During a step it faces the tile it is entering, with turn rate 3. Between steps
                // it turns toward the player's tile more slowly, with rate 1.
                if (woi.MovementTimer > 0)
                {
                    ObjectsCore.TurnObjectTowardDirection(i, woi.TileX2 - woi.TileX, woi.TileY2 - woi.TileY, 3, 180);
                }
                else
                {
                    ObjectsCore.TurnObjectTowardDirection(i, ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].TileX - woi.TileX, ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].TileY - woi.TileY, 1, 180);
                }
                // Data10 still holds last frame's timer, so a zero there means a step has just
                // begun; the sound plays on roughly one step in five.
                if (woi.MovementTimer > 0 && woi.Data10 == 0)
                {
                    if (GameMath.Rand(1, 100) < 20)
                    {
                        Blitz3D.SoundPitch(SoundDefine.SoundFX[28], GameMath.Rand(18000, 30000));
                        Sound.PlaySoundFX(28, (int)woi.X, (int)woi.Y);
                    }
                }
                woi.Data10 = woi.MovementTimer;
                if (woi.Status == 0)
                {
                    // Drifting particles appear only after the first wake, because ObjData[8] is
                    // set only in Status 1.
                    if (GameMath.Rand(0, 100) < 5 && woi.ObjData[8] == 1)
                    {
                        float newAngle = GameMath.Rand(0, 360);
                        float particleFactor = GameMath.Rnd(0.002f, 0.003f);
                        Particles.AddParticle(30, woi.X + 0.2f * GameMath.Sin(newAngle), 0f, -woi.Y - 0.2f * GameMath.Cos(newAngle), 0, 0.2f, particleFactor * GameMath.Sin(newAngle), 0.005f, -particleFactor * GameMath.Cos(newAngle), 1f, 0, 0, 0, 0, 80, 3, 255, 255, 255);
                    }
                    // Alpha is applied before the fade step, so the model shows last frame's level
                    // while ObjData[9] drops by one toward 0.
                    Blitz3D.EntityAlpha(woi.Entity, woi.ObjData[9] / 60f);
                    if (woi.ObjData[9] > 0)
                    {
                        woi.ObjData[9]--;
                    }
                    woi.MovementType = 0;
                    if (Math.Abs(woi.X - ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].X) <= woi.ObjData[0] && Math.Abs(woi.Y - ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].Y) <= woi.ObjData[0])
                    {
                        woi.Status = 1;
                        Blitz3D.SoundPitch(SoundDefine.SoundFX[28], 21000);
                        Sound.PlaySoundFX(28, (int)woi.X, (int)woi.Y);
                    }
                }
                else if (woi.Status == 1)
                {
                    woi.ObjData[8] = 1;
                    woi.MovementType = 13;
                    Blitz3D.EntityAlpha(woi.Entity, woi.ObjData[9] / 60f);
                    // Alpha climbs by two to 50, or to 51 if it starts odd, so the model never
                    // becomes fully opaque.
                    if (woi.ObjData[9] < 50)
                    {
                        woi.ObjData[9] = woi.ObjData[9] + 2;
                    }
                    // Being outside on either axis drops it back to Status 0; the range test is a
                    // square, not a circle.
                    if (Math.Abs(woi.X - ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].X) > woi.ObjData[0] || Math.Abs(woi.Y - ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].Y) > woi.ObjData[0])
                    {
                        woi.Status = 0;
                    }
                }
            }
        }
    }
}
