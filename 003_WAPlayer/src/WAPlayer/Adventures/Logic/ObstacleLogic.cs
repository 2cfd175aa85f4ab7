/*
 * Each frame, obstacle objects are updated by model name. Some models spawn random particles above
 * their position. Others spin by adding a fixed step to one rotation angle per call, so their spin
 * speed is tied to frame rate. Separately from that chain, objects with model "!CustomModel" or
 * SubType 1 go through ControlCustomModel. It rotates them by per-axis rates, oscillates their
 * adjust offsets around an origin captured on the first call, and destroys the player object on
 * overlap when damage is enabled.
 */
using System;
using System.Linq;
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
    public class ObstacleLogic : BaseLogic
    {
        public override void Update(int i, Level level, WOI woi)
        {
            // Add particles to the continuous falling rocks below
            if (woi.ModelName == "!Obstacle03")
            {
                // Rand is inclusive, so this is about a 1 in 41 chance per frame. Particle type is
                // chosen from 24 to 26. Map Y is passed negated as the world depth coordinate, as
                // in the other emitters.
                if (Rand(0, 40) == 0)
                {
                    Particles.AddParticle(Rand(24, 26), woi.X + Rnd(-0.7f, 0.7f), 1.8f + woi.ZAdjust, -woi.Y + Rnd(-0.9f, 0.7f), 0, 0.2f, 0, Rnd(0.01f, 0.03f), 0, 0, 0.03f, 0, 0, 0, 100, 3, 255, 255, 255);

                }
                // This is about a 1 in 11 chance. Inside it, type 1 is picked with a 1 in 6
                // chance, otherwise type 0.
                if (Rand(0, 10) == 0)
                {
                    Particles.AddParticle(Rand(0, 5) == 0 ? 1 : 0,
                        woi.X + Rnd(-0.3f, 0.3f), 1.5f + woi.ZAdjust, -woi.Y + Rnd(-0.5f, 0.3f), 0, 0.6f, 0, Rnd(0.01f, 0.03f), 0, 0, 0.01f, 0, 0, 0, 100, 3, 255, 255, 255);
                }
            }
            // Add snow particles to the snow rocks below
            else if (woi.ModelName == "!Obstacle04")
            {
                // This and the next emitter each roll independently at about 1 in 101 per frame.
                if (Rand(0, 100) == 0)
                {
                    Particles.AddParticle(27, woi.X + Rnd(-0.5f, 0.5f), 1 + woi.ZAdjust, -woi.Y + Rnd(-0.7f, 0.5f), 0, 0.11f, 0, Rnd(0.01f, 0.03f), 0, 0, 0.01f, 0, 0, 0, 100, 3, 255, 255, 255);
                }
                if (Rand(0, 100) == 0)
                {
                    Particles.AddParticle(35, woi.X + Rnd(-0.3f, 0.6f), 2 + woi.ZAdjust, -woi.Y + Rnd(-0.6f, 0.3f), 0, 0.04f, 0, 0, 0, 0, 0.001f, 0, 0, 0, 100, 4, 255, 255, 255);
                }
            }
            else if (woi.ModelName == "!Obstacle45") // Spinning blades
            {
                // YawAdjust picks the spin axis and direction: 0 adds 2 to roll, 180 subtracts 2
                // from roll, 90 adds 2 to pitch, and 270 subtracts 2 from pitch. Any other value
                // does not spin. The angles are not wrapped here.
                if (woi.YawAdjust == 0)
                {
                    woi.Roll = woi.Roll + 2;
                }
                if (woi.YawAdjust == 180)
                {
                    woi.Roll = woi.Roll - 2;
                }
                if (woi.YawAdjust == 90)
                {
                    woi.Pitch = woi.Pitch + 2;
                }
                if (woi.YawAdjust == 270)
                {
                    woi.Pitch = woi.Pitch - 2;
                }
            }
            else if (woi.ModelName == "!Obstacle48") // Spinning blades
            {
                // This model only spins when ObjData[0] is 0.
                if (woi.ObjData[0] == 0)
                {
                    woi.Yaw = woi.Yaw + 1;
                }
            }
            else if (woi.ModelName == "!Crystal")
            {
                woi.Yaw =   woi.Yaw + 1;
            }

            // Custom object OR
            // Also checks if touching custom object on subtype 1 (from custom object logic)
            if ((woi.ModelName == "!CustomModel") ||
                (woi.SubType == 1))
            {
                // Because this test is separate from the else-if chain, a SubType 1 object whose
                // model matched a branch above also gets custom-model control.
                ControlCustomModel(woi);
            }
        }

        /// <summary>
        /// <para>
        /// Control the custom model to stay put and rotate objects rather than this
        /// being done by the model editor.
        /// </para>
        /// </summary>
        private void ControlCustomModel(WOI woi)
        {
            // OldX = -999 marks the origin as not yet captured. The first call stores the editor
            // offsets in OldX, OldY and OldZ. Later calls oscillate around those stored values, so
            // the offsets do not drift by adding onto themselves.
            if (woi.OldX == -999)
            {
                woi.OldX = woi.XAdjust;
                woi.OldY = woi.YAdjust;
                woi.OldZ = woi.ZAdjust;
            }
            // ObjData[0], ObjData[1] and ObjData[2] are per-frame rates for yaw, pitch and roll.
            // Each angle is wrapped by one correction; for example, yaw 355 plus 10 becomes 365
            // and then 5. A single correction only stays within range for rates below 360.
            woi.Yaw = woi.Yaw + woi.ObjData[0];
            if (woi.Yaw > 360)
            {
                woi.Yaw = woi.Yaw - 360;
            }
            if (woi.Yaw < 0)
            {
                woi.Yaw = woi.Yaw + 360;
            }

            woi.Pitch = woi.Pitch + woi.ObjData[1];
            if (woi.Pitch > 360)
            {
                woi.Pitch = woi.Pitch - 360;
            }
            if (woi.Pitch < 0)
            {
                woi.Pitch = woi.Pitch + 360;
            }

            woi.Roll = woi.Roll + woi.ObjData[2];
            if (woi.Roll > 360)
            {
                woi.Roll = woi.Roll - 360;
            }
            if (woi.Roll < 0)
            {
                woi.Roll = woi.Roll + 360;
            }

            // ObjData[3] is the X amplitude and ObjData[6] / 100 is the phase speed per timer
            // tick. For example, ObjData[6] = 50 advances the phase by half a unit per tick. A
            // positive amplitude uses Sin and a negative one uses Cos. The timer is taken mod
            // 36000 before scaling.
            if (woi.ObjData[3] > 0)
            {
                woi.XAdjust = woi.OldX + woi.ObjData[3] * Sin(LevelTimer % 36000 * (woi.ObjData[6] / 100f));
            }
            else
            {
                woi.XAdjust = woi.OldX + woi.ObjData[3] * Cos(LevelTimer % 36000 * (woi.ObjData[6] / 100f));
            }
            // Y uses amplitude ObjData[4] and speed ObjData[7] in the same way.
            if (woi.ObjData[4] > 0)
            {
                woi.YAdjust = woi.OldY + woi.ObjData[4] * Sin(LevelTimer % 36000 * (woi.ObjData[7] / 100f));
            }
            else
            {
                woi.YAdjust = woi.OldY + woi.ObjData[4] * Cos(LevelTimer % 36000 * (woi.ObjData[7] / 100f));
            }
            // Z uses amplitude ObjData[5] and speed ObjData[8] in the same way.
            if (woi.ObjData[5] > 0)
            {
                woi.ZAdjust = woi.OldZ + woi.ObjData[5] * Sin(LevelTimer % 36000 * (woi.ObjData[8] / 100f));
            }
            else
            {
                woi.ZAdjust = woi.OldZ + woi.ObjData[5] * Cos(LevelTimer % 36000 * (woi.ObjData[8] / 100f));
            }
            // Hurt player if colliding
            if ((woi.ObjData[9] > 0) &&
                ((Math.Abs(GameObjects[PlayerObject].X - (woi.TileX + 0.5f + woi.XAdjust)) < woi.XScale / 2) &&
                 (Math.Abs(GameObjects[PlayerObject].Y - (woi.TileY + 0.5f + woi.YAdjust)) < woi.YScale / 2)))
            {
                // When ObjData[9] > 0, the player is destroyed if it lies within half of XScale
                // and half of YScale of the model's centre. That centre is the tile centre shifted
                // by the current adjust offsets.
                DestroyObject(GameObjects[PlayerObject], 0);
            }
        }
    }
}
