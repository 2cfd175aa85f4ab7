/*
 * Picks a shared obstacle mesh by the first ObjData value: 2 uses ObstacleMesh[7]; 11 or 12 use
 * ObstacleMesh[16] retextured with the first waterfall frame; any other value, such as 0, falls
 * back to ObstacleMesh[10].
 */
using BlitzEngine;

namespace QuaveRia.Model {
    public class ObjectModelGrowFlower : ObjectModel {
        public override bool CreateModel(ObjectsWOITypeDefine.WOI woi, bool complete = false, bool showHidden = false) {
            if (woi.ObjData[0] == 2) {
                woi.Entity = Blitz3D.CopyEntity(GlobalGraphicsDefine.ObstacleMesh[7]);
            } else if (woi.ObjData[0] == 11 || woi.ObjData[0] == 12) {
                woi.Entity = Blitz3D.CopyEntity(GlobalGraphicsDefine.ObstacleMesh[16]);
                Blitz3D.EntityTexture(woi.Entity, GlobalGraphicsDefine.WaterFallTexture[0]);
            } else {
                woi.Entity = Blitz3D.CopyEntity(GlobalGraphicsDefine.ObstacleMesh[10]);
            }
            return true;
        }
    }
}
