/*
 * Builds a token as a mesh copy of the shared coin mesh, textured with the token coin texture.
 */
using BlitzEngine;

namespace QuaveRia.Model {
    public class ObjectModelToken : ObjectModel {
        public override bool CreateModel(ObjectsWOITypeDefine.WOI woi, bool complete = false, bool showHidden = false) {
            woi.Entity = Blitz3D.CopyMesh(GlobalGraphicsDefine.CoinMesh);
            Blitz3D.EntityTexture(woi.Entity, GlobalGraphicsDefine.TokenCoinTexture);
            return true;
        }
    }
}
