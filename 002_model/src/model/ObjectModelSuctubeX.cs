/*
 * Builds a cross-shaped suction tube mesh from ObjData[3].
 */
using BlitzEngine;

namespace QuaveRia.Model {
    public class ObjectModelSuctubeX : ObjectModel {
        public override bool CreateModel(ObjectsWOITypeDefine.WOI woi, bool complete = false, bool showHidden = false) {
            woi.Entity = MeshControl.CreateSucTubeXMesh(woi.ObjData[3]);
            // Outside player mode, ObjData[2] sets the yaw in -90 degree steps, so 1 gives 270.
            if (!GlobalDefines.IsPlayer) {
                woi.YawAdjust = (-90 * woi.ObjData[2] + 3600) % 360;
            }
            return true;
        }
    }
}
