/*
 * Builds a pick-up item's mesh through MeshControl, selected by the third ObjData value (index 2).
 */
using BlitzEngine;

namespace QuaveRia.Model {
    public class ObjectModelItem : ObjectModel {
        public override bool CreateModel(ObjectsWOITypeDefine.WOI woi, bool complete = false, bool showHidden = false) {
            woi.Entity = MeshControl.CreatePickUpItemMesh(woi.ObjData[2]);
            return true;
        }
    }
}
