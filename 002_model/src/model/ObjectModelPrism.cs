/*
 * Builds a prism from a copy of the shared prism mesh, applies the prism texture, and returns
 * true.
 */
using BlitzEngine;

namespace QuaveRia.Model {
    public class ObjectModelPrism : ObjectModel {
        public override bool CreateModel(ObjectsWOITypeDefine.WOI woi, bool complete = false, bool showHidden = false) {
            woi.Entity = Blitz3D.CopyEntity(GlobalGraphicsDefine.PrismMesh);
            Blitz3D.EntityTexture(woi.Entity, GlobalGraphicsDefine.PrismTexture);
            return true;
        }
    }
}
