/*
 * Builds a portal warp from the shared mesh and textures it according to ObjData[1].
 */
using BlitzEngine;

namespace QuaveRia.Model {
    public class ObjectModelPortalWarp : ObjectModel {
        public override bool CreateModel(ObjectsWOITypeDefine.WOI woi, bool complete = false, bool showHidden = false) {
            woi.Entity = Blitz3D.CopyEntity(GlobalGraphicsDefine.PortalWarpMesh);
            // ObjData[1] equal to 0 picks the star texture, and any other value picks the rainbow
            // texture. Both branches then set the alpha to 0.5.
            if (woi.ObjData[1] == 0) {
                Blitz3D.EntityTexture(woi.Entity, GlobalGraphicsDefine.StarTexture);
                Blitz3D.EntityAlpha(woi.Entity, 0.5f);
            } else {
                Blitz3D.EntityTexture(woi.Entity, GlobalGraphicsDefine.RainbowTexture);
                Blitz3D.EntityAlpha(woi.Entity, 0.5f);
            }
            return true;
        }
    }
}
