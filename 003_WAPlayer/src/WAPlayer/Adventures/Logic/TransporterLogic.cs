/*
 * Drives a transporter that carries one object along tiles. Each frame it handles a freeze
 * countdown, derives its travel direction from ObjData[2], and looks for an eligible pushing
 * object on its tile. While Active is 1001 it then runs a state machine in Status. Status 0 waits
 * for a push and starts moving with the object linked as rider; Status 1 steps one tile at a time
 * while the tile ahead allows it. A blocked step turns the direction and passes through Status 2
 * and 3, which wait for the push to end. Tiles are checked against the shared LevelTileLogic and
 * ObjectTileLogic grids.
 */
using BlitzEngine;
using Sound = WAPlayer.Core.Sound;
using QuaveRia;
using WAPlayer.Core;

namespace WAPlayer.Adventures.Logic
{
    public class TransporterLogic : BaseLogic
    {
        public override void Update(int i, Level level, ObjectsWOITypeDefine.WOI woi)
        {
            int v;

            // In episode 5 and OWO each transporter picks a one-time random phase from 1 to 720,
            // so idle pulses fall on different ticks; 0 means not yet chosen.
            if (woi.ObjData[7] == 0)
            {
                if (GlobalDefines.WAEpisode == Episodes.Episode5 || GlobalDefines.WAEpisode == Episodes.OWO)
                {
                    woi.ObjData[7] = GameMath.Rand(1, 720);
                }
            }

            // Frozen 10001 tilts and lifts the transporter, then jumps to 11000; the countdown
            // below brings it to 10002 after 998 frames, when the pose resets and Frozen becomes
            // 0.
            if (woi.Frozen == 10001)
            {
                woi.Pitch = -30;
                woi.Roll = GameMath.Rnd(-30, 30);
                woi.Z = 0.3f;
                woi.Frozen += 999;
            }
            if (woi.Frozen == 10002)
            {
                woi.Frozen = 0;
                woi.Pitch = 0;
                woi.Roll = 0;
                woi.Z = 0;
            }

            //Freezing Handling
            if (woi.Frozen > 2)
            {
                // Any Frozen value above 2 skips the rest of the update for this frame while it
                // counts down by one.
                woi.Frozen -= 1;
                return;
            }

            //Set Starting ID
            if (woi.ID == -1)
            {
                // An unset ID is derived from ObjData[0] and ObjData[1]; for example 2 and 3 give
                // 500 + 10 + 3 = 513.
                woi.ID = 500 + (woi.ObjData[0] * 5) + woi.ObjData[1];
            }

            // Tile coordinates are taken from the position only while both are still 0 and the
            // object is not moving.
            if (woi.TileX == 0 && woi.TileY == 0 && woi.MovementTimer == 0)
            {
                woi.TileX = (int)GameMath.Floor(woi.X);
                woi.TileY = (int)GameMath.Floor(woi.Y);
            }

            //Establish Movement
            int mx = woi.TileX;
            // mx and my hold the current tile; the target tile is this plus moveX and moveY.
            int my = woi.TileY;
            int moveX = 0, moveY = 0;

            // Adding 40 keeps the operand non-negative for ObjData[2] down to -40, since C# %
            // keeps the dividend's sign; e.g. -1 gives 39 % 4 = 3, moving +X. Values 0 to 3 mean
            // -Y, -X, +Y, +X.
            switch ((woi.ObjData[2] + 40) % 4)
            {
                case 0: moveY = -1; break;
                case 1: moveX = -1; break;
                case 2: moveY = 1; break;
                case 3: moveX = 1; break;

            }

            // Facing is updated every frame, so a turn made on blocking shows on the next frame.
            ObjectsCore.TurnObjectTowardDirection(i, moveX, moveY);

            if (GlobalDefines.WAEpisode == Episodes.Episode5 || GlobalDefines.WAEpisode == Episodes.OWO)
            {
                // v cycles 0 to 719; for its first 30 ticks X and Y scale follow one cosine cycle
                // (v*12 runs 0 to 348), dipping from 1.0 to 0.8 at v = 15 and nearly back, then
                // hold the last value.
                v = (GlobalDefines.LevelTimer + woi.ObjData[7]) % 720;
                if (v < 30)
                {
                    woi.ScaleXAdjust = 0.9f + 0.1f * GameMath.Cos(v * 12);
                    woi.ScaleYAdjust = 0.9f + 0.1f * GameMath.Cos(v * 12);
                }
            }

            //Identify Button
            bool bPush = false;
            int bIndex = -1;

            // Looks for an object with ButtonPush, on this tile, not moving, not this transporter,
            // and with Flying / 10 not 1 (integer division excludes 10 to 19); nothing qualifies
            // while the transporter is linked. The last qualifying object in array order sets
            // bIndex and decides bPush.
            for (v = 0; v < ObjectsWOITypeDefine.NofObjects; v++)
            {
                if (ObjectsWOITypeDefine.GameObjects[v].Exists && ObjectsWOITypeDefine.GameObjects[v].ButtonPush && i != v
                    && ObjectsWOITypeDefine.GameObjects[v].TileX == woi.TileX
                    && ObjectsWOITypeDefine.GameObjects[v].TileY == woi.TileY
                    && ObjectsWOITypeDefine.GameObjects[v].MovementTimer == 0
                    && woi.Linked == -1
                    && ObjectsWOITypeDefine.GameObjects[v].Flying / 10 != 1)
                {
                    bPush = true;
                    bIndex = v;
                    // A positive ObjData[8] restricts the push to an object whose ID equals it.
                    if (woi.ObjData[8] > 0 && ObjectsWOITypeDefine.GameObjects[v].ID != woi.ObjData[8])
                    {
                        bPush = false;
                    }
                }
            }

            // The state machine runs only while Active is exactly 1001; direction, facing and
            // pulse above run regardless.
            if (woi.Active == 1001)
            {
                if (woi.Status == 0)
                {
                    if (bPush)
                    {
                        // A step needs the tile ahead to carry the LevelTileLogic value stored in
                        // ObjData[9] and no object on it, or object value 16 when the rider is the
                        // player.
                        if (AdventuresCore.LevelTileLogic[mx + moveX, my + moveY] == woi.ObjData[9])
                        {
                            if (AdventuresCore.ObjectTileLogic[mx + moveX, my + moveY] == 0 || ((AdventuresCore.ObjectTileLogic[mx + moveX, my + moveY] == 16) && (bIndex == AdventuresCore.PlayerObject)))
                            {
                                Sound.PlaySoundFX(40, mx, my);
                                woi.Status = 1;
                                // The starting tile is given the ObjData[9] value, the rider is
                                // linked both ways (its Linked and this LinkBack), and it occupies
                                // the destination tile with the transporter.
                                AdventuresCore.LevelTileLogic[mx, my] = woi.ObjData[9];
                                ObjectsWOITypeDefine.GameObjects[bIndex].Linked = i;
                                woi.LinkBack = bIndex;
                                woi.MovementSpeed = 50;
                                Objects_Tiles.MoveObjectToTile(i, mx + moveX, my + moveY);

                                if (woi.LinkBack >= 0)
                                {
                                    Objects_Tiles.OccupyObjectTile(woi.LinkBack, mx + moveX, my + moveY);
                                }
                            }
                            else
                            {
                                // A blocked start plays sound 41, enters Status 2 and turns:
                                // ObjData[3] 1 adds one quarter turn, 2 adds three (one back),
                                // anything else reverses; e.g. direction 0 with ObjData[3] 2
                                // becomes 3.
                                Sound.PlaySoundFX(41, mx, my);
                                woi.Status = 2;

                                if (woi.ObjData[3] == 1)
                                {
                                    woi.ObjData[2] = (woi.ObjData[2] + 1) % 4;
                                }
                                else if (woi.ObjData[3] == 2)
                                {
                                    woi.ObjData[2] = (woi.ObjData[2] + 3) % 4;
                                }
                                else
                                {
                                    woi.ObjData[2] = (woi.ObjData[2] + 2) % 4;
                                }
                            }
                        }
                        else
                        {
                            Sound.PlaySoundFX(41, mx, my);
                            woi.Status = 2;

                            if (woi.ObjData[3] == 1)
                            {
                                woi.ObjData[2] = (woi.ObjData[2] + 1) % 4;
                            }
                            else if (woi.ObjData[3] == 2)
                            {
                                woi.ObjData[2] = (woi.ObjData[2] + 3) % 4;
                            }
                            else
                            {
                                woi.ObjData[2] = (woi.ObjData[2] + 2) % 4;
                            }
                        }
                    }
                }
                else if (woi.Status == 1)
                {
                    // Each further step is decided only after the previous move finishes, with mx
                    // and my now the tile just reached.
                    if (woi.MovementTimer == 0)
                    {
                        // Object value 16 ahead is allowed only with no rider or with the player
                        // as rider.
                        bool bPullback = false;
                        if (woi.LinkBack == -1)
                        {
                            bPullback = true;
                        }
                        else if (woi.LinkBack == AdventuresCore.PlayerObject)
                        {
                            bPullback = true;
                        }

                        if (AdventuresCore.LevelTileLogic[mx + moveX, my + moveY] == woi.ObjData[9])
                        {
                            if (AdventuresCore.ObjectTileLogic[mx + moveX, my + moveY] == 0 || ((AdventuresCore.ObjectTileLogic[mx + moveX, my + moveY] == 16) && (bPullback == true)))
                            {
                                Sound.PlaySoundFX(40, mx, my);
                                Objects_Tiles.MoveObjectToTile(i, mx + moveX, my + moveY);
                                if (woi.LinkBack >= 0)
                                {
                                    // The rider leaves its old tile, its tile and goal fields are
                                    // set to the tile just reached, then it occupies the next one,
                                    // staying with the transporter.
                                    Objects_Tiles.VacateObjectTile(woi.LinkBack);

                                    // For a rider of ObjType 110 with Data10 at -1 and a pending
                                    // goal different from its tile, the goal is saved packed as X
                                    // + Y * 200 before being overwritten; e.g. goal 7,3 gives 607.
                                    if (ObjectsWOITypeDefine.GameObjects[woi.LinkBack].Data10 == -1 && ObjectsWOITypeDefine.GameObjects[woi.LinkBack].ObjType == 110)
                                    {
                                        if (ObjectsWOITypeDefine.GameObjects[woi.LinkBack].MoveXGoal != ObjectsWOITypeDefine.GameObjects[woi.LinkBack].TileX ||
                                            ObjectsWOITypeDefine.GameObjects[woi.LinkBack].MoveYGoal != ObjectsWOITypeDefine.GameObjects[woi.LinkBack].TileY)
                                        {
                                            ObjectsWOITypeDefine.GameObjects[woi.LinkBack].Data10 = ObjectsWOITypeDefine.GameObjects[woi.LinkBack].MoveXGoal + (ObjectsWOITypeDefine.GameObjects[woi.LinkBack].MoveYGoal * 200);
                                        }
                                    }

                                    ObjectsWOITypeDefine.GameObjects[woi.LinkBack].TileX = mx;
                                    ObjectsWOITypeDefine.GameObjects[woi.LinkBack].TileY = my;
                                    ObjectsWOITypeDefine.GameObjects[woi.LinkBack].TileX2 = mx;
                                    ObjectsWOITypeDefine.GameObjects[woi.LinkBack].TileY2 = my;
                                    ObjectsWOITypeDefine.GameObjects[woi.LinkBack].MoveXGoal = mx;
                                    ObjectsWOITypeDefine.GameObjects[woi.LinkBack].MoveYGoal = my;

                                    Objects_Tiles.OccupyObjectTile(woi.LinkBack, mx + moveX, my + moveY);
                                }
                            }
                            else
                            {
                                Sound.PlaySoundFX(41, mx, my);

                                // On a blocked step the rider is unlinked and left on the tile
                                // just reached, with its goal set to that tile.
                                if (woi.LinkBack >= 0)
                                {
                                    Objects_Tiles.VacateObjectTile(woi.LinkBack);

                                    ObjectsWOITypeDefine.GameObjects[woi.LinkBack].Linked = -1;
                                    ObjectsWOITypeDefine.GameObjects[woi.LinkBack].TileX = mx;
                                    ObjectsWOITypeDefine.GameObjects[woi.LinkBack].TileY = my;
                                    ObjectsWOITypeDefine.GameObjects[woi.LinkBack].TileX2 = mx;
                                    ObjectsWOITypeDefine.GameObjects[woi.LinkBack].TileY2 = my;
                                    ObjectsWOITypeDefine.GameObjects[woi.LinkBack].MoveXGoal = mx;
                                    ObjectsWOITypeDefine.GameObjects[woi.LinkBack].MoveYGoal = my;
                                    woi.LinkBack = -1;
                                }

                                woi.Status = 2;

                                // The tile where the transporter stops gets LevelTileLogic value
                                // 4, and the direction turns as at a blocked start.
                                AdventuresCore.LevelTileLogic[woi.TileX, woi.TileY] = 4;

                                if (woi.ObjData[3] == 1)
                                {
                                    woi.ObjData[2] = (woi.ObjData[2] + 1) % 4;
                                }
                                else if (woi.ObjData[3] == 2)
                                {
                                    woi.ObjData[2] = (woi.ObjData[2] + 3) % 4;
                                }
                                else
                                {
                                    woi.ObjData[2] = (woi.ObjData[2] + 2) % 4;
                                }
                            }
                        }
                        else
                        {
                            // The tile ahead lacks the ObjData[9] value: same stop, unlink and
                            // turn as a blocked object tile.
                            Sound.PlaySoundFX(41, mx, my);

                            if (woi.LinkBack >= 0)
                            {
                                Objects_Tiles.VacateObjectTile(woi.LinkBack);

                                ObjectsWOITypeDefine.GameObjects[woi.LinkBack].Linked = -1;
                                ObjectsWOITypeDefine.GameObjects[woi.LinkBack].TileX = mx;
                                ObjectsWOITypeDefine.GameObjects[woi.LinkBack].TileY = my;
                                ObjectsWOITypeDefine.GameObjects[woi.LinkBack].TileX2 = mx;
                                ObjectsWOITypeDefine.GameObjects[woi.LinkBack].TileY2 = my;
                                ObjectsWOITypeDefine.GameObjects[woi.LinkBack].MoveXGoal = mx;
                                ObjectsWOITypeDefine.GameObjects[woi.LinkBack].MoveYGoal = my;
                                woi.LinkBack = -1;
                            }

                            woi.Status = 2;

                            AdventuresCore.LevelTileLogic[woi.TileX, woi.TileY] = 4;

                            if (woi.ObjData[3] == 1)
                            {
                                woi.ObjData[2] = (woi.ObjData[2] + 1) % 4;
                            }
                            else if (woi.ObjData[3] == 2)
                            {
                                woi.ObjData[2] = (woi.ObjData[2] + 3) % 4;
                            }
                            else
                            {
                                woi.ObjData[2] = (woi.ObjData[2] + 2) % 4;
                            }
                        }
                    }
                }
                else if (woi.Status == 2)
                {
                    // Status 2 and 3 each need a frame without an eligible push, so the push must
                    // end twice before Status 0 can start the transporter again.
                    if (!bPush)
                    {
                        woi.Status = 3;
                    }
                }
                else if (woi.Status == 3)
                {
                    if (!bPush)
                    {
                        woi.Status = 0;
                    }
                }
            }
        }
    }
}
