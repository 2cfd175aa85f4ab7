/*
 * Attaches a new void mesh to the object and reports success.
 */
namespace QuaveRia.Model
{
    public class ObjectModelVoid : ObjectModel
    {
        public override bool CreateModel(ObjectsWOITypeDefine.WOI woi, bool complete = false, bool showHidden = false)
        {
            woi.Entity = MeshControl.CreateVoidMesh();
            return true;
        }
    }
}
