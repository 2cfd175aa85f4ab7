/*
 * Builds the button mesh from the subtype and the first four data values, which are passed to
 * MeshControl in order.
 */
using BlitzEngine;

namespace QuaveRia.Model {
    public class ObjectModelButton : ObjectModel {
        public override bool CreateModel(ObjectsWOITypeDefine.WOI woi, bool complete = false, bool showHidden = false) {
            woi.Entity = MeshControl.CreateButtonMesh(woi.SubType, woi.ObjData[0], woi.ObjData[1], woi.ObjData[2], woi.ObjData[3]);
            return true;
        }
    }
}
