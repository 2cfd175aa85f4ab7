/*
 * Builds a fresh cube per object; halving the 2-unit Blitz cube and lifting it 0.5 makes it span 0
 * to 1 vertically.
 */
using BlitzEngine;

namespace QuaveRia.Model {
    public class ObjectModelCuboid : ObjectModel {
        public override bool CreateModel(ObjectsWOITypeDefine.WOI woi, bool complete = false, bool showHidden = false) {
            woi.Entity = Blitz3D.CreateCube();
            Blitz3D.ScaleMesh(woi.Entity, 0.5f, 0.5f, 0.5f);
            Blitz3D.PositionMesh(woi.Entity, 0, 0.5f, 0);
            return true;
        }
    }
}
