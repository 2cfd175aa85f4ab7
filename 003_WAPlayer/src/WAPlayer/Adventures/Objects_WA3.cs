/*
 * Creates two kinds of level object in the shared GameObjects array: conveyor tail segments that
 * copy most of their settings from a parent conveyor, and floating plants. Each one claims a slot
 * with ObjectsWOIType.CreateNewObject and fills in its mesh, tile position and ObjData.
 * CreatePlantFloat also writes to AdventuresCore.LevelTileLogic.
 */
using BlitzEngine;
using QuaveRia;
using WAPlayer.Core;

namespace WAPlayer.Adventures {
	/// <summary>
	/// The Assignment of Objects Functions.
	/// </summary>
	public static class Objects_WA3 {
		#region Conveyor
		/// <summary>
		/// Builds a tail segment of type 46 at tile (x, y). The parent's ObjData[4] picks the mesh:
		/// CLOUD gets a cloud mesh, values below 3 get transporter variant 0, and the rest get
		/// variant 1.
		/// </summary>
		public static void CreateConveyorTail(int parent, int x, int y, int dx, int dy, int olddir) {
			int i = ObjectsWOIType.CreateNewObject();
			ObjectsWOITypeDefine.GameObjects[i].ModelName = "!Conveyor";
			ObjectsWOITypeDefine.GameObjects[i].TextureName = "!None";
			if (ObjectsWOITypeDefine.GameObjects[parent].ObjData[4] == (int)ConveyorTypes.CLOUD) {
				ObjectsWOITypeDefine.GameObjects[i].Entity = MeshControl.CreateCloudMesh(ObjectsWOITypeDefine.GameObjects[parent].ObjData[0], 0.7f);
			} else {
				if (ObjectsWOITypeDefine.GameObjects[parent].ObjData[4] < 3) {
					ObjectsWOITypeDefine.GameObjects[i].Entity = MeshControl.CreateTransporterMesh(ObjectsWOITypeDefine.GameObjects[parent].ObjData[0], ObjectsWOITypeDefine.GameObjects[parent].ObjData[4], 0);
				} else {
					ObjectsWOITypeDefine.GameObjects[i].Entity = MeshControl.CreateTransporterMesh(ObjectsWOITypeDefine.GameObjects[parent].ObjData[0], ObjectsWOITypeDefine.GameObjects[parent].ObjData[4], 1);
				}
				ObjectsWOITypeDefine.GameObjects[i].XScale = 0.8f;
				ObjectsWOITypeDefine.GameObjects[i].YScale = 0.8f;
			}
			ObjectsWOITypeDefine.GameObjects[i].X = x + 0.5f;
			ObjectsWOITypeDefine.GameObjects[i].Y = y + 0.5f;
			ObjectsWOITypeDefine.GameObjects[i].TileX = x;
			ObjectsWOITypeDefine.GameObjects[i].TileY = y;
			ObjectsWOITypeDefine.GameObjects[i].ID = -1;
			ObjectsWOITypeDefine.GameObjects[i].ObjType = 46;
			ObjectsWOITypeDefine.GameObjects[i].Active = 1001;
			ObjectsWOITypeDefine.GameObjects[i].ActivationType = 2;
			ObjectsWOITypeDefine.GameObjects[i].ActivationSpeed = 20;
			ObjectsWOITypeDefine.GameObjects[i].MovementSpeed = 20;
			ObjectsWOITypeDefine.GameObjects[i].Yaw = ObjectsWOITypeDefine.GameObjects[parent].Yaw;
			// You have to make sure to set the Child-Pointers
			ObjectsWOITypeDefine.GameObjects[i].Child = -1;
			ObjectsWOITypeDefine.GameObjects[i].Parent = -1;
			ObjectsWOITypeDefine.GameObjects[i].ObjData[0] = ObjectsWOITypeDefine.GameObjects[parent].ObjData[0];
			ObjectsWOITypeDefine.GameObjects[i].ObjData[1] = ObjectsWOITypeDefine.GameObjects[parent].ObjData[1];
			ObjectsWOITypeDefine.GameObjects[i].ObjData[2] = ObjectsWOITypeDefine.GameObjects[parent].ObjData[2];
			// Most parent data is copied slot for slot, but the tail's ObjData[3] comes from the
			// parent's ObjData[9]. The tail's own ObjData[9] is a fresh random value from -5 to 5.
			ObjectsWOITypeDefine.GameObjects[i].ObjData[3] = ObjectsWOITypeDefine.GameObjects[parent].ObjData[9];
			ObjectsWOITypeDefine.GameObjects[i].ObjData[4] = ObjectsWOITypeDefine.GameObjects[parent].ObjData[4];
			ObjectsWOITypeDefine.GameObjects[i].ObjData[5] = ObjectsWOITypeDefine.GameObjects[parent].ObjData[5];
			ObjectsWOITypeDefine.GameObjects[i].ObjData[6] = dx;
			ObjectsWOITypeDefine.GameObjects[i].ObjData[7] = dy;
			ObjectsWOITypeDefine.GameObjects[i].ObjData[8] = ObjectsWOITypeDefine.GameObjects[parent].ObjData[8];
			ObjectsWOITypeDefine.GameObjects[i].ObjData[9] = GameMath.Rand(-5, 5);
			ObjectsWOITypeDefine.GameObjects[i].ActivationSpeed = 60;
			ObjectsWOITypeDefine.GameObjects[i].DestructionType = 1; // Move Window
			// The ID is derived from the copied data. With ObjData[0] = 2 and ObjData[1] = 1 it is
			// 500 + 10 + 1 = 511.
			ObjectsWOITypeDefine.GameObjects[i].ID = 500 + ObjectsWOITypeDefine.GameObjects[i].ObjData[0] * 5 + ObjectsWOITypeDefine.GameObjects[i].ObjData[1];
			if (ObjectsWOITypeDefine.GameObjects[i].ObjData[4] == 3) {
				// Conveyor type 3 takes its yaw from olddir instead of the parent. An olddir of 2
				// gives -180.
				ObjectsWOITypeDefine.GameObjects[i].Yaw = -90 * olddir;
			}
			if (ObjectsWOITypeDefine.GameObjects[i].ObjData[4] == (int)ConveyorTypes.CLOUD) {
				// The scale follows LevelTimer: 0.9 + 0.095 * sin stays between 0.805 and 0.995.
				// Clouds multiply that by 1.5, giving about 1.21 to 1.49.
				ObjectsWOITypeDefine.GameObjects[i].XScale = 1.5f * (0.9f + 0.095f * GameMath.Sin((GlobalDefines.LevelTimer * 4) % 360));
				ObjectsWOITypeDefine.GameObjects[i].YScale = 1.5f * (0.9f + 0.095f * GameMath.Sin((GlobalDefines.LevelTimer * 4) % 360));
			} else {
				ObjectsWOITypeDefine.GameObjects[i].XScale = 1.0f * (0.9f + 0.095f * GameMath.Sin((GlobalDefines.LevelTimer * 4) % 360));
				ObjectsWOITypeDefine.GameObjects[i].YScale = 1.0f * (0.9f + 0.095f * GameMath.Sin((GlobalDefines.LevelTimer * 4) % 360));
			}
		}
		#endregion
		#region PlantFloat
		/// <summary>
		/// Places a floating plant of type 301 on tile (x, y) and sets that tile's logic value to
		/// 4.
		/// </summary>
		public static void CreatePlantFloat(int x, int y) {
			// No PlayerAI Pointer
			// No ColEntity
			int current = ObjectsWOIType.CreateNewObject();
			ObjectsWOITypeDefine.GameObjects[current].ModelName = "!PlantFloat";
			ObjectsWOITypeDefine.GameObjects[current].TextureName = "";
			ObjectsWOITypeDefine.GameObjects[current].Entity = MeshControl.CreatePlantFloatMesh();
			ObjectsWOITypeDefine.GameObjects[current].Texture = null;
			ObjectsWOITypeDefine.GameObjects[current].DestructionType = (int)DestructionTypes.NONE;
			ObjectsWOITypeDefine.GameObjects[current].Active = 901;
			ObjectsWOITypeDefine.GameObjects[current].ActivationSpeed = 20;
			ObjectsWOITypeDefine.GameObjects[current].ActivationType = 2;
			AdventuresCore.LevelTileLogic[x, y] = 4;
			ObjectsWOITypeDefine.GameObjects[current].ObjType = 301;
			ObjectsWOITypeDefine.GameObjects[current].X = x + 0.5f;
			ObjectsWOITypeDefine.GameObjects[current].Y = y + 0.5f;
			ObjectsWOITypeDefine.GameObjects[current].TileX = x;
			ObjectsWOITypeDefine.GameObjects[current].TileY = y;
			// ObjData[1] is a random angle from 0 to 360, and ObjData[2] and ObjData[3] are random
			// offsets from -3 to 3, so each plant starts with its own variation.
			ObjectsWOITypeDefine.GameObjects[current].ObjData[1] = GameMath.Rand(0, 360);
			ObjectsWOITypeDefine.GameObjects[current].ObjData[2] = GameMath.Rand(-3, 3);
			ObjectsWOITypeDefine.GameObjects[current].ObjData[3] = GameMath.Rand(-3, 3);
		}
		#endregion
	}
}
