/*
 * Builds a teleporter mesh from ObjData[0] through MeshControl and always returns true.
 */
using BlitzEngine;

namespace QuaveRia.Model {
    public class ObjectModelTeleport : ObjectModel {
        public override bool CreateModel(ObjectsWOITypeDefine.WOI woi, bool complete = false, bool showHidden = false) {
            woi.Entity = MeshControl.CreateTeleporterMesh(woi.ObjData[0]);
            return true;
        }
    }
}
