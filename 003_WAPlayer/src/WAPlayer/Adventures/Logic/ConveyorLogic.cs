/*
 * Drives a chain of grid pieces that share ObjData[0] and ObjData[1]: the first of them to run
 * Update with ID -1 becomes the head and claims the others into an ordered tail, then each frame
 * it animates itself and, on a countdown, steps one tile. Update does the one-time chain build,
 * the freeze countdown, the scaling and the step timer, and it hands stepping to ActivateConveyor.
 * ActivateConveyor picks a free direction and calls MoveConveyorToTile, which moves the head, has
 * Objects_WA3 create a tail piece and ages the existing pieces. All state lives in
 * ObjectsWOITypeDefine.GameObjects and the AdventuresCore tile grids. Every claimed tile is set to
 * 4 in LevelTileLogic, and each piece keeps the value it covered in ObjData[8] so that value can
 * be put back when the piece is released.
 */
using BlitzEngine;
using QuaveRia;

namespace WAPlayer.Adventures.Logic
{
    public class ConveyorLogic : BaseLogic
    {
        // aka Pipes
        public override void Update(int i, Level level, ObjectsWOITypeDefine.WOI woi)
        {
            // Reset on every update for the object run here; pieces claimed below get 20 instead.
            ObjectsWOITypeDefine.GameObjects[i].MovementSpeed = 60;

            if (ObjectsWOITypeDefine.GameObjects[i].ID == -1)
            {
                // Example: ObjData[0]=2 and ObjData[1]=3 give 500+10+3 = 513, so every object with
                // the same pair gets the same ID.
                ObjectsWOITypeDefine.GameObjects[i].ID = 500 + ObjectsWOITypeDefine.GameObjects[i].ObjData[0] * 5 + ObjectsWOITypeDefine.GameObjects[i].ObjData[1];
                ObjectsWOITypeDefine.GameObjects[i].TileX = (int)GameMath.Floor(ObjectsWOITypeDefine.GameObjects[i].X);
                ObjectsWOITypeDefine.GameObjects[i].TileY = (int)GameMath.Floor(ObjectsWOITypeDefine.GameObjects[i].Y);

                int tileXcopy = ObjectsWOITypeDefine.GameObjects[i].TileX;
                int tileYcopy = ObjectsWOITypeDefine.GameObjects[i].TileY;

                // The covered tile value is saved before the tile is overwritten with 4, so
                // releasing the tile can restore it.
                ObjectsWOITypeDefine.GameObjects[i].ObjData[8] = AdventuresCore.LevelTileLogic[tileXcopy, tileYcopy];
                AdventuresCore.LevelTileLogic[tileXcopy, tileYcopy] = 4;

                // find all continuous tiles of same ID and indicate tail
                int tail = 0;
                // Walks the chain outward from the head. The cursor (tileXcopy, tileYcopy) moves
                // onto each piece as soon as that piece is claimed, so later offsets in the same
                // pass are relative to the new tile. Passes repeat until one claims nothing.
                // Example: head at (5,5), pieces at (5,6) and (5,7). Pass 1 claims (5,6) as 1.
                // Pass 2 claims (5,7) as 2. Pass 3 finds nothing.
                bool retry;
                do
                {
                    retry = false;
                    for (int dx = -1; dx <= 1; dx++)
                    {
                        for (int dy = -1; dy <= 1; dy++)
                        {
                            // True only for the four orthogonal offsets; the centre and the
                            // diagonals are skipped.
                            if (dx == 0 && dy != 0 || dx != 0 && dy == 0)
                            {
                                for (int oi = 0; oi < ObjectsWOITypeDefine.NofObjects; oi++)
                                {
                                    // Requiring ObjData[3] == -1 means each piece is claimed once,
                                    // and the walk cannot step back onto a piece already in the
                                    // chain.
                                    if (ObjectsWOITypeDefine.GameObjects[oi].ObjType == 46 &&
                                        GameMath.Floor(ObjectsWOITypeDefine.GameObjects[oi].X) == tileXcopy + dx &&
                                        GameMath.Floor(ObjectsWOITypeDefine.GameObjects[oi].Y) == tileYcopy + dy &&
                                        ObjectsWOITypeDefine.GameObjects[oi].ObjData[0] == ObjectsWOITypeDefine.GameObjects[i].ObjData[0] &&
                                        ObjectsWOITypeDefine.GameObjects[oi].ObjData[1] == ObjectsWOITypeDefine.GameObjects[i].ObjData[1] &&
                                        ObjectsWOITypeDefine.GameObjects[oi].ObjData[3] == -1)
                                    {
                                        retry = true;
                                        tail++;
                                        ObjectsWOITypeDefine.GameObjects[oi].ID = 500 + ObjectsWOITypeDefine.GameObjects[oi].ObjData[0] * 5 + ObjectsWOITypeDefine.GameObjects[oi].ObjData[1];

                                        ObjectsWOITypeDefine.GameObjects[oi].ObjData[3] = tail;
                                        ObjectsWOITypeDefine.GameObjects[oi].ObjData[8] = AdventuresCore.LevelTileLogic[tileXcopy + dx, tileYcopy + dy];
                                        // Overwritten on each claim, so it ends as the chain
                                        // length counting the head (tail + 1).
                                        ObjectsWOITypeDefine.GameObjects[i].ObjData[9] = tail + 1;
                                        AdventuresCore.LevelTileLogic[tileXcopy + dx, tileYcopy + dy] = 4;

                                        ObjectsWOITypeDefine.GameObjects[oi].ObjData[5] = ObjectsWOITypeDefine.GameObjects[i].ObjData[5];
                                        // ObjData[6] and ObjData[7] hold the offset back to the
                                        // previous tile in the chain. MoveConveyorToTile slides a
                                        // released piece by this offset.
                                        ObjectsWOITypeDefine.GameObjects[oi].ObjData[6] = -dx;
                                        ObjectsWOITypeDefine.GameObjects[oi].ObjData[7] = -dy;
                                        ObjectsWOITypeDefine.GameObjects[oi].ObjData[9] = GameMath.Rand(-5, 5);

                                        ObjectsWOITypeDefine.GameObjects[oi].TileX = tileXcopy + dx;
                                        ObjectsWOITypeDefine.GameObjects[oi].TileY = tileYcopy + dy;

                                        ObjectsWOITypeDefine.GameObjects[oi].ActivationSpeed = 60;
                                        ObjectsWOITypeDefine.GameObjects[oi].MovementSpeed = 20;

                                        if (dx == 0)
                                        {
                                            if (dy == 1)
                                                ObjectsWOITypeDefine.GameObjects[oi].ObjData[2] = 0;
                                            else
                                                ObjectsWOITypeDefine.GameObjects[oi].ObjData[2] = 2;
                                        }
                                        else if (dx == 1)
                                            ObjectsWOITypeDefine.GameObjects[oi].ObjData[2] = 3;
                                        else
                                            ObjectsWOITypeDefine.GameObjects[oi].ObjData[2] = 1;

                                        // Example: code 1 gives a yaw of -90.
                                        if (ObjectsWOITypeDefine.GameObjects[oi].ObjData[4] == 3)
                                            ObjectsWOITypeDefine.GameObjects[oi].Yaw = -90 * ObjectsWOITypeDefine.GameObjects[oi].ObjData[2];

                                        // Moving the cursor here makes the next match extend the
                                        // chain from this piece, not from the head.
                                        tileXcopy += dx;
                                        tileYcopy += dy;
                                    }
                                }
                            }
                        }
                    }
                } while (retry);

                // Reverses the numbering so the farthest piece holds 1 and MoveConveyorToTile
                // releases it first. Example: with tail 2, pieces 1 and 2 become 2 and 1. Every
                // type-46 object with the same pair is rewritten, including ones the walk never
                // claimed.
                if (tail > 0)
                {
                    for (int oi = 0; oi < ObjectsWOITypeDefine.NofObjects; oi++)
                    {
                        if (ObjectsWOITypeDefine.GameObjects[oi].ObjType == 46 &&
                            ObjectsWOITypeDefine.GameObjects[oi].ObjData[0] == ObjectsWOITypeDefine.GameObjects[i].ObjData[0] &&
                            ObjectsWOITypeDefine.GameObjects[oi].ObjData[1] == ObjectsWOITypeDefine.GameObjects[i].ObjData[1])
                            ObjectsWOITypeDefine.GameObjects[oi].ObjData[3] = tail + 1 - ObjectsWOITypeDefine.GameObjects[oi].ObjData[3];
                    }
                }
            }

            int x, y, tx, ty;
            float scale;
            x = ObjectsWOITypeDefine.GameObjects[i].TileX;
            y = ObjectsWOITypeDefine.GameObjects[i].TileY;
            if (ObjectsWOITypeDefine.GameObjects[i].Frozen == 10001)
            {
                ObjectsWOITypeDefine.GameObjects[i].Frozen += 999;
            }
            if (ObjectsWOITypeDefine.GameObjects[i].Frozen == 10002)
            {
                ObjectsWOITypeDefine.GameObjects[i].Frozen = 0;
            }
            if (ObjectsWOITypeDefine.GameObjects[i].Frozen > 2)
            {
                ObjectsWOITypeDefine.GameObjects[i].Frozen -= 1;
                return;
            }
            tx = 0;
            ty = 0;
            // Maps the direction code: 0 → (0,-1), 1 → (1,0), 2 → (0,1), 3 → (-1,0). The +40 keeps
            // codes down to -40 non-negative under C#'s remainder; for example, -1 gives 39 % 4 =
            // 3.
            switch ((ObjectsWOITypeDefine.GameObjects[i].ObjData[2] + 40) % 4)
            {
                case 0:
                    tx = 0;
                    ty = -1;
                    break;
                case 1:
                    tx = 1;
                    ty = 0;
                    break;
                case 2:
                    tx = 0;
                    ty = 1;
                    break;
                case 3:
                    tx = -1;
                    ty = 0;
                    break;
            }
            if (ObjectsWOITypeDefine.GameObjects[i].ObjData[4] == 3)
            {
                // Only pieces with ObjData[4] == 3 turn toward the travel direction here; the
                // other kinds keep their yaw.
                ObjectsCore.TurnObjectTowardDirection(i, tx, ty, 20, 180);
            }
            if (ObjectsWOITypeDefine.GameObjects[i].ObjData[4] == (int)ConveyorTypes.CLOUD)
                ObjectsWOITypeDefine.GameObjects[i].Yaw = (ObjectsWOITypeDefine.GameObjects[i].Yaw + ObjectsWOITypeDefine.GameObjects[i].ObjData[9] / 10.0f) % 360;
            // When MovementTimer is not 0, scale equals MovementTimer/1001, and values above 1001
            // clamp to 1. Example: MovementTimer 500 gives 1 - 501/1001 ≈ 0.4995.
            if (ObjectsWOITypeDefine.GameObjects[i].MovementTimer == 0)
                scale = 1.0f;
            else
            {
                scale = (1001 - ObjectsWOITypeDefine.GameObjects[i].MovementTimer) / 1001.0f;
                if (scale < 0)
                    scale = 0;
                scale = 1.0f - scale;
            }
            if (ObjectsWOITypeDefine.GameObjects[i].ObjData[4] == (int)ConveyorTypes.CLOUD)
            {
                // The pulse factor 0.9 + 0.095·sin ranges from 0.805 to 0.995 and is applied to X
                // and Y only. Cloud pieces are 1.5 times larger.
                ObjectsWOITypeDefine.GameObjects[i].XScale = 1.5f * scale * (0.9f + 0.095f * GameMath.Sin((GlobalDefines.LevelTimer * 4) % 360));
                ObjectsWOITypeDefine.GameObjects[i].YScale = 1.5f * scale * (0.9f + 0.095f * GameMath.Sin((GlobalDefines.LevelTimer * 4) % 360));
                ObjectsWOITypeDefine.GameObjects[i].ZScale = 1.5f * scale;
            }
            else
            {
                ObjectsWOITypeDefine.GameObjects[i].XScale = scale * (0.9f + 0.095f * GameMath.Sin((GlobalDefines.LevelTimer * 4) % 360));
                ObjectsWOITypeDefine.GameObjects[i].YScale = scale * (0.9f + 0.095f * GameMath.Sin((GlobalDefines.LevelTimer * 4) % 360));
                ObjectsWOITypeDefine.GameObjects[i].ZScale = scale;
            }
            // The object steps only when Active is 1001, ObjData[5] is 0 and it is not mid-move.
            // ObjData[7] counts down and is reloaded from ObjData[6]. For example, ObjData[6]=3
            // makes it step on every third qualifying update.
            if (ObjectsWOITypeDefine.GameObjects[i].Active == 1001 && ObjectsWOITypeDefine.GameObjects[i].ObjData[5] == 0 && ObjectsWOITypeDefine.GameObjects[i].MovementTimer == 0)
            {
                ObjectsWOITypeDefine.GameObjects[i].ObjData[7] -= 1;
                if (ObjectsWOITypeDefine.GameObjects[i].ObjData[7] <= 0)
                {
                    ObjectsWOITypeDefine.GameObjects[i].ObjData[7] = ObjectsWOITypeDefine.GameObjects[i].ObjData[6];
                    ActivateConveyor(i);
                }
            }
        }

