/*
 * Copies the shared robot mesh; YawAdjust turns ObjData[0] into quarter turns, e.g. 1 gives 3510 %
 * 360 = 270.
 */
using BlitzEngine;

namespace QuaveRia.Model {
    public class ObjectModelZapbot : ObjectModel {
        public override bool CreateModel(ObjectsWOITypeDefine.WOI woi, bool complete = false, bool showHidden = false) {
            woi.Entity = Blitz3D.CopyEntity(GlobalGraphicsDefine.RetroZBotMesh);
            woi.YawAdjust = (-90 * woi.ObjData[0] + 3600) % 360;
            return true;
        }
    }
}
