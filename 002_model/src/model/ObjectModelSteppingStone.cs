/*
 * Builds a stepping stone from a MyCreateCylinder cylinder scaled by 0.497 and moved up 0.5 on y.
 */
using BlitzEngine;

namespace QuaveRia.Model {
    public class ObjectModelSteppingStone : ObjectModel {
        public override bool CreateModel(ObjectsWOITypeDefine.WOI woi, bool complete = false, bool showHidden = false) {
            woi.Entity = MeshControl.MyCreateCylinder(10, true, 0.89062f);
            Blitz3D.ScaleMesh(woi.Entity, 0.497f, 0.497f, 0.497f);
            Blitz3D.PositionMesh(woi.Entity, 0, 0.5f, 0);
            // The texture index is offset by 8, so ObjData[0] = 2 passes 10.
            MeshControl.TextureSteppingStoneMesh(woi.Entity, woi.ObjData[0] + 8);
            return true;
        }
    }
}
