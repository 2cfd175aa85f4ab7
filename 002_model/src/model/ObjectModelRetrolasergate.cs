/*
 * Builds a retro laser gate mesh from ObjData[0].
 */
using BlitzEngine;

namespace QuaveRia.Model {
    public class ObjectModelRetrolasergate : ObjectModel {
        public override bool CreateModel(ObjectsWOITypeDefine.WOI woi, bool complete = false, bool showHidden = false) {
            woi.Entity = MeshControl.CreateRetroLaserGateMesh(woi.ObjData[0]);
            // Outside player mode, an even Active value such as 0, 2 or -4 sets the gate's alpha
            // to 0.6; odd values leave the alpha unchanged.
            if (!GlobalDefines.IsPlayer && System.Math.Abs(woi.Active) % 2 == 0) {
                Blitz3D.EntityAlpha(woi.Entity, 0.6f);
            }
            return true;
        }
    }
}
