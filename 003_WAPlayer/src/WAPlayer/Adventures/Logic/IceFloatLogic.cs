/*
 * Rocks a floating ice piece. When its timer runs out, it removes the piece and turns a tile value
 * of 14 back to 2.
 */
using System;
using WAPlayer.Core;
using QuaveRia;


namespace WAPlayer.Adventures.Logic
{
    public class IceFloatLogic : BaseLogic
    {
        public override void Update(Int32 i, Level level, ObjectsWOITypeDefine.WOI woi)
        {
            // ObjData[0] is the number of frames left, and 0 means no timeout.
            if (woi.ObjData[0] > 0)
            {
                woi.ObjData[0]--;
                if (woi.ObjData[0] == 0)
                {
                    if(AdventuresCore.LevelTileLogic[woi.TileX,woi.TileY] == 14) { AdventuresCore.LevelTileLogic[woi.TileX, woi.TileY] = 2; }
                    ObjectsCore.DestroyObject(woi, 0);
                }
            }

            // ObjData[1] offsets the phase, while ObjData[2] and ObjData[3] set the pitch and roll
            // amplitudes (multiplied by 2 and 3).
            woi.Pitch = 2 * woi.ObjData[2] * GameMath.Sin((Single)((GlobalDefines.LevelTimer + woi.ObjData[1]) % GlobalDefines.D360));
            woi.Roll = 3 * woi.ObjData[3] * GameMath.Cos((Single)((GlobalDefines.LevelTimer + woi.ObjData[1]) % GlobalDefines.D360));
        }
    }
}
