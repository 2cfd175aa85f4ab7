/*
 * Copies the shared weebot mesh and sets its yaw from ObjData[0], wrapped into the range 0 to 359.
 */
using BlitzEngine;

namespace QuaveRia.Model
{
    public class ObjectModelWeebot : ObjectModel
    {
        public override bool CreateModel(ObjectsWOITypeDefine.WOI woi, bool complete = false, bool showHidden = false)
        {
            woi.Entity = Blitz3D.CopyEntity(GlobalGraphicsDefine.WeeBotMesh);
            // For example, ObjData[0] of 3 gives 3330 % 360 = 90.
            woi.YawAdjust = (-90 * woi.ObjData[0] + 3600) % 360;
            return true;
        }
    }
}
