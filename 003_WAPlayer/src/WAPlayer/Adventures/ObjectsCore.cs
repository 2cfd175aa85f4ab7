/*
 * Runs the per-frame update of a level's objects and holds the operations other code applies to
 * them. ControlObjects calls each type's registered logic, steps Active toward on or off, moves
 * the object through ControlMovement and copies its placement onto the Blitz3D entity. Walkers
 * pick each next tile with an A* search kept in the AStar arrays of AdventuresCore. Records enter
 * through AddObject, called from LoadObject or CopyObject. DestroyObject hides an object but keeps
 * its record. Every move, teleport and removal updates the Objects_Tiles occupancy to match.
 */
using System.IO;
using BlitzEngine;
using QuaveRia;
using WAPlayer.Adventures.Logic;
using static QuaveRia.ObjectsWOITypeDefine;

namespace WAPlayer.Adventures
{
    public static class ObjectsCore
    {
        /// <summary>
        /// Checked and cleared after every ControlObjects pass; if it is still false at that point,
        /// AdventuresCore.GlobalFloingBubbleCounter is reset to 0.
        /// </summary>
        public static bool FloingBubbleFlag = false;
        /// <summary>
        /// Works the same way for AdventuresCore.GlobalGrowFlowerCounter.
        /// </summary>
        public static bool GrowFlowerFlag = false;

        // a level file holds 31 more strings after each object record, except in episode 1 (Level.Save writes them)
        public static bool LevelObjectExtraStrings => GlobalDefines.WAEpisode != Episodes.Episode1;

        /// <summary>
        /// Indexed by the DestroyObject type, falling back to entry 0 past the end; type 3 from
        /// EndMoveTileCheck gives the lava text.
        /// </summary>
        private static readonly string[] LostReasons = { "You were caught!", "You were zapped!", "You were turned to dust!", "You got too close to the lava!", "You were turned to crystal!", "You were caught in the blast!" };

        // one frame of every object: its logic, the activation progress, its movement and its entity
        public static void ControlObjects(Level level)
        {
            // Compared after each Update: once a logic replaces AdventuresCore.Level, the
            // remaining old objects are left alone.
            Level current = AdventuresCore.Level;
            // NofObjects is reread on each pass, so an object added during the loop, as by
            // CopyObject, is updated in the same frame.
            for (int i = 0; i < NofObjects; i++)
            {
                WOI woi = GameObjects[i];
                // Destroyed records stay in the list with Exists false, so the indices of the
                // other objects hold.
                if (!woi.Exists)
                {
                    continue;
                }

                LogicRegistry.GetLogic(woi.ObjType)?.Update(i, level, woi);
                if (AdventuresCore.Level != current)
                {
                    return; // a command moved on to another level
                }

                // The logic may have destroyed the object.
                if (!woi.Exists)
                {
                    continue;
                }

                // odd = switching on, even = switching off
                woi.LastActive = woi.Active;
                // 1001 (odd) and 0 (even) are fixed points. With ActivationSpeed 100, Active 1
                // goes 101, 201 ... 901, then clamps at 1001. The direction is kept only while the
                // speed is even.
                if (woi.Active % 2 == 1 && woi.Active < 1001)
                {
                    woi.Active = System.Math.Min(woi.Active + woi.ActivationSpeed, 1001);
                }
                else if (woi.Active % 2 == 0 && woi.Active > 0)
                {
                    woi.Active = System.Math.Max(woi.Active - woi.ActivationSpeed, 0);
                }

                // Runs after the logic, so a step that MoveObjectToTile began this frame gets its
                // first increment now.
                ControlMovement(i, woi);

                // Level Y maps to world -Z and height Z to world Y, with the scale axes swapped
                // the same way: X 3.5, Y 2.5, Z 0 is drawn at (3.5, 0, -2.5).
                if (woi.Entity != null)
                {
                    // A ScaleAdjust of 0 counts as 1, so an unset value does not shrink the model
                    // to nothing.
                    float scale = woi.ScaleAdjust == 0 ? 1 : woi.ScaleAdjust;
                    Blitz3D.PositionEntity(woi.Entity, woi.X + woi.XAdjust, woi.Z + woi.ZAdjust, -woi.Y - woi.YAdjust);
                    Blitz3D.RotateEntity(woi.Entity, woi.Pitch + woi.Pitch2 + woi.PitchAdjust, woi.Yaw + woi.Yaw2 + woi.YawAdjust, woi.Roll + woi.Roll2 + woi.RollAdjust);
                    Blitz3D.ScaleEntity(woi.Entity, woi.XScale * scale * woi.ScaleXAdjust, woi.ZScale * scale * woi.ScaleZAdjust, woi.YScale * scale * woi.ScaleYAdjust);
                }
            }

            // No object raised the flag during the whole pass.
            if (!FloingBubbleFlag)
            {
                AdventuresCore.GlobalFloingBubbleCounter = 0;
            }

            if (!GrowFlowerFlag)
            {
                AdventuresCore.GlobalGrowFlowerCounter = 0;
            }

            FloingBubbleFlag = false;
            GrowFlowerFlag = false;
        }

