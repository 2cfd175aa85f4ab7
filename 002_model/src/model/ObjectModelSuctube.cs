/*
 * Builds a suction tube mesh from ObjData[3], ObjData[0] and Active.
 */
using BlitzEngine;

namespace QuaveRia.Model {
    public class ObjectModelSuctube : ObjectModel {
        public override bool CreateModel(ObjectsWOITypeDefine.WOI woi, bool complete = false, bool showHidden = false) {
            woi.Entity = MeshControl.CreateSucTubeMesh(woi.ObjData[3], woi.ObjData[0], woi.Active);
            // Player mode passes the object to RedoSucTubeMesh; otherwise ObjData[2] sets the yaw
            // in -90 degree steps, with 3600 added to keep it positive.
            if (GlobalDefines.IsPlayer) {
                MeshControl.RedoSucTubeMesh(woi);
            } else {
                woi.YawAdjust = (-90 * woi.ObjData[2] + 3600) % 360;
            }
            return true;
        }
    }
}
