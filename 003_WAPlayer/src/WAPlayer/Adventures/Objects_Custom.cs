/*
 * Spawns one of two stationary objects on tile (x, y), a barrel or a magic turret. Creation only
 * happens when the tile's object logic is not 512 and its level logic is 0, 4, 9, 11 or 12. Each
 * takes a fresh slot from CreateNewObject, copies a shared mesh and fills in the slot's fields. It
 * then registers the slot on the tile with OccupyObjectTile, adds three particles and plays sound
 * 200. The two differ only in mesh, texture, ObjType, scale, destruction settings and the EntityFX
 * call.
 */
using QuaveRia;
using WAPlayer.Core;
using BlitzEngine;
using Sound = WAPlayer.Core.Sound;
using static BlitzEngine.Blitz3D;
using static QuaveRia.GameMath;
using static QuaveRia.GlobalDefines;
using static QuaveRia.MeshControl;
using static QuaveRia.ObjectsWOITypeDefine;
using static QuaveRia.GlobalGraphicsDefine;
using static QuaveRia.ObjectsWOIType;
using static QuaveRia.Particles;
using static WAPlayer.Adventures.AdventuresCore;
using static WAPlayer.Adventures.Objects_Tiles;

namespace WAPlayer.Adventures
{
	//Place custom objects here!
	public static class Objects_Custom
	{
		public static void CreateOMGBarrel(int x, int y)
		{
			// Only the value 512 blocks creation here; no other object-tile value is tested.
			if (ObjectTileLogic[x, y] != 512)
			{
				// Level logic must match one of the five listed values; otherwise the method
				// returns without allocating an object or playing any sound.
				if (LevelTileLogic[x, y] == 0 || LevelTileLogic[x, y] == 4 || LevelTileLogic[x, y] == 9 || LevelTileLogic[x, y] == 11 || LevelTileLogic[x, y] == 12)
				{
					int i = CreateNewObject();
					GameObjects[i].ModelName = "!Barrel3";
					GameObjects[i].Entity = CopyEntity(BarrelMesh, null);
					EntityTexture(GameObjects[i].Entity, BarrelTexture3, 0, 0);
					GameObjects[i].Exists = true;
					GameObjects[i].ButtonPush = true;
					GameObjects[i].ObjType = 243;
					// Worked example: x = 3, y = 4 gives X = 3.5 and Y = 4.5, and Floor then
					// restores TileX = 3 and TileY = 4; for any integer input Floor(x + 0.5)
					// equals x.
					GameObjects[i].X = x + 0.5f;
					GameObjects[i].Y = y + 0.5f;
					GameObjects[i].TileX = (int)Floor(GameObjects[i].X);
					GameObjects[i].TileY= (int)Floor(GameObjects[i].Y);
					GameObjects[i].Active = 1;
					GameObjects[i].ActivationSpeed = 60;
					GameObjects[i].ActivationType = 2;
					GameObjects[i].DX = 0.0f;
					GameObjects[i].DY = 0.0f;
					// The mesh gets a further 0.5 and Y is negated into world Z, so for x = 3, y =
					// 4 it sits at (4.0, 0, -5.0), while the particles below use TileX + 0.5 and
					// -TileY - 0.5, giving (3.5, -4.5).
					PositionEntity(GameObjects[i].Entity, GameObjects[i].X + 0.5f, 0.0f, -GameObjects[i].Y - 0.5f, true);
					GameObjects[i].DestructionType = 2; //Force Field
					GameObjects[i].SubType = 1; //Force Field, color (0=blue, 1=red)
					// The slot is registered on tile (x, y) only after its fields and position are
					// set.
					OccupyObjectTile(i, x, y);
					// Three particles of kind 38 start at the tile centre at heights 0.0, 2.0 and
					// 0.3, differing only in that height and in the signed eighth argument (0.04,
					// -0.03, 0.02).
					Particles.AddParticle(38, GameObjects[i].TileX + 0.5f, 0.0f, -GameObjects[i].TileY - 0.5f, 0.0f, 1.1f, 0.0f, 0.04f, 0.0f, 0f, 0f, 0f, 0f, 0f, 75, 4); //bob roll 04 04 down
					Particles.AddParticle(38, GameObjects[i].TileX + 0.5f, 2.0f, -GameObjects[i].TileY - 0.5f, 0.0f, 1.1f, 0.0f, -0.03f, 0.0f, 0f, 0f, 0f, 0f, 0f, 75, 4); //bob roll 04 04 down
					Particles.AddParticle(38, GameObjects[i].TileX + 0.5f, 0.3f, -GameObjects[i].TileY - 0.5f, 0.0f, 1.1f, 0.0f, 0.02f, 0.0f, 0f, 0f, 0f, 0f, 0f, 75, 4); //bob roll 04 04 down
					EntityAlpha(GameObjects[i].Entity, 1.0f);
					Sound.PlaySoundFX (200, -1, -1); //Heal sound
				}
			}
		}
		
