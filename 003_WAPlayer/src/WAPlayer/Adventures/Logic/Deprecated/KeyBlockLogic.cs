/*
 * Recomputes the grid tile from the position each update. For ObjType 84 and above, it counts
 * Timer down and, at 0 or below, fires a command built from ObjData[0..4]. Type 85 also clears its
 * tile and is destroyed, and type 87 is destroyed. Timer is not reset, so other types fire again
 * on every later update.
 */
using QuaveRia;

namespace WAPlayer.Adventures.Logic.Deprecated
{
    public class KeyBlockLogic : BaseLogic
    {
        public override void Update(int i, Level level, ObjectsWOITypeDefine.WOI woi)
        {
            woi.TileX = (int)GameMath.Floor(woi.X);
            woi.TileY = (int)GameMath.Floor(woi.Y);
            if (woi.ObjType >= 84)
            {
                woi.Timer -= 1;
                if (woi.Timer <= 0)
                {
                    Commands.ActivateCommand(woi.ObjData[0], woi.ObjData[1], woi.ObjData[2], woi.ObjData[3], woi.ObjData[4]);
                    if (woi.ObjType == 85)
                        AdventuresCore.LevelTileLogic[woi.TileX, woi.TileY] = 0;
                    if (woi.ObjType == 85 || woi.ObjType == 87)
                        ObjectsCore.DestroyObject(woi, 0);
                }
            }
        }
    }
}