        /// <summary>
        /// Moves the head one tile: straight ahead if the target is free, otherwise one
        /// quarter-turn to either side, with ObjData[3] choosing which side is tried first. It
        /// never reverses. If all three targets are blocked it stays put with its direction
        /// unchanged.
        /// </summary>
        public static void ActivateConveyor(int i)
        {
            int x, y, tempx, tempy;
            x = ObjectsWOITypeDefine.GameObjects[i].TileX;
            y = ObjectsWOITypeDefine.GameObjects[i].TileY;
            int tdir, dir;
            bool done;

            tempx = 0;
            tempy = 0;

            // Uses the same direction code mapping as Update.
            dir = (ObjectsWOITypeDefine.GameObjects[i].ObjData[2] + 40) % 4;

            // Determine target tempx/tempy
            switch (dir)
            {
                case 0:
                    tempx = 0;
                    tempy = -1;
                    break;
                case 1:
                    tempx = 1;
                    tempy = 0;
                    break;
                case 2:
                    tempx = 0;
                    tempy = 1;
                    break;
                case 3:
                    tempx = -1;
                    tempy = 0;
                    break;
            }

            // Move Conveyor one step in current direction.
            done = false;
            // A target is free only when both grids agree: LevelTileLogic is 2 or 5 and
            // ObjectTileLogic is 0 or 16.
            if (AdventuresCore.LevelTileLogic[x + tempx, y + tempy] == 2 || AdventuresCore.LevelTileLogic[x + tempx, y + tempy] == 5)
            {
                if (AdventuresCore.ObjectTileLogic[x + tempx, y + tempy] == 0 || AdventuresCore.ObjectTileLogic[x + tempx, y + tempy] == 16)
                {
                    MoveConveyorToTile(i, x, y, tempx, tempy, ObjectsWOITypeDefine.GameObjects[i].ObjData[2]);
                    done = true;
                    return;
                }
            }

            // Change direction. If clockwise direction, try anti clockwise (left) and vice-versa.
            tdir = ObjectsWOITypeDefine.GameObjects[i].ObjData[2];
            // tdir keeps the pre-turn direction, so a failed turn can be undone and the tail piece
            // is created with the old direction. ObjData[2] keeps the new one after a successful
            // turn.
            if (ObjectsWOITypeDefine.GameObjects[i].ObjData[3] == 0)
            {
                // First try right (clockwise)
                ObjectsWOITypeDefine.GameObjects[i].ObjData[2] = (ObjectsWOITypeDefine.GameObjects[i].ObjData[2] + 3) % 4;
                // Example: with tdir 0, this first tries code 3, (-1,0), and then code 1, (1,0).
                dir = (ObjectsWOITypeDefine.GameObjects[i].ObjData[2] + 40) % 4;
                switch (dir)
                {
                    case 0:
                        tempx = 0;
                        tempy = -1;
                        break;
                    case 1:
                        tempx = 1;
                        tempy = 0;
                        break;
                    case 2:
                        tempx = 0;
                        tempy = 1;
                        break;
                    case 3:
                        tempx = -1;
                        tempy = 0;
                        break;
                }
                if (AdventuresCore.LevelTileLogic[x + tempx, y + tempy] == 2 || AdventuresCore.LevelTileLogic[x + tempx, y + tempy] == 5)
                {
                    if (AdventuresCore.ObjectTileLogic[x + tempx, y + tempy] == 0 || AdventuresCore.ObjectTileLogic[x + tempx, y + tempy] == 16)
                    {
                        MoveConveyorToTile(i, x, y, tempx, tempy, tdir);
                        done = true;
                    }
                }

                if (!done)
                {
                    ObjectsWOITypeDefine.GameObjects[i].ObjData[2] = (tdir + 1) % 4; // Then try left (counter-clockwise)
                    dir = (ObjectsWOITypeDefine.GameObjects[i].ObjData[2] + 40) % 4;
                    switch (dir)
                    {
                        case 0:
                            tempx = 0;
                            tempy = -1;
                            break;
                        case 1:
                            tempx = 1;
                            tempy = 0;
                            break;
                        case 2:
                            tempx = 0;
                            tempy = 1;
                            break;
                        case 3:
                            tempx = -1;
                            tempy = 0;
                            break;
                    }
                    if (AdventuresCore.LevelTileLogic[x + tempx, y + tempy] == 2 || AdventuresCore.LevelTileLogic[x + tempx, y + tempy] == 5)
                    {
                        if (AdventuresCore.ObjectTileLogic[x + tempx, y + tempy] == 0 || AdventuresCore.ObjectTileLogic[x + tempx, y + tempy] == 16)
                        {
                            MoveConveyorToTile(i, x, y, tempx, tempy, tdir);
                            done = true;
                        }
                    }
                }
                if (!done)
                {
                    // Both turns were blocked, so the original direction is restored and the head
                    // waits for its next timer step.
                    ObjectsWOITypeDefine.GameObjects[i].ObjData[2] = tdir;
                }
            }
            else
            {
                // First try left (counter-clockwise)
                ObjectsWOITypeDefine.GameObjects[i].ObjData[2] = (ObjectsWOITypeDefine.GameObjects[i].ObjData[2] + 1) % 4;
                // Example: with tdir 0, this first tries code 1, (1,0), and then code 3, (-1,0).
                dir = (ObjectsWOITypeDefine.GameObjects[i].ObjData[2] + 40) % 4;
                switch (dir)
                {
                    case 0:
                        tempx = 0;
                        tempy = -1;
                        break;
                    case 1:
                        tempx = 1;
                        tempy = 0;
                        break;
                    case 2:
                        tempx = 0;
                        tempy = 1;
                        break;
                    case 3:
                        tempx = -1;
                        tempy = 0;
                        break;
                }
                if (AdventuresCore.LevelTileLogic[x + tempx, y + tempy] == 2 || AdventuresCore.LevelTileLogic[x + tempx, y + tempy] == 5)
                {
                    if (AdventuresCore.ObjectTileLogic[x + tempx, y + tempy] == 0 || AdventuresCore.ObjectTileLogic[x + tempx, y + tempy] == 16)
                    {
                        MoveConveyorToTile(i, x, y, tempx, tempy, tdir);
                        done = true;
                    }
                }

                if (!done)
                {
                    ObjectsWOITypeDefine.GameObjects[i].ObjData[2] = (tdir + 3) % 4; // Then try right (clockwise)
                    dir = (ObjectsWOITypeDefine.GameObjects[i].ObjData[2] + 40) % 4;
                    switch (dir)
                    {
                        case 0:
                            tempx = 0;
                            tempy = -1;
                            break;
                        case 1:
                            tempx = 1;
                            tempy = 0;
                            break;
                        case 2:
                            tempx = 0;
                            tempy = 1;
                            break;
                        case 3:
                            tempx = -1;
                            tempy = 0;
                            break;
                    }
                    if (AdventuresCore.LevelTileLogic[x + tempx, y + tempy] == 2 || AdventuresCore.LevelTileLogic[x + tempx, y + tempy] == 5)
                    {
                        if (AdventuresCore.ObjectTileLogic[x + tempx, y + tempy] == 0 || AdventuresCore.ObjectTileLogic[x + tempx, y + tempy] == 16)
                        {
                            MoveConveyorToTile(i, x, y, tempx, tempy, tdir);
                            done = true;
                        }
                    }
                }
                if (!done)
                {
                    ObjectsWOITypeDefine.GameObjects[i].ObjData[2] = tdir;
                }
            }
        }

