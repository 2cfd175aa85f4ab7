/*
 * Copies the tentacle mesh and, when SubType is 1, applies the reversed texture.
 */
using BlitzEngine;

namespace QuaveRia.Model {
    public class ObjectModelTentacle : ObjectModel {
        public override bool CreateModel(ObjectsWOITypeDefine.WOI woi, bool complete = false, bool showHidden = false) {
            woi.Entity = Blitz3D.CopyEntity(GlobalGraphicsDefine.TentacleMesh);
            // In player mode, child 3 is animated with mode 1 at speed 0.1. For SubType 1, the
            // texture goes on each child, counted from 1 up to CountChildren.
            if (GlobalDefines.IsPlayer) {
                Blitz3D.Animate(Blitz3D.GetChild(woi.Entity, 3), 1, 0.1f, 1, 0);
                if (woi.SubType == 1) {
                    for (int i = 1; i <= Blitz3D.CountChildren(woi.Entity); i++) {
                        Blitz3D.EntityTexture(Blitz3D.GetChild(woi.Entity, i), GlobalGraphicsDefine.TentacleReverseTexture);
                    }
                }
            } else {
                // Outside player mode the reversed texture goes on the root entity only.
                if (woi.SubType == 1) {
                    Blitz3D.EntityTexture(woi.Entity, GlobalGraphicsDefine.TentacleReverseTexture);
                }
            }
            return true;
        }
    }
}