        // a step runs from TileX/TileY to TileX2/TileY2 while MovementTimer climbs by MovementSpeed to 1000;
        // walkers (10, and stinkers sent or following: 13, 14) then take the next tile of their path to MoveXGoal/MoveYGoal
        private static void ControlMovement(int i, WOI woi)
        {
            if (woi.MovementTimer > 0)
            {
                woi.MovementTimer += woi.MovementSpeed;
                if (woi.MovementTimer < 1000)
                {
                    // From tile 4 to 5 at MovementSpeed 100: timer 101 gives X = 4.5 + 101 / 1000
                    // = 4.601. The tenth frame reaches 1001 and ends the step.
                    woi.X = woi.TileX + .5f + (woi.TileX2 - woi.TileX) * woi.MovementTimer / 1000f;
                    woi.Y = woi.TileY + .5f + (woi.TileY2 - woi.TileY) * woi.MovementTimer / 1000f;
                    return;
                }

                woi.MovementTimer = 0;
                // VacateObjectTile reads TileX/TileY, so it must run before they move on; run
                // later, it would clear the tile just reached.
                Objects_Tiles.VacateObjectTile(i);
                woi.TileX = woi.TileX2;
                woi.TileY = woi.TileY2;
                woi.X = woi.TileX + .5f;
                woi.Y = woi.TileY + .5f;
                Objects_Tiles.OccupyObjectTile(i, woi.TileX, woi.TileY);
                // Runs after the tile fields change, since a sinking object is destroyed through
                // DestroyObject, which vacates by TileX/TileY.
                Objects_Tiles.EndMoveTileCheck(i, woi.TileX, woi.TileY);
                return; // it rests this frame on the tile it reached: pickups wait for MovementTimer 0 there
            }

            // An object already on its goal does nothing more; a new MoveXGoal/MoveYGoal is what
            // sets a walker off.
            if (woi.MovementTimer > 0 || !woi.Exists || (woi.MovementType != 10 && woi.MovementType != 13 && woi.MovementType != 14) || (woi.TileX == woi.MoveXGoal && woi.TileY == woi.MoveYGoal))
            {
                return;
            }

            // One tile is taken per search. The search runs again at each rest, so the walker
            // follows a moving goal and routes around objects that moved in.
            if (NextPathStep(i, woi, out int x, out int y))
            {
                Objects_Tiles.MoveObjectToTile(i, x, y);
            }
            else
            {
                // The check above then skips searching until a new goal is set.
                woi.MoveXGoal = woi.TileX; // no way on: give the goal up
                woi.MoveYGoal = woi.TileY;
            }
        }

