/*
 * Animates a sign each frame by the mode in ObjData[2], driving its rotation or Z scale from the
 * shared LevelTimer; any other mode leaves it untouched.
 */
using BlitzEngine;
using QuaveRia;
using WAPlayer.Core;

namespace WAPlayer.Adventures.Logic
{
    public class SignLogic : BaseLogic
    {
        public override void Update(int i, Level level, ObjectsWOITypeDefine.WOI woi)
        {

            switch (woi.ObjData[2])
            {
                // Mode 1 wobbles pitch, yaw and roll by up to 5 each, at three different rates.
                case 1:
                    woi.Pitch = 5 * GameMath.Sin((GlobalDefines.LevelTimer * 1.5f) % 360);
                    woi.Yaw = 5 * GameMath.Sin((GlobalDefines.LevelTimer / 2) % 360);
                    woi.Roll = 5 * GameMath.Sin((GlobalDefines.LevelTimer) % 360);
                    break;
                // Mode 2 pulses the Z scale between 0.85 and 1.15 while rolling.
                case 2:
                    woi.ScaleZAdjust = 1 + 0.15f * GameMath.Sin((GlobalDefines.LevelTimer * 4) % 360);
                    woi.Roll = 5 * GameMath.Sin((GlobalDefines.LevelTimer * 2) % 360);
                    break;
                // Mode 3 spins continuously, 3 on yaw per frame.
                case 3:
                    woi.Yaw += 3;
                    break;
            }
        }
    }
}
