/*
 * Copies the star mesh as a separate mesh rather than an entity instance, then textures it with
 * the first wisp texture frame.
 */
using BlitzEngine;

namespace QuaveRia.Model {
    public class ObjectModelGlowWorm : ObjectModel {
        public override bool CreateModel(ObjectsWOITypeDefine.WOI woi, bool complete = false, bool showHidden = false) {
            woi.Entity = Blitz3D.CopyMesh(GlobalGraphicsDefine.StarMesh);
            Blitz3D.EntityTexture(woi.Entity, GlobalGraphicsDefine.WispTexture[0]);
            return true;
        }
    }
}