        // A* over the tiles the object may enter; a goal it cannot enter counts as reached from a neighbouring tile,
        // a goal it cannot reach is replaced by the nearest tile it can
        private static bool NextPathStep(int i, WOI woi, out int nextX, out int nextY)
        {
            // A false result leaves the current tile as the answer.
            nextX = woi.TileX;
            nextY = woi.TileY;
            int goalX = woi.MoveXGoal;
            int goalY = woi.MoveYGoal;
            // A blocked goal, say one held by another object, cannot be entered. Any node with H
            // of at most 14 then ends the search: a diagonal neighbour costs 10 × 2 − 6 = 14, a
            // straight one 10.
            bool besideGoal = !Objects_Tiles.CanObjectMoveToTile(i, goalX, goalY, false, true);
            for (int x = 0; x < AdventuresCore.Level.LevelWidth; x++)
            {
                for (int y = 0; y < AdventuresCore.Level.LevelHeight; y++)
                {
                    // -1 marks a tile with no node yet; the whole level is cleared on every call.
                    AdventuresCore.AStarGrid[x, y] = -1;
                }
            }

            int nodes = 1;
            int open = 1; // AStarOpen holds the nodes still to look at
            // best is the expanded node with the smallest H, and the fallback when the goal is out
            // of reach.
            int best = 0;
            AdventuresCore.AStarX[0] = woi.TileX;
            AdventuresCore.AStarY[0] = woi.TileY;
            AdventuresCore.AStarG[0] = 0;
            AdventuresCore.AStarH[0] = Distance(woi.TileX, woi.TileY, goalX, goalY);
            AdventuresCore.AStarF[0] = AdventuresCore.AStarH[0];
            AdventuresCore.AStarParent[0] = -1;
            AdventuresCore.AStarOpen[0] = 0;
            AdventuresCore.AStarGrid[woi.TileX, woi.TileY] = 0;
            while (open > 0)
            {
                int o = 0;
                // Linear scan for the lowest F; on a tie the earlier entry is kept.
                for (int k = 1; k < open; k++)
                {
                    if (AdventuresCore.AStarF[AdventuresCore.AStarOpen[k]] < AdventuresCore.AStarF[AdventuresCore.AStarOpen[o]])
                    {
                        o = k;
                    }
                }

                int c = AdventuresCore.AStarOpen[o];
                AdventuresCore.AStarOpen[o] = AdventuresCore.AStarOpen[--open];
                if (AdventuresCore.AStarH[c] < AdventuresCore.AStarH[best])
                {
                    best = c;
                }

                if (AdventuresCore.AStarH[c] == 0 || (besideGoal && AdventuresCore.AStarH[c] <= 14))
                {
                    best = c;
                    break;
                }

                // All eight neighbours are tried; a diagonal is checked only on its target tile.
                for (int dx = -1; dx <= 1; dx++)
                {
                    for (int dy = -1; dy <= 1; dy++)
                    {
                        int x = AdventuresCore.AStarX[c] + dx;
                        int y = AdventuresCore.AStarY[c] + dy;
                        // The bounds check inside CanObjectMoveToTile runs before AStarGrid is
                        // indexed with x and y.
                        if ((dx == 0 && dy == 0) || !Objects_Tiles.CanObjectMoveToTile(i, x, y, false, true))
                        {
                            continue;
                        }

                        // 10 per straight step, 14 per diagonal.
                        int g = AdventuresCore.AStarG[c] + (dx != 0 && dy != 0 ? 14 : 10);
                        int n = AdventuresCore.AStarGrid[x, y];
                        // A new tile gets the next node and joins the open list; a known one
                        // changes only when this route to it is cheaper.
                        if (n < 0)
                        {
                            n = nodes++;
                            AdventuresCore.AStarGrid[x, y] = n;
                            AdventuresCore.AStarX[n] = x;
                            AdventuresCore.AStarY[n] = y;
                            AdventuresCore.AStarH[n] = Distance(x, y, goalX, goalY);
                            AdventuresCore.AStarOpen[open++] = n;
                        }
                        else if (g >= AdventuresCore.AStarG[n])
                        {
                            continue;
                        }

                        AdventuresCore.AStarG[n] = g;
                        AdventuresCore.AStarF[n] = g + AdventuresCore.AStarH[n];
                        AdventuresCore.AStarParent[n] = c;
                    }
                }
            }

            // No expanded tile came nearer the goal than the start, so there is no step to take.
            if (best == 0)
            {
                return false;
            }

            // Walks back to the node whose parent is the start: the path 0, 3, 7, 12 goes 12, 7, 3
            // and returns node 3's tile.
            while (AdventuresCore.AStarParent[best] != 0)
            {
                best = AdventuresCore.AStarParent[best];
            }

            nextX = AdventuresCore.AStarX[best];
            nextY = AdventuresCore.AStarY[best];
            return true;
        }

