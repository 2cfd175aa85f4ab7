/*
 * Drives a stationary object that sways and pulses in place and charges while objects of type 1,
 * 110 or 120 are within three tiles. When the charge reaches 150 it fires a ring of eight spell
 * balls. ObjData[0] is an animation phase and ObjData[1] a signed charge, where negative values
 * are a cooldown that climbs back to zero. The first update records the tile and marks bit 128 of
 * its ObjectTileLogic cell. After that, updates are skipped while Frozen counts down.
 */
using BlitzEngine;
using Sound = WAPlayer.Core.Sound;
using WAPlayer.Core;
using QuaveRia;
using static QuaveRia.ObjectsWOITypeDefine;

namespace WAPlayer.Adventures.Logic
{
    public class BurstFlowerLogic : BaseLogic
    {
        public override void Update(int i, Level level, WOI woi)
        {
            // TileTypeCollision serves as a once-only init flag here; setting it to 1 keeps this
            // block from running again.
            if (woi.TileTypeCollision == 0)
            {
                woi.TileTypeCollision = 1;
                woi.TileX = (int)GameMath.Floor(woi.X);
                woi.TileY = (int)GameMath.Floor(woi.Y);
                woi.TileX2 = (int)GameMath.Floor(woi.X);
                woi.TileY2 = (int)GameMath.Floor(woi.Y);
                woi.ObjData[0] = GameMath.Rand(0, 360);
                // Adding 128 only when the bit is clear sets the bit without carrying into higher
                // bits on an already marked tile.
                if ((AdventuresCore.ObjectTileLogic[woi.TileX, woi.TileY] & 128) == 0)
                {
                    AdventuresCore.ObjectTileLogic[woi.TileX, woi.TileY] = AdventuresCore.ObjectTileLogic[woi.TileX, woi.TileY] + 128;
                }
            }
            // 1 becomes 1000 and 10001 becomes 11000, then each update subtracts one until 2 or
            // 10002 resets Frozen to 0; -1 becomes -1000 and keeps falling, so behaviour stays off
            // while it is negative.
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
            }
            if (woi.Frozen > 2 || woi.Frozen < 0)
            {
                woi.Frozen--;
            }
            else
            {
                // The phase runs 0..719, so Sin of phase/2 gives one sway per 720 frames and Cos
                // of phase*2 gives four scale pulses, with scale staying between 0.28 and 0.32.
                woi.ObjData[0] = (woi.ObjData[0] + 1) % 720;
                woi.Yaw = woi.Yaw + 0.5f * GameMath.Sin(woi.ObjData[0] / 2);
                woi.XScale = 0.3f + 0.02f * GameMath.Cos(woi.ObjData[0] * 2);
                woi.YScale = 0.3f + 0.02f * GameMath.Cos(woi.ObjData[0] * 2);
                if (woi.ObjData[1] >= 0)
                {
                    if (GameMath.Rand(0, 100) < 2 && woi.Indigo == 0)
                    {
                        Particles.AddParticle(7, woi.X, 0.5f, -woi.Y, GameMath.Rand(0, 360), 0.4f, 0, 0.02f, 0, GameMath.Rnd(0, 2), 0.01f, 0, 0, 0, 50);
                    }
                }
                // After a burst the charge sits at -1000 and climbs one per frame; ambient
                // particles return once it is back at zero.
                if (woi.ObjData[1] < 0)
                {
                    woi.ObjData[1] = woi.ObjData[1] + 1;
                }
                int tileX = woi.TileX;
                int tileY = woi.TileY;
                if (woi.Indigo == 0)
                {
                    int add = 0;
                    for (int j = 0; j < ObjectsWOITypeDefine.NofObjects; j++)
                    {
                        if (ObjectsWOITypeDefine.GameObjects[j].ObjType == 1 || ObjectsWOITypeDefine.GameObjects[j].ObjType == 110 || ObjectsWOITypeDefine.GameObjects[j].ObjType == 120)
                        {
                            // Both tile offsets under 4 means a square reaching three tiles out.
                            // Each matching object adds one, so two objects charge twice as fast
                            // and also shorten a cooldown.
                            if (System.Math.Abs(tileX - ObjectsWOITypeDefine.GameObjects[j].TileX) < 4 && System.Math.Abs(tileY - ObjectsWOITypeDefine.GameObjects[j].TileY) < 4)
                            {
                                add = 1;
                                woi.ObjData[1] = woi.ObjData[1] + 1;
                                if (woi.ObjData[1] > 0 && woi.ObjData[1] % 3 == 0)
                                {
                                    Particles.AddParticle(8, woi.X, 0.8f, -woi.Y, GameMath.Rand(0, 360),
                                        woi.ObjData[1] / 200f + 0.5f, 0, 0, 0, GameMath.Rnd(0, 2), 0, 0, 0, 0, 30);
                                }
                                if (woi.ObjData[1] > 0 && woi.ObjData[1] % 30 == 0)
                                {
                                    // Pitch rises with the charge: at 30 it is 24000, at 120 it is
                                    // 42000.
                                    Blitz3D.SoundPitch(SoundDefine.SoundFX[90], 18000 + woi.ObjData[1] * 200);
                                    Sound.PlaySoundFX(90, (int)(woi.TileX + 0.5f), (int)(woi.TileY + 0.5f));
                                }
                                // This is checked after every single increment, so several objects
                                // in range cannot step past 150.
                                if (woi.ObjData[1] == 150)
                                {
                                    woi.ObjData[1] = -1000;
                                    for (int k = 0; k <= 7; k++)
                                    {
                                        // k*45 walks eight compass directions; each ball starts
                                        // 0.6 from the tile centre and moves outward at 0.1 per
                                        // update.
                                        float deltaX = GameMath.Sin(k * 45);
                                        float deltaY = GameMath.Cos(k * 45);
                                        Objects_WA1.CreateSpellBall(woi.TileX + 0.5f + 0.6f * deltaX, woi.TileY + 0.5f + 0.6f * deltaY, 1.1f, 0.1f * deltaX, 0.1f * deltaY, 1, -1, -1, 0, 300, false, false);
                                    }
                                }
                            }
                        }
                    }
                    // With nothing in range a positive charge drains by one per frame.
                    if (add == 0 && woi.ObjData[1] > 0)
                    {
                        woi.ObjData[1] = woi.ObjData[1] - 1;
                    }
                }
            }
        }
    }
}
