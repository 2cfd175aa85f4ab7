/*
 * Builds the player's model only when a complete build is asked for. It returns false in player
 * mode and true otherwise.
 */
using BlitzEngine;

namespace QuaveRia.Model {
    public class ObjectModelPlayer : ObjectModel {
        public override bool CreateModel(ObjectsWOITypeDefine.WOI woi, bool complete = false, bool showHidden = false) {
            // A complete build adds one to NofObjects before CreateStinkerModel builds the model
            // from the scale values and TextureName.
            if (complete) {
                ObjectsWOITypeDefine.NofObjects++;
                MeshControl.CreateStinkerModel(woi, woi.XScale, woi.YScale, woi.ZScale, woi.TextureName);
            }
            if (GlobalDefines.IsPlayer) {
                return false;
            }
            return true;
        }
    }
}
