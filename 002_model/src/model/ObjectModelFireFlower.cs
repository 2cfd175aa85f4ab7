/*
 * Makes the object's entity a copy of the shared FireFlowerMesh, so every fire flower reuses one
 * loaded mesh.
 */
using BlitzEngine;

namespace QuaveRia.Model {
    public class ObjectModelFireFlower : ObjectModel {
        public override bool CreateModel(ObjectsWOITypeDefine.WOI woi, bool complete = false, bool showHidden = false) {
            woi.Entity = Blitz3D.CopyEntity(GlobalGraphicsDefine.FireFlowerMesh);
            return true;
        }
    }
}
