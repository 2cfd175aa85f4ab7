/*
 * Builds a key's entity with MeshControl.CreateKeyMesh from the first ObjData value and always
 * returns true.
 */
using BlitzEngine;

namespace QuaveRia.Model {
    public class ObjectModelKey : ObjectModel {
        public override bool CreateModel(ObjectsWOITypeDefine.WOI woi, bool complete = false, bool showHidden = false) {
            woi.Entity = MeshControl.CreateKeyMesh(woi.ObjData[0]);
            return true;
        }
    }
}
