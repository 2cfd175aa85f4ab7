/*
 * Builds a sphere colored with ObjData[0], [1] and [2] as red, green and blue, and gives it blend
 * mode 3.
 */
using BlitzEngine;

namespace QuaveRia.Model {
    public class ObjectModelSunSphere1 : ObjectModel {
        public override bool CreateModel(ObjectsWOITypeDefine.WOI woi, bool complete = false, bool showHidden = false) {
            woi.Entity = Blitz3D.CreateSphere();
            // Outside player mode the mesh is moved 1.5 units up from the entity's origin.
            if (!GlobalDefines.IsPlayer) {
                Blitz3D.PositionMesh(woi.Entity, 0, 1.5f, 0);
            }
            Blitz3D.EntityColor(woi.Entity, woi.ObjData[0], woi.ObjData[1], woi.ObjData[2]);
            Blitz3D.EntityBlend(woi.Entity, 3);
            return true;
        }
    }
}
