/*
 * Asks MeshControl for a colour gate mesh built from the subtype and ObjData[0], and always
 * reports success.
 */
using BlitzEngine;

namespace QuaveRia.Model {
    public class ObjectModelColourGate : ObjectModel {
        public override bool CreateModel(ObjectsWOITypeDefine.WOI woi, bool complete = false, bool showHidden = false) {
            woi.Entity = MeshControl.CreateColourGateMesh(woi.SubType, woi.ObjData[0]);
            return true;
        }
    }
}
