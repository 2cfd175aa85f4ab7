/*
 * Each object gets a copy of the shared Fence2Mesh as its entity, leaving the original for later
 * copies.
 */
using BlitzEngine;

namespace QuaveRia.Model {
    public class ObjectModelFence2 : ObjectModel {
        public override bool CreateModel(ObjectsWOITypeDefine.WOI woi, bool complete = false, bool showHidden = false) {
            woi.Entity = Blitz3D.CopyEntity(GlobalGraphicsDefine.Fence2Mesh);
            return true;
        }
    }
}
