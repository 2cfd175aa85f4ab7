/*
 * Each frame, this keeps a flip bridge's mesh sized to its Active value, gives it a numeric ID on
 * first use, and turns it toward one of eight grid directions chosen by ObjData[2].
 */
using BlitzEngine;

namespace WAPlayer.Adventures.Logic
{
    public class FlipBridgeLogic : BaseLogic
    {
        public override void Update(int i, Level level, QuaveRia.ObjectsWOITypeDefine.WOI woi)
        {
            woi.YawAdjust = 0.0F;
            // An ID of -1 means none has been assigned yet. For example, ObjData[0]=2 and
            // ObjData[1]=3 give 500+10+3=513.
            if (woi.ID == -1)
                woi.ID = 500 + woi.ObjData[0] * 5 + woi.ObjData[1];
            QuaveRia.MeshControl.SizeFlipBridgeMesh(woi.Entity, woi.Active, 3);
            int j;
            int k;
            j = 0;
            k = 0;
            // Codes 0 to 7 step through the eight neighbouring offsets: 0 gives (0,-1), 2 gives
            // (1,0), 4 gives (0,1) and 6 gives (-1,0). Any other code leaves both offsets at 0.
            switch (woi.ObjData[2])
            {
                case 0:
                    j = 0;
                    k = -1;
                    break;
                case 1:
                    j = 1;
                    k = -1;
                    break;
                case 2:
                    j = 1;
                    k = 0;
                    break;
                case 3:
                    j = 1;
                    k = 1;
                    break;
                case 4:
                    j = 0;
                    k = 1;
                    break;
                case 5:
                    j = -1;
                    k = 1;
                    break;
                case 6:
                    j = -1;
                    k = 0;
                    break;
                case 7:
                    j = -1;
                    k = -1;
                    break;
            }
            ObjectsCore.TurnObjectTowardDirection(i, j, k, 2, 0);
        }
    }
}