        /// <summary>
        /// Steps the head from (x,y) by (dx,dy), has a tail piece created at the old position with
        /// olddir, then ages every piece of the chain.
        /// </summary>
        public static void MoveConveyorToTile(int i, int x, int y, int dx, int dy, int olddir)
        {
            // Move the conveyor to the new tile and mark it as occupied
            Objects_Tiles.MoveObjectToTile(i, x + dx, y + dy);
            // The new tile is claimed with 4, the same mark the chain build gives to each tile it
            // claims.
            AdventuresCore.LevelTileLogic[x + dx, y + dy] = 4;

            // Create the Tail
            Objects_WA3.CreateConveyorTail(i, x, y, dx, dy, olddir);

            // Advance the tail segments and release the last one
            for (int oi = 0; oi < ObjectsWOITypeDefine.NofObjects; oi++)
            {
                // Pieces count only when their Active is odd, such as 1001, and they share the
                // head's ObjData[0] and ObjData[1].
                if (ObjectsWOITypeDefine.GameObjects[oi].ObjType == 46 &&
                    ObjectsWOITypeDefine.GameObjects[oi].ObjData[0] == ObjectsWOITypeDefine.GameObjects[i].ObjData[0] &&
                    ObjectsWOITypeDefine.GameObjects[oi].ObjData[1] == ObjectsWOITypeDefine.GameObjects[i].ObjData[1] &&
                    (ObjectsWOITypeDefine.GameObjects[oi].Active % 2) == 1)
                {
                    // Each step lowers every piece's number by one. The piece holding 1 reaches 0
                    // and is released, and every other piece moves one place closer to release.
                    ObjectsWOITypeDefine.GameObjects[oi].ObjData[3]--;
                    if (ObjectsWOITypeDefine.GameObjects[oi].ObjData[3] <= 0)
                    {
                        // Restores the saved tile value, slides the piece one tile by its
                        // ObjData[6]/ObjData[7] offset, then deactivates it.
                        AdventuresCore.LevelTileLogic[ObjectsWOITypeDefine.GameObjects[oi].TileX, ObjectsWOITypeDefine.GameObjects[oi].TileY] = ObjectsWOITypeDefine.GameObjects[oi].ObjData[8];
                        Objects_Tiles.MoveObjectToTile(oi, ObjectsWOITypeDefine.GameObjects[oi].TileX + ObjectsWOITypeDefine.GameObjects[oi].ObjData[6], ObjectsWOITypeDefine.GameObjects[oi].TileY + ObjectsWOITypeDefine.GameObjects[oi].ObjData[7]);
                        ObjectsCore.DeactivateObject(ObjectsWOITypeDefine.GameObjects[oi]);
                    }
                }
            }
        }
    }
}
