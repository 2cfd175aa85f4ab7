/*
 * Holds a transporter step and a spell-ball spawner. ActivateTransporter reads the facing from
 * ObjData[2] and moves the transporter one tile onto an allowed tile. It may carry a push object
 * standing on it by linking the two, or otherwise reverses its facing. CreateSpellBall allocates a
 * projectile object, storing its owner in Status and its goal, start tile and flags in ObjData
 * slots. Timer and subtype are adjusted for particular adventures.
 */
using QuaveRia;
using WAPlayer.Core;
using WAPlayer.Menu;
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
	public static class Objects_WA1
	{
		public static void ActivateTransporter(int i)
		{
			// A Frozen value above 10000 blocks activation entirely.
			if (GameObjects[i].Frozen > 10000)
			{
				return;
			}
			// Status is set to 1 below when a move starts, so a transporter already in motion is
			// not restarted.
			if(GameObjects[i].Active < 1001 || GameObjects[i].Status == 1) //if already running or not active, ignore
			{
				return;
			}
			int curx = GameObjects[i].TileX, cury = GameObjects[i].TileY; //Store transporter's position
			int nx = 0, ny = 0; //normalized dx and dy; used to quickly determine which way the transporter points
			// Adding 40 keeps the C# remainder non-negative for facings down to -40, e.g.
			// ObjData[2] = -1 gives 39 % 4 = 3 and a step of +1 in x; below -40 no case matches
			// and the step stays (0, 0).
			switch((GameObjects[i].ObjData[2] + 40) % 4) //data[2] = z rotation, so it's the direction the transporter is pointing
			{
				case 0:
					nx = 0;
					ny = -1;
					break;
				case 1:
					nx = -1;
					ny = 0;
					break;
				case 2:
					nx = 0;
					ny = 1;
					break;
				case 3:
					nx = 1;
					ny = 0;
					break;
			}
			bool cont = false;
			// cont only matters when the target's object logic is 16: the transporter must then be
			// unlinked or linked to the player.
			if (GameObjects[i].LinkBack == -1) { cont = true; } else if (GameObjects[i].LinkBack == PlayerObject) { cont = true; }
			// && binds tighter than ||, so the target's level logic must be 2 or 5, and its object
			// logic must be 0, or 16 when cont holds.
			if ((LevelTileLogic[curx + nx, cury + ny] == 2 || LevelTileLogic[curx + nx, cury + ny] == 5) && (ObjectTileLogic[curx + nx, cury + ny] == 0 || ObjectTileLogic[curx + nx, cury + ny] == 16 && cont != false))
			{
				bool _hasDummy = false;
				int _dummyArrayNum = -1;
				// Scans every slot for a push object on the transporter's tile that is not moving;
				// the last match in slot order decides, and when ObjData[8] is positive a match
				// with a different ID clears the flag. The Linked == -1 test is on the
				// transporter, not on the scanned object.
				for (int _o = 0; _o < NofObjects; _o++)
				{
					if (GameObjects[_o].Exists == true && GameObjects[_o].ButtonPush && i != _o && GameObjects[_o].TileX == GameObjects[i].TileX && GameObjects[_o].TileY == GameObjects[i].TileY && GameObjects[_o].MovementTimer == 0 && GameObjects[i].Linked == -1)
					{
						_hasDummy = true;
						_dummyArrayNum = _o;
						if (GameObjects[i].ObjData[8] > 0 && GameObjects[_o].ID != GameObjects[i].ObjData[8])
						{
							_hasDummy = false;
						}
					}
				}
				GameObjects[i].Status = 1;
				// The level logic of the tile being left is restored from ObjData[9].
				LevelTileLogic[curx, cury] = GameObjects[i].ObjData[9];
				Sound.PlaySoundFX (40, curx, cury);
				GameObjects[i].MovementSpeed = 50;
				MoveObjectToTile(i, curx + nx, cury + ny);
				if (_hasDummy == true)
				{
					// Links both ways, rider to transporter and LinkBack to rider, then registers
					// the rider on the destination tile.
					GameObjects[_dummyArrayNum].Linked = i;
					GameObjects[i].LinkBack = _dummyArrayNum;
					OccupyObjectTile(GameObjects[i].LinkBack, curx + nx, cury + ny);
				}
			}
			else
			{
				// Blocked: adding 2 flips the facing (0↔2, 1↔3), e.g. facing 3 (+x) becomes 1
				// (-x), so the next activation tries the opposite way.
				GameObjects[i].ObjData[2] = (GameObjects[i].ObjData[2] + 2) % 4;
			}
		}
		
		public static void CreateSpellBall(float x, float y, float z, float dx, float dy, int subtype, int goalx, int goaly, int player, int timer, bool fromPrism = false, bool isHoming = false)
		{
			//AdventurePort: Replicate spell ball 057; Adventure 223 (aSpellsQuestEpisode)
			if (AdventureVersion == "096" && subtype == 0)
			{
				isHoming = true;
				subtype = 1;
			}
			// Negative start coordinates return before any sound or allocation.
			if (x < 0 || y < 0) { return; }
			if (fromPrism == false)
			{
				// Owner -99 plays the sound at the player object's truncated position instead of
				// at the ball's start.
				if (player == -99)
				{
					Core.Sound.PlaySoundFX(82, (int)GameObjects[PlayerObject].X, (int)GameObjects[PlayerObject].Y); //Fire Ball sound
				}
				else
				{
					Core.Sound.PlaySoundFX(82, (int)x, (int)y); //Fire Ball sound
				}
			}

			int i = CreateNewObject();
			GameObjects[i].ModelName = "!SpellBall";
			GameObjects[i].TextureName = "";
			GameObjects[i].Entity = MeshControl.CreateSpellBallMesh(subtype);
			if (player == -99) //minion was defeated and it used this code to defeat itself
			{
				// The mesh is stretched tenfold along the axis of travel, world Z when dx is 0 and
				// world X when dy is 0; if both are non-zero it keeps its shape.
				if (dx == 0.0f) { ScaleMesh(GameObjects[i].Entity, 0.3f, 0.3f, 10.0f); }
				else if (dy == 0.0f) { ScaleMesh(GameObjects[i].Entity, 10.0f, 0.3f, 0.3f); }
				GameObjects[i].ObjData[8] = -99;
				// After flagging ObjData[8], the owner is reset to 0, so Status never holds -99.
				player = 0;
			}
			GameObjects[i].X = x;
			GameObjects[i].Y = y;
			GameObjects[i].Z = z;
			GameObjects[i].TileX = (int)Floor(x);
			GameObjects[i].TileY = (int)Floor(y);
			GameObjects[i].ObjType = 50;
			GameObjects[i].SubType = subtype;
			GameObjects[i].ID = -1;
			GameObjects[i].Status = player;
			GameObjects[i].Active = 1001;
			GameObjects[i].DX = dx;
			GameObjects[i].DY = dy;
			GameObjects[i].TileTypeCollision = 32317; //all
			GameObjects[i].ObjectTypeCollision = -1; //all
			GameObjects[i].ObjData[0] = goalx;
			GameObjects[i].ObjData[1] = goaly;
			// The start tile goes into ObjData[2] and ObjData[3], beside the goal in ObjData[0]
			// and ObjData[1].
			GameObjects[i].ObjData[2] = GameObjects[i].TileX;
			GameObjects[i].ObjData[3] = GameObjects[i].TileY;
			if (fromPrism == true)
			{
				GameObjects[i].ObjData[7] = 1;
			}
			if(isHoming == true)
			{
				GameObjects[i].ObjData[9] = 1;
			}
			// For example, a timer of 60 becomes 120.
			if (WAEpisode == Episodes.A2 && AdventureCurrentNumber >= 212 && AdventureCurrentNumber <= 214) //CrossBow 17 14 burn timer long, to get player in aDeepCents
			{ timer *= 2; }
			GameObjects[i].Timer = timer;
		}
	}
}
