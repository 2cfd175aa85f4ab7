/*
 * Marks six of the eight tiles around a corner tube piece as 1 in the shared LevelTileLogic grid
 * on every update, leaving open only the two side neighbours that form the bend chosen by
 * ObjData[2]. The piece's own tile is never written, nothing is ever cleared here, and an
 * ObjData[2] outside 0..3 marks nothing.
 */
using QuaveRia;
using WAPlayer.Core;

namespace WAPlayer.Adventures.Logic
{
    public class SucTubeXLogic : BaseLogic
    {
        public override void Update(int i, Level level, ObjectsWOITypeDefine.WOI woi)
        {
            // Tiles one step either side of the floored position are written, so the piece must
            // have a ring of neighbours inside the grid.
            int tmX = (int)GameMath.Floor(woi.X);
            int tmY = (int)GameMath.Floor(woi.Y);

            // Open sides per value: 0 leaves +X and +Y, 1 leaves -X and +Y, 2 leaves -X and -Y, 3
            // leaves +X and -Y. All four diagonals are marked in every case.
            switch (woi.ObjData[2])
            {
                case 0:
                    AdventuresCore.LevelTileLogic[tmX - 1, tmY - 1] = 1;
                    AdventuresCore.LevelTileLogic[tmX - 1, tmY] = 1;
                    AdventuresCore.LevelTileLogic[tmX - 1, tmY + 1] = 1;
                    AdventuresCore.LevelTileLogic[tmX, tmY - 1] = 1;
                    AdventuresCore.LevelTileLogic[tmX + 1, tmY - 1] = 1;
                    AdventuresCore.LevelTileLogic[tmX + 1, tmY + 1] = 1;

                    break;
                case 1:

                    AdventuresCore.LevelTileLogic[tmX - 1, tmY - 1] = 1;
                    AdventuresCore.LevelTileLogic[tmX, tmY - 1] = 1;
                    AdventuresCore.LevelTileLogic[tmX - 1, tmY + 1] = 1;
                    AdventuresCore.LevelTileLogic[tmX + 1, tmY - 1] = 1;
                    AdventuresCore.LevelTileLogic[tmX + 1, tmY] = 1;
                    AdventuresCore.LevelTileLogic[tmX + 1, tmY + 1] = 1;
                    break;
                case 2:
                    AdventuresCore.LevelTileLogic[tmX - 1, tmY - 1] = 1;
                    AdventuresCore.LevelTileLogic[tmX + 1, tmY - 1] = 1;
                    AdventuresCore.LevelTileLogic[tmX + 1, tmY] = 1;
                    AdventuresCore.LevelTileLogic[tmX, tmY + 1] = 1;
                    AdventuresCore.LevelTileLogic[tmX - 1, tmY + 1] = 1;
                    AdventuresCore.LevelTileLogic[tmX + 1, tmY + 1] = 1;

                    break;
                case 3:
                    AdventuresCore.LevelTileLogic[tmX - 1, tmY - 1] = 1;
                    AdventuresCore.LevelTileLogic[tmX + 1, tmY - 1] = 1;
                    AdventuresCore.LevelTileLogic[tmX - 1, tmY] = 1;
                    AdventuresCore.LevelTileLogic[tmX - 1, tmY + 1] = 1;
                    AdventuresCore.LevelTileLogic[tmX, tmY + 1] = 1;
                    AdventuresCore.LevelTileLogic[tmX + 1, tmY + 1] = 1;

                    break;
            }
        }
    }
}
