/*
 * Builds a flat box for the magic mirror from a new cube whose mesh is scaled to 3.49 by 2.49 by
 * 0.52.
 */
using BlitzEngine;

namespace QuaveRia.Model {
    public class ObjectModelMagicMirror : ObjectModel {
        public override bool CreateModel(ObjectsWOITypeDefine.WOI woi, bool complete = false, bool showHidden = false) {
            woi.Entity = Blitz3D.CreateCube();
            Blitz3D.ScaleMesh(woi.Entity, 3.49f, 2.49f, 0.52f);
            // Outside player mode the box is tinted red and drawn at half alpha.
            if (!GlobalDefines.IsPlayer) {
                Blitz3D.EntityColor(woi.Entity, 255, 0, 0);
                Blitz3D.EntityAlpha(woi.Entity, 0.5f);
            }
            return true;
        }
    }
}
