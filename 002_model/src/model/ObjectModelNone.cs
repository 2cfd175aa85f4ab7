/*
 * Gives an object with no model either a small visible marker or an empty pivot.
 */
using BlitzEngine;

namespace QuaveRia.Model {
    public class ObjectModelNone : ObjectModel {
        public override bool CreateModel(ObjectsWOITypeDefine.WOI woi, bool complete, bool showHidden) {
            // With showHidden set, a sphere scaled to 0.3 is made so the object can be seen;
            // otherwise only a pivot is made.
            if (showHidden) {
                woi.Entity = Blitz3D.CreateSphere();
                Blitz3D.ScaleEntity(woi.Entity, 0.3f, 0.3f, 0.3f);
            } else {
                woi.Entity = Blitz3D.CreatePivot();
            }
            return true;
        }
    }
}
