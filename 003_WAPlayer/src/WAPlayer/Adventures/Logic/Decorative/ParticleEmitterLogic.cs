/*
 * Spawns particles from a map object on each update, with SubType choosing the pattern. The
 * patterns are an intermittent stream toggled by Status, a slow trickle, randomised jets, bursts
 * with optional sound, single puffs with a choice of sounds, rings, and a rotating spray. Every
 * pattern passes ObjData[0] as the first AddParticle argument. ObjData[1] scales rate, count or
 * speed, and ObjData[2] picks one of six axis-and-sign variants. Each particle starts at the tile
 * centre shifted by XAdjust and YAdjust, at height ZAdjust, with the Y axis negated. The outer
 * switch means only one pattern runs per update.
 */
using BlitzEngine;
using Sound = WAPlayer.Core.Sound;
using QuaveRia;
using static QuaveRia.ObjectsWOITypeDefine;
using WAPlayer.Core;

namespace WAPlayer.Adventures.Logic.Decorative
{
    public class ParticleEmitterLogic : BaseLogic
    {
        public override void Update(int i, Level level, WOI woi)
        {
            // Objects with Active set to 0 emit nothing.
            if(woi.Active == 0)
                return;
            switch(woi.SubType)
            {
                // SubType values other than 1 to 7 do nothing.
                default:
                    return;
                case 1:
                    // SubType 1 toggles between idle (Status 0) and emitting (Status 1). While
                    // idle, it switches on when Rand(0,400) is at most 2 × ObjData[1]; with
                    // ObjData[1] = 3 that needs a draw of 6 or less. The update that switches it
                    // on returns without emitting, so output starts on the next update.
                    if(woi.Status == 0)
                    {
                        if(GameMath.Rand(0, 400) <= woi.ObjData[1] * 2)
                        {
                            woi.Status = 1;
                            return;
                        }
                    }
                    else
                    {
                        // The chance of switching off shrinks as ObjData[1] grows: with ObjData[1]
                        // = 3 the draw from 0..600 must be below 2. Switching off here does not
                        // stop this update's emission below.
                        if(GameMath.Rand(0, 200 * woi.ObjData[1]) < 2)
                            woi.Status = 0;
                        switch(woi.ObjData[2])
                        {
                            // ObjData[2] = 0 uses its own threshold of 3 × ObjData[1] − 2 out of
                            // 0..25. ObjData[1] = 1 needs a draw below 1, and ObjData[1] = 3 needs
                            // a draw below 7.
                            case 0:
                                if(GameMath.Rand(0, 25) < woi.ObjData[1] * 3 - 2)
                                {
                                    // The six ObjData[2] cases pass identical arguments except for
                                    // one 0.03 value. That value moves between three argument
                                    // slots and flips sign, giving six variants along three axes.
                                    Particles.AddParticle(woi.ObjData[0], woi.XAdjust + woi.TileX + 0.5f, woi.ZAdjust, -woi.YAdjust - woi.TileY - 0.5f, 0, 0.2f, 0, 0.03f, 0, 0, 0.01f, 0, 0, 0, 100, 3, 255, 255, 255);
                                    return;
                                }
                                break;
                            case 1:
                                // Cases 1 to 5 emit when Rand(0,10) falls below ObjData[1], so a
                                // higher ObjData[1] emits on more updates; with ObjData[1] = 5 a
                                // draw of 0 to 4 is needed.
                                if(GameMath.Rand(0, 10) < woi.ObjData[1])
                                {
                                    Particles.AddParticle(woi.ObjData[0], woi.XAdjust + woi.TileX + 0.5f, woi.ZAdjust, -woi.YAdjust - woi.TileY - 0.5f, 0, 0.2f, 0, -0.03f, 0, 0, 0.01f, 0, 0, 0, 100, 3, 255, 255, 255);
                                    return;
                                }
                                break;
                            case 2:
                                if(GameMath.Rand(0, 10) < woi.ObjData[1])
                                {
                                    Particles.AddParticle(woi.ObjData[0], woi.XAdjust + woi.TileX + 0.5f, woi.ZAdjust, -woi.YAdjust - woi.TileY - 0.5f, 0, 0.2f, 0.03f, 0, 0, 0, 0.01f, 0, 0, 0, 100, 3, 255, 255, 255);
                                    return;
                                }
                                break;
                            case 3:
                                if(GameMath.Rand(0, 10) < woi.ObjData[1])
                                {
                                    Particles.AddParticle(woi.ObjData[0], woi.XAdjust + woi.TileX + 0.5f, woi.ZAdjust, -woi.YAdjust - woi.TileY - 0.5f, 0, 0.2f, -0.03f, 0, 0, 0, 0.01f, 0, 0, 0, 100, 3, 255, 255, 255);
                                    return;
                                }
                                break;
                            case 4:
                                if(GameMath.Rand(0, 10) < woi.ObjData[1])
                                {
                                    Particles.AddParticle(woi.ObjData[0], woi.XAdjust + woi.TileX + 0.5f, woi.ZAdjust, -woi.YAdjust - woi.TileY - 0.5f, 0, 0.2f, 0, 0, 0.03f, 0, 0.01f, 0, 0, 0, 100, 3, 255, 255, 255);
                                    return;
                                }
                                break;
                            case 5:
                                if(GameMath.Rand(0, 10) < woi.ObjData[1])
                                {
                                    Particles.AddParticle(woi.ObjData[0], woi.XAdjust + woi.TileX + 0.5f, woi.ZAdjust, -woi.YAdjust - woi.TileY - 0.5f, 0, 0.2f, 0, 0, -0.03f, 0, 0.01f, 0, 0, 0, 100, 3, 255, 255, 255);
                                    return;
                                }
                                break;
                        }
                    }
                    break;
                case 2:
                    // SubType 2 emits a single particle with no direction choice and a rarer gate:
                    // with ObjData[1] = 5 the draw from 0..1000 must be at most 10. It uses 0.01
                    // where the other patterns pass 0.2 and 4 where they pass 3.
                    if(GameMath.Rand(0, 1000) <= woi.ObjData[1] * 2)
                        Particles.AddParticle(woi.ObjData[0], woi.XAdjust + woi.TileX + 0.5f, woi.ZAdjust, -woi.YAdjust - woi.TileY - 0.5f, 0, 0.01f, 0, 0, 0, 0, 0.01f, 0, 0, 0, 100, 4, 255, 255, 255);
                    return;
                case 3:
                    // SubType 3 has no on/off state. Each update emits when Rand(0,12) is below 3
                    // × ObjData[1] − 2, so ObjData[1] = 2 needs a draw below 4. Random jitter is
                    // added to all three slots that differ between the cases.
                    switch(woi.ObjData[2])
                    {
                        case 0:
                            if(GameMath.Rand(0, 12) < woi.ObjData[1] * 3 - 2)
                            {
                                // ObjData[2] picks which slot gets the larger 0.05–0.07 value and
                                // with what sign. Case 1 instead puts a small non-positive value
                                // of up to −0.02 in that middle slot.
                                Particles.AddParticle(woi.ObjData[0], woi.XAdjust + woi.TileX + 0.5f, woi.ZAdjust, -woi.YAdjust - woi.TileY - 0.5f, 0, 0.2f, GameMath.Rnd(-0.01f, 0.01f), GameMath.Rnd(0.05f, 0.07f), GameMath.Rnd(-0.01f, 0.01f), 0, 0.001f, 0, -0.001f, 0, 100, 3, 255, 255, 255);
                                return;
                            }
                            break;
                        case 1:
                            if(GameMath.Rand(0, 12) < woi.ObjData[1] * 3 - 2)
                            {
                                Particles.AddParticle(woi.ObjData[0], woi.XAdjust + woi.TileX + 0.5f, woi.ZAdjust, -woi.YAdjust - woi.TileY - 0.5f, 0, 0.2f, GameMath.Rnd(-0.01f, 0.01f), -GameMath.Rnd(0, 0.02f), GameMath.Rnd(-0.01f, 0.01f), 0, 0.001f, 0, -0.001f, 0, 100, 3, 255, 255, 255);
                                return;
                            }
                            break;
                        case 2:
                            if(GameMath.Rand(0, 12) < woi.ObjData[1] * 3 - 2)
                            {
                                Particles.AddParticle(woi.ObjData[0], woi.XAdjust + woi.TileX + 0.5f, woi.ZAdjust, -woi.YAdjust - woi.TileY - 0.5f, 0, 0.2f, GameMath.Rnd(0.05f, 0.07f), GameMath.Rnd(0.02f, 0.01f), GameMath.Rnd(-0.01f, 0.01f), 0, 0.001f, 0, -0.001f, 0, 100, 3, 255, 255, 255);
                                return;
                            }
                            break;
                        case 3:
                            if(GameMath.Rand(0, 12) < woi.ObjData[1] * 3 - 2)
                            {
                                Particles.AddParticle(woi.ObjData[0], woi.XAdjust + woi.TileX + 0.5f, woi.ZAdjust, -woi.YAdjust - woi.TileY - 0.5f, 0, 0.2f, -GameMath.Rnd(0.05f, 0.07f), GameMath.Rnd(0.02f, 0.01f), GameMath.Rnd(-0.01f, 0.01f), 0, 0.001f, 0, -0.001f, 0, 100, 3, 255, 255, 255);
                                return;
                            }
                            break;
                        case 4:
                            if(GameMath.Rand(0, 12) < woi.ObjData[1] * 3 - 2)
                            {
                                Particles.AddParticle(woi.ObjData[0], woi.XAdjust + woi.TileX + 0.5f, woi.ZAdjust, -woi.YAdjust - woi.TileY - 0.5f, 0, 0.2f, GameMath.Rnd(-0.01f, 0.01f), GameMath.Rnd(0.02f, 0.01f), GameMath.Rnd(0.05f, 0.07f), 0, 0.001f, 0, -0.001f, 0, 100, 3, 255, 255, 255);
                                return;
                            }
                            break;
                        case 5:
                            if(GameMath.Rand(0, 12) < woi.ObjData[1] * 3 - 2)
                            {
                                Particles.AddParticle(woi.ObjData[0], woi.XAdjust + woi.TileX + 0.5f, woi.ZAdjust, -woi.YAdjust - woi.TileY - 0.5f, 0, 0.2f, GameMath.Rnd(-0.01f, 0.01f), GameMath.Rnd(0.02f, 0.01f), -GameMath.Rnd(0.05f, 0.07f), 0, 0.001f, 0, -0.001f, 0, 100, 3, 255, 255, 255);
                                return;
                            }
                            break;
                    }
                    break;
                case 4:
                    // SubType 4 fires a burst whose odds grow with the square of ObjData[1].
                    // ObjData[1] = 2 needs a draw below 4 out of 0..1000, and ObjData[1] = 5 needs
                    // a draw below 25.
                    if(GameMath.Rand(0, 1000) < woi.ObjData[1] * woi.ObjData[1])
                    {
                        // An ObjData[3] of 1 or more adds sound effect 16 at the emitter's tile,
                        // at a random pitch set just before it plays.
                        if(woi.ObjData[3] >= 1)
                        {
                            Blitz3D.SoundPitch(SoundDefine.SoundFX[16], GameMath.Rand(24000, 29000));
                            Sound.PlaySoundFX(16, (int)(woi.TileX + 0.5f), (int)(woi.TileY + 0.5f));
                        }
                        // The loop runs from 0 to particleCount inclusive, so ObjData[1] = 2 gives
                        // 61 particles. An ObjData[2] outside 0 to 5 still runs the loop but adds
                        // no particles.
                        int particleCount = woi.ObjData[1] * 30;
                        for(int k = 0; k <= particleCount; k++)
                        {
                            switch(woi.ObjData[2])
                            {
                                case 0:
                                    // Burst particles follow the slot pattern of SubType 3, but
                                    // with a 0.09–0.11 lead value in case 0. They pass 50 where
                                    // the other patterns pass 100, and 0.01 instead of 0 in the
                                    // fifth argument.
                                    Particles.AddParticle(woi.ObjData[0], woi.XAdjust + woi.TileX + 0.5f, woi.ZAdjust, -woi.YAdjust - woi.TileY - 0.5f, 0.01f, 0.2f, GameMath.Rnd(-0.01f, 0.01f), GameMath.Rnd(0.09f, 0.11f), GameMath.Rnd(-0.01f, 0.01f), 0, 0.0001f, 0, -0.0015f, 0, 50, 3, 255, 255, 255);
                                    continue;
                                case 1:
                                    Particles.AddParticle(woi.ObjData[0], woi.XAdjust + woi.TileX + 0.5f, woi.ZAdjust, -woi.YAdjust - woi.TileY - 0.5f, 0.01f, 0.2f, GameMath.Rnd(-0.01f, 0.01f), -GameMath.Rnd(0, 0.02f), GameMath.Rnd(-0.01f, 0.01f), 0, 0.0001f, 0, -0.0015f, 0, 50, 3, 255, 255, 255);
                                    continue;
                                case 2:
                                    Particles.AddParticle(woi.ObjData[0], woi.XAdjust + woi.TileX + 0.5f, woi.ZAdjust, -woi.YAdjust - woi.TileY - 0.5f, 0.01f, 0.2f, GameMath.Rnd(0.01f, 0.04f), GameMath.Rnd(0.03f, 0.01f), GameMath.Rnd(-0.01f, 0.01f), 0, 0.0001f, 0, -0.0015f, 0, 50, 3, 255, 255, 255);
                                    continue;
                                case 3:
                                    Particles.AddParticle(woi.ObjData[0], woi.XAdjust + woi.TileX + 0.5f, woi.ZAdjust, -woi.YAdjust - woi.TileY - 0.5f, 0.01f, 0.2f, -GameMath.Rnd(0.01f, 0.04f), GameMath.Rnd(0.03f, 0.01f), GameMath.Rnd(-0.01f, 0.01f), 0, 0.0001f, 0, -0.0015f, 0, 50, 3, 255, 255, 255);
                                    continue;
                                case 4:
                                    Particles.AddParticle(woi.ObjData[0], woi.XAdjust + woi.TileX + 0.5f, woi.ZAdjust, -woi.YAdjust - woi.TileY - 0.5f, 0.01f, 0.2f, GameMath.Rnd(-0.01f, 0.01f), GameMath.Rnd(0.03f, 0.01f), GameMath.Rnd(0.01f, 0.04f), 0, 0.0001f, 0, -0.0015f, 0, 50, 3, 255, 255, 255);
                                    continue;
                                case 5:
                                    Particles.AddParticle(woi.ObjData[0], woi.XAdjust + woi.TileX + 0.5f, woi.ZAdjust, -woi.YAdjust - woi.TileY - 0.5f, 0.01f, 0.2f, GameMath.Rnd(-0.01f, 0.01f), GameMath.Rnd(0.03f, 0.01f), -GameMath.Rnd(0.01f, 0.04f), 0, 0.0001f, 0, -0.0015f, 0, 50, 3, 255, 255, 255);
                                    continue;
                                default:
                                    continue;
                            }
                        }
                        // Returning right after the burst keeps the final break for updates where
                        // no burst fired.
                        return;
                    }
                    break;
                case 5:
                    // SubTypes 5 and 6 share a trigger. With ObjData[4] = 0 they fire when
                    // Rand(0,200) is below ObjData[1]. With ObjData[4] = 1 they fire whenever
                    // LevelTimer is a multiple of 500 − 100 × ObjData[1], so ObjData[1] = 2 fires
                    // every 300 updates. Any other ObjData[4] never fires.
                    if((woi.ObjData[4] == 0 && GameMath.Rand(0, 200) < woi.ObjData[1]) || (woi.ObjData[4] == 1 && GlobalDefines.LevelTimer % (500 - woi.ObjData[1] * 100) == 0))
                    {
                        if(woi.ObjData[3] >= 1)
                        {
                            // ObjData[3] selects one of six sound effects, each played at the
                            // emitter's tile. Values 1 and 3 first set a random pitch; the other
                            // values set no pitch here.
                            if(woi.ObjData[3] == 1)
                            {
                                Blitz3D.SoundPitch(SoundDefine.SoundFX[90], GameMath.Rand(16000, 20000));
                                Sound.PlaySoundFX(90, (int)(woi.TileX + 0.5f), (int)(woi.TileY + 0.5f));
                            }
                            if(woi.ObjData[3] == 2)
                                Sound.PlaySoundFX(35, (int)(woi.TileX + 0.5f), (int)(woi.TileY + 0.5f));
                            if(woi.ObjData[3] == 3)
                            {
                                Blitz3D.SoundPitch(SoundDefine.SoundFX[13], GameMath.Rand(24000, 44000));
                                Sound.PlaySoundFX(13, (int)(woi.TileX + 0.5f), (int)(woi.TileY + 0.5f));
                            }
                            if(woi.ObjData[3] == 4)
                                Sound.PlaySoundFX(92, (int)(woi.TileX + 0.5f), (int)(woi.TileY + 0.5f));
                            if(woi.ObjData[3] == 5)
                                Sound.PlaySoundFX(93, (int)(woi.TileX + 0.5f), (int)(woi.TileY + 0.5f));
                            if(woi.ObjData[3] == 6)
                                Sound.PlaySoundFX(11, (int)(woi.TileX + 0.5f), (int)(woi.TileY + 0.5f));
                        }
                        // One particle is emitted whatever ObjData[2] holds, using 0.4 where most
                        // other patterns pass 0.2.
                        Particles.AddParticle(woi.ObjData[0], woi.XAdjust + woi.TileX + 0.5f, woi.ZAdjust, -woi.YAdjust - woi.TileY - 0.5f, 0.01f, 0.4f, 0, 0, 0, 0, 0.0005f, 0, 0, 0, 100, 3, 255, 255, 255);
                        return;
                    }
                    break;
                case 6:
                    if((woi.ObjData[4] == 0 && GameMath.Rand(0, 200) < woi.ObjData[1]) || (woi.ObjData[4] == 1 && GlobalDefines.LevelTimer % (500 - woi.ObjData[1] * 100) == 0))
                    {
                        // The loop emits 45 particles at angles 0, 8, … 352, covering 360 degrees
                        // (45 × 8 = 360) to form a ring. The cosine and sine terms are scaled by
                        // 0.01 × ObjData[1].
                        for(int step = 0; step <= 44; step++)
                        {
                            switch(woi.ObjData[2])
                            {
                                // ObjData[2] picks the plane of the ring. Cases 0 and 1, 2 and 3,
                                // and 4 and 5 each produce the same ring, and any other value
                                // emits nothing.
                                case 0:
                                case 1:
                                    Particles.AddParticle(woi.ObjData[0], woi.XAdjust + woi.TileX + 0.5f, woi.ZAdjust, -woi.YAdjust - woi.TileY - 0.5f, 0.0f, 0.2f, 0.01f * woi.ObjData[1] * GameMath.Cos(step * 8), 0, 0.01f * woi.ObjData[1] * GameMath.Sin(step * 8), 0, 0.001f, 0, 0, 0, 100, 3, 255, 255, 255);
                                    continue;
                                case 2:
                                case 3:
                                    Particles.AddParticle(woi.ObjData[0], woi.XAdjust + woi.TileX + 0.5f, woi.ZAdjust, -woi.YAdjust - woi.TileY - 0.5f, 0.0f, 0.2f, 0, 0.01f * woi.ObjData[1] * GameMath.Cos(step * 8), 0.01f * woi.ObjData[1] * GameMath.Sin(step * 8), 0, 0.001f, 0, 0, 0, 100, 3, 255, 255, 255);
                                    continue;
                                case 4:
                                case 5:
                                    Particles.AddParticle(woi.ObjData[0], woi.XAdjust + woi.TileX + 0.5f, woi.ZAdjust, -woi.YAdjust - woi.TileY - 0.5f, 0.0f, 0.2f, 0.01f * woi.ObjData[1] * GameMath.Cos(step * 8), 0.01f * woi.ObjData[1] * GameMath.Sin(step * 8), 0, 0, 0.001f, 0, 0, 0, 100, 3, 255, 255, 255);
                                    continue;
                                default:
                                    continue;
                            }
                        }
                        return;
                    }
                    break;
                case 7:
                    // SubType 7 emits one particle on every update with no random gate. Its angle
                    // is LevelTimer × ObjData[1] modulo 360, so it turns ObjData[1] degrees per
                    // update; ObjData[1] = 3 sweeps a full turn in 120 updates. The cos/sin pair
                    // is scaled by 0.02 × ObjData[1].
                    switch(woi.ObjData[2])
                    {
                        case 0:
                            Particles.AddParticle(woi.ObjData[0], woi.XAdjust + woi.TileX + 0.5f, woi.ZAdjust, -woi.YAdjust - woi.TileY - 0.5f, 0, 0.2f, 0.02f * woi.ObjData[1] * GameMath.Cos((GlobalDefines.LevelTimer * woi.ObjData[1]) % 360), 0, 0.02f * woi.ObjData[1] * GameMath.Sin((GlobalDefines.LevelTimer * woi.ObjData[1]) % 360), 0, 0.001f, 0, 0, 0, 100, 3, 255, 255, 255);
                            return;
                        case 1:
                            // Odd cases negate the cosine term, mirroring the spray of the even
                            // case in the same plane and so reversing its sense of turn.
                            Particles.AddParticle(woi.ObjData[0], woi.XAdjust + woi.TileX + 0.5f, woi.ZAdjust, -woi.YAdjust - woi.TileY - 0.5f, 0, 0.2f, -0.02f * woi.ObjData[1] * GameMath.Cos((GlobalDefines.LevelTimer * woi.ObjData[1]) % 360), 0, 0.02f * woi.ObjData[1] * GameMath.Sin((GlobalDefines.LevelTimer * woi.ObjData[1]) % 360), 0, 0.001f, 0, 0, 0, 100, 3, 255, 255, 255);
                            return;
                        case 2:
                            Particles.AddParticle(woi.ObjData[0], woi.XAdjust + woi.TileX + 0.5f, woi.ZAdjust, -woi.YAdjust - woi.TileY - 0.5f, 0, 0.2f, 0, 0.02f * woi.ObjData[1] * GameMath.Cos((GlobalDefines.LevelTimer * woi.ObjData[1]) % 360), 0.02f * woi.ObjData[1] * GameMath.Sin((GlobalDefines.LevelTimer * woi.ObjData[1]) % 360), 0, 0.001f, 0, 0, 0, 100, 3, 255, 255, 255);
                            return;
                        case 3:
                            Particles.AddParticle(woi.ObjData[0], woi.XAdjust + woi.TileX + 0.5f, woi.ZAdjust, -woi.YAdjust - woi.TileY - 0.5f, 0, 0.2f, 0, -0.02f * woi.ObjData[1] * GameMath.Cos((GlobalDefines.LevelTimer * woi.ObjData[1]) % 360), 0.02f * woi.ObjData[1] * GameMath.Sin((GlobalDefines.LevelTimer * woi.ObjData[1]) % 360), 0, 0.001f, 0, 0, 0, 100, 3, 255, 255, 255);
                            return;
                        case 4:
                            Particles.AddParticle(woi.ObjData[0], woi.XAdjust + woi.TileX + 0.5f, woi.ZAdjust, -woi.YAdjust - woi.TileY - 0.5f, 0, 0.2f, 0.02f * woi.ObjData[1] * GameMath.Cos((GlobalDefines.LevelTimer * woi.ObjData[1]) % 360), 0.02f * woi.ObjData[1] * GameMath.Sin((GlobalDefines.LevelTimer * woi.ObjData[1]) % 360), 0, 0, 0.001f, 0, 0, 0, 100, 3, 255, 255, 255);
                            return;
                        case 5:
                            Particles.AddParticle(woi.ObjData[0], woi.XAdjust + woi.TileX + 0.5f, woi.ZAdjust, -woi.YAdjust - woi.TileY - 0.5f, 0, 0.2f, -0.02f * woi.ObjData[1] * GameMath.Cos((GlobalDefines.LevelTimer * woi.ObjData[1]) % 360), 0.02f * woi.ObjData[1] * GameMath.Sin((GlobalDefines.LevelTimer * woi.ObjData[1]) % 360), 0, 0, 0.001f, 0, 0, 0, 100, 3, 255, 255, 255);
                            return;
                        default:
                            return;
                    }
            }
        }
    }
}
