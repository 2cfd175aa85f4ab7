/*
 * Gives the object a plain copy of the hidden barrel template, which keeps the template's own
 * texture.
 */
using BlitzEngine;

namespace QuaveRia.Model {
    public class ObjectModelBarrel1 : ObjectModel {
        public override bool CreateModel(ObjectsWOITypeDefine.WOI woi, bool complete = false, bool showHidden = false) {
            woi.Entity = Blitz3D.CopyEntity(GlobalGraphicsDefine.BarrelMesh);
            return true;
        }
    }
}
