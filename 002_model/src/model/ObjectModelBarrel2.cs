/*
 * Copies the barrel template and retextures only that copy with BarrelTexture2, which is loaded
 * from barrel2.jpg.
 */
using BlitzEngine;

namespace QuaveRia.Model {
    public class ObjectModelBarrel2 : ObjectModel {
        public override bool CreateModel(ObjectsWOITypeDefine.WOI woi, bool complete = false, bool showHidden = false) {
            woi.Entity = Blitz3D.CopyEntity(GlobalGraphicsDefine.BarrelMesh);
            Blitz3D.EntityTexture(woi.Entity, GlobalGraphicsDefine.BarrelTexture2);
            return true;
        }
    }
}
