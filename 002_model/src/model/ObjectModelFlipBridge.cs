/*
 * Builds a flip bridge mesh from the object's Active state and first ObjData value, with the fixed
 * third argument 3.
 */
using BlitzEngine;

namespace QuaveRia.Model {
    public class ObjectModelFlipBridge : ObjectModel {
        public override bool CreateModel(ObjectsWOITypeDefine.WOI woi, bool complete = false, bool showHidden = false) {
            woi.Entity = MeshControl.CreateFlipBridgeMesh(woi.Active, woi.ObjData[0], 3);
            return true;
        }
    }
}
