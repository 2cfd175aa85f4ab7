/*
 * Builds the coin with CopyMesh, unlike the other models here, which use CopyEntity on their
 * template.
 */
using BlitzEngine;

namespace QuaveRia.Model {
    public class ObjectModelCoin : ObjectModel {
        public override bool CreateModel(ObjectsWOITypeDefine.WOI woi, bool complete = false, bool showHidden = false) {
            woi.Entity = Blitz3D.CopyMesh(GlobalGraphicsDefine.CoinMesh);
            return true;
        }
    }
}
