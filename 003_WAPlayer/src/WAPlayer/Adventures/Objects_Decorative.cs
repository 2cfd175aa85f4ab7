/*
 * Spawns a moving spell-ball object of ObjType 53 from a float start position and velocity, first
 * playing sound 82 at the truncated start coordinates. The goal tile is kept in ObjData[0] and
 * ObjData[1]. Unlike the tile-based creators, it sets no TileX or TileY and occupies no tile.
 */
using QuaveRia;
using BlitzEngine;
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
	public static class Objects_Decorative
	{
		public static void CreateMeteorite(float x, float y, float z, float dx, float dy, float dz, int goalx, int goaly)
		{
			Core.Sound.PlaySoundFX(82, (int)x, (int)y); //Fire Ball sound
			
			int i = CreateNewObject();
			GameObjects[i].ModelName = "!SpellBall";
			GameObjects[i].TextureName = "";
			// Uses the same mesh helper as CreateSpellBall, with the subtype fixed at 0.
			GameObjects[i].Entity = MeshControl.CreateSpellBallMesh(0);
			GameObjects[i].X = x;
			GameObjects[i].Y = y;
			GameObjects[i].Z = z;
			GameObjects[i].ObjType = 53;
			GameObjects[i].ID = -1;
			GameObjects[i].Active = 1001;
			GameObjects[i].DX = dx;
			GameObjects[i].DY = dy;
			GameObjects[i].DZ = dz;
			GameObjects[i].ObjData[0] = goalx;
			GameObjects[i].ObjData[1] = goaly;
			GameObjects[i].DestructionType = 1;
		}
	}
}
