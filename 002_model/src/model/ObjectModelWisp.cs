/*
 * Copies the star mesh and textures it with the wisp texture at index ObjData[0], so that value
 * must be a valid WispTexture index.
 */
using BlitzEngine;

namespace QuaveRia.Model
{
    public class ObjectModelWisp : ObjectModel
    {
        public override bool CreateModel(ObjectsWOITypeDefine.WOI woi, bool complete = false, bool showHidden = false)
        {
            woi.Entity = Blitz3D.CopyMesh(GlobalGraphicsDefine.StarMesh);
            Blitz3D.EntityTexture(woi.Entity, GlobalGraphicsDefine.WispTexture[woi.ObjData[0]]);

            return true;
        }
    }
}
