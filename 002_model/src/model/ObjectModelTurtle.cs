/*
 * Copies the shared turtle mesh. In player mode, a turtle with Status 2 animates over frames 31 to
 * 49. Otherwise the turtle gets a yaw from ObjData[0].
 */
using BlitzEngine;

namespace QuaveRia.Model
{
    public class ObjectModelTurtle : ObjectModel
    {
        public override bool CreateModel(ObjectsWOITypeDefine.WOI woi, bool complete = false, bool showHidden = false)
        {
            woi.Entity = Blitz3D.CopyEntity(GlobalGraphicsDefine.TurtleMesh);
            if (GlobalDefines.IsPlayer)
            {
                if (woi.Status == 2)
                {
                    Blitz3D.AnimateMD2(woi.Entity, 3, 0.2F, 31, 49);
                }
            }
            else
            {
                // Adding 3600 keeps the result non-negative for ObjData[0] up to 40. For example,
                // a value of 1 gives 3510 % 360 = 270.
                woi.YawAdjust = (-90 * woi.ObjData[0] + 3600) % 360;
            }

            return true;
        }
    }
}
