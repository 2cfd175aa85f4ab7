/*
 * Builds a spell ball mesh from SubType, but only when a complete build is asked for.
 */
using BlitzEngine;

namespace QuaveRia.Model {
    public class ObjectModelSpellBall : ObjectModel {
        public override bool CreateModel(ObjectsWOITypeDefine.WOI woi, bool complete = false, bool showHidden = false) {
            // Without complete, no entity is made and the method returns false.
            if (complete) {
                woi.Entity = MeshControl.CreateSpellBallMesh(woi.SubType);
            } else {
                return false;
            }
            return true;
        }
    }
}
