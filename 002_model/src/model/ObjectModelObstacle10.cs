/*
 * Builds obstacle 10 from the shared mesh at index 10 and gives it one of three mushroom textures.
 */
using BlitzEngine;
using System;

namespace QuaveRia.Model {
    public class ObjectModelObstacle10 : ObjectModel {
        public override bool CreateModel(ObjectsWOITypeDefine.WOI woi, bool complete = false, bool showHidden = false) {
            woi.Entity = Blitz3D.CopyEntity(GlobalGraphicsDefine.ObstacleMesh[10]);
            // Taking the absolute value before modulo 3 keeps the index in 0 to 2; for example, -4
            // gives 1.
            Blitz3D.EntityTexture(woi.Entity, GlobalGraphicsDefine.MushroomTex[Math.Abs(woi.ObjData[0]) % 3]);
            return true;
        }
    }
}
