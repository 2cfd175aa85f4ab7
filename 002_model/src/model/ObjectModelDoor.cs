/*
 * Gives each door object its own copy of the shared door mesh held in GlobalGraphicsDefine.
 */
using BlitzEngine;

namespace QuaveRia.Model {
    public class ObjectModelDoor : ObjectModel {
        public override bool CreateModel(ObjectsWOITypeDefine.WOI woi, bool complete = false, bool showHidden = false) {
            woi.Entity = Blitz3D.CopyEntity(GlobalGraphicsDefine.DoorMesh);
            return true;
        }
    }
}
