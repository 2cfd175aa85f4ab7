/*
 * Builds a thwart as a copy of the shared mesh, textured from ThwartTexture by ObjData[2].
 */
using BlitzEngine;

namespace QuaveRia.Model {
    public class ObjectModelThwart : ObjectModel {
        public override bool CreateModel(ObjectsWOITypeDefine.WOI woi, bool complete = false, bool showHidden = false) {
            woi.Entity = Blitz3D.CopyEntity(GlobalGraphicsDefine.ThwartMesh);
            Blitz3D.EntityTexture(woi.Entity, GlobalGraphicsDefine.ThwartTexture[woi.ObjData[2]]);
            return true;
        }
    }
}
