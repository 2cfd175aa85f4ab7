/*
 * Creates the player object and the ice objects that freeze other objects or float on a tile, and
 * carries out button presses on other objects. Every routine works on the shared
 * QuaveRia.ObjectsWOITypeDefine.GameObjects array by index, taking new entries from
 * QuaveRia.ObjectsWOIType.CreateNewObject and keeping player state such as path history and the
 * camera target in AdventuresCore statics. ActivateButton links a button to its targets by an ID
 * computed as 500 plus five times one data value plus a second value. It then activates,
 * deactivates, toggles, turns or renumbers each existing object with that ID according to its
 * ObjType. Tile occupancy is kept in step through Objects_Tiles.VacateObjectTile and
 * OccupyObjectTile.
 */
using System.Windows.Forms;
using BlitzEngine;
using WAPlayer;
using WAPlayer.Adventures.Logic;
using static QuaveRia.GameMath;
using QuaveRia.Util;

namespace WAPlayer.Adventures
{
    /// <summary>
    /// Static helpers with no fields of their own; every effect goes through the shared object
    /// array, the AdventuresCore statics, the mesh and sound helpers and the Blitz3D entity calls,
    /// so calling them in a different order changes only which object slots they take.
    /// </summary>
    public static class Objects_EngineBase
    {
        // builds the player character
        public static void CreatePlayer(Level level, float x3, float y3)
        { //FUNCTION CreatePlayer(Level.level Level.Level, x3, y3)
            // Creates the player at the tile containing (x3, y3) and gives it a model textured
            // from the AdventuresCore appearance settings. It places the entity and the level
            // camera, resets the path history and path scores and stores the new index in
            // PlayerObject and CameraFocusObject. The level's width and height must already be
            // set, since a LevelWidth by LevelHeight area of scores is cleared. The raw float
            // position is logged before rounding.
            Logger.Debug("Creating Player: " + x3 + ", " + y3);
            // Floors the requested position to tile indexes, so (3.7, 2.2) gives tile (3, 2). Both
            // must lie inside the level, because they later index LevelTilePlayerPathScore
            // directly with no bounds test.
            int posX = (int)Floor(x3);
            int posY = (int)Floor(y3);

            // Takes a fresh slot in the object table; o is the handle for every later setting and
            // is the value PlayerObject ends up holding.
            int o = QuaveRia.ObjectsWOIType.CreateNewObject();

            QuaveRia.ObjectsWOITypeDefine.GameObjects[o].ModelName = "!Player";
            // The texture name is built from the appearance settings: '!T00', then the body
            // number, then 'c', then up to two accessory parts. With body 1 it starts as '!T001c'.
            // The body number gets no padding of its own, so body 12 gives '!T0012c'.
            QuaveRia.ObjectsWOITypeDefine.GameObjects[o].TextureName = "!T00" + AdventuresCore.PlayerTextureBody + "c";
            // The first accessory part is added only for a positive PlayerAcc1; zero or a negative
            // value leaves it out, and with it the separating space.
            if (AdventuresCore.PlayerAcc1 > 0)
            {
                // Pads the accessory number to three digits for one- and two-digit values: 5
                // becomes '005' and 42 becomes '042'. A value of 100 or more gets a single leading
                // zero and so has four digits.
                if (AdventuresCore.PlayerAcc1 < 10)
                {
                    // The accessory texture index becomes a letter by adding it to 64, so 1 gives
                    // 'A' and 2 gives 'B', and a literal '0' follows. With PlayerAcc1 5 and
                    // PlayerTexAcc1 2 the part appended is '005B0'.
                    QuaveRia.ObjectsWOITypeDefine.GameObjects[o].TextureName += "00"
                        + AdventuresCore.PlayerAcc1
                        + (char)(64 + AdventuresCore.PlayerTexAcc1)
                        + "0";
                }
                else
                {
                    // Two-digit case: PlayerAcc1 42 with PlayerTexAcc1 1 appends '042A0'.
                    QuaveRia.ObjectsWOITypeDefine.GameObjects[o].TextureName += "0"
                        + AdventuresCore.PlayerAcc1
                        + (char)(64 + AdventuresCore.PlayerTexAcc1)
                        + "0";
                }
                // The space between the two accessory parts is added only when both are present.
                // Because it sits inside the first part's branch, a second accessory on its own
                // follows the 'c' directly.
                if (AdventuresCore.PlayerAcc2 > 0)
                {
                    QuaveRia.ObjectsWOITypeDefine.GameObjects[o].TextureName += " ";
                }
            }

            // The second accessory number is written with ToString and no padding. PlayerAcc2 12
            // with PlayerTexAcc2 1 appends '12A0', so with the earlier examples the full name is
            // '!T001c005B0 12A0'.
            if (AdventuresCore.PlayerAcc2 > 0)
            {
                QuaveRia.ObjectsWOITypeDefine.GameObjects[o].TextureName += AdventuresCore.PlayerAcc2.ToString()
                    + (char)(64 + AdventuresCore.PlayerTexAcc2)
                    + "0";
            }

            // Builds the player's model from the three size settings and the finished texture
            // name. The name must be complete before this call, because it is passed in as an
            // argument.
            QuaveRia.MeshControl.CreateStinkerModel(
                QuaveRia.ObjectsWOITypeDefine.GameObjects[o],
                AdventuresCore.PlayerSizeX,
                AdventuresCore.PlayerSizeY,
                AdventuresCore.PlayerSizeZ,
                QuaveRia.ObjectsWOITypeDefine.GameObjects[o].TextureName
            );

            // X and Y hold the tile centre, tile plus 0.5, so tile (3, 2) gives (3.5, 2.5).
            // TileX/TileY and TileX2/TileY2 both hold the tile itself.
            QuaveRia.ObjectsWOITypeDefine.GameObjects[o].X = posX + 0.5f;
            QuaveRia.ObjectsWOITypeDefine.GameObjects[o].Y = posY + 0.5f;
            // posX and posY are already whole numbers, so Floor leaves them unchanged here.
            QuaveRia.ObjectsWOITypeDefine.GameObjects[o].TileX = (int)Floor(posX);
            QuaveRia.ObjectsWOITypeDefine.GameObjects[o].TileY = (int)Floor(posY);
            QuaveRia.ObjectsWOITypeDefine.GameObjects[o].TileX2 = (int)Floor(posX);
            QuaveRia.ObjectsWOITypeDefine.GameObjects[o].TileY2 = (int)Floor(posY);
            // MovementTimer 0 means no step is under way; CreateIceBlock treats a positive timer
            // as a move from TileX/TileY toward TileX2/TileY2. Goals equal to the current tile
            // leave the player with nothing to walk to.
            QuaveRia.ObjectsWOITypeDefine.GameObjects[o].MovementType = 10;
            QuaveRia.ObjectsWOITypeDefine.GameObjects[o].MovementTimer = 0;
            QuaveRia.ObjectsWOITypeDefine.GameObjects[o].MovementSpeed = 40;
            QuaveRia.ObjectsWOITypeDefine.GameObjects[o].MoveXGoal = QuaveRia.ObjectsWOITypeDefine.GameObjects[o].TileX;
            QuaveRia.ObjectsWOITypeDefine.GameObjects[o].MoveYGoal = QuaveRia.ObjectsWOITypeDefine.GameObjects[o].TileY;
            // Reverses the direction of rotation of the level's starting yaw. A starting yaw of 90
            // gives 270, and 0 gives 360 % 360 = 0, so starting yaws from 0 to 360 give results
            // from 0 to 359.
            QuaveRia.ObjectsWOITypeDefine.GameObjects[o].Yaw = (360 - AdventuresCore.PlayerLevelStartingYaw) % 360;
            QuaveRia.ObjectsWOITypeDefine.GameObjects[o].Speed = 0.06f;
            QuaveRia.ObjectsWOITypeDefine.GameObjects[o].Radius = 0.4f;

            QuaveRia.ObjectsWOITypeDefine.GameObjects[o].ObjData[2] = 0;

            // World Y maps to negative Z in 3D space, so the entity goes to (posX, 0, -posY) on
            // the floor plane.
            Blitz3D.PositionEntity(QuaveRia.ObjectsWOITypeDefine.GameObjects[o].Entity, posX, 0, -posY);
            // The camera is put 15 units up and 8 units further along negative Z than the player's
            // centre, using the centred X and Y instead of the tile corner.
            Blitz3D.PositionEntity(QuaveRia.GlobalDefines.LevelCamera,
                QuaveRia.ObjectsWOITypeDefine.GameObjects[o].X,
                15f,
                -QuaveRia.ObjectsWOITypeDefine.GameObjects[o].Y - 8f
            );

            // Teleportable, ButtonPush and WaterReact are per-object settings that other routines
            // read. The player has both flags on and a WaterReact of 10.
            QuaveRia.ObjectsWOITypeDefine.GameObjects[o].Teleportable = true;
            QuaveRia.ObjectsWOITypeDefine.GameObjects[o].ButtonPush = true;
            QuaveRia.ObjectsWOITypeDefine.GameObjects[o].WaterReact = 10;
            // Both globals now hold this object's index, so whatever reads PlayerObject or
            // CameraFocusObject acts on the new player from here on.
            AdventuresCore.PlayerObject = o;
            AdventuresCore.CameraFocusObject = o;

            // Active 1001 is the exact value ActivateButton requires of a type 45 object before
            // starting it as a conveyor. ObjType 1 marks the player. ID -1 cannot equal a button
            // target ID built from non-negative data values, because those IDs start at 500.
            QuaveRia.ObjectsWOITypeDefine.GameObjects[o].Active = 1001;
            QuaveRia.ObjectsWOITypeDefine.GameObjects[o].ObjType = 1;
            QuaveRia.ObjectsWOITypeDefine.GameObjects[o].ID = -1;

            // Fills all 100 history entries, indexes 0 to 99, with the start tile and resets the
            // write position to 0. Any later read of older history then gives the start tile. Both
            // arrays must hold at least 100 entries.
            for (int i = 0; i <= 99; i++)
            {
                AdventuresCore.PlayerTilePathX[i] = posX;
                AdventuresCore.PlayerTilePathY[i] = posY;
            }
            AdventuresCore.PlayerTilePathPos = 0;

            // Gives every tile inside the level's width and height a path score of 100. Entries
            // outside that area are not touched and keep whatever they held.
            for (int i = 0; i <= level.LevelWidth - 1; i++)
            { //FOR AdventuresCore.PlayerTilePathX = 0 TO level.LevelWidth-1
                for (int j = 0; j <= level.LevelHeight - 1; j++)
                { //FOR AdventuresCore.PlayerTilePathY = 0 TO level.LevelHeight-1
                    AdventuresCore.LevelTilePlayerPathScore[i, j] = 100;
                } //NEXT AdventuresCore.PlayerTilePathY
            } //NEXT AdventuresCore.PlayerTilePathX
            // The start tile alone gets score 0, the lowest value set here. This indexing throws
            // if the floored start position lies outside the score array.
            AdventuresCore.LevelTilePlayerPathScore[posX, posY] = 0;

            // Collision masks for tiles and for objects; they are set before the player claims its
            // tile.
            QuaveRia.ObjectsWOITypeDefine.GameObjects[o].TileTypeCollision = 24089;
            QuaveRia.ObjectsWOITypeDefine.GameObjects[o].ObjectTypeCollision = 376;
            // Registers the player in the tile occupancy record at its start tile, using the same
            // call CreateIceBlock uses to re-claim a tile.
            Objects_Tiles.OccupyObjectTile(o, posX, posY);

            // -1 means the player has no talk target yet.
            AdventuresCore.PlayerTalkToGoalObject = -1;

            // EntityFX 0 clears any special rendering flags on the player's entity, so it is drawn
            // with the default effects.
            Blitz3D.EntityFX(QuaveRia.ObjectsWOITypeDefine.GameObjects[o].Entity, 0);

        } //END FUNCTION

