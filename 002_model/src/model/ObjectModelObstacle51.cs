/*
 * Builds an obstacle whose mesh and texture indices start from two digits read out of the model
 * name.
 */
using BlitzEngine;

namespace QuaveRia.Model {
    public class ObjectModelObstacle51 : ObjectModel {
        public override bool CreateModel(ObjectsWOITypeDefine.WOI woi, bool complete = false, bool showHidden = false) {
            // Characters 10 and 11 of ModelName are read as tens and units by subtracting 48, the
            // code of '0'. For example, the digits '5' and '1' give 51, and adding ObjData[0] = 2
            // picks mesh 53. The texture index on the next line adds ObjData[1] instead.
            woi.Entity = Blitz3D.CopyEntity(GlobalGraphicsDefine.ObstacleMesh[((Blitz3D.Mid(woi.ModelName, 10, 1)[0] - 48) * 10) + (Blitz3D.Mid(woi.ModelName, 11, 1)[0] - 48) + woi.ObjData[0]]);
            Blitz3D.EntityTexture(woi.Entity, GlobalGraphicsDefine.ObstacleTexture[((Blitz3D.Mid(woi.ModelName, 10, 1)[0] - 48) * 10) + (Blitz3D.Mid(woi.ModelName, 11, 1)[0] - 48) + woi.ObjData[1]]);
            return true;
        }
    }
}
