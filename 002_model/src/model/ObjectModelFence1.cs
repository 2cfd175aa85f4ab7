/*
 * Gives each object its own copy of the shared Fence1Mesh; the loaded original stays untouched.
 */
using BlitzEngine;

namespace QuaveRia.Model {
    public class ObjectModelFence1 : ObjectModel {
        public override bool CreateModel(ObjectsWOITypeDefine.WOI woi, bool complete = false, bool showHidden = false) {
            woi.Entity = Blitz3D.CopyEntity(GlobalGraphicsDefine.Fence1Mesh);
            return true;
        }
    }
}