		/// <summary>
		/// Same flow and checks as CreateOMGBarrel, with identical particles and sound; here no
		/// texture is applied and the destruction fields select the possessable blue variant.
		/// </summary>
		public static void CreateMagicTurret(int x, int y)
		{
			if (ObjectTileLogic[x, y] != 512)
			{
				if (LevelTileLogic[x, y] == 0 || LevelTileLogic[x, y] == 4 || LevelTileLogic[x, y] == 9 || LevelTileLogic[x, y] == 11 || LevelTileLogic[x, y] == 12)
				{
    				int i = CreateNewObject();
    				GameObjects[i].ModelName = "!MagicTurret";
					GameObjects[i].Entity = CopyEntity(MagicTurretMesh, null);
					GameObjects[i].Exists = true;
					GameObjects[i].ButtonPush = true;
					GameObjects[i].ObjType = 473;
					GameObjects[i].X = x + 0.5f;
					GameObjects[i].Y = y + 0.5f;
					// Scales are set to 1 explicitly here, while the barrel keeps whatever
					// CreateNewObject left in them.
					GameObjects[i].XScale = 1.0f;
					GameObjects[i].YScale = 1.0f;
					GameObjects[i].ZScale = 1.0f;
					GameObjects[i].TileX = (int)Floor(GameObjects[i].X);
					GameObjects[i].TileY = (int)Floor(GameObjects[i].Y);
					GameObjects[i].Active = 1;
					GameObjects[i].ActivationSpeed = 60;
					GameObjects[i].ActivationType = 2;
					GameObjects[i].DX = 0.0f;
					GameObjects[i].DY = 0.0f;
					PositionEntity(GameObjects[i].Entity, GameObjects[i].X + 0.5f, 0.0f, -GameObjects[i].Y - 0.5f, true);
					GameObjects[i].DestructionType = 1; //Energy Field (possessable)
					GameObjects[i].SubType = 0; //Energy Field, color (0=blue, 1=red)
					OccupyObjectTile(i, x, y);
					Particles.AddParticle(38, GameObjects[i].TileX + 0.5f, 0.0f, -GameObjects[i].TileY - 0.5f, 0.0f, 1.1f, 0.0f, 0.04f, 0.0f, 0f, 0f, 0f, 0f, 0f, 75, 4); //bob roll 04 04 down
					Particles.AddParticle(38, GameObjects[i].TileX + 0.5f, 2.0f, -GameObjects[i].TileY - 0.5f, 0.0f, 1.1f, 0.0f, -0.03f, 0.0f, 0f, 0f, 0f, 0f, 0f, 75, 4); //bob roll 04 04 down
					Particles.AddParticle(38, GameObjects[i].TileX + 0.5f, 0.3f, -GameObjects[i].TileY - 0.5f, 0.0f, 1.1f, 0.0f, 0.02f, 0.0f, 0f, 0f, 0f, 0f, 0f, 75, 4); //bob roll 04 04 down
					EntityAlpha(GameObjects[i].Entity, 1.0f);
					// Flag 1 is Blitz3D's full-bright entity effect, applied to the turret's copy
					// only.
					EntityFX(GameObjects[i].Entity, 1);
					Sound.PlaySoundFX (200, -1, -1); //Heal sound
				}
			}
		}
	}
}