        /// <summary>
        /// Octile estimate in tenths of a tile: dx 3, dy 1 gives 40 − 6 = 34, which is one diagonal
        /// (14) plus two straight steps (20).
        /// </summary>
        private static int Distance(int x, int y, int goalX, int goalY)
        {
            int dx = System.Math.Abs(goalX - x);
            int dy = System.Math.Abs(goalY - y);
            return 10 * (dx + dy) - 6 * System.Math.Min(dx, dy);
        }

        // one object record of a level file; the model decides whether it counts in NofObjects (see ObjectModel.CreateModel)
        public static void LoadObject(BinaryReader file, bool complete, bool create)
        {
            WOI woi = new WOI();
            // Defaults go in first, then the record is read over them; the 31 extra strings are
            // read and dropped.
            ObjectsWOIType.FillObjectWithDefaults(woi);
            file.FillObject(woi);
            if (LevelObjectExtraStrings)
            {
                for (int j = 0; j <= 30; j++)
                {
                    file.ReadBlitzString();
                }
            }

            AddObject(woi, complete, create);
        }

        /// <summary>
        /// Writes at index NofObjects, reusing a leftover slot or appending. The record counts only
        /// when no model is wanted or CreateObjectModel returns 0; otherwise the next AddObject
        /// overwrites it.
        /// </summary>
        private static void AddObject(WOI woi, bool complete, bool create)
        {
            int i = NofObjects;
            if (i < GameObjects.Count)
            {
                GameObjects[i] = woi;
            }
            else
            {
                GameObjects.Add(woi);
            }

            if (!create || MeshControl.CreateObjectModel(woi, complete) == 0)
            {
                NofObjects++;
            }

            // Only a counted object inside 0..99 on both axes marks its tile; Floor maps X 4.5 to
            // tile 4.
            if (create && NofObjects > i && woi.X >= 0 && woi.Y >= 0 && woi.X < 100 && woi.Y < 100)
            {
                Objects_Tiles.OccupyObjectTile(i, (int)GameMath.Floor(woi.X), (int)GameMath.Floor(woi.Y));
            }
        }

        public static void DestroyObject(WOI woi, int type = 0)
        {
            DestroyObject(ObjectsWOIType.GetGameObjectIndex(woi), type);
        }

        // creatures die with their Dead animation (their logic plays it out); anything else leaves its tile and vanishes
        public static void DestroyObject(int i, int type = 0)
        {
            WOI woi = GameObjects[i];
            if (woi.ObjType == 1 || woi.ObjType == 120 || woi.ObjType == 390 || woi.ObjType == 400 || woi.ObjType == 472)
            {
                // The object is already dying, so the first cause and its lost text stay. Type 0
                // is stored as 1 to keep the mark positive.
                if (woi.Dead > 0)
                {
                    return;
                }

                woi.Dead = type > 0 ? type : 1;
                woi.DeadTimer = 0;
                woi.MoveXGoal = woi.TileX2;
                woi.MoveYGoal = woi.TileY2;
                if (i == AdventuresCore.PlayerObject)
                {
                    AdventuresCore.AdventureLostReason = LostReasons[type < LostReasons.Length ? type : 0];
                }

                return;
            }

            // During a step the object also holds its target tile, so TileX/TileY point there for
            // a second VacateObjectTile and are then restored.
            Objects_Tiles.VacateObjectTile(i);
            if (woi.MovementTimer > 0)
            {
                int tileX = woi.TileX;
                int tileY = woi.TileY;
                woi.TileX = woi.TileX2;
                woi.TileY = woi.TileY2;
                Objects_Tiles.VacateObjectTile(i);
                woi.TileX = tileX;
                woi.TileY = tileY;
            }

            Blitz3D.HideEntity(woi.Entity);
            woi.Active = 0;
            woi.Exists = false;
            woi.ObjType = 0; // a saved level keeps the record (indices stay), but as an empty object
            woi.ModelName = "!None";
        }

        public static bool ActivateObject(int i)
        {
            return ActivateObject(GameObjects[i]);
        }

        public static bool ActivateObject(WOI woi)
        {
            // An odd value is already on or switching on. Otherwise 0 becomes 1 and rises, while
            // 1000 becomes 1001 and is fully on at once.
            if (woi.Active % 2 == 1)
            {
                return false;
            }

            woi.Active++;
            return true;
        }

