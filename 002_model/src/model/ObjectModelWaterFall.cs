/*
 * Builds a waterfall mesh shaped by ObjData[0] and stores it as the object's entity.
 */
namespace QuaveRia.Model
{
    public class ObjectModelWaterFall : ObjectModel
    {
        public override bool CreateModel(ObjectsWOITypeDefine.WOI woi, bool complete = false, bool showHidden = false)
        {
            woi.Entity = MeshControl.CreateWaterFallMesh(woi.ObjData[0]);
            return true;
        }
    }
}
