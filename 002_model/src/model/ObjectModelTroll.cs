/*
 * Gives the object its own copy of the shared troll mesh. In player mode it also starts an MD2
 * animation over frames 81 to 82.
 */
using BlitzEngine;

namespace QuaveRia.Model
{
    public class ObjectModelTroll : ObjectModel
    {
        public override bool CreateModel(ObjectsWOITypeDefine.WOI woi, bool complete = false, bool showHidden = false)
        {
            woi.Entity = Blitz3D.CopyEntity(GlobalGraphicsDefine.TrollMesh);

            if (GlobalDefines.IsPlayer)
            {
                Blitz3D.AnimateMD2(woi.Entity, 2, 0.005F, 81, 82);
            }
            return true;
        }
    }
}
