/*
 * Copies the shared Kaboom mesh for this object and applies the first frame of the Kaboom texture
 * array.
 */
using BlitzEngine;

namespace QuaveRia.Model {
    public class ObjectModelKaboom : ObjectModel {
        public override bool CreateModel(ObjectsWOITypeDefine.WOI woi, bool complete = false, bool showHidden = false) {
            woi.Entity = Blitz3D.CopyEntity(GlobalGraphicsDefine.KaboomMesh);
            Blitz3D.EntityTexture(woi.Entity, GlobalGraphicsDefine.KaboomTexture[0]);
            return true;
        }
    }
}