        /// <summary>
        /// Carries out a press of button object i. SubType selects the behaviour and comes in
        /// pairs, n and n plus 32. The high member skips the press sound, and for subtypes 0 to 4
        /// also skips the button texture refresh. Subtypes 16, 17, 48 and 49 play their sound
        /// either way. Targets are found by scanning every object index for an existing object
        /// whose ID equals 500 + 5 * a + b, with a and b taken from the button's ObjData. A SubType
        /// with no case does nothing.
        /// </summary>
        public static void ActivateButton(int i)
        { //FUNCTION ActivateButton(i)
            // drive starts true and nothing in this method changes it, so every if (drive) test
            // passes and only the other parts of each condition decide.
            bool drive = true;
            // Case labels written as sums are constants: 3 + 16 + 17 is 36, and 3 + 16 + 18 and 3
            // + 16 + 19 are 37 and 38, the high partners of 4, 5 and 6.
            switch (QuaveRia.ObjectsWOITypeDefine.GameObjects[i].SubType)
            {

                // Subtypes 0 and 32 use four slots y from 0 to 3. ObjData[y] and ObjData[y + 4]
                // give each slot's target ID. Types 10, 140, 20 and 424 are deactivated, type 210
                // goes to ActivateTransporter, type 45 follows the conveyor rules, type 432 is set
                // moving, type 46 is left alone, and any other type is activated.
                case 0:
                case 32:
                    if (drive)
                    { //IF drive = 1

                        for (int y = 0; y <= 3; y++)
                        { //FOR y = 0 TO 3
                            // A slot fires only while ObjData[y] is below 16; 16 or more means
                            // used up. Example: ObjData[1] = 2 and ObjData[5] = 3 make slot 1
                            // target ID 500 + 2 * 5 + 3 = 513.
                            if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[y] < 16)
                            { //IF ObjData(i,y) < 16
                                // Sound 21 plays once per live slot, so a button with three live
                                // slots plays it three times in one press.
                                if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i].SubType < 32)
                                {
                                    Core.Sound.PlaySoundFX(21, QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileX, QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileY);
                                }
                                // Every existing object whose ID matches is handled, so several
                                // objects can share one slot's target, and the same object is
                                // handled again for each slot that names it.
                                for (int j = 0; j <= QuaveRia.ObjectsWOITypeDefine.NofObjects - 1; j++)
                                { //FOR j = 0 TO NofObjects-1
                                    // Exists is tested first, so an object whose Exists flag is
                                    // false is skipped even if its ID still matches.
                                    if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].Exists && QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ID == 500 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[y] * 5 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[y + 4])
                                    { //IF Obj(j).Existence = 1 AND Obj(j).ID = 500+ObjData(i,y)*5+ObjData(i,y+4)
                                        if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType == 10 || QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType == 140 || QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType == 20 || QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType == 424)
                                        { //IF Obj(j).ObjType = 10 OR Obj(j).ObjType = 140 OR Obj(j).ObjType = 20 OR Obj(j).ObjType = 424
                                            ObjectsCore.DeactivateObject(j);
                                        } //IF Obj(j).ObjType = 10
                                        else if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType == 210)
                                        { //ELSEIF Obj(j).ObjType = 210
                                            Objects_WA1.ActivateTransporter(j);
                                        } //ENDIF
                                        else if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType == 45)
                                        { //ELSEIF Obj(j).ObjType = 45
                                            // A type 45 object with ObjData[5] = 1 starts through
                                            // ConveyorLogic only when its Active is exactly 1001
                                            // and its MovementTimer is 0; otherwise nothing
                                            // happens to it. With ObjData[5] = 0 it is activated
                                            // like an ordinary object, and any other ObjData[5]
                                            // leaves it untouched.
                                            if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[5] == 1 && QuaveRia.ObjectsWOITypeDefine.GameObjects[j].Active == 1001 && QuaveRia.ObjectsWOITypeDefine.GameObjects[j].MovementTimer == 0)
                                            { //IF Obj(j).ObjData(5) = 1 AND Obj(j).Active = 1001 AND Obj(j).MovementTimer = 0
                                                ConveyorLogic.ActivateConveyor(j);
                                            } //IF Obj(j).ObjData(5) = 1
                                            else if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[5] == 0)
                                            { //ELSEIF Obj(j).ObjData(5) = 0
                                                ObjectsCore.ActivateObject(j);
                                            } //ENDIF
                                        } //ENDIF
                                        else if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType != 46)
                                        { //ELSEIF Obj(j).ObjType <> 46
                                            // Type 432 is not activated. It gets sound 98 at the
                                            // button's tile and a new MovementType from its own
                                            // data, 81 + 2 * ObjData[2] + ObjData[3] % 2. With
                                            // ObjData[2] = 3 and ObjData[3] = 1 that is 81 + 6 + 1
                                            // = 88.
                                            if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType == 432)
                                            { //IF Obj(j).ObjType = 432
                                                // SoundPitch changes the stored sound itself, so the
                                                // random pitch between 19000 and 25000 also applies
                                                // to later plays of sound 98 until it is set again.
                                                Blitz3D.SoundPitch(Core.SoundDefine.SoundFX[98], Rand(19000, 25000));
                                                Core.Sound.PlaySoundFX(98, QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileX, QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileY);
                                                QuaveRia.ObjectsWOITypeDefine.GameObjects[j].MovementType = 81 + 2 * QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[2] + (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[3]) % 2;
                                            } //IF Obj(j).ObjType = 432
                                            else
                                            { //ELSE
                                                ObjectsCore.ActivateObject(j);
                                            } //ENDIF
                                        } //ENDIF
                                    } //ENDIF Obj(j).Existence = 1 AND Obj(j).ID = 500+ObjData(i,y)*5+ObjData(i,y+4)
                                } //NEXT j
                                // 31 is past the threshold of 16 and keeps nothing of the slot's
                                // old value, so this slot stays spent. Subtype 1 adds 16 instead.
                                // For low subtypes the button's texture is then rebuilt from the
                                // changed data.
                                QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[y] = 31;
                                if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i].SubType < 32)
                                {
                                    QuaveRia.MeshControl.RedoButtonTexture(QuaveRia.ObjectsWOITypeDefine.GameObjects[i]);
                                }
                            } //ENDIF ObjData(i,y) < 16
                        } //NEXT y
                    } //ENDIF drive = 1
                    break;
                // Subtypes 1 and 33 match subtypes 0 and 32 except for two steps: Status is set to
                // 1 before the slots are processed, and a fired slot is raised by 16 instead of
                // being set to 31.
                case 1:
                case 33:
                    if (drive)
                    { //IF drive = 1
                        // Status becomes 1 even when every slot is already spent, because it is
                        // set before the slot tests.
                        QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Status = 1;
                        for (int y = 0; y <= 3; y++)
                        { //FOR y = 0 TO 3
                            if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[y] < 16)
                            { //IF ObjData(i,y) < 16
                                if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i].SubType < 32)
                                {
                                    Core.Sound.PlaySoundFX(21, QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileX, QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileY);
                                }
                                // The bound is exclusive, so the scan covers indexes 0 to
                                // NofObjects - 1, the same range as in subtype 0.
                                for (int j = 0; j < QuaveRia.ObjectsWOITypeDefine.NofObjects; j++) { //FOR j = 0 TO NofObjects
                                    if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].Exists && QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ID == 500 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[y] * 5 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[y + 4])
                                    { //IF Obj(j).Existence = 1 AND Obj(j).ID = 500+ObjData(i,y)*5+ObjData(i,y+4)
                                        if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType == 10 || QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType == 140 || QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType == 20 || QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType == 424)
                                        { //IF Obj(j).ObjType = 10 OR Obj(j).ObjType = 140 OR Obj(j).ObjType = 20 OR Obj(j).ObjType = 424
                                            ObjectsCore.DeactivateObject(j);
                                        } //IF Obj(j).ObjType = 10
                                        else if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType == 210)
                                        { //ELSEIF Obj(j).ObjType = 210
                                            Objects_WA1.ActivateTransporter(j);
                                        } //ENDIF
                                        else if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType == 45)
                                        { //ELSEIF Obj(j).ObjType = 45
                                            if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[5] == 1 && QuaveRia.ObjectsWOITypeDefine.GameObjects[j].Active == 1001 && QuaveRia.ObjectsWOITypeDefine.GameObjects[j].MovementTimer == 0)
                                            { //IF Obj(j).ObjData(5) = 1 AND Obj(j).Active = 1001 AND Obj(j).MovementTimer = 0
                                                ConveyorLogic.ActivateConveyor(j);
                                            } //IF Obj(j).ObjData(5) = 1
                                            else if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[5] == 0)
                                            { //ELSEIF Obj(j).ObjData(5) = 0
                                                ObjectsCore.ActivateObject(j);
                                            } //ENDIF
                                        } //ENDIF
                                        else if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType != 46)
                                        { //ELSEIF Obj(j).ObjType <> 46
                                            if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType == 432)
                                            { //IF Obj(j).ObjType = 432
                                                Blitz3D.SoundPitch(Core.SoundDefine.SoundFX[98], Rand(19000, 25000));
                                                Core.Sound.PlaySoundFX(98, QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileX, QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileY);
                                                QuaveRia.ObjectsWOITypeDefine.GameObjects[j].MovementType = 81 + 2 * QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[2] + (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[3]) % 2;
                                            } //IF Obj(j).ObjType = 432
                                            else
                                            { //ELSE
                                                ObjectsCore.ActivateObject(j);
                                            } //ENDIF
                                        } //ENDIF
                                    } //ENDIF Obj(j).Existence = 1 AND Obj(j).ID = 500+ObjData(i,y)*5+ObjData(i,y+4)
                                } //FOR j = 0 TO NofObjects
                                // Adding 16 moves the slot past the threshold and keeps its old
                                // value recoverable: a slot of 5 becomes 21, and 21 - 16 gives 5
                                // back.
                                QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[y] += 16;
                                if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i].SubType < 32)
                                {
                                    QuaveRia.MeshControl.RedoButtonTexture(QuaveRia.ObjectsWOITypeDefine.GameObjects[i]);
                                }
                            } //ENDIF ObjData(i,y) < 16
                        } //NEXT y
                    } //ENDIF drive = 1
                    break;
                // Subtypes 2 and 34 toggle instead of activating. Most targets go through
                // ToggleObject, including types 10, 140, 20 and 424. Types 210, 432 and 45 keep
                // their own handling, a type 45 with ObjData[5] = 0 is toggled, and type 46 is
                // ignored. Status is not changed.
                case 2:
                case 34:
                    if (drive)
                    { //IF drive = 1
                        for (int y = 0; y <= 3; y++)
                        { //FOR y = 0 TO 3
                            if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[y] < 16)
                            { //IF ObjData(i,y) < 16
                                if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i].SubType < 32)
                                {
                                    Core.Sound.PlaySoundFX(21, QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileX, QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileY);
                                }
                                for (int j = 0; j < QuaveRia.ObjectsWOITypeDefine.NofObjects; j++) { //FOR j = 0 TO NofObjects
                                    if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].Exists && QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ID == 500 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[y] * 5 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[y + 4])
                                    { //IF Obj(j).Existence = 1 AND Obj(j).ID = 500+ObjData(i,y)*5+ObjData(i,y+4)
                                        if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType == 210)
                                        { //IF Obj(j).ObjType = 210
                                            Objects_WA1.ActivateTransporter(j);
                                        } //IF Obj(j).ObjType = 210
                                        else if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType == 432)
                                        { //ELSEIF Obj(j).ObjType = 432
                                            Blitz3D.SoundPitch(Core.SoundDefine.SoundFX[98], Rand(19000, 25000));
                                            Core.Sound.PlaySoundFX(98, QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileX, QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileY);
                                            QuaveRia.ObjectsWOITypeDefine.GameObjects[j].MovementType = 81 + 2 * QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[2] + (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[3]) % 2;
                                        } //ENDIF
                                        else if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType == 45)
                                        { //ELSEIF Obj(j).ObjType = 45
                                            if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[5] == 1 && QuaveRia.ObjectsWOITypeDefine.GameObjects[j].Active == 1001 && QuaveRia.ObjectsWOITypeDefine.GameObjects[j].MovementTimer == 0)
                                            { //IF Obj(j).ObjData(5) = 1 AND Obj(j).Active = 1001 AND Obj(j).MovementTimer = 0
                                                ConveyorLogic.ActivateConveyor(j);
                                            } //IF Obj(j).ObjData(5) = 1
                                            else if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[5] == 0)
                                            { //ELSEIF Obj(j).ObjData(5) = 0
                                                ObjectsCore.ToggleObject(j);
                                            } //ENDIF
                                        } //ENDIF
                                        else if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType != 46)
                                        { //ELSEIF Obj(j).ObjType <> 46
                                            ObjectsCore.ToggleObject(j);
                                        } //ENDIF
                                    } //ENDIF Obj(j).Existence = 1 AND Obj(j).ID = 500+ObjData(i,y)*5+ObjData(i,y+4)
                                } //FOR j = 0 TO NofObjects
                                // Before this slot is marked, any later slot naming the same
                                // target pair is also raised by 16, so the loop over y skips it.
                                // Otherwise two matching slots would toggle each target twice and
                                // leave it as it was. The test must run before ObjData[y] is
                                // raised, or it would compare against the raised value. Example:
                                // slots 0 and 2 both hold (3, 1); one press toggles ID 516 once
                                // and turns slot 2's 3 into 19.
                                for (int j = y + 1; j <= 3; j++)
                                { //FOR j = y+1 TO 3
                                    if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[j] == QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[y] && QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[j + 4] == QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[y + 4])
                                    { //IF ObjData(i,j) = ObjData(i,y) AND ObjData(i,j+4) = ObjData(i,y+4)
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[j] = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[j] + 16;
                                    } //ENDIF ObjData(i,j) = ObjData(i,y) AND ObjData(i,j+4) = ObjData(i,y+4)
                                } //NEXT j
                                QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[y] = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[y] + 16;
                                if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i].SubType < 32)
                                {
                                    QuaveRia.MeshControl.RedoButtonTexture(QuaveRia.ObjectsWOITypeDefine.GameObjects[i]);
                                }
                            } //ENDIF ObjData(i,y) < 16
                        } //NEXT y
                    } //ENDIF drive = 1
                    break;
                // Subtypes 3 and 35 work like subtypes 2 and 34 with Status set to 1 first; the
                // toggling and the marking of duplicate slots are the same.
                case 3:
                case 35:
                    if (drive)
                    { //IF drive = 1
                        QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Status = 1;
                        for (int y = 0; y <= 3; y++)
                        { //FOR y = 0 TO 3
                            if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[y] < 16)
                            { //IF ObjData(i,y) < 16
                                if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i].SubType < 32)
                                {
                                    Core.Sound.PlaySoundFX(21, QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileX, QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileY);
                                }
                                for (int j = 0; j < QuaveRia.ObjectsWOITypeDefine.NofObjects; j++)
                                { //FOR j = 0 TO NofObjects
                                    if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].Exists && QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ID == 500 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[y] * 5 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[y + 4])
                                    { //IF Obj(j).Existence = 1 AND Obj(j).ID = 500+ObjData(i,y)*5+ObjData(i,y+4)
                                        if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType == 210)
                                        { //IF Obj(j).ObjType = 210
                                            Objects_WA1.ActivateTransporter(j);
                                        } //IF Obj(j).ObjType = 210
                                        else if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType == 432)
                                        { //ELSEIF Obj(j).ObjType = 432
                                            Blitz3D.SoundPitch(Core.SoundDefine.SoundFX[98], Rand(19000, 25000));
                                            Core.Sound.PlaySoundFX(98, QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileX, QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileY);
                                            QuaveRia.ObjectsWOITypeDefine.GameObjects[j].MovementType = 81 + 2 * QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[2] + (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[3]) % 2;
                                        } //ENDIF
                                        else if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType == 45)
                                        { //ELSEIF Obj(j).ObjType = 45
                                            if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[5] == 1 && QuaveRia.ObjectsWOITypeDefine.GameObjects[j].Active == 1001 && QuaveRia.ObjectsWOITypeDefine.GameObjects[j].MovementTimer == 0)
                                            { //IF Obj(j).ObjData(5) = 1 AND Obj(j).Active = 1001 AND Obj(j).MovementTimer = 0
                                                ConveyorLogic.ActivateConveyor(j);
                                            } //IF Obj(j).ObjData(5) = 1
                                            else if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[5] == 0)
                                            { //ELSEIF Obj(j).ObjData(5) = 0
                                                ObjectsCore.ToggleObject(j);
                                            } //ENDIF
                                        } //ENDIF
                                        else if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType != 46)
                                        { //ELSEIF Obj(j).ObjType <> 46
                                            ObjectsCore.ToggleObject(j);
                                        } //ENDIF
                                    } //ENDIF Obj(j).Existence = 1 AND Obj(j).ID = 500+ObjData(i,y)*5+ObjData(i,y+4)
                                } //FOR j = 0 TO NofObjects
                                for (int j = y + 1; j <= 3; j++)
                                { //FOR j = y+1 TO 3
                                    if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[j] == QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[y] && QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[j + 4] == QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[y + 4])
                                    { //IF ObjData(i,j) = ObjData(i,y) AND ObjData(i,j+4) = ObjData(i,y+4)
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[j] += 16;
                                    } //ENDIF ObjData(i,j) = ObjData(i,y) AND ObjData(i,j+4) = ObjData(i,y+4)
                                } //NEXT j
                                QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[y] += 16;
                                if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i].SubType < 32)
                                {
                                    QuaveRia.MeshControl.RedoButtonTexture(QuaveRia.ObjectsWOITypeDefine.GameObjects[i]);
                                }
                            } //ENDIF ObjData(i,y) < 16
                        } //NEXT y
                    } //ENDIF drive = 1
                    break;
                // Subtypes 4 and 36 fire only while Status is below 360, and a Status of exactly
                // 360 also blocks them. Because Status is then set to 361, later presses do
                // nothing while it stays at 360 or above. Targets are deactivated or activated
                // much as in subtype 0.
                case 4:
                case 3 + 16 + 17:
                    if (drive && QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Status < 360)
                    { //IF drive = 1 AND Obj(i).Status < 360
                        if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i].SubType < 32)
                        {
                            // Sound 23 plays once per press, before any slot is tested, and not
                            // once per slot as sound 21 does in subtypes 0 to 3.
                            Core.Sound.PlaySoundFX(23, QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileX, QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileY); //SoundFX -> PlaySoundFX(23,Obj(i).TileX,Obj(i).TileY)
                        }
                        // Status is raised to 361 before the slots are processed, so all live
                        // slots still fire within this one press.
                        QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Status = 361;
                        for (int y = 0; y <= 3; y++)
                        { //FOR y = 0 TO 3
                            if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[y] < 16)
                            { //IF ObjData(i,y) < 16
                                // No per-slot sound plays here; the single press sound above
                                // covers the whole button.
                                for (int j = 0; j < QuaveRia.ObjectsWOITypeDefine.NofObjects; j++)
                                { //FOR j = 0 TO NofObjects
                                    if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].Exists && QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ID == 500 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[y] * 5 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[y + 4])
                                    { //IF Obj(j).Existence = 1 AND Obj(j).ID = 500+ObjData(i,y)*5+ObjData(i,y+4)
                                        if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType == 10 || QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType == 140 || QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType == 20 || QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType == 424)
                                        { //IF Obj(j).ObjType = 10 OR Obj(j).ObjType = 140 OR Obj(j).ObjType = 20 OR Obj(j).ObjType = 424
                                            ObjectsCore.DeactivateObject(j);
                                        } //IF Obj(j).ObjType = 10
                                        else if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType == 432)
                                        { //ELSEIF Obj(j).ObjType = 432
                                            Blitz3D.SoundPitch(Core.SoundDefine.SoundFX[98], Rand(19000, 25000));
                                            Core.Sound.PlaySoundFX(98, QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileX, QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileY);
                                            QuaveRia.ObjectsWOITypeDefine.GameObjects[j].MovementType = 81 + 2 * QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[2] + (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[3]) % 2;
                                        } //ENDIF
                                        else if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType == 45)
                                        { //ELSEIF Obj(j).ObjType = 45
                                            if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[5] == 1 && QuaveRia.ObjectsWOITypeDefine.GameObjects[j].Active == 1001 && QuaveRia.ObjectsWOITypeDefine.GameObjects[j].MovementTimer == 0)
                                            { //IF Obj(j).ObjData(5) = 1 AND Obj(j).Active = 1001 AND Obj(j).MovementTimer = 0
                                                ConveyorLogic.ActivateConveyor(j);
                                            } //IF Obj(j).ObjData(5) = 1
                                            else if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[5] == 0)
                                            { //ELSEIF Obj(j).ObjData(5) = 0
                                                ObjectsCore.ActivateObject(j);
                                            } //ENDIF
                                        } //ENDIF
                                        else if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType != 46)
                                        { //ELSEIF Obj(j).ObjType <> 46
                                            // Type 210 reaches ActivateTransporter through this
                                            // general branch instead of a test of its own, with
                                            // the same result for a transporter as in subtype 0.
                                            if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType == 210)
                                            { //IF Obj(j).ObjType = 210
                                                Objects_WA1.ActivateTransporter(j);
                                            } //IF Obj(j).ObjType = 210
                                            else
                                            { //ELSE
                                                ObjectsCore.ActivateObject(j);
                                            } //ENDIF
                                        } //ENDIF
                                    } //ENDIF Obj(j).Existence = 1 AND Obj(j).ID = 500+ObjData(i,y)*5+ObjData(i,y+4)
                                } //NEXT j
                                // Fired slots are raised by 16 as in subtype 1, keeping their old
                                // values recoverable.
                                QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[y] += 16;
                                if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i].SubType < 32)
                                {
                                    QuaveRia.MeshControl.RedoButtonTexture(QuaveRia.ObjectsWOITypeDefine.GameObjects[i]); //RedoButtonTexture(Obj(i))
                                }
                            } //ENDIF ObjData(i,y) < 16
                        } //NEXT y
                    } //ENDIF drive = 1 AND Obj(i).Status < 360
                    break;
                // Subtypes 5, 6, 37 and 38 renumber targets instead of switching them. Every
                // object with ID 500 + 5 * ObjData[0] + ObjData[2] gets ID 500 + 5 * ObjData[1] +
                // ObjData[3], copies of ObjData[1] and ObjData[3] in its own ObjData[0] and
                // ObjData[1], and a refreshed texture or mesh for its type.
                case 5:
                case 6:
                case 3 + 16 + 18:
                case 3 + 16 + 19:
                    if (drive)
                    { //IF drive = 1
                        // Status becomes 1 on every press, even when the button is already spent.
                        QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Status = 1;
                        // The button works while ObjData[0] is below 15, not 16 as in the slot
                        // subtypes. Both endings below leave ObjData[0] at 15 or more, so a button
                        // fires at most once.
                        if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[0] < 15)
                        { //IF ObjData(i,0) < 15
                            if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i].SubType < 32)
                            {
                                // Sound 24 plays once per press, only for low subtypes.
                                Core.Sound.PlaySoundFX(24, QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileX, QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileY);
                            }
                            // There is no slot loop here: ObjData[0] to ObjData[3] form one source
                            // pair and one destination pair instead of four slots.
                            for (int j = 0; j < QuaveRia.ObjectsWOITypeDefine.NofObjects; j++)
                            { //FOR j = 0 TO NofObjects
                                // Example: with ObjData = {2, 4, 1, 3}, every matching object with
                                // ID 511 moves to ID 523, and its ObjData[0] and ObjData[1] become
                                // 4 and 3.
                                if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].Exists && QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ID == 500 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[0] * 5 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[2])
                                {
                                    //IF Obj(j).Existence = 1 AND Obj(j).ID = 500+ObjData(i,0)*5+ObjData(i,2)
                                    if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType == 10)
                                    { //IF Obj(j).ObjType = 10
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ID = 500 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[1] * 5 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[3];
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[0] = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[1];
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[1] = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[3];
                                        QuaveRia.MeshControl.RedoGateTexture(QuaveRia.ObjectsWOITypeDefine.GameObjects[j]);
                                    } //ENDIF Obj(j).ObjType = 10
                                    else if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType == 30)
                                    { //ELSEIF Obj(j).ObjType = 30
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ID = 500 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[1] * 5 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[3];
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[0] = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[1];
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[1] = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[3];
                                        // The teleporter mesh gets (ID - 500) / 5 with integer
                                        // division. That equals the button's ObjData[1] whenever
                                        // ObjData[3] is between 0 and 4: ID 523 gives 23 / 5 = 4.
                                        QuaveRia.MeshControl.TextureTeleporterMesh(QuaveRia.ObjectsWOITypeDefine.GameObjects[j].Entity, (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ID - 500) / 5);
                                    } //ENDIF
                                    else if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType == 210 || QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType == 45 || QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType == 46)
                                    { //ELSEIF Obj(j).ObjType = 210 OR Obj(j).ObjType = 45 OR Obj(j).ObjType = 46
                                        // Types 210, 45 and 46 share one refresh,
                                        // RedoTransporterTexture, after the same ID and data copy
                                        // as the other types.
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ID = 500 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[1] * 5 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[3];
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[0] = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[1];
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[1] = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[3];
                                        QuaveRia.MeshControl.RedoTransporterTexture(QuaveRia.ObjectsWOITypeDefine.GameObjects[j]);
                                    } //ENDIF
                                    else if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType == 410)
                                    { //ELSEIF Obj(j).ObjType = 410
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ID = 500 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[1] * 5 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[3];
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[0] = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[1];
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[1] = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[3];
                                        QuaveRia.MeshControl.RedoFlipBridgeTexture(QuaveRia.ObjectsWOITypeDefine.GameObjects[j]);
                                    } //ENDIF
                                    else if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType == 40)
                                    { //ELSEIF Obj(j).ObjType = 40
                                        // C# gives && higher precedence than ||, so this reads
                                        // SubType == 1 OR (ObjData[1] > 7 AND ObjData[1] < 12). A
                                        // type 40 target with SubType 1 is always renumbered, and
                                        // any other type 40 only when the new value is 8 to 11. A
                                        // type 40 that fails keeps its old ID.
                                        if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].SubType == 1 || QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[1] > 7 && QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[1] < 12)
                                        { //IF Obj(j).SubType = 1 OR ObjData(i,1)>7 AND ObjData(i,1)<12
                                            QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ID = 500 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[1] * 5 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[3];
                                            // Type 40 stores the new value minus 8, while its ID
                                            // still uses the full value. A new value of 9 with
                                            // ObjData[3] = 2 gives ID 547 and ObjData[0] = 1.
                                            QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[0] = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[1] - 8;
                                            QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[1] = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[3];
                                            QuaveRia.MeshControl.RedoSteppingStoneTexture(QuaveRia.ObjectsWOITypeDefine.GameObjects[j]);
                                        } //IF Obj(j).SubType = 1 OR ObjData(i,1)>7 AND ObjData(i,1)<12
                                    } //ENDIF
                                    else if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType == 432)
                                    { //ELSEIF Obj(j).ObjType = 432
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ID = 500 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[1] * 5 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[3];
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[0] = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[1];
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[1] = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[3];
                                        QuaveRia.MeshControl.RedoPushbotTexture(QuaveRia.ObjectsWOITypeDefine.GameObjects[j]);
                                    } //ENDIF
                                    else if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType == 281)
                                    { //ELSEIF Obj(j).ObjType = 281
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ID = 500 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[1] * 5 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[3];
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[0] = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[1];
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[1] = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[3];
                                        QuaveRia.MeshControl.RedoSucTubeMesh(QuaveRia.ObjectsWOITypeDefine.GameObjects[j]);
                                    } //ENDIF
                                    else if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType == 280 && QuaveRia.ObjectsWOITypeDefine.GameObjects[j].SubType == 1)
                                    { //ELSEIF Obj(j).ObjType = 280 AND Obj(j).SubType = 1
                                        // Type 280 is renumbered only when its SubType is 1. Other
                                        // type 280 objects, and any type not listed in this chain,
                                        // keep their ID.
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ID = 500 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[1] * 5 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[3];
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[0] = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[1];
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[1] = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[3];
                                        QuaveRia.MeshControl.RedoSpringTexture(QuaveRia.ObjectsWOITypeDefine.GameObjects[j]);
                                    } //ENDIF
                                }
                            } //ENDIF Obj(j).Existence = 1 AND Obj(j).ID = 500+ObjData(i,0)*5+ObjData(i,2)
                            // SubType % 32 picks out 5 from both 5 and 37. Those set both values
                            // to 15 and discard them. Subtypes 6 and 38 add 16 instead, so 2
                            // becomes 18: the button also stops firing, but the old values stay
                            // recoverable.
                            if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i].SubType % 32 == 5)
                            { //IF Obj(i).SubType MOD 32 = 5
                                QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[0] = 15;
                                QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[1] = 15;
                            } //IF Obj(i).SubType MOD 32 = 5
                            else
                            { //ELSE
                                QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[0] = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[0] + 16;
                                QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[1] = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[1] + 16;
                            } //ENDIF
                            // Unlike subtypes 0 to 4, the button texture is rebuilt here for high
                            // subtypes too.
                            QuaveRia.MeshControl.RedoButtonTexture(QuaveRia.ObjectsWOITypeDefine.GameObjects[i]);
                        } //IF ObjData(i,0) < 15
                    } //IF drive = 1
                    break;
                // Subtypes 7, 8, 39 and 40 swap two ID groups in one pass over the table. Objects
                // on the first ID move to the second, and objects on the second move to the first.
                // Because of the else-if, each object is handled in one direction at most. Each
                // index is visited once, so an object moved one way is not moved back later in the
                // same pass.
                case 7:
                case 8:
                case 39:
                case 40:
                    if (drive)
                    { //IF drive = 1
                        QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Status = 1;
                        // Same gate as subtypes 5 and 6: the button works only while ObjData[0] is
                        // below 15, and Status has already been set to 1.
                        if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[0] < 15)
                        { //IF ObjData(i,0) < 15
                            if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i].SubType < 32)
                            {
                                Core.Sound.PlaySoundFX(24, QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileX, QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileY);
                            }
                            for (int j = 0; j < QuaveRia.ObjectsWOITypeDefine.NofObjects; j++)
                            { //FOR j = 0 TO NofObjects
                                // Example: with ObjData = {2, 5, 0, 1}, IDs 510 and 526 trade
                                // places, so an object on 510 ends on 526 and one on 526 ends on
                                // 510.
                                if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].Exists && QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ID == 500 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[0] * 5 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[2])
                                { //IF Obj(j).Existence = 1 AND Obj(j).ID = 500+ObjData(i,0)*5+ObjData(i,2)
                                    if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType == 10)
                                    { //IF Obj(j).ObjType = 10
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ID = 500 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[1] * 5 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[3];
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[0] = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[1];
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[1] = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[3];
                                        QuaveRia.MeshControl.RedoGateTexture(QuaveRia.ObjectsWOITypeDefine.GameObjects[j]);
                                    } //ENDIF Obj(j).ObjType = 10
                                    else if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType == 30)
                                    { //ELSEIF Obj(j).ObjType = 30
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ID = 500 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[1] * 5 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[3];
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[0] = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[1];
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[1] = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[3];
                                        QuaveRia.MeshControl.TextureTeleporterMesh(QuaveRia.ObjectsWOITypeDefine.GameObjects[j].Entity, (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ID - 500) / 5);
                                    } //ENDIF
                                    else if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType == 210 || QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType == 45 || QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType == 46)
                                    { //ELSEIF Obj(j).ObjType = 210 OR Obj(j).ObjType = 45 OR Obj(j).ObjType = 46
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ID = 500 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[1] * 5 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[3];
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[0] = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[1];
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[1] = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[3];
                                        QuaveRia.MeshControl.RedoTransporterTexture(QuaveRia.ObjectsWOITypeDefine.GameObjects[j]);
                                    } //ENDIF
                                    else if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType == 410)
                                    { //ELSEIF Obj(j).ObjType = 410
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ID = 500 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[1] * 5 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[3];
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[0] = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[1];
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[1] = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[3];
                                        QuaveRia.MeshControl.RedoFlipBridgeTexture(QuaveRia.ObjectsWOITypeDefine.GameObjects[j]);
                                    } //ENDIF
                                    else if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType == 40)
                                    { //ELSEIF Obj(j).ObjType = 40
                                        if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].SubType == 1 || QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[1] > 7 && QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[1] < 12)
                                        { //IF Obj(j).SubType = 1 OR ObjData(i,1)>7 AND ObjData(i,1)<12
                                            QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ID = 500 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[1] * 5 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[3];
                                            QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[0] = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[1] - 8;
                                            QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[1] = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[3];
                                            QuaveRia.MeshControl.RedoSteppingStoneTexture(QuaveRia.ObjectsWOITypeDefine.GameObjects[j]);
                                        } //IF Obj(j).SubType = 1 OR ObjData(i,1)>7 AND ObjData(i,1)<12
                                    } //ENDIF
                                    else if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType == 432)
                                    { //ELSEIF Obj(j).ObjType = 432
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ID = 500 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[1] * 5 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[3];
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[0] = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[1];
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[1] = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[3];
                                        QuaveRia.MeshControl.RedoPushbotTexture(QuaveRia.ObjectsWOITypeDefine.GameObjects[j]);
                                    } //ENDIF
                                    else if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType == 281)
                                    { //ELSEIF Obj(j).ObjType = 281
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ID = 500 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[1] * 5 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[3];
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[0] = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[1];
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[1] = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[3];
                                        QuaveRia.MeshControl.RedoSucTubeMesh(QuaveRia.ObjectsWOITypeDefine.GameObjects[j]);
                                    } //ENDIF
                                    else if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType == 280 && QuaveRia.ObjectsWOITypeDefine.GameObjects[j].SubType == 1)
                                    { //ELSEIF Obj(j).ObjType = 280 AND Obj(j).SubType = 1
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ID = 500 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[1] * 5 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[3];
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[0] = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[1];
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[1] = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[3];
                                        QuaveRia.MeshControl.RedoSpringTexture(QuaveRia.ObjectsWOITypeDefine.GameObjects[j]);
                                    } //ENDIF
                                }
                                else if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].Exists && QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ID == 500 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[1] * 5 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[3])
                                { //ELSEIF Obj(j).Existence = 1 AND Obj(j).ID = 500+ObjData(i,1)*5+ObjData(i,3)
                                    // Reverse direction: the target takes ObjData[0] and
                                    // ObjData[2], with the same per-type texture or mesh refresh
                                    // as the forward direction.
                                    if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType == 10)
                                    { //IF Obj(j).ObjType = 10
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ID = 500 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[0] * 5 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[2];
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[0] = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[0];
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[1] = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[2];
                                        QuaveRia.MeshControl.RedoGateTexture(QuaveRia.ObjectsWOITypeDefine.GameObjects[j]);
                                    } //ENDIF Obj(j).ObjType = 10
                                    else if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType == 30)
                                    { //ELSEIF Obj(j).ObjType = 30
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ID = 500 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[0] * 5 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[2];
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[0] = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[0];
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[1] = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[2];
                                        QuaveRia.MeshControl.TextureTeleporterMesh(QuaveRia.ObjectsWOITypeDefine.GameObjects[j].Entity, (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ID - 500) / 5);
                                    } //ENDIF
                                    else if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType == 210 || QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType == 45 || QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType == 46)
                                    { //ELSEIF Obj(j).ObjType = 210 OR Obj(j).ObjType = 45 OR Obj(j).ObjType = 46
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ID = 500 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[0] * 5 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[2];
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[0] = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[0];
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[1] = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[2];
                                        QuaveRia.MeshControl.RedoTransporterTexture(QuaveRia.ObjectsWOITypeDefine.GameObjects[j]);
                                    } //ENDIF
                                    else if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType == 410)
                                    { //ELSEIF Obj(j).ObjType = 410
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ID = 500 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[0] * 5 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[2];
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[0] = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[0];
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[1] = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[2];
                                        QuaveRia.MeshControl.RedoFlipBridgeTexture(QuaveRia.ObjectsWOITypeDefine.GameObjects[j]);
                                    } //ENDIF
                                    else if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType == 40)
                                    { //ELSEIF Obj(j).ObjType = 40
                                        // In this direction the type 40 test still checks
                                        // ObjData[1], and the stored value is ObjData[0] minus 8.
                                        if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].SubType == 1 || QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[1] > 7 && QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[1] < 12)
                                        { //IF Obj(j).SubType = 1 OR ObjData(i,1)>7 AND ObjData(i,1)<12
                                            QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ID = 500 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[0] * 5 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[2];
                                            QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[0] = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[0] - 8;
                                            QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[1] = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[2];
                                            QuaveRia.MeshControl.RedoSteppingStoneTexture(QuaveRia.ObjectsWOITypeDefine.GameObjects[j]);
                                        } //IF Obj(j).SubType = 1 OR ObjData(i,1)>7 AND ObjData(i,1)<12
                                    } //ENDIF
                                    else if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType == 432)
                                    { //ELSEIF Obj(j).ObjType = 432
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ID = 500 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[0] * 5 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[2];
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[0] = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[0];
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[1] = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[2];
                                        QuaveRia.MeshControl.RedoPushbotTexture(QuaveRia.ObjectsWOITypeDefine.GameObjects[j]);
                                    } //ENDIF
                                    else if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType == 281)
                                    { //ELSEIF Obj(j).ObjType = 281
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ID = 500 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[0] * 5 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[2];
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[0] = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[0];
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[1] = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[2];
                                        QuaveRia.MeshControl.RedoSucTubeMesh(QuaveRia.ObjectsWOITypeDefine.GameObjects[j]);
                                    } //ENDIF
                                    else if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType == 280 && QuaveRia.ObjectsWOITypeDefine.GameObjects[j].SubType == 1)
                                    { //ELSEIF Obj(j).ObjType = 280 AND Obj(j).SubType = 1
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ID = 500 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[0] * 5 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[2];
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[0] = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[0];
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[1] = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[2];
                                        QuaveRia.MeshControl.RedoSpringTexture(QuaveRia.ObjectsWOITypeDefine.GameObjects[j]);
                                    } //ENDIF
                                } //ENDIF Obj(j).Existence = 1 AND Obj(j).ID = 500+ObjData(i,0)*5+ObjData(i,2)
                            } //NEXT j
                            // Subtypes 7 and 39 are spent for good by setting both values to 15;
                            // subtypes 8 and 40 add 16 to each.
                            if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i].SubType % 32 == 7)
                            { //IF Obj(i).SubType MOD 32 = 7
                                QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[0] = 15;
                                QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[1] = 15;
                            } //IF Obj(i).SubType MOD 32 = 7
                            else
                            { //ELSE
                                QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[0] = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[0] + 16;
                                QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[1] = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[1] + 16;
                            } //ENDIF
                            QuaveRia.MeshControl.RedoButtonTexture(QuaveRia.ObjectsWOITypeDefine.GameObjects[i]);
                        } //IF ObjData(i,0) < 15
                    } //IF drive = 1
                    break;
                // Subtypes 9 and 41 combine the Status gate of subtype 4 with the one-way
                // renumbering of subtype 5. Status must be below 360 and is set to 361 before
                // ObjData[0] is checked, so a press on a button whose ObjData[0] is already spent
                // still uses up the Status gate.
                case 9:
                case 41:
                    if (drive && QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Status < 360)
                    { //IF drive = 1 AND Obj(i).Status < 360
                        QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Status = 361;
                        if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[0] < 15)
                        { //IF ObjData(i,0) < 15
                            if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i].SubType < 32)
                            {
                                Core.Sound.PlaySoundFX(24, QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileX, QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileY);
                            }
                            for (int j = 0; j < QuaveRia.ObjectsWOITypeDefine.NofObjects; j++)
                            { //FOR j = 0 TO NofObjects
                                // Only the forward direction is matched here, from ObjData[0] and
                                // ObjData[2] to ObjData[1] and ObjData[3]. Objects already on the
                                // destination ID are left as they are.
                                if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].Exists && QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ID == 500 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[0] * 5 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[2])
                                { //IF Obj(j).Existence = 1 AND Obj(j).ID = 500+ObjData(i,0)*5+ObjData(i,2)
                                    if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType == 10)
                                    { //IF Obj(j).ObjType = 10
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ID = 500 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[1] * 5 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[3];
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[0] = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[1];
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[1] = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[3];
                                        QuaveRia.MeshControl.RedoGateTexture(QuaveRia.ObjectsWOITypeDefine.GameObjects[j]);
                                    } //ENDIF Obj(j).ObjType = 10
                                    else if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType == 30)
                                    { //ELSEIF Obj(j).ObjType = 30
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ID = 500 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[1] * 5 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[3];
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[0] = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[1];
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[1] = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[3];
                                        QuaveRia.MeshControl.TextureTeleporterMesh(QuaveRia.ObjectsWOITypeDefine.GameObjects[j].Entity, (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ID - 500) / 5);
                                    } //ENDIF
                                    else if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType == 210 || QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType == 45 || QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType == 46)
                                    { //ELSEIF Obj(j).ObjType = 210 OR Obj(j).ObjType = 45 OR Obj(j).ObjType = 46
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ID = 500 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[1] * 5 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[3];
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[0] = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[1];
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[1] = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[3];
                                        QuaveRia.MeshControl.RedoTransporterTexture(QuaveRia.ObjectsWOITypeDefine.GameObjects[j]);
                                    } //ENDIF
                                    else if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType == 410)
                                    { //ELSEIF Obj(j).ObjType = 410
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ID = 500 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[1] * 5 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[3];
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[0] = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[1];
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[1] = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[3];
                                        QuaveRia.MeshControl.RedoFlipBridgeTexture(QuaveRia.ObjectsWOITypeDefine.GameObjects[j]);
                                    } //ENDIF
                                    else if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType == 40)
                                    { //ELSEIF Obj(j).ObjType = 40
                                        if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].SubType == 1 || QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[1] > 7 && QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[1] < 12)
                                        { //IF Obj(j).SubType = 1 OR ObjData(i,1)>7 AND ObjData(i,1)<12
                                            QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ID = 500 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[1] * 5 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[3];
                                            QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[0] = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[1] - 8;
                                            QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[1] = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[3];
                                            QuaveRia.MeshControl.RedoSteppingStoneTexture(QuaveRia.ObjectsWOITypeDefine.GameObjects[j]);
                                        } //IF Obj(j).SubType = 1 OR ObjData(i,1)>7 AND ObjData(i,1)<12
                                    } //ENDIF
                                    else if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType == 432)
                                    { //ELSEIF Obj(j).ObjType = 432
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ID = 500 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[1] * 5 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[3];
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[0] = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[1];
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[1] = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[3];
                                        QuaveRia.MeshControl.RedoPushbotTexture(QuaveRia.ObjectsWOITypeDefine.GameObjects[j]);
                                    } //ENDIF
                                    else if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType == 281)
                                    { //ELSEIF Obj(j).ObjType = 281
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ID = 500 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[1] * 5 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[3];
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[0] = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[1];
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[1] = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[3];
                                        QuaveRia.MeshControl.RedoSucTubeMesh(QuaveRia.ObjectsWOITypeDefine.GameObjects[j]);
                                    } //ENDIF
                                    else if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType == 280 && QuaveRia.ObjectsWOITypeDefine.GameObjects[j].SubType == 1)
                                    { //ELSEIF Obj(j).ObjType = 280 AND Obj(j).SubType = 1
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ID = 500 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[1] * 5 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[3];
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[0] = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[1];
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[1] = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[3];
                                        QuaveRia.MeshControl.RedoSpringTexture(QuaveRia.ObjectsWOITypeDefine.GameObjects[j]);
                                    } //ENDIF
                                }
                            } //NEXT j
                            // The values always go up by 16 here; there is no setting to 15 as in
                            // subtypes 5 and 7.
                            QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[0] = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[0] + 16;
                            QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[1] = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[1] + 16;
                            QuaveRia.MeshControl.RedoButtonTexture(QuaveRia.ObjectsWOITypeDefine.GameObjects[i]);
                        } //IF ObjData(i,0) < 15
                    } //IF drive = 1
                    break;
                // Subtypes 16, 17, 48 and 49 turn their targets. The target ID is 500 + 5 *
                // ObjData[0] + ObjData[1], and ObjData[2] sets the direction: 0 turns one way and
                // any other value the other way. These subtypes do not test SubType for sound, so
                // the high ones play it too.
                case 16:
                case 17:
                case 48:
                case 49:
                    if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Status == 0)
                    { //IF Obj(i).Status = 0
                        // Status goes from 0 to 1 first, so the Status == 0 test fails on later
                        // presses and each button turns its targets once.
                        QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Status = 1;
                        Core.Sound.PlaySoundFX(22, QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileX, QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileY);
                        for (int j = 0; j < QuaveRia.ObjectsWOITypeDefine.NofObjects; j++)
                        { //FOR j = 0 TO NofObjects
                            if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].Exists && QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ID == 500 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[0] * 5 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[1])
                            { //IF Obj(j).Existence = 1 AND Obj(j).ID = 500+ObjData(i,0)*5+ObjData(i,1)
                                // Each target type below has its own if instead of an else-if
                                // chain. An object has one ObjType, so at most one of these
                                // branches applies to it.
                                if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType == 280)
                                { //IF Obj(j).ObjType = 280
                                    // Type 280 keeps a direction from 0 to 7 in ObjData[2]. Adding
                                    // 8 before the modulo keeps a step down from 0 in range: (0 -
                                    // 1 + 8) % 8 = 7, and stepping up from 7 gives 0.
                                    if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[2] == 0)
                                    { //IF ObjData(i,2) = 0
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[2] = (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[2] - 1 + 8) % 8;
                                    } //ENDIF ObjData(i,2) = 0
                                    else
                                    { //ELSE
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[2] = (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[2] + 1) % 8;
                                    } //ENDIF
                                } //ENDIF Obj(j).ObjType = 280
                                // Type 210 turns only while its own Status is 0, through four
                                // directions. It uses the opposite sense from the other types: a
                                // non-zero ObjData[2] on the button steps it down, and 0 steps it
                                // up.
                                if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType == 210 && QuaveRia.ObjectsWOITypeDefine.GameObjects[j].Status == 0)
                                { //IF Obj(j).ObjType = 210 AND Obj(j).Status = 0
                                    if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[2] != 0)
                                    { //IF ObjData(i,2) <> 0
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[2] = (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[2] - 1 + 4) % 4;
                                    } //ENDIF ObjData(i,2) <> 0
                                    else
                                    { //ELSE
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[2] = (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[2] + 1) % 4;
                                    } //ENDIF
                                } //ENDIF
                                // Type 45 steps through four directions the same way type 280
                                // steps through eight, so stepping down from 0 gives 3.
                                if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType == 45)
                                { //IF Obj(j).ObjType = 45
                                    if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[2] == 0)
                                    { //IF ObjData(i,2) = 0
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[2] = (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[2] - 1 + 4) % 4;
                                    } //ENDIF ObjData(i,2) = 0
                                    else
                                    { //ELSE
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[2] = (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[2] + 1) % 4;
                                    } //ENDIF
                                } //ENDIF
                                if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType == 410)
                                { //IF Obj(j).ObjType = 410
                                    // Type 410 objects are turned by Objects_WA2.TurnFlipBridge,
                                    // which receives the button's direction value unchanged.
                                    Objects_WA2.TurnFlipBridge(j, QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[2]);
                                } //ENDIF
                                // Type 432 turns only when its MovementType is 0. Adding 3 modulo
                                // 4 is the same as stepping down by one and never goes negative: 0
                                // becomes 3 and 2 becomes 1.
                                if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType == 432 && QuaveRia.ObjectsWOITypeDefine.GameObjects[j].MovementType == 0)
                                { //IF Obj(j).ObjType = 432 AND Obj(j).MovementType = 0
                                    if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[2] == 0)
                                    { //IF ObjData(i,2) = 0
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[2] = (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[2] + 3) % 4;
                                    } //ENDIF ObjData(i,2) = 0
                                    else
                                    { //ELSE
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[2] = (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[2] + 1) % 4;
                                    } //ENDIF
                                } //ENDIF
                                // Type 281 always moves two of four positions, whatever the
                                // button's direction, so 0 and 2 swap and 1 and 3 swap: 1 - 2 =
                                // -1, then adding 4 gives 3. Its mesh is rebuilt right away.
                                if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjType == 281)
                                { //IF Obj(j).ObjType = 281
                                    QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[2] = QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[2] - 2;
                                    if (QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[2] < 0)
                                    { //if Obj(j).ObjData(2)<0 then Obj(j).ObjData(2)=Obj(j).ObjData(2)+4
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[2] = QuaveRia.ObjectsWOITypeDefine.GameObjects[j].ObjData[2] + 4;
                                    }
                                    QuaveRia.MeshControl.RedoSucTubeMesh(QuaveRia.ObjectsWOITypeDefine.GameObjects[j]);
                                } //IF
                            } //ENDIF Obj(j).Existence = 1 AND Obj(j).ID = 500+ObjData(i,0)*5+ObjData(i,1)
                        } //NEXT j
                    } //IF Obj(i).Status = 0
                    break;
            }
        }

        /// <summary>
        /// Encases object child in a new ice block object of ObjType 60 at (x, y). btype chooses
        /// the sound, the mesh, the Active value and how the child's Frozen is set, and Lasting
        /// matters only when btype is not 1. All of the child's tile claims are cleared, including
        /// those of a linked type 210 object and of a move in progress, and then a single tile is
        /// claimed again.
        /// </summary>
        public static void CreateIceBlock(float x, float y, int child, int btype, int Lasting)
        { //FUNCTION CreateIceBlock(x#,y#,child,btype=0,Lasting%=0)
            // A child that is already frozen keeps its existing block: no sound plays and no
            // second block is made.
            if (QuaveRia.ObjectsWOITypeDefine.GameObjects[child].Frozen != 0) return; //IF Obj(child).Frozen<>0 THEN RETURN
            // btype 0 plays sound 83 and btype 1 plays sound 93. Any other btype plays nothing but
            // still creates a block.
            if (btype == 0)
            {
                Core.Sound.PlaySoundFX(83, (int)x, (int)y); //SoundFX -> PlaySoundFX(83,x,y)
            }
            else if (btype == 1)
            {
                Core.Sound.PlaySoundFX(93, (int)x, (int)y); //SoundFX -> PlaySoundFX(93,x,y)
            }
            int i = QuaveRia.ObjectsWOIType.CreateNewObject();
            QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ModelName = "!IceBlock";
            QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TextureName = "";
            QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Entity = QuaveRia.MeshControl.CreateIceBlockMesh(btype);
            QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Texture = null;
            QuaveRia.ObjectsWOITypeDefine.GameObjects[i].DestructionType = 1;
            // The block's X and Y are stored as passed, without snapping to a tile centre; only
            // TileX and TileY are floored, so (4.5, 2.5) gives tile (4, 2).
            QuaveRia.ObjectsWOITypeDefine.GameObjects[i].X = x;
            QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Y = y;
            QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileX = (int)Floor(x);
            QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileY = (int)Floor(y);
            // Active starts at 501 for btype 0 and at 951 for any other btype. ActivationSpeed 20
            // and ActivationType 2 match the values CreateIceFloat uses.
            if (btype == 0)
            {
                QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Active = 501;
            }
            else
            {
                QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Active = 951;
            }
            QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ActivationSpeed = 20;
            QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ActivationType = 2;
            QuaveRia.ObjectsWOITypeDefine.GameObjects[i].DX = 0;
            QuaveRia.ObjectsWOITypeDefine.GameObjects[i].DY = 0;
            // The entity sits 0.5 above the floor at (X, 0.5, -Y), with the same negated-Y mapping
            // as the player.
            Blitz3D.PositionEntity(QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Entity, QuaveRia.ObjectsWOITypeDefine.GameObjects[i].X, 0.5f, -QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Y);
            // Child links the block to the frozen object by index.
            QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Child = child;
            // Stores the child's Z height scaled by 1000 and cast to an integer, so Z 0.25 becomes
            // 250.
            QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[1] = (int)(QuaveRia.ObjectsWOITypeDefine.GameObjects[child].Z * 1000);
            // ObjData[2] gets a random value from Rand(-6, 6), and ObjData[3] records btype.
            QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[2] = Rand(-6, 6);
            QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[3] = btype;
            QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjType = 60;
            // Clears the child's claim on its current tile before the other tile adjustments.
            Objects_Tiles.VacateObjectTile(child);
            // Linked >= 0 is tested first, so a child with a negative link never indexes the
            // array. VacateObjectTile takes only an index, so the tile to clear is chosen by
            // setting the child's TileX and TileY. They are set first to the linked object's
            // TileX2/TileY2 and then to its TileX/TileY, and the child's own tile is restored
            // afterwards. The restore must happen before the occupy step below reads TileX and
            // TileY.
            if (QuaveRia.ObjectsWOITypeDefine.GameObjects[child].Linked >= 0 && QuaveRia.ObjectsWOITypeDefine.GameObjects[QuaveRia.ObjectsWOITypeDefine.GameObjects[child].Linked].ObjType == 210)
            { //IF Obj(child).Linked >= 0 AND Obj(Obj(child).Linked).ObjType = 210
                int old_ox2 = QuaveRia.ObjectsWOITypeDefine.GameObjects[child].TileX;
                int old_oy2 = QuaveRia.ObjectsWOITypeDefine.GameObjects[child].TileY;
                QuaveRia.ObjectsWOITypeDefine.GameObjects[child].TileX = QuaveRia.ObjectsWOITypeDefine.GameObjects[QuaveRia.ObjectsWOITypeDefine.GameObjects[child].Linked].TileX2;
                QuaveRia.ObjectsWOITypeDefine.GameObjects[child].TileY = QuaveRia.ObjectsWOITypeDefine.GameObjects[QuaveRia.ObjectsWOITypeDefine.GameObjects[child].Linked].TileY2;
                Objects_Tiles.VacateObjectTile(child);
                QuaveRia.ObjectsWOITypeDefine.GameObjects[child].TileX = QuaveRia.ObjectsWOITypeDefine.GameObjects[QuaveRia.ObjectsWOITypeDefine.GameObjects[child].Linked].TileX;
                QuaveRia.ObjectsWOITypeDefine.GameObjects[child].TileY = QuaveRia.ObjectsWOITypeDefine.GameObjects[QuaveRia.ObjectsWOITypeDefine.GameObjects[child].Linked].TileY;
                Objects_Tiles.VacateObjectTile(child);
                QuaveRia.ObjectsWOITypeDefine.GameObjects[child].TileX = old_ox2;
                QuaveRia.ObjectsWOITypeDefine.GameObjects[child].TileY = old_oy2;
            } //ENDIF
            // A positive MovementTimer is treated as a move from TileX/TileY toward TileX2/TileY2.
            // The destination claim is cleared the same way, by swapping it in for a moment.
            if (QuaveRia.ObjectsWOITypeDefine.GameObjects[child].MovementTimer > 0)
            { //IF Obj(child).MovementTimer>0
                int old_ox = QuaveRia.ObjectsWOITypeDefine.GameObjects[child].TileX;
                int old_oy = QuaveRia.ObjectsWOITypeDefine.GameObjects[child].TileY;
                QuaveRia.ObjectsWOITypeDefine.GameObjects[child].TileX = QuaveRia.ObjectsWOITypeDefine.GameObjects[child].TileX2;
                QuaveRia.ObjectsWOITypeDefine.GameObjects[child].TileY = QuaveRia.ObjectsWOITypeDefine.GameObjects[child].TileY2;
                Objects_Tiles.VacateObjectTile(child);
                QuaveRia.ObjectsWOITypeDefine.GameObjects[child].TileX = old_ox;
                QuaveRia.ObjectsWOITypeDefine.GameObjects[child].TileY = old_oy;
            } //ENDIF
            // Frozen records the kind of freeze: 10001 for btype 1 whatever Lasting is, 1 for a
            // Lasting freeze, and -1 otherwise. Each is non-zero, which the guard at the top
            // relies on to refuse a second freeze.
            if (btype == 1)
            {
                QuaveRia.ObjectsWOITypeDefine.GameObjects[child].Frozen = 10001; //Obj.Frozen = 10001
            }
            else if (Lasting == 1)
            { //ELSEIF Lasting = 1
                QuaveRia.ObjectsWOITypeDefine.GameObjects[child].Frozen = 1;
            } //ENDIF
            else
            { //ELSE
                QuaveRia.ObjectsWOITypeDefine.GameObjects[child].Frozen = -1;
            } //ENDIF
            // The child claims exactly one tile again: the destination when it was moving,
            // otherwise its current tile. An object frozen mid-step ends up registered where it
            // was heading.
            if (QuaveRia.ObjectsWOITypeDefine.GameObjects[child].MovementTimer > 0)
            { // IF Obj.MovementTimer > 0
                Objects_Tiles.OccupyObjectTile(child, QuaveRia.ObjectsWOITypeDefine.GameObjects[child].TileX2, QuaveRia.ObjectsWOITypeDefine.GameObjects[child].TileY2);
            } // ELSE
            else
            {
                Objects_Tiles.OccupyObjectTile(child, QuaveRia.ObjectsWOITypeDefine.GameObjects[child].TileX, QuaveRia.ObjectsWOITypeDefine.GameObjects[child].TileY);
            } // ENDIF
            // For a type 110 child, the block copies the child's ObjData[1] into its own
            // ObjData[0], and Commands.ActivateCommand runs with code 62 and the child's ID after
            // all tile updates are done.
            if (QuaveRia.ObjectsWOITypeDefine.GameObjects[child].ObjType == 110)
            { //IF Obj(child).ObjType = 110
                QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[0] = QuaveRia.ObjectsWOITypeDefine.GameObjects[child].ObjData[1];
                Commands.ActivateCommand(62, QuaveRia.ObjectsWOITypeDefine.GameObjects[child].ID, -1, 1, -1);
            } //ENDIF
        } //ENDFUNCTION

        /// <summary>
        /// Places an ice float object of ObjType 300 centred on tile (x, y) and sets that tile's
        /// value in AdventuresCore.LevelTileLogic to 14, so the tile map changes as well as the
        /// object list. x and y must lie inside the tile grid. Sound 83, the same as a btype 0 ice
        /// block, plays at the tile.
        /// </summary>
        public static void CreateIceFloat(int x, int y)
        { //FUNCTION CreateIceFloat(x,y)
            int i = QuaveRia.ObjectsWOIType.CreateNewObject();
            Core.Sound.PlaySoundFX(83, x, y); //SoundFX -> PlaySoundFX(83,x,y)
            QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ModelName = "!IceFloat";
            QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TextureName = "";
            QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Entity = QuaveRia.MeshControl.CreateIceFloatMesh();
            QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Texture = null;
            // Uses the DestructionTypes enum value NONE cast to int, where CreateIceBlock writes a
            // plain 1.
            QuaveRia.ObjectsWOITypeDefine.GameObjects[i].DestructionType = (int)DestructionTypes.NONE;
            QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Active = 501;
            QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ActivationSpeed = 20;
            QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ActivationType = 2;
            // The tile's previous logic value is overwritten without being saved here.
            AdventuresCore.LevelTileLogic[x, y] = 14;
            QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjType = 300;
            // Unlike CreateIceBlock, the float is centred on its tile: tile (4, 2) gives X 4.5 and
            // Y 2.5. No PositionEntity call is made in this method.
            QuaveRia.ObjectsWOITypeDefine.GameObjects[i].X = x + 0.5f;
            QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Y = y + 0.5f;
            QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileX = x;
            QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileY = y;
            // Random values: ObjData[1] from Rand(0, 360), and ObjData[2] and ObjData[3] each from
            // Rand(-3, 3).
            QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[1] = Rand(0, 360);
            QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[2] = Rand(-3, 3);
            QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[3] = Rand(-3, 3);
        } //ENDFUNCTION

    } //END CLASS
} //END NAMESPACE
