/*
 * Copies the scritter mesh and textures it from ScritterTexture; in player mode the episode can
 * override the index.
 */
using BlitzEngine;

namespace QuaveRia.Model {
    public class ObjectModelScritter : ObjectModel {
        public override bool CreateModel(ObjectsWOITypeDefine.WOI woi, bool complete = false, bool showHidden = false) {
            woi.Entity = Blitz3D.CopyEntity(GlobalGraphicsDefine.ScritterMesh);
            // In player mode the QFTRS and MOFI episodes always use texture 5. Every other case,
            // including every build outside player mode, uses the index in ObjData[0].
            if (GlobalDefines.IsPlayer) {
                if (GlobalDefines.WAEpisode == Episodes.QFTRS || GlobalDefines.WAEpisode == Episodes.MOFI) {
                    Blitz3D.EntityTexture(woi.Entity, GlobalGraphicsDefine.ScritterTexture[5]);
                } else {
                    Blitz3D.EntityTexture(woi.Entity, GlobalGraphicsDefine.ScritterTexture[woi.ObjData[0]]);
                }
            } else {
                Blitz3D.EntityTexture(woi.Entity, GlobalGraphicsDefine.ScritterTexture[woi.ObjData[0]]);
            }
            return true;
        }
    }
}