        public static bool DeactivateObject(int i)
        {
            return DeactivateObject(GameObjects[i]);
        }

        public static bool DeactivateObject(WOI woi)
        {
            if (woi.Active % 2 == 0)
            {
                return false;
            }

            woi.Active--;
            return true;
        }

        public static bool ToggleObject(int i)
        {
            return GameObjects[i].Active % 2 == 0 ? ActivateObject(i) : DeactivateObject(i);
        }

        // turns Yaw toward the direction (dx, dy) in tile coordinates (+ adjust), by 1/speed of the way per call
        public static float TurnObjectTowardDirection(int i, float dx, float dy, int speed = 1, int adjust = 0)
        {
            WOI woi = GameObjects[i];
            if (dx == 0 && dy == 0)
            {
                return woi.Yaw;
            }

            // The wrap puts the turn in -180..180. From Yaw 350 toward dx 1, dy 0 (target 90): (90
            // − 350) % 360 = −260, + 540 = 280, % 360 = 280, − 180 = +100. At speed 2, Yaw becomes
            // 40.
            float turn = ((GameMath.ATan2(-dy, dx) + 90 + adjust - woi.Yaw) % 360 + 540) % 360 - 180;
            woi.Yaw = (woi.Yaw + turn / speed + 360) % 360;
            return woi.Yaw;
        }

        public static void TeleportObject(int j, int x, int y)
        {
            Objects_Tiles.VacateObjectTile(j);
            if (GameObjects[j].MovementTimer > 0)
            {
                GameObjects[j].TileX = GameObjects[j].TileX2;
                GameObjects[j].TileY = GameObjects[j].TileY2;
                Objects_Tiles.VacateObjectTile(j);
            }
            // All tile and goal fields point at the new tile, so an unfinished step ends in place.
            GameObjects[j].X = x + 0.5f;
            GameObjects[j].Y = y + 0.5f;
            GameObjects[j].TileX = x;
            GameObjects[j].TileY = y;
            GameObjects[j].TileX2 = x;
            GameObjects[j].TileY2 = y;
            GameObjects[j].MoveXGoal = x;
            GameObjects[j].MoveYGoal = y;
            Objects_Tiles.OccupyObjectTile(j, GameObjects[j].TileX, GameObjects[j].TileY);
        }

        public static void RemoveMagic()
        {
            AdventuresCore.CurrentCharm = 0;
            WAPlayer.Menu.MenuIcons.DeleteIcon(1);
            AdventuresCore.SpellActive = false;
            AdventuresCore.CurrentSpell = -1;
            AdventuresCore.IndigoActive = 0;
            for (var slot = 0; slot <= 99; slot++)
            {
                if (AdventuresCore.InventoryItem[slot] == 1001)
                {
                    AdventuresCore.InventoryTexture[slot] = 23;
                    AdventuresCore.CurrentSpellPower = 0;
                    AdventuresCore.IndigoActive = 0;
                    WAPlayer.Menu.MenuIcons.DeleteIcon(0);
                }
            }
        }

        // the spell a fire flower shoots (its ObjData[1]); 0, the default, is fire
        public static int GetFireFlowerMagic(int data)
        {
            return data == 0 ? 1 : data;
        }

        // a copy of an object at tile (x, y), switched on (command 42)
        public static void CopyObject(WOI woi, int x, int y)
        {
            // Round trip through WriteObject/FillObject: the copy gets exactly what the record
            // format holds, and the rest stays at its defaults.
            WOI copy = new WOI();
            ObjectsWOIType.FillObjectWithDefaults(copy);
            using (var stream = new MemoryStream())
            {
                var writer = new BinaryWriter(stream);
                writer.WriteObject(woi);
                stream.Position = 0;
                new BinaryReader(stream).FillObject(copy);
            }

            // Centred on (x, y), with no step under way and its goal on that tile, so it does not
            // walk toward the original's goal.
            copy.X = x + .5f;
            copy.Y = y + .5f;
            copy.TileX = copy.TileX2 = copy.MoveXGoal = x;
            copy.TileY = copy.TileY2 = copy.MoveYGoal = y;
            copy.MovementTimer = 0;
            AddObject(copy, false, true);
            ActivateObject(copy);
        }
    }
}
