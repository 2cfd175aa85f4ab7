/*
 * Builds a square object as a separate mesh copy of the shared square and returns true.
 */
using BlitzEngine;

namespace QuaveRia.Model {
    public class ObjectModelSquare : ObjectModel {
        public override bool CreateModel(ObjectsWOITypeDefine.WOI woi, bool complete = false, bool showHidden = false) {
            woi.Entity = Blitz3D.CopyMesh(GlobalGraphicsDefine.Square);
            return true;
        }
    }
}
