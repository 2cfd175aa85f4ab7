/*
 * Raises or lowers a tentacle depending on whether an object of type 1, 110 or 120 stands within
 * two tiles. It mirrors the raised state into ObjectTileLogic bits on its own tile. Active runs
 * from 1 (down) up to at least 1001 (up), and SubType 1 inverts the rule and adds an extra bit.
 */
using System;
using BlitzEngine;
using Sound = WAPlayer.Core.Sound;
using WAPlayer.Core;
using QuaveRia;


namespace WAPlayer.Adventures.Logic
{
    public class TentacleLogic :BaseLogic
    {
        public override void Update(Int32 i, Level level, ObjectsWOITypeDefine.WOI woi)
        {
            if (woi.TileTypeCollision == 0)
            {
                woi.TileTypeCollision = 1;
                woi.TileX = (Int32)GameMath.Floor(woi.X);
                woi.TileY = (Int32)GameMath.Floor(woi.Y);
                woi.TileX2 = (Int32)GameMath.Floor(woi.X);
                woi.TileY2 = (Int32)GameMath.Floor(woi.Y);
            }
            // 0 means the spin is unset. The child entity turns by ObjData[0]/10 each frame, so
            // between -1 and 1.
            if (woi.ObjData[0] == 0) {woi.ObjData[0] = GameMath.Rand(-10, 10); }

            Blitz3D.TurnEntity(Blitz3D.GetChild(woi.Entity, 3), 0.0f, woi.ObjData[0] / 10.0f, 0.0f, false);

            Int32 i_xx = (Int32)GameMath.Floor(woi.X);
            Int32 i_yy = (Int32)GameMath.Floor(woi.Y);

            Boolean i_onoff = false;
            for (int j = 0; j < ObjectsWOITypeDefine.NofObjects; j++)
            {
                if (ObjectsWOITypeDefine.GameObjects[j].ObjType == 1 || ObjectsWOITypeDefine.GameObjects[j].ObjType == 110 || ObjectsWOITypeDefine.GameObjects[j].ObjType == 120)
                {
                    // The floored-coordinate difference must be under 3, which allows up to two
                    // tiles each way. The first match ends the scan.
                    if (Math.Abs(ObjectsWOITypeDefine.GameObjects[j].TileX - GameMath.Floor(woi.X)) < 3.0f && Math.Abs(ObjectsWOITypeDefine.GameObjects[j].TileY - GameMath.Floor(woi.Y)) < 3.0f)
                    { i_onoff = true; j = ObjectsWOITypeDefine.NofObjects; }
                }
            }
            // The bit mask is 32, or 32 + 512 = 544 for SubType 1.
            Int32 i_bitstuff = 16 * 2;
            if (woi.SubType == 1) { i_onoff = !i_onoff; i_bitstuff += 16 * 16 * 2; }
            if (i_onoff)
            {
                if (woi.Active > 1)
                {
                    if (woi.Active == 1001) { Sound.PlaySoundFX(112, (Int32)GameMath.Floor(woi.X), (Int32)GameMath.Floor(woi.Y)); }
                    // Retracting from 1001 takes 13 frames: 1001 - 12*80 = 41, and the next step
                    // clamps at 1. Only then are the bits cleared.
                    woi.Active -= 80;
                    if (woi.Active < 1) {woi.Active = 1;}
                    if (woi.Active == 1 && (AdventuresCore.ObjectTileLogic[i_xx, i_yy] & i_bitstuff) > 0) {AdventuresCore.ObjectTileLogic[i_xx, i_yy] = AdventuresCore.ObjectTileLogic[i_xx, i_yy] - i_bitstuff;}
                }
            }
            else
            {
                if (woi.Active < 1001 )
                {
                    // Rising from fully down needs the tile's ObjectTileLogic to be 0, but once
                    // started the rise continues. From 1, fifty steps of 20 reach exactly 1001.
                    if (woi.Active > 1 || AdventuresCore.ObjectTileLogic[(Int32)GameMath.Floor(woi.X), (Int32)GameMath.Floor(woi.Y)] == 0)
                    {
                        if (woi.Active == 1) { Sound.PlaySoundFX(111, (Int32)GameMath.Floor(woi.X), (Int32)GameMath.Floor(woi.Y)); }
                        woi.Active += 20;
                        if ((AdventuresCore.ObjectTileLogic[i_xx, i_yy] & i_bitstuff) == 0) {AdventuresCore.ObjectTileLogic[i_xx, i_yy] = AdventuresCore.ObjectTileLogic[i_xx, i_yy] + i_bitstuff;}
                    }
                }
            }
        }
    }
}
