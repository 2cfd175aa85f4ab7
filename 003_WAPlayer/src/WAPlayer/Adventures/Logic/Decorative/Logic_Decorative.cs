/*
 * Animates three decorative objects: a pair of floating sun spheres and a swirling void. Each
 * Update uses the shared GlobalDefines.LevelTimer as an angle clock, so motion repeats every 360
 * ticks. Random phases stored once in ObjData keep copies of the same object from moving in step.
 * SunSphere1Logic seeds its own data on its first update and asks MeshControl to build the second
 * sphere. VoidLogic also writes AdventuresCore.LevelTileLogic, so the void's tile carries 1 only
 * while it is active.
 */
using BlitzEngine;
using Sound = WAPlayer.Core.Sound;

using WAPlayer.Core;
using QuaveRia;

namespace WAPlayer.Adventures.Logic.Decorative
{
    public class SunSphere2Logic : BaseLogic
    {
        public override void Update(int i, Level level, ObjectsWOITypeDefine.WOI woi)
        {
            // Height bobs between 0.7 and 2.3 times ScaleAdjust, and ObjData[7] shifts where in
            // the cycle this object sits.
            woi.Z = woi.ScaleAdjust * (1.5f + 0.8f * GameMath.Sin((GlobalDefines.LevelTimer + woi.ObjData[7]) % 360));

            // The three axes pulse by ±10% around half of ScaleAdjust, each 30 ticks apart, so the
            // sphere wobbles rather than growing evenly.
            woi.XScale = 0.5f * woi.ScaleAdjust * (1 + 0.1f * GameMath.Cos(GlobalDefines.LevelTimer % 360));
            woi.YScale = 0.5f * woi.ScaleAdjust * (1 + 0.1f * GameMath.Cos((GlobalDefines.LevelTimer + 30) % 360));
            woi.ZScale = 0.5f * woi.ScaleAdjust * (1 + 0.1f * GameMath.Cos((GlobalDefines.LevelTimer + 60) % 360));

            // Roughly a 3-in-100 chance per update of emitting one particle of a random type from
            // 16 to 23 with a small random drift; the map Y is passed negated as the third 3D
            // coordinate, as in the other particle calls.
            if (GameMath.Rand(0, 100) < 3)
            {
                Particles.AddParticle(GameMath.Rand(16, 23), woi.X, woi.Z, -woi.Y, GameMath.Rand(0, 360), 0.16f, GameMath.Rnd(-0.025f, 0.025f), GameMath.Rnd(-0.025f, 0.025f), GameMath.Rnd(-0.025f, 0.025f), 0, 0.001f, 0, 0, 0, 100, 3);
            }
        }
    }

    public class SunSphere1Logic : BaseLogic
    {
        public override void Update(int i, Level level, ObjectsWOITypeDefine.WOI woi)
        {
            // ObjData[9] serves as a first-update flag, so the random seeding and the
            // CreateSunSphere2 call happen once per object.
            if (woi.ObjData[9] == 0)
            {
                woi.ObjData[9] = 1;
                woi.ObjData[7] = GameMath.Rand(0, 360);
                woi.ObjData[8] = GameMath.Rand(50, 100);
                MeshControl.CreateSunSphere2(i);
            }

            // Same bob as SunSphere2Logic, but 30 ticks further along its cycle.
            woi.Z = woi.ScaleAdjust * (1.5f + 0.8f * GameMath.Sin((GlobalDefines.LevelTimer + woi.ObjData[7] + 30) % 360));
        }
    }

    public class VoidLogic : BaseLogic
    {
        public override void Update(int i, Level level, ObjectsWOITypeDefine.WOI woi)
        {
            if (woi.ObjData[0] == 0)
            {
                // Seeding from 1 to 360 keeps the phase non-zero, so this branch cannot run a
                // second time.
                woi.ObjData[0] = GameMath.Rand(1, 360);
            }

            woi.Z = -0.2f;
            // Both offsets cycle through [0, 1) once every 1000 ticks, scrolling the shared
            // VoidTexture diagonally for everything that uses it.
            Blitz3D.PositionTexture(GlobalGraphicsDefine.VoidTexture,
                                    ((GlobalDefines.LevelTimer / 10) % 100) / 100f,
                                    ((GlobalDefines.LevelTimer / 10) % 100) / 100f);

            if (woi.Active > 0)
            {
                AdventuresCore.LevelTileLogic[(int)GameMath.Floor(woi.X), (int)GameMath.Floor(woi.Y)] = 1;
                // Active above 0 with LastActive 0 marks the first active update, so the 120-tick
                // camera shake and sound fire only on that transition.
                if (woi.LastActive == 0)
                {
                    Level.CameraShakeTimer = 120;
                    Sound.PlaySoundFX(122);
                }
                if (GlobalDefines.LevelTimer % 400 == 0)
                {
                    Sound.PlaySoundFX(123, (int)woi.X, (int)woi.Y);
                }
            }
            else
            {
                AdventuresCore.LevelTileLogic[(int)GameMath.Floor(woi.X), (int)GameMath.Floor(woi.Y)] = 0;
            }

            // The XY scale swings between 0.4 and 1.2 times (1 + ObjData[2]); for example,
            // ObjData[2] = 1 doubles it. The Z scale runs at twice the speed, between 0.7 and 1.9.
            woi.XScale = (0.8f + 0.4f * GameMath.Sin((GlobalDefines.LevelTimer + woi.ObjData[0]) % 360)) * (1 + woi.ObjData[2]);
            woi.YScale = (0.8f + 0.4f * GameMath.Sin((GlobalDefines.LevelTimer + woi.ObjData[0]) % 360)) * (1 + woi.ObjData[2]);
            woi.ZScale = (1.3f + 0.6f * GameMath.Sin((GlobalDefines.LevelTimer * 2 + woi.ObjData[0]) % 360));

            Blitz3D.TurnEntity(woi.Entity, 0, 0.1f, 0, false);

            Surface surface = Blitz3D.GetSurface(woi.Entity, 1);

            // These loops reuse the i parameter as their counter, so the object index is no longer
            // held in i after this point. Only even vertices get new heights: 0 to 34 wave between
            // 0.4 and 1.6 with 80 degrees between neighbours, and 36 to 70 between 0.1 and 0.9
            // with 160 degrees. X and Z are read back unchanged.
            for (i = 0; i <= 17; i += 1)
            {
                Blitz3D.VertexCoords(surface,
                                        i * 2,
                                        Blitz3D.VertexX(surface, i * 2),
                                        1 + 0.6f * GameMath.Sin(i * 80 + (GlobalDefines.LevelTimer * 4 % 360)),
                                        Blitz3D.VertexZ(surface,
                                        i * 2));
            }

            for (i = 18; i <= 35; i += 1)
            {
                Blitz3D.VertexCoords(surface,
                                        i * 2,
                                        Blitz3D.VertexX(surface, i * 2),
                                        0.5f + 0.4f * GameMath.Sin(i * 160 + (GlobalDefines.LevelTimer * 4 % 360)),
                                        Blitz3D.VertexZ(surface,
                                        i * 2));
            }
        }
    }
}
