/*
 * Builds a pushbot mesh from ObjData[0] and ObjData[3] and sets its yaw offset.
 */
using BlitzEngine;

namespace QuaveRia.Model {
    public class ObjectModelPushbot : ObjectModel {
        public override bool CreateModel(ObjectsWOITypeDefine.WOI woi, bool complete = false, bool showHidden = false) {
            woi.Entity = MeshControl.CreatePushBotMesh(woi.ObjData[0], woi.ObjData[3]);
            // Player mode applies no yaw offset; otherwise ObjData[2] turns the object in -90
            // degree steps, so 2 gives -180.
            if (GlobalDefines.IsPlayer) {
                woi.YawAdjust = 0;
            } else {
                woi.YawAdjust = -90 * woi.ObjData[2];
            }
            return true;
        }
    }
}
