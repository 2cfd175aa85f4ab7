/*
 * Drops a timed item icon above the centre of tile (x, y). It creates a fresh object at height 2
 * whose pick-up mesh is chosen by tex and textured with the standard icon sheet. The object gets
 * ObjType 71 and Timer 120. No sound is played and no tile is occupied.
 */
using QuaveRia;
using WAPlayer.Core;
using WAPlayer.Menu;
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
using static WAPlayer.Menu.MenuDefine;

namespace WAPlayer.Adventures
{
	public static class Objects_Deprecated
	{
		public static void CreateUsedItem(int x, int y, int tex)
		{
			int i = CreateNewObject();
			GameObjects[i].X = x + 0.5f;
			GameObjects[i].Y = y + 0.5f;
			GameObjects[i].Z = 2.0f;
			GameObjects[i].ModelName = "!Item";
			GameObjects[i].TextureName = "models/Icons-standard.bmp";
			
			GameObjects[i].Entity = MeshControl.CreatePickUpItemMesh(tex);
			// TextureName only records the file name; the texture actually applied is the already
			// loaded MenuDefine.IconTextureStandard.
			EntityTexture(GameObjects[i].Entity, MenuDefine.IconTextureStandard, 0, 0);
			
			GameObjects[i].ObjType = 71;
			GameObjects[i].ID = -1;
			GameObjects[i].Timer = 120;
		}
	}
}
