/*
 * Runs a floating plant that glows through a colour cycle and spins with the level timer. While
 * idle (ObjData[0] is 0) it marks its tile with logic value 4 and watches for button-pushing
 * objects on that tile. Once such an object has been on the tile and then leaves, the plant starts
 * a 40-frame countdown. When the countdown ends, a tile value of 4 is set back to 2 and the plant
 * is removed.
 */
using System;
using BlitzEngine;
using Sound = WAPlayer.Core.Sound;
using WAPlayer.Core;
using QuaveRia;


namespace WAPlayer.Adventures.Logic
{
    public class PlantFloatLogic :BaseLogic
    {
        public override void Update(Int32 i, Level level, ObjectsWOITypeDefine.WOI woi)
        {
            // 0 marks an unset phase. A random offset from 1 to 360 keeps plants from glowing in
            // step.
            if(woi.ObjData[2] == 0) { woi.ObjData[2] = GameMath.Rand(1,360);}
            Int32 i_glow = GlobalDefines.LevelTimer + woi.ObjData[2]; 
            Blitz3D.EntityColor(woi.Entity, 128 + 120 * GameMath.Cos((Single)(i_glow % GlobalDefines.D360)),
                                            128 + 120 * GameMath.Sin((Single)(i_glow % GlobalDefines.D360)),
                                            200 + 50 * GameMath.Cos((Single)(i_glow % GlobalDefines.D360)));
            if (woi.ObjData[0] > 0)
            {
                woi.ObjData[0]--;
                // The countdown ends at 1, not 0. The plant is therefore removed 39 frames after
                // being set to 40, and ObjData[0] never returns to 0 to re-mark the tile.
                if (woi.ObjData[0] == 1)
                {
                    if (AdventuresCore.LevelTileLogic[woi.TileX, woi.TileY] == 4) { AdventuresCore.LevelTileLogic[woi.TileX, woi.TileY] = 2; }
                    ObjectsCore.DestroyObject(i, 0);
                }
            }
            else { AdventuresCore.LevelTileLogic[woi.TileX, woi.TileY] = 4; }
            woi.Yaw = GlobalDefines.LevelTimer % GlobalDefines.D360;

            if (woi.ID == -1) { woi.ID = 500 + (8 + woi.ObjData[0]) * 5 + woi.ObjData[1]; }

            woi.TileX = (Int32)GameMath.Floor(woi.X);
            woi.TileY = (Int32)GameMath.Floor(woi.Y);

            if (woi.ObjData[0] == 0)
            {
                Boolean i_Objects_Block = false;
                for (int j = 0; j < ObjectsWOITypeDefine.NofObjects; j++)
                {
                    if (ObjectsWOITypeDefine.GameObjects[j].Exists && ObjectsWOITypeDefine.GameObjects[j].ButtonPush && i != j)
                    {
                        // An object counts as on this tile by its current tile while its
                        // MovementTimer is below 500, and by TileX2/TileY2 from 500 on. Objects
                        // whose Flying/10 equals 1 never block.
                        if ((ObjectsWOITypeDefine.GameObjects[j].TileX == woi.TileX && ObjectsWOITypeDefine.GameObjects[j].TileY == woi.TileY && ObjectsWOITypeDefine.GameObjects[j].MovementTimer < 500) ||
                            (ObjectsWOITypeDefine.GameObjects[j].TileX2 == woi.TileX && ObjectsWOITypeDefine.GameObjects[j].TileY2 == woi.TileY && ObjectsWOITypeDefine.GameObjects[j].MovementTimer >= 500))
                        {
                            if (ObjectsWOITypeDefine.GameObjects[j].Flying / 10 != 1)
                            { i_Objects_Block = true; }
                        }
                    }
                }
                // Status 1 records that the tile was blocked. The countdown starts on the first
                // frame after the tile clears.
                if (woi.Status == 1)
                {
                    if (!i_Objects_Block)
                    {
                        woi.Status = 0;
                        woi.ObjData[0] = 40;
                        woi.Active = 400;
                        Sound.PlaySoundFX(124, (Int32)woi.X,(Int32)woi.Y);
                        return;
                    }
                }
                else { if (i_Objects_Block) { woi.Status = 1; }}
            }
        }
    }
}
