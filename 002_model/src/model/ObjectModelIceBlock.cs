/*
 * Builds the ice block mesh through MeshControl, parameterised by the fourth ObjData value (index
 * 3).
 */
using BlitzEngine;

namespace QuaveRia.Model {
    public class ObjectModelIceBlock : ObjectModel {
        public override bool CreateModel(ObjectsWOITypeDefine.WOI woi, bool complete = false, bool showHidden = false) {
            woi.Entity = MeshControl.CreateIceBlockMesh(woi.ObjData[3]);
            return true;
        }
    }
}
