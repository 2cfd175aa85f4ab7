/*
 * Copies the small stinker mesh and returns true.
 */
using BlitzEngine;

namespace QuaveRia.Model {
    public class ObjectModelStinkerWee : ObjectModel {
        public override bool CreateModel(ObjectsWOITypeDefine.WOI woi, bool complete = false, bool showHidden = false) {
            woi.Entity = Blitz3D.CopyEntity(GlobalGraphicsDefine.StinkerWeeMesh);
            // Outside player mode it is textured from StinkerWeeTexture by ObjData[8]; player mode
            // applies no texture here.
            if (!GlobalDefines.IsPlayer) {
                Blitz3D.EntityTexture(woi.Entity, GlobalGraphicsDefine.StinkerWeeTexture[woi.ObjData[8]]);
            }
            return true;
        }
    }
}
