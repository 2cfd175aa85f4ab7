/*
 * Spawns grow flowers and floing bubbles as entries in the shared GameObjects array, and turns
 * flip bridges whose arms are written straight into AdventuresCore.LevelTileLogic. Each creator
 * first looks for a blocking or duplicate object, then takes a slot from
 * ObjectsWOIType.CreateNewObject and fills its mesh, scale, tile position and activation fields.
 * Flip bridges keep their direction in ObjData[2] and the tile value their arms covered in
 * ObjData[3]. TurnFlipBridge depends on a fixed order: DeactivateFlipBridge restores the tiles on
 * the old axis, the direction is rotated, and only then does ActivateFlipBridge claim tiles on the
 * new axis.
 */
using BlitzEngine;
using Sound = WAPlayer.Core.Sound;
using QuaveRia;
using WAPlayer.Core;

namespace WAPlayer.Adventures {
	/// <summary>
	/// The Assignment of Objects Functions.
	/// </summary>
	public static class Objects_WA2 {
		#region Grow flower
		/// <summary>
		/// Creates a grow flower on tile (x, y) unless a nearby object refuses it; the mesh and the
		/// tile value written back both depend on what LevelTileLogic held there.
		/// </summary>
		public static void CreateGrowFlower(int x, int y) {
			// No PlayerAI Pointer
			// No ColEntity
			for (int i = 0; i < ObjectsWOITypeDefine.NofObjects; i++) {
				// An object of type 281 on exactly this tile blocks creation; sound 84 is played
				// with -1, -1 as its position and nothing is created.
				if (ObjectsWOITypeDefine.GameObjects[i].ObjType == 281 && ObjectsWOITypeDefine.GameObjects[i].TileX == x && ObjectsWOITypeDefine.GameObjects[i].TileY == y) {
					Sound.PlaySoundFX(84, -1, -1);
					return;
				}
				// An object of type 282 anywhere in the 3x3 block around the tile also blocks.
				// Both axis distances must be at most 1, so (x+1, y-1) counts as a neighbour.
				if (ObjectsWOITypeDefine.GameObjects[i].ObjType == 282 && System.Math.Abs(ObjectsWOITypeDefine.GameObjects[i].TileX - x) <= 1 && System.Math.Abs(ObjectsWOITypeDefine.GameObjects[i].TileY - y) <= 1) {
					Sound.PlaySoundFX(84, -1, -1);
					return;
				}
			}
			// The slot is claimed only after every check has passed, so a refused flower allocates
			// nothing.
			int current = ObjectsWOIType.CreateNewObject();
			ObjectsWOITypeDefine.GameObjects[current].ModelName = "!GrowFlower";
			ObjectsWOITypeDefine.GameObjects[current].TextureName = "";
			// Tile value 2 gets obstacle mesh 7 at scale 0.2 and leaves tile value 1 behind.
			if (AdventuresCore.LevelTileLogic[x, y] == 2) {
				Sound.PlaySoundFX(92, x, y);
				Sound.PlaySoundFX(33, x, y);
				ObjectsWOITypeDefine.GameObjects[current].Entity = Blitz3D.CopyEntity(GlobalGraphicsDefine.ObstacleMesh[7], null);
				ObjectsWOITypeDefine.GameObjects[current].XScale = 0.2f;
				ObjectsWOITypeDefine.GameObjects[current].YScale = 0.2f;
				ObjectsWOITypeDefine.GameObjects[current].ZScale = 0.2f;
				ObjectsWOITypeDefine.GameObjects[current].Yaw = GameMath.Rand(0, 360);
				ObjectsWOITypeDefine.GameObjects[current].ZAdjust = -5.0f;
				// ObjData[0] keeps the tile value as it was before this flower changed it.
				ObjectsWOITypeDefine.GameObjects[current].ObjData[0] = AdventuresCore.LevelTileLogic[x, y];
				AdventuresCore.LevelTileLogic[x, y] = 1;
			} else if (AdventuresCore.LevelTileLogic[x, y] == 11 || AdventuresCore.LevelTileLogic[x, y] == 12) {
				Sound.PlaySoundFX(92, x, y);
				Sound.PlaySoundFX(83, x, y);
				ObjectsWOITypeDefine.GameObjects[current].Entity = Blitz3D.CopyEntity(GlobalGraphicsDefine.ObstacleMesh[16], null);
				ObjectsWOITypeDefine.GameObjects[current].XScale = 0.007f;
				ObjectsWOITypeDefine.GameObjects[current].YScale = 0.007f;
				ObjectsWOITypeDefine.GameObjects[current].ZScale = 0.014f;
				ObjectsWOITypeDefine.GameObjects[current].ZAdjust = -0.2f;
				ObjectsWOITypeDefine.GameObjects[current].Yaw = GameMath.Rand(0, 360);
				Blitz3D.EntityTexture(ObjectsWOITypeDefine.GameObjects[current].Entity, GlobalGraphicsDefine.WaterFallTexture[0], 0, 0);
				ObjectsWOITypeDefine.GameObjects[current].ObjData[0] = AdventuresCore.LevelTileLogic[x, y];
				AdventuresCore.LevelTileLogic[x, y] = 13;
			} else {
				Sound.PlaySoundFX(92, x, y);
				ObjectsWOITypeDefine.GameObjects[current].Entity = Blitz3D.CopyEntity(GlobalGraphicsDefine.ObstacleMesh[10], null);
				ObjectsWOITypeDefine.GameObjects[current].XScale = 0.7f;
				ObjectsWOITypeDefine.GameObjects[current].YScale = 0.7f;
				ObjectsWOITypeDefine.GameObjects[current].ZScale = 0.7f;
				ObjectsWOITypeDefine.GameObjects[current].Yaw = GameMath.Rand(0, 360);
				ObjectsWOITypeDefine.GameObjects[current].ObjData[2] = 0;
				ObjectsWOITypeDefine.GameObjects[current].ObjData[0] = AdventuresCore.LevelTileLogic[x, y];
				AdventuresCore.LevelTileLogic[x, y] = 1;
			}
			ObjectsWOITypeDefine.GameObjects[current].Texture = null;
			// X and Y hold the tile centre. With x = 3 and y = 4 they are 3.5 and 4.5.
			ObjectsWOITypeDefine.GameObjects[current].X = x + 0.5f;
			ObjectsWOITypeDefine.GameObjects[current].Y = y + 0.5f;
			ObjectsWOITypeDefine.GameObjects[current].Active = 1;
			ObjectsWOITypeDefine.GameObjects[current].ActivationSpeed = 60;
			ObjectsWOITypeDefine.GameObjects[current].ActivationType = 2;
			ObjectsWOITypeDefine.GameObjects[current].DX = 0;
			ObjectsWOITypeDefine.GameObjects[current].DY = 0;
			// The entity adds a further 0.5 and negates Y for the 3D Z axis. For x = 3 and y = 4
			// it lands at (4, 0, -5).
			Blitz3D.PositionEntity(ObjectsWOITypeDefine.GameObjects[current].Entity, ObjectsWOITypeDefine.GameObjects[current].X + 0.5f, 0, -ObjectsWOITypeDefine.GameObjects[current].Y - 0.5f, false);
			ObjectsWOITypeDefine.GameObjects[current].DestructionType = 1; // Move Window
			ObjectsWOITypeDefine.GameObjects[current].ObjType = 350;
			// ObjData[1] is read after the branch above, so it holds the tile value this flower
			// left (1 or 13), while ObjData[0] holds the earlier one.
			ObjectsWOITypeDefine.GameObjects[current].ObjData[1] = AdventuresCore.LevelTileLogic[x, y];
		}
		#endregion
		#region Floing Bubble
		/// <summary>
		/// Creates a translucent bubble object of type 360 on tile (x, y). At most one bubble can
		/// sit on a tile.
		/// </summary>
		public static void CreateFloingBubble(int x, int y) {
			// No PlayerAI Pointer
			// No ColEntity
			if (AdventuresCore.LevelTileLogic[x, y] == 1) {
				return;
			}
			for (int i = 0; i < ObjectsWOITypeDefine.NofObjects; i++) {
				// An existing bubble counts as being on this tile when its floored X and Y match.
				// X = 5.5 floors to 5, so it matches x = 5.
				if (ObjectsWOITypeDefine.GameObjects[i].ObjType == 360 && GameMath.Floor(ObjectsWOITypeDefine.GameObjects[i].X) == x && GameMath.Floor(ObjectsWOITypeDefine.GameObjects[i].Y) == y) {
					return;
				}
			}
			int current = ObjectsWOIType.CreateNewObject();
			ObjectsWOITypeDefine.GameObjects[current].ModelName = "!FloingBubble";
			ObjectsWOITypeDefine.GameObjects[current].TextureName = "";
			Sound.PlaySoundFX(93, x, y);
			// The bubble is an 8-segment sphere with a thin base disc merged into it. The disc is
			// a cylinder flattened to 0.01 height and moved 0.58 down.
			ObjectsWOITypeDefine.GameObjects[current].Entity = Blitz3D.CreateSphere(8, null);
			Entity tempMesh = Blitz3D.CreateCylinder(8, true, null);
			Blitz3D.ScaleMesh(tempMesh, 0.5f, 0.01f, 0.5f);
			Blitz3D.PositionMesh(tempMesh, 0, -0.58f, 0);
			Blitz3D.AddMesh(tempMesh, ObjectsWOITypeDefine.GameObjects[current].Entity);
			// AddMesh has already copied the disc into the sphere's mesh, so the temporary entity
			// can be freed.
			Blitz3D.FreeEntity(tempMesh);
			Blitz3D.EntityTexture(ObjectsWOITypeDefine.GameObjects[current].Entity, GlobalGraphicsDefine.FloingTexture, 0, 0);
			Blitz3D.EntityAlpha(ObjectsWOITypeDefine.GameObjects[current].Entity, 0.5f);
			// Blend mode 3 is Blitz3D additive blending, applied together with the 0.5 alpha.
			Blitz3D.EntityBlend(ObjectsWOITypeDefine.GameObjects[current].Entity, 3);
			ObjectsWOITypeDefine.GameObjects[current].XScale = 0.8f;
			ObjectsWOITypeDefine.GameObjects[current].YScale = 0.8f;
			ObjectsWOITypeDefine.GameObjects[current].ZScale = 0.8f;
			ObjectsWOITypeDefine.GameObjects[current].Yaw = GameMath.Rand(0, 360);
			ObjectsWOITypeDefine.GameObjects[current].ZAdjust = 0.6f;
			ObjectsWOITypeDefine.GameObjects[current].Texture = null;
			ObjectsWOITypeDefine.GameObjects[current].X = x + 0.5f;
			ObjectsWOITypeDefine.GameObjects[current].Y = y + 0.5f;
			ObjectsWOITypeDefine.GameObjects[current].Active = 1;
			ObjectsWOITypeDefine.GameObjects[current].ActivationSpeed = 60;
			ObjectsWOITypeDefine.GameObjects[current].ActivationType = 2;
			ObjectsWOITypeDefine.GameObjects[current].DX = 0;
			ObjectsWOITypeDefine.GameObjects[current].DY = 0;
			Blitz3D.PositionEntity(ObjectsWOITypeDefine.GameObjects[current].Entity, ObjectsWOITypeDefine.GameObjects[current].X + 0.5f, 0, -ObjectsWOITypeDefine.GameObjects[current].Y - 0.5f, false);
			ObjectsWOITypeDefine.GameObjects[current].DestructionType = 1; // Move Window
			ObjectsWOITypeDefine.GameObjects[current].ObjType = 360;
		}
		#endregion
		#region Flip Bridge
		/// <summary>
		/// Lays the bridge's arms onto the level by turning the tiles on both sides of its centre
		/// into GROUND. If any of those tiles can't take an arm, the bridge is parked instead.
		/// </summary>
		public static void ActivateFlipBridge(int i) {
			bool block = true;
			int x = (int)GameMath.Floor(ObjectsWOITypeDefine.GameObjects[i].X);
			int y = (int)GameMath.Floor(ObjectsWOITypeDefine.GameObjects[i].Y);
			int dx = 0;
			int dy = 0;
			int bounds = 0;
			// Directions 0-3 and 4-7 share offsets, so opposite headings cover the same line.
			// Vertical (0) and horizontal (2) arms reach 3 tiles each way, while diagonal arms (1,
			// 3) reach 2.
			int dir = ObjectsWOITypeDefine.GameObjects[i].ObjData[2];
			switch (dir) {
				case 0:
				case 4:
					dx = 0;
					dy = -1;
					bounds = 3;
					break;
				case 1:
				case 5:
					dx = 1;
					dy = -1;
					bounds = 2;
					break;
				case 2:
				case 6:
					dx = 1;
					dy = 0;
					bounds = 3;
					break;
				case 3:
				case 7:
					dx = 1;
					dy = 1;
					bounds = 2;
					break;
			}
			// For each arm step j, the tiles at +j and -j along the axis must both be GROUND or
			// FALL, and neither may hold an object other than NONE or TEMPORARY.
			for (int j = 1; j <= bounds; j++) {
				if (AdventuresCore.LevelTileLogic[x + j * dx, y + j * dy] != (int)LevelTileTypes.GROUND && AdventuresCore.LevelTileLogic[x + j * dx, y + j * dy] != (int)LevelTileTypes.FALL) {
					block = false;
					continue;
				}
				if (AdventuresCore.LevelTileLogic[x - j * dx, y - j * dy] != (int)LevelTileTypes.GROUND && AdventuresCore.LevelTileLogic[x - j * dx, y - j * dy] != (int)LevelTileTypes.FALL) {
					block = false;
					continue;
				}
				if ((AdventuresCore.ObjectTileLogic[x + j * dx, y + j * dy] > (int)ObjectsTypes.NONE && AdventuresCore.ObjectTileLogic[x + j * dx, y + j * dy] != (int)ObjectsTypes.TEMPORARY) || (AdventuresCore.ObjectTileLogic[x - j * dx, y - j * dy] > (int)ObjectsTypes.NONE && AdventuresCore.ObjectTileLogic[x - j * dx, y - j * dy] != (int)ObjectsTypes.TEMPORARY)) {
					block = false;
					continue;
				}
			}
			// A blocked bridge gets Active set to 200 and changes no tiles.
			if (!block) {
				ObjectsWOITypeDefine.GameObjects[i].Active = 200;
				return;
			}
			// ActivationSpeed + 1 is added to Active and the result is capped at 1001. With speed
			// 60, an Active of 0 becomes 61, and that odd value is what TurnFlipBridge reads as
			// active.
			ObjectsWOITypeDefine.GameObjects[i].Active += ObjectsWOITypeDefine.GameObjects[i].ActivationSpeed + 1;
			if (ObjectsWOITypeDefine.GameObjects[i].Active > 1001) {
				ObjectsWOITypeDefine.GameObjects[i].Active = 1001;
			}
			for (int j = 1; j <= bounds; j++) {
				// The tile under the negative arm is stored before it is overwritten.
				// DeactivateFlipBridge later writes this one stored value back to every arm tile.
				ObjectsWOITypeDefine.GameObjects[i].ObjData[3] = AdventuresCore.LevelTileLogic[x + -j * dx, y + -j * dy];
				AdventuresCore.LevelTileLogic[x + -j * dx, y + -j * dy] = (int)LevelTileTypes.GROUND;
				AdventuresCore.LevelTileLogic[x + j * dx, y + j * dy] = (int)LevelTileTypes.GROUND;
			}
		}
		/// <summary>
		/// Reverses ActivateFlipBridge along the current ObjData[2] axis. It lowers Active by
		/// ActivationSpeed + 1, with a floor of 0, and refills both arms with the tile value saved
		/// in ObjData[3].
		/// </summary>
		public static void DeactivateFlipBridge(int i) {
			int x = (int)GameMath.Floor(ObjectsWOITypeDefine.GameObjects[i].X);
			int y = (int)GameMath.Floor(ObjectsWOITypeDefine.GameObjects[i].Y);
			int dx = 0;
			int dy = 0;
			int bounds = 0;
			int dir = ObjectsWOITypeDefine.GameObjects[i].ObjData[2];
			switch (dir) {
				case 0:
				case 4:
					dx = 0;
					dy = -1;
					bounds = 3;
					break;
				case 1:
				case 5:
					dx = 1;
					dy = -1;
					bounds = 2;
					break;
				case 2:
				case 6:
					dx = 1;
					dy = 0;
					bounds = 3;
					break;
				case 3:
				case 7:
					dx = 1;
					dy = 1;
					bounds = 2;
					break;
			}
			ObjectsWOITypeDefine.GameObjects[i].Active -= ObjectsWOITypeDefine.GameObjects[i].ActivationSpeed + 1;
			if (ObjectsWOITypeDefine.GameObjects[i].Active < 0) {
				ObjectsWOITypeDefine.GameObjects[i].Active = 0;
			}
			for (int j = 1; j <= bounds; j++) {
				// This has to run while ObjData[2] still holds the direction the arms were laid
				// in, or the wrong tiles get restored.
				AdventuresCore.LevelTileLogic[x - j * dx, y - j * dy] = ObjectsWOITypeDefine.GameObjects[i].ObjData[3];
				AdventuresCore.LevelTileLogic[x + j * dx, y + j * dy] = ObjectsWOITypeDefine.GameObjects[i].ObjData[3];
			}
		}
		/// <summary>
		/// Rotates the bridge one step. A dir of 0 steps the direction down and any other value
		/// steps it up. A bridge that was active is lifted, rotated, and laid again only if its
		/// sweep path is clear.
		/// </summary>
		public static void TurnFlipBridge(int i, int dir) {
			bool activate = false;
			int x = (int)GameMath.Floor(ObjectsWOITypeDefine.GameObjects[i].X);
			int y = (int)GameMath.Floor(ObjectsWOITypeDefine.GameObjects[i].Y);
			int currdir = ObjectsWOITypeDefine.GameObjects[i].ObjData[2];
			int oy = 1;
			int check = 0;
			// For each current heading, three cells on one side of the centre are checked with
			// check = 1. The same offsets are then mirrored with check = -1, because both arms
			// sweep through their own cells while turning. Only dir values 0 and 1 are examined,
			// so any other value leaves activate false.
			switch (dir) {
				case 1:
					switch (currdir) {
						case 0:
						case 4:
							check = 1;
							if (CheckFlipBridgeDestination(x + oy * check, y - 3 * check) && CheckFlipBridgeDestination(x + 2 * oy * check, y - 3 * check) && CheckFlipBridgeDestination(x + oy * check, y - 2 * check)) {
								check = -1;
								if (CheckFlipBridgeDestination(x + oy * check, y - 3 * check) && CheckFlipBridgeDestination(x + 2 * oy * check, y - 3 * check) && CheckFlipBridgeDestination(x + oy * check, y - 2 * check)) {
									activate = true;
								}
							}
							break;
						case 1:
						case 5:
							check = 1;
							if (CheckFlipBridgeDestination(x + 3 * oy * check, y - 2 * check) && CheckFlipBridgeDestination(x + 2 * oy * check, y - 1 * check) && CheckFlipBridgeDestination(x + 3 * oy * check, y - 1 * check)) {
								check = -1;
								if (CheckFlipBridgeDestination(x + 3 * oy * check, y - 2 * check) && CheckFlipBridgeDestination(x + 2 * oy * check, y - 1 * check) && CheckFlipBridgeDestination(x + 3 * oy * check, y - 1 * check)) {
									activate = true;
								}
							}
							break;
						case 2:
						case 6:
							check = 1;
							if (CheckFlipBridgeDestination(x + 2 * oy * check, y + 1 * check) && CheckFlipBridgeDestination(x + 3 * oy * check, y + 1 * check) && CheckFlipBridgeDestination(x + 3 * oy * check, y + 2 * check)) {
								check = -1;
								if (CheckFlipBridgeDestination(x + 2 * oy * check, y + 1 * check) && CheckFlipBridgeDestination(x + 3 * oy * check, y + 1 * check) && CheckFlipBridgeDestination(x + 3 * oy * check, y + 2 * check)) {
									activate = true;
								}
							}
							break;
						case 3:
						case 7:
							check = 1;
							if (CheckFlipBridgeDestination(x + oy * check, y + 3 * check) && CheckFlipBridgeDestination(x + 2 * oy * check, y + 3 * check) && CheckFlipBridgeDestination(x + oy * check, y + 2 * check)) {
								check = -1;
								if (CheckFlipBridgeDestination(x + oy * check, y + 3 * check) && CheckFlipBridgeDestination(x + 2 * oy * check, y + 3 * check) && CheckFlipBridgeDestination(x + oy * check, y + 2 * check)) {
									activate = true;
								}
							}
							break;
					}
					break;
				case 0:
					switch (currdir) {
						case 0:
						case 4:
							check = 1;
							if (CheckFlipBridgeDestination(x - oy * check, y - 3 * check) && CheckFlipBridgeDestination(x - 2 * oy * check, y - 3 * check) && CheckFlipBridgeDestination(x - oy * check, y - 2 * check)) {
								check = -1;
								if (CheckFlipBridgeDestination(x - oy * check, y - 3 * check) && CheckFlipBridgeDestination(x - 2 * oy * check, y - 3 * check) && CheckFlipBridgeDestination(x - oy * check, y - 2 * check)) {
									activate = true;
								}
							}
							break;
						case 1:
						case 5:
							check = 1;
							if (CheckFlipBridgeDestination(x + 2 * oy * check, y - 3 * check) && CheckFlipBridgeDestination(x + oy * check, y - 2 * check) && CheckFlipBridgeDestination(x + oy * check, y - 3 * check)) {
								check = -1;
								if (CheckFlipBridgeDestination(x + 2 * oy * check, y - 3 * check) && CheckFlipBridgeDestination(x + oy * check, y - 2 * check) && CheckFlipBridgeDestination(x + oy * check, y - 3 * check)) {
									activate = true;
								}
							}
							break;
						case 2:
						case 6:
							check = 1;
							if (CheckFlipBridgeDestination(x + 2 * oy * check, y - 1 * check) && CheckFlipBridgeDestination(x + 3 * oy * check, y - 1 * check) && CheckFlipBridgeDestination(x + 3 * oy * check, y - 2 * check)) {
								check = -1;
								if (CheckFlipBridgeDestination(x + 2 * oy * check, y - 1 * check) && CheckFlipBridgeDestination(x + 3 * oy * check, y - 1 * check) && CheckFlipBridgeDestination(x + 3 * oy * check, y - 2 * check)) {
									activate = true;
								}
							}
							break;
						case 3:
						case 7:
							check = 1;
							if (CheckFlipBridgeDestination(x + 3 * oy * check, y + 1 * check) && CheckFlipBridgeDestination(x + 3 * oy * check, y + 2 * check) && CheckFlipBridgeDestination(x + 2 * oy * check, y + 1 * check)) {
								check = -1;
								if (CheckFlipBridgeDestination(x + 3 * oy * check, y + 1 * check) && CheckFlipBridgeDestination(x + 3 * oy * check, y + 2 * check) && CheckFlipBridgeDestination(x + 2 * oy * check, y + 1 * check)) {
									activate = true;
								}
							}
							break;
					}
					break;
			}
			bool active = false;
			// A positive odd Active counts as a laid bridge.
			if (ObjectsWOITypeDefine.GameObjects[i].Active > 0 && ObjectsWOITypeDefine.GameObjects[i].Active % 2 == 1) {
				active = true;
			}
			if (active) {
				DeactivateFlipBridge(i);
			}
			if (dir == 0) {
				// Adding MAX before the modulo keeps the result non-negative, so direction 0
				// turned with dir 0 wraps to MAX - 1.
				ObjectsWOITypeDefine.GameObjects[i].ObjData[2] = ((ObjectsWOITypeDefine.GameObjects[i].ObjData[2] - 1) + (int)BridgeDirectionTypes.MAX) % (int)BridgeDirectionTypes.MAX;
			} else {
				ObjectsWOITypeDefine.GameObjects[i].ObjData[2] = (ObjectsWOITypeDefine.GameObjects[i].ObjData[2] + 1) % (int)BridgeDirectionTypes.MAX;
			}
			// A rotated bridge is laid again only if it was active before the turn and the swept
			// cells were clear. Otherwise it stays lifted in its new direction.
			if (activate) {
				if (active) {
					ActivateFlipBridge(i);
				}
			}
		}

		/// <summary>
		/// Returns true only when the tile is GROUND or FALL and its object logic is exactly NONE.
		/// This is stricter than ActivateFlipBridge, which also accepts TEMPORARY objects.
		/// </summary>
		public static bool CheckFlipBridgeDestination(int x, int y) {
			if (AdventuresCore.LevelTileLogic[x, y] == (int)LevelTileTypes.GROUND || AdventuresCore.LevelTileLogic[x, y] == (int)LevelTileTypes.FALL) {
				if (AdventuresCore.ObjectTileLogic[x, y] == (int)ObjectsTypes.NONE) {
					return true;
				}
			}
			return false;
		}
		#endregion
	}
}
