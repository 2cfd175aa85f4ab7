/*
 * Gives the object its own copy of the hidden busterfly template mesh and always reports success.
 */
using BlitzEngine;

namespace QuaveRia.Model {
    public class ObjectModelBusterfly : ObjectModel {
        public override bool CreateModel(ObjectsWOITypeDefine.WOI woi, bool complete = false, bool showHidden = false) {
            woi.Entity = Blitz3D.CopyEntity(GlobalGraphicsDefine.BusterflyMesh);
            return true;
        }
    }
}
