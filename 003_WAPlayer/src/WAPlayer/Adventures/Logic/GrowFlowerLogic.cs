/*
 * Keeps a temporary effect on one level tile. The object lives while the tile's logic value equals
 * ObjData[1], and it uses the shared GlobalGrowFlowerCounter, incremented once per object update,
 * as its lifetime. When the counter passes 5000, the object writes ObjData[0] into the tile and
 * removes itself. An ObjData[0] of 5 leaves a 5 on the tile and removes the object at once.
 */
using System;
using BlitzEngine;
using Sound = WAPlayer.Core.Sound;
using WAPlayer.Core;
using QuaveRia;


namespace WAPlayer.Adventures.Logic
{
    public class GrowFlowerLogic :BaseLogic
    {
        public override void Update(Int32 i, Level level, ObjectsWOITypeDefine.WOI woi)
        {
            // When the tile value has changed, the object is removed without writing anything. On
            // this path only an ObjData[0] of 5 leaves a value behind.
            if (AdventuresCore.LevelTileLogic[(Int32)GameMath.Floor(woi.X), (Int32)GameMath.Floor(woi.Y)] != woi.ObjData[1] || woi.ObjData[0] == 5)
            {
                woi.TileX = (Int32)GameMath.Floor(woi.X);
                woi.TileY = (Int32)GameMath.Floor(woi.Y);
                ObjectsCore.DestroyObject(woi, 0);
                Sound.PlaySoundFX(84, woi.TileX,woi.TileY);
                if (woi.ObjData[0] == 5) { AdventuresCore.LevelTileLogic[woi.TileX, woi.TileY] = 5; }
                return;
            }

            // ObjData[0] values 11 and 12 get the waterfall texture; other values get the plasma
            // texture with blend mode 3.
            if (woi.ObjData[0] == 12 || woi.ObjData[0] == 11) { Blitz3D.EntityTexture(woi.Entity, GlobalGraphicsDefine.WaterFallTexture[0],0,0); }
            else { Blitz3D.EntityTexture(woi.Entity, GlobalGraphicsDefine.PlasmaTexture); Blitz3D.EntityBlend(woi.Entity, 3); }
            Blitz3D.EntityFX(woi.Entity, 1);

            AdventuresCore.GlobalGrowFlowerCounter++;
            if (AdventuresCore.GlobalGrowFlowerCounter > 5000)
            {
                woi.TileX = (Int32)GameMath.Floor(woi.X);
                woi.TileY = (Int32)GameMath.Floor(woi.Y);
                AdventuresCore.LevelTileLogic[woi.TileX, woi.TileY] = woi.ObjData[0];
                ObjectsCore.DestroyObject(woi, 0);
                Sound.PlaySoundFX(84, woi.TileX, woi.TileY);
            }
            if (woi.ObjData[0] == 12 || woi.ObjData[0] == 11) { Blitz3D.EntityTexture(woi.Entity, GlobalGraphicsDefine.WaterFallTexture[0],0,0); }
            else { Blitz3D.EntityTexture(woi.Entity, GlobalGraphicsDefine.PlasmaTexture); }
            Blitz3D.EntityFX(woi.Entity, 1);
            if (AdventuresCore.GlobalGrowFlowerCounter > 4000)
            {
                // Past 4000 the object shakes around the tile centre, and the spread grows with
                // the counter. At 4500 it is up to 0.03 either way.
                woi.X = GameMath.Floor(woi.X) + 0.5f + AdventuresCore.GlobalGrowFlowerCounter / 150000.0f * GameMath.Rnd(-1f, 1f);
                woi.Y = GameMath.Floor(woi.Y) + 0.5f + AdventuresCore.GlobalGrowFlowerCounter/ 150000.0f * GameMath.Rnd(-1f, 1f);
            }
            ObjectsCore.GrowFlowerFlag = true;
        }
    }
}
