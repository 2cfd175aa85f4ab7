/*
 * Builds the object's mesh with MeshControl's custom-item maker, chosen by the first ObjData
 * value, and always reports success.
 */
using BlitzEngine;

namespace QuaveRia.Model {
    public class ObjectModelCustomItem : ObjectModel {
        public override bool CreateModel(ObjectsWOITypeDefine.WOI woi, bool complete = false, bool showHidden = false) {
            woi.Entity = MeshControl.CreateCustomItemMesh(woi.ObjData[0]);
            return true;
        }
    }
}
