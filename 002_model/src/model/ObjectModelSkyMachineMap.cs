/*
 * Builds a flat map panel from a cube squashed to 2.5 by 0.01 by 2.5.
 */
using BlitzEngine;

namespace QuaveRia.Model {
    public class ObjectModelSkyMachineMap : ObjectModel {
        public override bool CreateModel(ObjectsWOITypeDefine.WOI woi, bool complete = false, bool showHidden = false) {
            woi.Entity = Blitz3D.CreateCube();
            Blitz3D.ScaleMesh(woi.Entity, 2.5f, 0.01f, 2.5f);
            // The mesh is moved one unit back on z, then textured with the sky machine map and
            // given blend mode 3.
            Blitz3D.PositionMesh(woi.Entity, 0, 0, -1);
            Blitz3D.EntityTexture(woi.Entity, GlobalGraphicsDefine.SkyMachineMapTexture);
            Blitz3D.EntityBlend(woi.Entity, 3);
            return true;
        }
    }
}
