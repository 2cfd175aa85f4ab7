/*
 * Picks the conveyor's mesh by ObjData[4]: 4 builds a cloud, a value below 3 builds a transporter
 * with final argument 0, and 3 or anything above 4 builds a transporter with final argument 1.
 */
using BlitzEngine;

namespace QuaveRia.Model {
    public class ObjectModelConveyor : ObjectModel {
        public override bool CreateModel(ObjectsWOITypeDefine.WOI woi, bool complete = false, bool showHidden = false) {
            if (woi.ObjData[4] == 4) {
                woi.Entity = MeshControl.CreateCloudMesh(woi.ObjData[0], 0.7f);
            } else if (woi.ObjData[4] < 3) {
                woi.Entity = MeshControl.CreateTransporterMesh(woi.ObjData[0], woi.ObjData[4], 0);
            } else {
                woi.Entity = MeshControl.CreateTransporterMesh(woi.ObjData[0], woi.ObjData[4], 1);
            }
            return true;
        }
    }
}
