/*
 * Runs a timed trap that alternates between a waiting phase and a firing phase while Active is
 * 1001. During firing it destroys any of the listed creature types standing on its tile and emits
 * particles. When not fully active it only gives off an occasional wisp.
 */
using BlitzEngine;
using Sound = WAPlayer.Core.Sound;
using QuaveRia;
using WAPlayer.Core;

namespace WAPlayer.Adventures.Logic
{
    public class TrapLogic : BaseLogic
    {
        public override void Update(int i, Level level, ObjectsWOITypeDefine.WOI woi)
        {
            if (woi.ID == -1)
            {
                // Example: ObjData[0]=0 and ObjData[1]=2 give ID 502.
                woi.ID = 500 + woi.ObjData[0] * 5 + woi.ObjData[1];
            }
            woi.TileX = (int)GameMath.Floor(woi.X);
            woi.TileY = (int)GameMath.Floor(woi.Y);
            // Z is pinned every update so the trap stays just above the floor.
            woi.Z = 0.04f;

            if (woi.Active == 1001)
            {
                // Status 0 waits until Timer runs out, then switches to Status 1 with TimerMax1.
                // Status 1 lasts until its Timer runs out, then returns to 0 with TimerMax2.
                // Example: TimerMax1=100 and TimerMax2=200 give 100 firing and 200 waiting
                // updates.
                if (woi.Status == 0)
                {
                    woi.Timer--;
                    if (woi.Timer <= 0)
                    {
                        Blitz3D.SoundPitch(Core.SoundDefine.SoundFX[30], 22000);
                        Sound.PlaySoundFX(30, woi.TileX, woi.TileY);
                        woi.Timer = woi.TimerMax1;
                        woi.Status = 1;
                    }
                }
                else
                {
                    woi.Timer--;
                    // During firing, the loop sound plays whenever LevelTimer is a multiple of 50.
                    if (GlobalDefines.LevelTimer % 50 == 0)
                    {
                        Sound.PlaySoundFX(31, woi.TileX, woi.TileY);
                    }
                    if (woi.Timer <= 0)
                    {
                        woi.Timer = woi.TimerMax2;
                        woi.Status = 0;
                    }
                }

                bool found = false;

                if (woi.Status == 1 && !found)
                {
                    // Only creatures that are fully active (Active 1001) are checked, and the trap
                    // never checks itself.
                    for (int oi2 = 0; oi2 <= ObjectsWOITypeDefine.NofObjects - 1; oi2++)
                    {
                        if (oi2 != i && ObjectsWOITypeDefine.GameObjects[oi2].Active == 1001)
                        {
                            if (ObjectsWOITypeDefine.GameObjects[oi2].ObjType == 1 || // Normal
                                ObjectsWOITypeDefine.GameObjects[oi2].ObjType == 120 || // Blob
                                ObjectsWOITypeDefine.GameObjects[oi2].ObjType == 150 || // Orbital
                                ObjectsWOITypeDefine.GameObjects[oi2].ObjType == 110 || // Bugg
                                ObjectsWOITypeDefine.GameObjects[oi2].ObjType == 220 || // Assassin
                                ObjectsWOITypeDefine.GameObjects[oi2].ObjType == 250 || // Pride
                                ObjectsWOITypeDefine.GameObjects[oi2].ObjType == 260 || // Pulsar
                                ObjectsWOITypeDefine.GameObjects[oi2].ObjType == 290 || // Tapper
                                ObjectsWOITypeDefine.GameObjects[oi2].ObjType == 370 || // Virus
                                ObjectsWOITypeDefine.GameObjects[oi2].ObjType == 380 || // Bellboy
                                ObjectsWOITypeDefine.GameObjects[oi2].ObjType == 390 || // Jailbreak
                                ObjectsWOITypeDefine.GameObjects[oi2].ObjType == 400 || // Gold
                                ObjectsWOITypeDefine.GameObjects[oi2].ObjType == 420 || // Thor
                                ObjectsWOITypeDefine.GameObjects[oi2].ObjType == 422 || // Flatly
                                ObjectsWOITypeDefine.GameObjects[oi2].ObjType == 423 || // Thor2
                                ObjectsWOITypeDefine.GameObjects[oi2].ObjType == 430 || // Wiggly
                                ObjectsWOITypeDefine.GameObjects[oi2].ObjType == 431 || // Freaky
                                ObjectsWOITypeDefine.GameObjects[oi2].ObjType == 432 || // Badass
                                ObjectsWOITypeDefine.GameObjects[oi2].ObjType == 433 || // Nut
                                ObjectsWOITypeDefine.GameObjects[oi2].ObjType == 472)   // Dragon
                            {
                                // A creature counts as being on the trap by TileX/TileY while its
                                // MovementTimer is above half its MovementSpeed, and by
                                // TileX2/TileY2 otherwise. Example: with MovementSpeed 40, a timer
                                // of 21 uses TileX/TileY and 20 uses TileX2/TileY2.
                                if (ObjectsWOITypeDefine.GameObjects[oi2].MovementTimer > ObjectsWOITypeDefine.GameObjects[oi2].MovementSpeed / 2 && woi.TileX == ObjectsWOITypeDefine.GameObjects[oi2].TileX && woi.TileY == ObjectsWOITypeDefine.GameObjects[oi2].TileY || ObjectsWOITypeDefine.GameObjects[oi2].MovementTimer <= (ObjectsWOITypeDefine.GameObjects[oi2].MovementSpeed / 2) && woi.TileX == ObjectsWOITypeDefine.GameObjects[oi2].TileX2 && woi.TileY == ObjectsWOITypeDefine.GameObjects[oi2].TileY2)
                                {
                                    ObjectsCore.DestroyObject(ObjectsWOITypeDefine.GameObjects[oi2], 1);
                                }
                            }
                        }
                    }
                }

                // Particles
                if (woi.SubType == 0 && woi.Status == 1)
                {
                    if (!found)
                    {
                        // With SubType 0 while firing, a rising particle appears on about half of
                        // updates.
                        if (GameMath.Rand(0, 100) < 50)
                            Particles.AddParticle(2, woi.X + GameMath.Rnd(-0.1f, 0.1f), woi.ZAdjust, -woi.Y, 0 - GameMath.Rnd(-0.1f, 0.1f), 0.5f, GameMath.Rnd(-0.005f, 0.005f), 0.05f, GameMath.Rnd(-0.005f, 0.005f), 0, 0.01f, 0, -0.0001f, 0, 50, 0, 255, 255, 255);
                    }
                    else
                    {
                        if (GameMath.Rand(0, 100) < 5)
                            Particles.AddParticle(0, woi.X + GameMath.Rnd(-0.1f, 0.1f), woi.ZAdjust, -woi.Y, 0 - GameMath.Rnd(-0.1f, 0.1f), 0.3f, GameMath.Rnd(-0.005f, 0.005f), 0.02f, GameMath.Rnd(-0.005f, 0.005f), 0, 0.01f, 0, -0.0001f, 0, 50, 0, 255, 255, 255);
                    }
                }
            }
            else if (GameMath.Rand(0, 100) < 2)
                Particles.AddParticle(0, woi.X + GameMath.Rnd(-0.1f, 0.1f), woi.ZAdjust, -woi.Y, 0 - GameMath.Rnd(-0.1f, 0.1f), 0.3f, GameMath.Rnd(-0.005f, 0.005f), 0.02f, GameMath.Rnd(-0.005f, 0.005f), 0, 0.01f, 0, -0.0001f, 0, 50, 0, 255, 255, 255);
        }
    }
}
