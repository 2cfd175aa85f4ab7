/*
 * Each frame, a bubble is drawn at alpha 0.8 with blend mode 3. It gets a one-time setup, then has
 * its scale, rotation and height driven by LevelTimer plus a random per-object phase. The phase is
 * stored in ObjData[2] at setup, so bubbles that spawn together do not pulse in step.
 */
using System;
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
    public class RainbowBubbleLogic : BaseLogic
    {
        public override void Update(int i, Level level, WOI woi)
        {
            EntityAlpha(woi.Entity, 0.8f);
            EntityBlend(woi.Entity, 3);
            // TileTypeCollision 0 means setup has not run yet. Setting it to a nonzero value makes
            // this block run once. The block also randomises the adjust angles and the phase.
            if (woi.TileTypeCollision == 0)
            {
                woi.TileTypeCollision = 24125;
                woi.TileX = (int)Floor(woi.X);
                woi.TileY = (int)Floor(woi.Y);
                woi.TileX2 = (int)Floor(woi.X);
                woi.TileY2 = (int)Floor(woi.Y);
                woi.MovementTimer = 0;
                woi.MovementSpeed = 25;
                woi.MovementType = 33;

                woi.YawAdjust = Rand(0, 360);
                woi.RollAdjust = Rand(0, 360);
                woi.PitchAdjust = Rand(0, 360);
                woi.ObjData[2] = Rand(0, 360);
            }

            // curTime advances at a quarter of the timer rate, so Yaw2 and Roll sweep more slowly
            // than the scale pulse.
            int curTime = LevelTimer / 4 + woi.ObjData[2];

            // X and Y scale range from 0.4 to 0.6, moving opposite to Z scale, which ranges from
            // 0.4 to 0.8. The bubble squashes while it stretches.
            woi.XScale = 0.5f - 0.1f * Sin((LevelTimer + woi.ObjData[2]) % 360);
            woi.YScale = 0.5f - 0.1f * Sin((LevelTimer + woi.ObjData[2]) % 360);
            woi.ZScale = 0.6f + 0.2f * Sin((LevelTimer + woi.ObjData[2]) % 360);

            woi.Pitch = (woi.Pitch + 1) % 360;
            woi.Yaw2 = 360 * Sin(curTime % 360);
            woi.Roll = 180 * Cos(curTime % 360);
                
            // The absolute value keeps the height between 0.5 and 0.8, bouncing instead of
            // dipping.
            woi.Z = 0.5f + 0.3f * Math.Abs(Sin((LevelTimer + woi.ObjData[2]) % 360));
        }
    }
}
