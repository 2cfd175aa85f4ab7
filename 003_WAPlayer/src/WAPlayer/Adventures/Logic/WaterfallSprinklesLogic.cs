/*
 * Each frame, a waterfall object plays three sound effects and spawns four kinds of particles.
 * ObjData[0] selects the variant. Value 1 gives lower pitches and its own particle types. For the
 * spray particles, 0, 1 and any other value each pick a different type. YawAdjust gives a
 * direction vector that spreads particles along the waterfall's face and pushes them out from it.
 * As elsewhere, map Y is negated to give the world depth coordinate.
 */
using BlitzEngine;
using static BlitzEngine.Blitz3D;
using QuaveRia;
using static QuaveRia.GlobalDefines;
using static QuaveRia.GameMath;
using static QuaveRia.ObjectsWOITypeDefine;
using Particles = QuaveRia.Particles;
using Sound = WAPlayer.Core.Sound;
using static WAPlayer.Core.SoundDefine;
using static WAPlayer.Adventures.AdventuresCore;
using static WAPlayer.Adventures.ObjectsCore;
namespace WAPlayer.Adventures.Logic
{
    public class WaterfallSprinklesLogic : BaseLogic
    {
        public override void Update(int i, Level level, WOI woi)
        {
            // Sound 120 plays on every 60th timer tick. Its pitch is set on the sound itself just
            // before each play, so every play gets a fresh random pitch.
            if (LevelTimer % 60 == 0)
            {
                if (woi.ObjData[0] == 1)
                {
                    // Variant 1 uses roughly half the pitch range of the others, 9000 to 10000
                    // against 18000 to 24000.
                    SoundPitch(SoundFX[120], Rand(9000, 10000));
                }
                else
                {
                    SoundPitch(SoundFX[120], Rand(18000, 24000));
                }
                Sound.PlaySoundFX(120, (int)woi.X, (int)woi.Y);
            }
            // Sound 124 has about a 1 in 201 chance per frame.
            if (Rand(0, 200) == 1)
            {
                if (woi.ObjData[0] == 1)
                {
                    // Variant 1 uses 6000 to 7000 against 18000 to 24000.
                    SoundPitch(SoundFX[124], Rand(6000, 7000));
                }
                else
                {
                    SoundPitch(SoundFX[124], Rand(18000, 24000));
                }
                Sound.PlaySoundFX(124, (int)woi.X, (int)woi.Y);
            }
            // Sound 125 has about a 1 in 101 chance per frame, with the same pitch rule as sound
            // 124.
            if (Rand(0, 100) == 1)
            {
                if (woi.ObjData[0] == 1)
                {
                    SoundPitch(SoundFX[125], Rand(6000, 7000));
                }
                else
                {
                    SoundPitch(SoundFX[125], Rand(18000, 24000));
                }
                Sound.PlaySoundFX(125, (int)woi.X, (int)woi.Y);
            }

            // The deltas form a unit vector along the face. Spread is applied along it, and the
            // outward offset is applied across it.
            int deltaXAdjustPosition = 0;
            int deltaYAdjustPosition = 0; // 1 is North, -1 is South
            // YawAdjust 0 gives (1, 0), 90 gives (0, 1), and -90 or 270 gives (0, -1). Any other
            // value, such as 180, leaves both at 0, so every particle spawns at the object's
            // centre with no spread or offset.
            if (woi.YawAdjust == 0) // Facing West
            {
                deltaXAdjustPosition = 1;
                deltaYAdjustPosition = 0;
            }
            if (woi.YawAdjust == 90) // Facing North
            {
                deltaXAdjustPosition = 0;
                deltaYAdjustPosition = 1;
            }
            if ((woi.YawAdjust == -90) || (woi.YawAdjust == 270)) // Facing South
            {
                deltaXAdjustPosition = 0;
                deltaYAdjustPosition = -1;
            }

            // This has about a 10 in 101 chance per frame. For YawAdjust 0, x is X plus or minus
            // half of XScale, and depth is -Y minus 0.55 to 0.6, so particles sit just off the
            // face.
            if (Rand(0, 100) < 10)
            {
                if (woi.ObjData[0] == 1)
                {
                    Particles.AddParticle(1,
                        woi.X + deltaXAdjustPosition * Rnd(-0.5f * woi.XScale, 0.5f * woi.XScale) + deltaYAdjustPosition * Rnd(0.55f, 0.6f),
                        woi.ZAdjust,
                        -woi.Y + deltaYAdjustPosition * Rnd(-0.5f * woi.XScale, 0.5f * woi.XScale) - deltaXAdjustPosition * Rnd(0.55f, 0.6f),
                        0, 0.11f,
                        deltaXAdjustPosition * Rnd(-0.005f, 0.005f) + deltaYAdjustPosition * Rnd(0, 0.005f),
                        Rnd(0.01f, 0.03f),
                        -deltaXAdjustPosition * Rnd(0, 0.001f) + deltaYAdjustPosition * Rnd(-0.005f, 0.005f),
                        0, 0, 0, -0.0004f, 0, 100, 3, 255, 255, 255);
                }
                else
                {
                    // Variants other than 1 use type 5 with the same placement and drift.
                    Particles.AddParticle(5,
                        woi.X + deltaXAdjustPosition * Rnd(-0.5f * woi.XScale, 0.5f * woi.XScale) + deltaYAdjustPosition * Rnd(0.55f, 0.6f),
                        woi.ZAdjust,
                        -woi.Y + deltaYAdjustPosition * Rnd(-0.5f * woi.XScale, 0.5f * woi.XScale) - deltaXAdjustPosition * Rnd(0.55f, 0.6f),
                        0, 0.11f,
                        deltaXAdjustPosition * Rnd(-0.005f, 0.005f) + deltaYAdjustPosition * Rnd(0, 0.005f),
                        Rnd(0.01f, 0.03f),
                        -deltaXAdjustPosition * Rnd(0, 0.001f) + deltaYAdjustPosition * Rnd(-0.005f, 0.005f),
                        0, 0, 0, -0.0004f, 0, 100, 3, 255, 255, 255);

                }
            }

            // This has about a 3 in 101 chance. These particles spawn at a random height between
            // ZAdjust and ZAdjust + ZScale / 2, a little further out at 0.65 to 0.7 or 0.6.
            if (Rand(0, 100) < 3)
            {
                if (woi.ObjData[0] == 0)
                {
                    // ObjData[0] 0 uses type 6, 1 uses type 24, and any other value uses type 27.
                    Particles.AddParticle(6,
                    woi.X + deltaXAdjustPosition * Rnd(-0.5f * woi.XScale, 0.5f * woi.XScale) + deltaYAdjustPosition * Rnd(0.65f, 0.7f),
                    Rnd(woi.ZAdjust, woi.ZAdjust + woi.ZScale / 2),
                    -woi.Y + deltaYAdjustPosition * Rnd(-0.5f * woi.XScale, 0.5f * woi.XScale) - deltaXAdjustPosition * 0.6f,
                    0, 0.5f,
                    deltaYAdjustPosition * Rnd(0, 0.005f),
                    Rnd(0.01f, 0.02f),
                    0, 0, 0.01f, 0, 0, 0, 100, 3, 255, 255, 255);
                }
                else if (woi.ObjData[0] == 1)
                {
                    Particles.AddParticle(24,
                    woi.X + deltaXAdjustPosition * Rnd(-0.5f * woi.XScale, 0.5f * woi.XScale) + deltaYAdjustPosition * Rnd(0.65f, 0.7f),
                    Rnd(woi.ZAdjust, woi.ZAdjust + woi.ZScale / 2),
                    -woi.Y + deltaYAdjustPosition * Rnd(-0.5f * woi.XScale, 0.5f * woi.XScale) - deltaXAdjustPosition * 0.6f,
                    0, 0.5f,
                    deltaYAdjustPosition * Rnd(0, 0.005f),
                    Rnd(0.01f, 0.02f),
                    0, 0, 0.01f, 0, 0, 0, 100, 3, 255, 255, 255);
                }
                else
                {
                    Particles.AddParticle(27,
                    woi.X + deltaXAdjustPosition * Rnd(-0.5f * woi.XScale, 0.5f * woi.XScale) + deltaYAdjustPosition * Rnd(0.65f, 0.7f),
                    Rnd(woi.ZAdjust, woi.ZAdjust + woi.ZScale / 2),
                    -woi.Y + deltaYAdjustPosition * Rnd(-0.5f * woi.XScale, 0.5f * woi.XScale) - deltaXAdjustPosition * 0.6f,
                    0, 0.5f,
                    deltaYAdjustPosition * Rnd(0, 0.005f),
                    Rnd(0.01f, 0.02f),
                    0, 0, 0.01f, 0, 0, 0, 100, 3, 255, 255, 255);
                }

            }

            // This has about a 10 in 101 chance. These particles start below ZAdjust by 0.2 of
            // ZScale, 0.5 out from the face, with a narrower spread of plus or minus 0.35 of
            // XScale.
            if (Rand(0, 100) < 10)
            {
                if (woi.ObjData[0] == 1)
                {
                    Particles.AddParticle(32,
                        woi.X + deltaXAdjustPosition * Rnd(-0.35f * woi.XScale, 0.35f * woi.XScale) + deltaYAdjustPosition * 0.5f,
                        -0.2f * woi.ZScale + woi.ZAdjust,
                        -woi.Y + deltaYAdjustPosition * Rnd(-0.35f * woi.XScale, 0.35f * woi.XScale) - deltaXAdjustPosition * 0.5f,
                        0, 0.1f,
                        0, 0, 0, 0, 0.012f, 0, 0, 0, 100, 4, 255, 255, 255);
                }
                else
                {
                    // Variants other than 1 use type 4 and start with 0.2 in place of variant 1's
                    // 0.1.
                    Particles.AddParticle(4,
                        woi.X + deltaXAdjustPosition * Rnd(-0.35f * woi.XScale, 0.35f * woi.XScale) + deltaYAdjustPosition * 0.5f,
                        -0.2f * woi.ZScale + woi.ZAdjust,
                        -woi.Y + deltaYAdjustPosition * Rnd(-0.35f * woi.XScale, 0.35f * woi.XScale) - deltaXAdjustPosition * 0.5f,
                        0, 0.2f,
                        0, 0, 0, 0, 0.012f, 0, 0, 0, 100, 4, 255, 255, 255);
                }
            }

        }
    }
}
