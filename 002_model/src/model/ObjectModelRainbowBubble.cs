/*
 * Builds a rainbow bubble as a sphere scaled to half size and textured with the second rainbow
 * texture.
 */
using BlitzEngine;

namespace QuaveRia.Model {
    public class ObjectModelRainbowBubble : ObjectModel {
        public override bool CreateModel(ObjectsWOITypeDefine.WOI woi, bool complete = false, bool showHidden = false) {
            woi.Entity = Blitz3D.CreateSphere();
            Blitz3D.ScaleMesh(woi.Entity, 0.5f, 0.5f, 0.5f);
            // Outside player mode the mesh is moved up one unit, relative to the entity's origin.
            if (!GlobalDefines.IsPlayer) {
                Blitz3D.PositionMesh(woi.Entity, 0, 1, 0);
            }
            Blitz3D.EntityTexture(woi.Entity, GlobalGraphicsDefine.RainbowTexture2);
            return true;
        }
    }
}
