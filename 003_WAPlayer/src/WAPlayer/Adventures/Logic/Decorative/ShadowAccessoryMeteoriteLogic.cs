/*
 * Per-tick update logic for three kinds of decorative world objects, each overriding
 * BaseLogic.Update for the object passed in. ShadowLogic pins a shadow to its parent in the shared
 * GameObjects table at a small offset and hides or shows it based on the parent's state.
 * AccessoryLogic copies the world position and rotation of an engine entity, whose handle is
 * stored in ObjData[0], into the object. MeteoriteLogic moves an object by its velocity each tick,
 * trailing particles and sound, and destroys it once its height drops below zero.
 */
using System;
using BlitzEngine;
using Sound = WAPlayer.Core.Sound;
using WAPlayer.Core;
using QuaveRia;
using static WAPlayer.Adventures.ObjectsCore;
using static QuaveRia.ObjectsWOITypeDefine;
using static QuaveRia.GlobalDefines;

namespace WAPlayer.Adventures.Logic.Decorative
{
    public class ShadowLogic : BaseLogic
    {
        /// <summary>
        /// The visibility checks run in sequence, and a later matching check can hide the entity
        /// after an earlier ShowEntity, so the last matching parent type decides the final state.
        /// </summary>
        public override void Update(int i, Level level, WOI woi)
        {
            woi.X = (GameObjects[woi.Parent].X + 0.03f);
            woi.Y = (GameObjects[woi.Parent].Y + 0.1f);
            woi.Z = 0.06f;
            if (GameObjects[woi.Parent].ObjType == 120 && GameObjects[woi.Parent].SubType == 0)
            {
                woi.X = (GameObjects[woi.Parent].X + 0.1f);
                woi.Y = (GameObjects[woi.Parent].Y - 0.15f);
            }
            // A type 120 parent with SubType 0 that is also on CurrentAnim 7 gets this offset,
            // because this assignment comes after the first one.
            if (GameObjects[woi.Parent].ObjType == 120 && GameObjects[woi.Parent].CurrentAnim == 7)
            {
                woi.X = (GameObjects[woi.Parent].X + 0.06f);
                woi.Y = (GameObjects[woi.Parent].Y - 0.07f);
            }
            // Position is set before this check, so a hidden shadow keeps tracking its parent.
            if (GameObjects[woi.Parent].Active == 0)
            {
                Blitz3D.HideEntity(woi.Entity);
                return;
            }
            Blitz3D.ShowEntity(woi.Entity);
            if (GameObjects[woi.Parent].ObjType == 250 && GameObjects[woi.Parent].SubType == 1)
            {
                if (GameObjects[woi.Parent].ObjData[5] != 0)
                {
                    Blitz3D.HideEntity(woi.Entity);
                }
                else
                {
                    Blitz3D.ShowEntity(woi.Entity);
                }
            }
            if (GameObjects[woi.Parent].ObjType == 220)
            {
                if (GameObjects[woi.Parent].Status > 0)
                {
                    Blitz3D.HideEntity(woi.Entity);
                }
                else
                {
                    Blitz3D.ShowEntity(woi.Entity);
                }
            }
            if (GameObjects[woi.Parent].ObjType == 370)
            {
                if (GameObjects[woi.Parent].Status > 0 || GameObjects[woi.Parent].ObjData[1] > 1)
                {
                    Blitz3D.HideEntity(woi.Entity);
                    return;
                }
                Blitz3D.ShowEntity(woi.Entity);
            }
        }
    }

    public class AccessoryLogic : BaseLogic
    {
        public override void Update(int i, Level level, WOI woi)
        {
            Entity entity = new Entity((IntPtr)woi.ObjData[0]);
            woi.X = Blitz3D.EntityX(entity, true);
            // Engine Z is negated into object Y, and engine Y becomes object Z, which holds the
            // height.
            woi.Y = -Blitz3D.EntityZ(entity, true);
            woi.Z = Blitz3D.EntityY(entity, true);
            woi.Pitch = Blitz3D.EntityPitch(entity, true);
            woi.Yaw = Blitz3D.EntityYaw(entity, true);
            woi.Roll = Blitz3D.EntityRoll(entity, true);
            // A negative Parent has no owner to test, so the pose is still copied but visibility
            // is left unchanged.
            if (woi.Parent < 0)
            {
                return;
            }
            if (GameObjects[woi.Parent].Active == 0)
            {
                Blitz3D.HideEntity(woi.Entity);
                return;
            }
            Blitz3D.ShowEntity(woi.Entity);
        }
    }

    public class MeteoriteLogic : BaseLogic
    {
        public override void Update(int i, Level level, WOI woi)
        {
            woi.X += woi.DX;
            woi.Y += woi.DY;
            woi.Z += woi.DZ;
            if (woi.Z < 0f)
            {
                DestroyObject(woi, 0);
                Sound.PlaySoundFX(15, (int)woi.X, (int)woi.Y);
            }
            // Particle coordinates are passed as X, Z, -Y, the reverse of the mapping
            // AccessoryLogic reads from an entity.
            Particles.AddParticle(GameMath.Rand(0, 3), woi.X + GameMath.Rnd(-0.1f, 0.1f), woi.Z + GameMath.Rnd(-0.1f, 0.1f), -woi.Y + GameMath.Rnd(-0.1f, 0.1f), 0f, GameMath.Rnd(0.1f, 0.5f), GameMath.Rnd(-0.01f, 0.01f), GameMath.Rnd(-0.01f, 0.01f), GameMath.Rnd(-0.01f, 0.01f), 3f, 0.02f, 0f, 0f, 0f, 125, 3, 255, 255, 255);
            // The sound plays on every fifth LevelTimer tick (0, 5, 10, ...) with a random pitch
            // from 8000 to 18000.
            if (LevelTimer % 5 == 0)
            {
                Blitz3D.SoundPitch(SoundDefine.SoundFX[30], GameMath.Rand(8000, 18000));
                Sound.PlaySoundFX(30, (int)woi.X, (int)woi.Y);
            }
        }
    }
}
