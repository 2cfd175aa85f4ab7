using QuaveRia;

namespace WAPlayer.Adventures
{
    // Tiles and their occupants: AdventuresCore.LevelTileLogic holds the kind of each tile (0 floor, 1 wall, 2 water, 5 lava ...),
    // AdventuresCore.ObjectTileLogic a bit mask of what stands there (2 player, 4 NPCs and monsters, 8 stinkers, 16 items,
    // 512 barrels). An object may enter a tile when its TileTypeCollision has the bit of the tile kind and its
    // ObjectTypeCollision has every occupant bit.
    public static class Objects_Tiles
    {
        public static bool CanObjectMoveToTile(int i, int x, int y, bool ai = false, bool objects = true)
        {
            var woi = ObjectsWOITypeDefine.GameObjects[i];
            if (x < 0 || y < 0 || x >= AdventuresCore.Level.LevelWidth || y >= AdventuresCore.Level.LevelHeight)
            {
                return false;
            }

            if ((woi.TileTypeCollision & (1 << AdventuresCore.LevelTileLogic[x, y])) == 0)
            {
                return false;
            }

            return !objects || (AdventuresCore.ObjectTileLogic[x, y] & ~woi.ObjectTypeCollision) == 0;
        }

        // starts a step to (x, y); ObjectsCore.ControlObjects carries it out
        public static bool MoveObjectToTile(int i, int x, int y)
        {
            var woi = ObjectsWOITypeDefine.GameObjects[i];
            woi.TileX2 = x;
            woi.TileY2 = y;
            woi.MovementTimer = 1;
            OccupyObjectTile(i, x, y);
            return true;
        }

        public static void OccupyObjectTile(int i, int x, int y)
        {
            AdventuresCore.ObjectTileLogic[x, y] |= TileBit(ObjectsWOITypeDefine.GameObjects[i]);
        }

        public static void VacateObjectTile(int i)
        {
            var woi = ObjectsWOITypeDefine.GameObjects[i];
            AdventuresCore.ObjectTileLogic[woi.TileX, woi.TileY] &= ~TileBit(woi);
        }

        // after a step: whoever lands in water or lava it cannot stand in sinks
        public static void EndMoveTileCheck(int i, int x, int y)
        {
            int kind = AdventuresCore.LevelTileLogic[x, y];
            if ((kind == 2 || kind == 5) && (ObjectsWOITypeDefine.GameObjects[i].TileTypeCollision & (1 << kind)) == 0)
            {
                ObjectsCore.DestroyObject(i, 3);
                if (i == AdventuresCore.PlayerObject && kind == 2)
                {
                    AdventuresCore.AdventureLostReason = "You fell into the water!";
                }
            }
        }

        // the occupant bit of an object; items, flowers and tentacles set theirs themselves, platforms and spells have none
        private static int TileBit(ObjectsWOITypeDefine.WOI woi)
        {
            switch (woi.ObjType)
            {
                case 1:
                    return 2;
                case 120:
                case 400:
                    return 8;
                case 240:
                case 241:
                case 242:
                case 243:
                case 245:
                case 473:
                    return 512;
                case 150:
                case 180:
                case 220:
                case 250:
                case 260:
                case 290:
                case 330:
                case 370:
                case 380:
                case 390:
                case 420:
                case 421:
                case 422:
                case 423:
                case 430:
                case 431:
                case 432:
                case 433:
                case 470:
                case 471:
                case 472:
                    return 4;
                default:
                    return woi.ObjType >= 110 && woi.ObjType <= 119 ? 4 : 0;
            }
        }
    }
}
