/*
 * Builds a magic turret's entity as a copy of the shared turret mesh and always returns true.
 */
using BlitzEngine;

namespace QuaveRia.Model {
    public class ObjectModelMagicTurret : ObjectModel {
        public override bool CreateModel(ObjectsWOITypeDefine.WOI woi, bool complete = false, bool showHidden = false) {
            woi.Entity = Blitz3D.CopyEntity(GlobalGraphicsDefine.MagicTurretMesh);
            return true;
        }
    }
}
