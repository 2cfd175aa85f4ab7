/*
 * Builds a sign by copying the mesh that ObjData[0] selects and applying the texture that
 * ObjData[1] selects. The two indices are chosen independently.
 */
using BlitzEngine;

namespace QuaveRia.Model {
    public class ObjectModelSign : ObjectModel {
        public override bool CreateModel(ObjectsWOITypeDefine.WOI woi, bool complete = false, bool showHidden = false) {
            woi.Entity = Blitz3D.CopyEntity(GlobalGraphicsDefine.SignMesh[woi.ObjData[0]]);
            Blitz3D.EntityTexture(woi.Entity, GlobalGraphicsDefine.SignTexture[woi.ObjData[1]]);
            return true;
        }
    }
}
