/*
 * Runs the per-frame behaviour of four kinds of level objects. Each one overrides Update(i, level,
 * woi), where i is the object's index in GameObjects. NPC logic handles freeze countdowns,
 * exclamation particles, walking toward a goal tile and idle animations. Gate logic writes its
 * activation state into the shared LevelTileLogic grid and plays transition sounds. Ice block
 * logic follows the object in Child and frees it once thawed, and conveyor tail logic spins and
 * pulses while Active is 1001. State is shared through the static GameObjects array,
 * AdventuresCore counters and grids, and animation child 3 of each entity.
 */
using System;
using BlitzEngine;
using Sound = WAPlayer.Core.Sound;
using QuaveRia;
using static QuaveRia.ObjectsWOITypeDefine;
using WAPlayer.Adventures;
using WAPlayer.Core;
using WAPlayer.Menu;

namespace WAPlayer.Adventures.Logic
{
	public abstract class BaseLogic
	{
		/// <summary>
		/// The caller must pass the index of woi in GameObjects as i, because subclasses use i both
		/// to turn the object and to check whether it is the current dialog partner.
		/// </summary>
		public abstract void Update(int i, Level level, WOI woi);
	}
	public class NPCLogic : BaseLogic
	{
		public override void Update(int i, Level level, WOI woi)
		{
			// At Active 1001, a nonzero Indigo makes the NPC 0.2 alpha; otherwise it is fully
			// opaque.
			if (woi.Active == 1001)
			{
				if (woi.Indigo == 0)
				{
					Blitz3D.EntityAlpha(woi.Entity, 1f);
				}
				else
				{
					Blitz3D.EntityAlpha(woi.Entity, 0.2f);
				}
			}
			if (woi.Frozen == 1 || woi.Frozen == 10001 || woi.Frozen == -1)
			{
				if (woi.Frozen == 10001)
				{
					woi.Frozen += 999;
				}
				else
				{
					woi.Frozen *= 1000;
				}
				woi.CurrentAnim = 11;
				Blitz3D.Animate(Blitz3D.GetChild(woi.Entity, 3), 3, 1f, 11, 0f);
				Sound.PlaySoundFX(85, (int)woi.X, (int)woi.Y);
			}
			// A positive countdown that reaches 2 or 10002 thaws the NPC. Frozen returns to 0 and
			// the idle animation 10 resumes, so 1000 takes 998 frames to thaw.
			if (woi.Frozen == 2 || woi.Frozen == 10002)
			{
				woi.Frozen = 0;
				woi.CurrentAnim = 10;
				Blitz3D.Animate(Blitz3D.GetChild(woi.Entity, 3), 1, 0.05f, 10, 0f);
			}
			// While Frozen is above 2 or negative, only the countdown runs, and every movement and
			// animation step below is skipped for that frame.
			if (woi.Frozen > 2 || woi.Frozen < 0)
			{
				woi.Frozen -= 1;
			}
			else
			{
				// A TileTypeCollision of zero means the NPC is not set up yet. The first pass sets
				// its collision masks and snaps both tile pairs to the floored position. If no
				// goal was given, it also makes the current tile the goal.
				if (woi.TileTypeCollision == 0)
				{
					woi.Data10 = -1;
					woi.TileTypeCollision = 23065;
					woi.ObjectTypeCollision = 64;
					woi.TileX = (int)GameMath.Floor(woi.X);
					woi.TileY = (int)GameMath.Floor(woi.Y);
					woi.TileX2 = (int)GameMath.Floor(woi.X);
					woi.TileY2 = (int)GameMath.Floor(woi.Y);
					if (woi.MoveXGoal == 0 && woi.MoveYGoal == 0)
					{
						woi.MoveXGoal = (int)GameMath.Floor(woi.X);
						woi.MoveYGoal = (int)GameMath.Floor(woi.Y);
						woi.CurrentAnim = 10;
					}
				}
				if (woi.Active == 0)
				{
					Blitz3D.HideEntity(woi.Entity);
				}
				else
				{
					Blitz3D.ShowEntity(woi.Entity);
				}
				// Tile distance to the player is computed once here and is reused by the
				// exclamation checks and by idle cases 7 and 8.
				float playerDistance = AdventuresCore.Maximum2(Math.Abs(woi.TileX - GameObjects[AdventuresCore.PlayerObject].TileX), Math.Abs(woi.TileY - GameObjects[AdventuresCore.PlayerObject].TileY));
				// Exclamation holds a particle id from 0 to 99, plus 100 while that particle has
				// been shown. For example, 7 with the player 3 tiles away spawns particle 7 and
				// becomes 107, which drops back to 7 once the distance exceeds 4. At exactly 4,
				// neither branch fires.
				if (woi.Exclamation >= 100 && woi.Exclamation < 200 && playerDistance > 4f)
				{
					woi.Exclamation -= 100;
				}
				if (woi.Exclamation >= 0 && woi.Exclamation < 100 && playerDistance < 4f)
				{
					Particles.AddParticle(woi.Exclamation, (float)woi.TileX + 0.5f, 1.3f, -(float)woi.TileY - 0.5f, 0f, 0.5f, 0f, 0.0125f, 0f, 0f, 0.004f, 0f, -0.0001f, 0f, 150, 3, byte.MaxValue, byte.MaxValue, byte.MaxValue);
					woi.Exclamation += 100;
				}
				if (AdventuresCore.GameMode != AdventuresCore.GameStates.DialogInterchange || MenuDefine.DialogObject1 != i)
				{
					// An unlinked NPC that is not this dialog's partner takes a pending Data10
					// target encoded as x + 200*y. For example, 1203 gives goal (3, 6). Data10 is
					// reset to -1 so the move is issued once.
					if (woi.Linked == -1 && woi.Data10 >= 0)
					{
						woi.MoveXGoal = woi.Data10 % 200;
						woi.MoveYGoal = (int)((double)woi.Data10 / 200.0);
						woi.MovementType = 10;
						woi.Data10 = -1;
					}
				}
				// While this NPC is the dialog partner, it stays at Z 0 and switches to idle
				// animation 10 unless ObjData[8] is 7. It then returns before any movement or idle
				// logic runs.
				if (AdventuresCore.GameMode == AdventuresCore.GameStates.DialogInterchange && MenuDefine.DialogObject1 == i)
				{
					if (woi.CurrentAnim != 10 && woi.ObjData[8] != 7)
					{
						woi.CurrentAnim = 10;
						Blitz3D.Animate(Blitz3D.GetChild(woi.Entity, 3), 1, 0.05f, 10, 0f);
					}
					woi.Z = 0f;
					return;
				}
				if (woi.MovementType > 0)
				{
					// ObjData[9] counts frames in a row with no step in progress while a move is
					// pending. Any active step resets it.
					if (woi.MovementTimer == 0)
					{
						woi.ObjData[9] += 1;
					}
					if (woi.MovementTimer > 0)
					{
						woi.ObjData[9] = 0;
					}
					// After more than 10 such frames, the NPC is treated as stalled. It plays the
					// idle animation and faces the goal tile instead of the direction of its last
					// step.
					if (woi.ObjData[9] > 10)
					{
						Blitz3D.Animate(Blitz3D.GetChild(woi.Entity, 3), 1, 0.05f, 10, 0f);
						woi.CurrentAnim = 10;
						ObjectsCore.TurnObjectTowardDirection(i, -(float)(woi.TileX - woi.MoveXGoal), -(float)(woi.TileY - woi.MoveYGoal), 4, -(int)(woi.YawAdjust));
					}
					else
					{
						if (woi.CurrentAnim != 1)
						{
							// The walk animation is sequence ObjData[6]+1 at speed 0.4, and it is
							// started only once per walk because CurrentAnim is set to 1.
							Blitz3D.Animate(Blitz3D.GetChild(woi.Entity, 3), 1, 0.4f, woi.ObjData[6] + 1, 0f);
							woi.CurrentAnim = 1;
						}
						ObjectsCore.TurnObjectTowardDirection(i, -(float)(woi.TileX - woi.TileX2), -(float)(woi.TileY - woi.TileY2), 4, -(int)(woi.YawAdjust));
					}
					// Movement ends only when no step is in progress and the current tile equals
					// the goal tile.
					if (woi.MovementTimer == 0 && woi.TileX == woi.MoveXGoal && woi.TileY == woi.MoveYGoal)
					{
						woi.MovementType = 0;
						woi.CurrentAnim = 10;
						Blitz3D.Animate(Blitz3D.GetChild(woi.Entity, 3), 1, 0.05f, 10, 0f);
						return;
					}
				}
				else
				{
					// The tens digit of Flying selects the mode. Digit 1 loops animation 11 while
					// facing the step direction, and digit 2 starts animation 13 once.
					if (woi.Flying / 10 == 1)
					{
						if (woi.CurrentAnim != 11)
						{
							Blitz3D.Animate(Blitz3D.GetChild(woi.Entity, 3), 1, 1f, 11, 0f);
							woi.CurrentAnim = 11;
						}
						ObjectsCore.TurnObjectTowardDirection(i, -(float)(woi.TileX - woi.TileX2), -(float)(woi.TileY - woi.TileY2), 10, -(int)(woi.YawAdjust));
						return;
					}
					if (woi.Flying / 10 == 2)
					{
						if (woi.CurrentAnim != 13)
						{
							Blitz3D.Animate(Blitz3D.GetChild(woi.Entity, 3), 3, 2f, 13, 0f);
							woi.CurrentAnim = 13;
							return;
						}
					}
					else
					{
						// The units digit of ObjData[7] sets the facing. 0 turns toward (0, 1), 1
						// tracks the player, and 2 to 5 spin by +0.5, +2, -0.5 or -2 degrees per
						// frame. Because C# % keeps the sign, Yaw stays within (-360, 360).
						switch (woi.ObjData[7] % 10)
						{
						case 0:
							if (woi.Yaw != 0f)
							{
								ObjectsCore.TurnObjectTowardDirection(i, 0f, 1f, 4, 0);
							}
							break;
						case 1:
							ObjectsCore.TurnObjectTowardDirection(i, GameObjects[AdventuresCore.PlayerObject].X - woi.X, GameObjects[AdventuresCore.PlayerObject].Y - woi.Y, 6, -(int)(woi.YawAdjust));
							break;
						case 2:
							woi.Yaw = (woi.Yaw + 0.5f) % 360f;
							break;
						case 3:
							woi.Yaw = (woi.Yaw + 2f) % 360f;
							break;
						case 4:
							woi.Yaw = (woi.Yaw - 0.5f) % 360f;
							break;
						case 5:
							woi.Yaw = (woi.Yaw - 2f) % 360f;
							break;
						}
						// The tens digit of ObjData[7] adds a bob. Digit 1 gives height 0.4, and
						// its timer term wraps every 100 LevelTimer ticks. Digit 2 gives height
						// 0.2 and wraps every 50 ticks.
						if (woi.ObjData[7] / 10 == 1)
						{
							woi.Z = 0.4f * Math.Abs(GameMath.Sin((float)GlobalDefines.LevelTimer * 3.6f % 360f));
						}
						else if (woi.ObjData[7] / 10 == 2)
						{
							woi.Z = 0.2f * Math.Abs(GameMath.Sin((float)GlobalDefines.LevelTimer * 7.2f % 360f));
						}
						// ObjData[8] selects the idle animation behaviour. Most cases start their
						// animation once, mark it in CurrentAnim, and return.
						switch (woi.ObjData[8])
						{
						case 0:
							if (woi.CurrentAnim != 10)
							{
								woi.CurrentAnim = 10;
								Blitz3D.Animate(Blitz3D.GetChild(woi.Entity, 3), 1, 0.05f, 10, 0f);
								return;
							}
							break;
						case 1:
							if (woi.CurrentAnim == 10)
							{
								// From idle there is a 4-in-10 chance, tested only on LevelTimer
								// multiples of 120, of playing animation 8. When that animation
								// stops, the NPC goes back to idle.
								if (GameMath.Rand(1, 10) < 5 && GlobalDefines.LevelTimer % 120 == 0)
								{
									woi.CurrentAnim = 8;
									Blitz3D.Animate(Blitz3D.GetChild(woi.Entity, 3), 3, 0.2f, 8, 0f);
									return;
								}
							}
							else if (!Blitz3D.Animating(Blitz3D.GetChild(woi.Entity, 3)))
							{
								woi.CurrentAnim = 10;
								Blitz3D.Animate(Blitz3D.GetChild(woi.Entity, 3), 1, 0.05f, 10, 0f);
								return;
							}
							break;
						case 2:
							if (woi.CurrentAnim != 15)
							{
								woi.CurrentAnim = 15;
								Blitz3D.Animate(Blitz3D.GetChild(woi.Entity, 3), 2, 0.2f, 15, 0f);
								return;
							}
							break;
						case 3:
							if (woi.CurrentAnim == 10)
							{
								// Animation 9 starts the same way on multiples of 240. It is left
								// by a small random roll on each later frame rather than by the
								// animation ending.
								if (GameMath.Rand(1, 10) < 5 && GlobalDefines.LevelTimer % 240 == 0)
								{
									woi.CurrentAnim = 9;
									Blitz3D.Animate(Blitz3D.GetChild(woi.Entity, 3), 1, 0.4f, 9, 0f);
									return;
								}
							}
							else if (GameMath.Rand(0, 1000) < 2)
							{
								woi.CurrentAnim = 10;
								Blitz3D.Animate(Blitz3D.GetChild(woi.Entity, 3), 1, 0.05f, 10, 0f);
								return;
							}
							break;
						case 4:
							if (woi.CurrentAnim != 9)
							{
								woi.CurrentAnim = 9;
								Blitz3D.Animate(Blitz3D.GetChild(woi.Entity, 3), 1, 0.2f, 9, 0f);
								return;
							}
							break;
						case 5:
							if (woi.CurrentAnim != 12)
							{
								woi.CurrentAnim = 12;
								if (woi.ObjData[7] >= 20)
								{
									Blitz3D.Animate(Blitz3D.GetChild(woi.Entity, 3), 1, 0.4f, 12, 0f);
									return;
								}
								Blitz3D.Animate(Blitz3D.GetChild(woi.Entity, 3), 1, 0.2f, 12, 0f);
								return;
							}
							break;
						case 6:
							if (woi.CurrentAnim != 14)
							{
								woi.CurrentAnim = 14;
								Blitz3D.Animate(Blitz3D.GetChild(woi.Entity, 3), 3, 0.2f, 14, 0f);
								return;
							}
							break;
						case 7:
							// Animation 14 plays forward when the player is more than 3 tiles
							// away. Within 3 tiles it plays backward at -0.4, and CurrentAnim is
							// marked 114 so the two directions don't restart each other.
							if (woi.CurrentAnim != 14 && playerDistance > 3f)
							{
								woi.CurrentAnim = 14;
								Blitz3D.Animate(Blitz3D.GetChild(woi.Entity, 3), 3, 0.4f, 14, 0f);
							}
							if (woi.CurrentAnim != 114 && playerDistance <= 3f)
							{
								woi.CurrentAnim = 114;
								Blitz3D.Animate(Blitz3D.GetChild(woi.Entity, 3), 3, -0.4f, 14, 0f);
								return;
							}
							break;
						case 8:
							// The distance is recomputed here. This case works like case 7, but
							// once the reversed animation has finished it also starts sequence 15.
							playerDistance = AdventuresCore.Maximum2(Math.Abs(woi.TileX - GameObjects[AdventuresCore.PlayerObject].TileX), Math.Abs(woi.TileY - GameObjects[AdventuresCore.PlayerObject].TileY));
							if (woi.CurrentAnim != 14 && playerDistance > 3f)
							{
								woi.CurrentAnim = 14;
								Blitz3D.Animate(Blitz3D.GetChild(woi.Entity, 3), 3, 0.4f, 14, 0f);
							}
							if (woi.CurrentAnim != 114 && playerDistance <= 3f)
							{
								woi.CurrentAnim = 114;
								Blitz3D.Animate(Blitz3D.GetChild(woi.Entity, 3), 3, -0.4f, 14, 0f);
							}
							if (woi.CurrentAnim == 114 && !Blitz3D.Animating(Blitz3D.GetChild(woi.Entity, 3)))
							{
								Blitz3D.Animate(Blitz3D.GetChild(woi.Entity, 3), 3, 0.4f, 15, 0f);
								return;
							}
							break;
						case 9:
							if (woi.CurrentAnim == 10)
							{
								// Animation 11 occasionally starts from idle. If ObjData[0] is
								// below 10, ObjData[7] also gains 20, which moves its tens digit
								// up by two and changes the bob above.
								if (GameMath.Rand(1, 10) < 5 && GlobalDefines.LevelTimer % 240 == 0)
								{
									woi.CurrentAnim = 11;
									Blitz3D.Animate(Blitz3D.GetChild(woi.Entity, 3), 1, 0.4f, 11, 0f);
									if (woi.ObjData[0] < 10)
									{
										woi.ObjData[7] += 20;
										return;
									}
								}
							}
							else if (GlobalDefines.LevelTimer % 120 == 0)
							{
								// On the next LevelTimer multiple of 120, the NPC returns to idle,
								// ObjData[7] is lowered by 20, and Z is reset.
								woi.CurrentAnim = 10;
								Blitz3D.Animate(Blitz3D.GetChild(woi.Entity, 3), 1, 0.05f, 10, 0f);
								woi.ObjData[7] -= 20;
								woi.Z = 0f;
								return;
							}
							break;
						case 10:
							if (woi.CurrentAnim != 11)
							{
								woi.CurrentAnim = 11;
								// With ObjData[7] at 20 or more, animation 11 runs at double speed
								// (0.4 instead of 0.2).
								if (woi.ObjData[7] >= 20)
								{
									Blitz3D.Animate(Blitz3D.GetChild(woi.Entity, 3), 1, 0.4f, 11, 0f);
									return;
								}
								Blitz3D.Animate(Blitz3D.GetChild(woi.Entity, 3), 1, 0.2f, 11, 0f);
								return;
							}
							break;
						}
					}
				}
			}
		}
	}
	public class GateLogic : BaseLogic
	{
		public override void Update(int i, Level level, WOI woi)
		{
			// A missing ID is derived from ObjData[0] and ObjData[1]. For example, 2 and 3 give
			// 500 + 10 + 3 = 513.
			if (woi.ID == -1)
			{
				woi.ID = 500 + woi.ObjData[0] * 5 + woi.ObjData[1];
			}
			// The logic tile is shifted from the floored position by an offset chosen from exact
			// SubType and YawAdjust pairs. Other pairs use the floored position itself, and
			// SubType 9 keeps whatever tile it already has.
			if (woi.SubType == 1 && woi.YawAdjust == 90f)
			{
				woi.TileX = (int)GameMath.Floor(woi.X);
				woi.TileY = (int)GameMath.Floor(woi.Y) - 1;
			}
			else if (woi.SubType == 1 && woi.YawAdjust == 315f)
			{
				woi.TileX = (int)GameMath.Floor(woi.X);
				woi.TileY = (int)GameMath.Floor(woi.Y) + 1;
			}
			else if (woi.SubType == 1 && woi.YawAdjust == 45f)
			{
				woi.TileX = (int)GameMath.Floor(woi.X) + 1;
				woi.TileY = (int)GameMath.Floor(woi.Y);
			}
			else if (woi.SubType == 2 && woi.YawAdjust == 0f)
			{
				woi.TileX = (int)GameMath.Floor(woi.X);
				woi.TileY = (int)GameMath.Floor(woi.Y) - 1;
			}
			else if (woi.SubType == 2 && woi.YawAdjust == 90f)
			{
				woi.TileX = (int)GameMath.Floor(woi.X) - 1;
				woi.TileY = (int)GameMath.Floor(woi.Y) - 1;
			}
			else if (woi.SubType == 2 && woi.YawAdjust == 180f)
			{
				woi.TileX = (int)GameMath.Floor(woi.X) - 1;
				woi.TileY = (int)GameMath.Floor(woi.Y);
			}
			else if (woi.SubType == 3 && woi.YawAdjust == 90f)
			{
				woi.TileX = (int)GameMath.Floor(woi.X);
				woi.TileY = (int)GameMath.Floor(woi.Y) - 1;
			}
			else if (woi.SubType == 3 && woi.YawAdjust == 315f)
			{
				woi.TileX = (int)GameMath.Floor(woi.X);
				woi.TileY = (int)GameMath.Floor(woi.Y) + 1;
			}
			else if (woi.SubType == 3 && woi.YawAdjust == 45f)
			{
				woi.TileX = (int)GameMath.Floor(woi.X) + 1;
				woi.TileY = (int)GameMath.Floor(woi.Y);
			}
			else if (woi.SubType == 4 && woi.YawAdjust == 90f)
			{
				woi.TileX = (int)GameMath.Floor(woi.X);
				woi.TileY = (int)GameMath.Floor(woi.Y) - 1;
			}
			else if (woi.SubType == 4 && woi.YawAdjust == 315f)
			{
				woi.TileX = (int)GameMath.Floor(woi.X);
				woi.TileY = (int)GameMath.Floor(woi.Y) + 1;
			}
			else if (woi.SubType == 4 && woi.YawAdjust == 45f)
			{
				woi.TileX = (int)GameMath.Floor(woi.X) + 1;
				woi.TileY = (int)GameMath.Floor(woi.Y) + 1;
			}
			else if (woi.SubType != 9)
			{
				woi.TileX = (int)GameMath.Floor(woi.X);
				woi.TileY = (int)GameMath.Floor(woi.Y);
			}
			bool objectOnTile = false;
			bool autoActivate = false;
			// The loop checks whether any object of type 350 stands on the gate's tile.
			for (int i2 = 0; i2 <= ObjectsWOITypeDefine.NofObjects - 1; i2++)
			{
				if (GameObjects[i2].ObjType == 350 && woi.TileX == (int)GameMath.Floor(GameObjects[i2].X) && woi.TileY == (int)GameMath.Floor(GameObjects[i2].Y))
				{
					objectOnTile = true;
				}
			}
			// For example, with ActivationSpeed 5, an Active value of 19 clears the tile to 0
			// unless a type-350 object stands on it. At 20 or more, the tile is set to 1 and every
			// type-350 object on it is destroyed.
			if (woi.Active < 4 * woi.ActivationSpeed)
			{
				if (AdventuresCore.LevelTileLogic[woi.TileX, woi.TileY] != 0 && !objectOnTile)
				{
					AdventuresCore.LevelTileLogic[woi.TileX, woi.TileY] = 0;
				}
			}
			else
			{
				if (AdventuresCore.LevelTileLogic[woi.TileX, woi.TileY] != 1)
				{
					AdventuresCore.LevelTileLogic[woi.TileX, woi.TileY] = 1;
				}
				if (objectOnTile)
				{
					for (int i3 = 0; i3 <= ObjectsWOITypeDefine.NofObjects - 1; i3++)
					{
						if (GameObjects[i3].ObjType == 350 && woi.TileX == (int)GameMath.Floor(GameObjects[i3].X) && woi.TileY == (int)GameMath.Floor(GameObjects[i3].Y))
						{
							ObjectsCore.DestroyObject(GameObjects[i3], 0);
						}
					}
				}
			}
			autoActivate = false;
			// SubType 9 activates itself unless an object matching ObjData[4], [5] or [6] is
			// nearby.
			if (woi.SubType == 9)
			{
				autoActivate = true;
			}
			if (woi.SubType == 9)
			{
				for (int i4 = 4; i4 <= 6; i4++)
				{
					for (int i5 = 0; i5 <= ObjectsWOITypeDefine.NofObjects - 1; i5++)
					{
						int objType = GameObjects[i5].ObjType;
						// A positive entry matches an object's ID, and a negative entry matches
						// its ObjType, so -110 matches type 110. A zero entry matches the fixed
						// list of types shown here.
						if ((woi.ObjData[i4] <= 0 || woi.ObjData[i4] != GameObjects[i5].ID) && (woi.ObjData[i4] >= 0 || woi.ObjData[i4] != -GameObjects[i5].ObjType) && (woi.ObjData[i4] != 0 || (objType != 1 && objType != 110 && objType != 120 && objType != 150 && objType != 220 && objType != 250 && objType != 260 && objType != 290 && objType != 330 && objType != 370 && objType != 380 && objType != 390 && objType != 400 && objType != 420 && objType != 422 && objType != 423 && objType != 430 && objType != 431 && objType != 432 && objType != 433 && objType != 472)))
						{
							continue;
						}
						// Nearby means within 2 tiles on both axes.
						if (Math.Abs(woi.TileX - GameObjects[i5].TileX) < 3 && Math.Abs(woi.TileY - GameObjects[i5].TileY) < 3)
						{
							// ActivationType 17 to 20 each ignore one edge at distance 2. For
							// example, 17 skips objects whose TileY is two less than the gate's.
							if (woi.ActivationType != 17 || woi.TileY - GameObjects[i5].TileY != 2)
							{
								if (woi.ActivationType != 19 || woi.TileY - GameObjects[i5].TileY != -2)
								{
									if (woi.ActivationType != 18 || woi.TileX - GameObjects[i5].TileX != -2)
									{
										if (woi.ActivationType != 20 || woi.TileX - GameObjects[i5].TileX != 2)
										{
											// A matching object deactivates the gate and reloads
											// the delay in ObjData[8] from ObjData[7]. It also
											// cancels auto-activation for this frame.
											ObjectsCore.DeactivateObject(woi);
											woi.ObjData[8] = woi.ObjData[7];
											autoActivate = false;
										}
									}
								}
							}
						}
					}
				}
			}
			if (autoActivate)
			{
				// With nothing nearby, the delay drops by one each frame and the gate activates
				// once it reaches zero. For example, ObjData[7] = 30 reopens the gate 30 frames
				// after the object leaves.
				if (woi.ObjData[8] > 0)
				{
					woi.ObjData[8] -= 1;
				}
				if (woi.ObjData[8] <= 0)
				{
					ObjectsCore.ActivateObject(woi);
				}
			}
			// Transitions are detected by comparing the parity of LastActive and Active: even to
			// odd plays one sound, and odd to even plays another. This first case needs a
			// LastActive above 0.
			if (woi.LastActive % 2 == 0 && woi.LastActive > 0 && woi.Active % 2 == 1)
			{
				if (woi.SubType == 0)
				{
					Sound.PlaySoundFX(36, woi.TileX, woi.TileY);
				}
				else
				{
					Sound.PlaySoundFX(37, woi.TileX, woi.TileY);
				}
			}
			// SubType 9 also plays sound 39 on an even-to-odd change once LevelTimer is past 10,
			// and this includes a change from LastActive 0.
			if (woi.LastActive % 2 == 0 && woi.Active % 2 == 1 && woi.SubType == 9 && GlobalDefines.LevelTimer > 10)
			{
				Sound.PlaySoundFX(39, woi.TileX, woi.TileY);
			}
			if (woi.LastActive % 2 == 1 && woi.Active % 2 == 0)
			{
				if (woi.SubType == 0)
				{
					Sound.PlaySoundFX(35, woi.TileX, woi.TileY);
					return;
				}
				if (woi.SubType == 9)
				{
					Sound.PlaySoundFX(38, woi.TileX, woi.TileY);
					return;
				}
				Sound.PlaySoundFX(37, woi.TileX, woi.TileY);
			}
		}
	}
	public class IceBlockLogic : BaseLogic
	{
		public override void Update(int i, Level level, WOI woi)
		{
			// ObjData[3] == 1 marks a floating bubble. Every bubble's update adds one to the
			// shared GlobalFloingBubbleCounter, so several bubbles advance it faster. Standing on
			// a tile whose logic value is 1 jumps the counter to 4998, just short of the 5000
			// threshold below.
			if (woi.ObjData[3] == 1)
			{
				if (AdventuresCore.LevelTileLogic[(int)GameMath.Floor(woi.X), (int)GameMath.Floor(woi.Y)] == 1 && AdventuresCore.GlobalFloingBubbleCounter < 4998)
				{
					AdventuresCore.GlobalFloingBubbleCounter = 4998;
				}
				AdventuresCore.GlobalFloingBubbleCounter++;
				Blitz3D.TurnEntity(woi.Entity, 0.1f, 0.15f, 0.27f, false);
				// While the counter is between 1 and 5000, a child at 10899 is set back to 10900,
				// which holds its NPC freeze countdown in place. Otherwise, any child value above
				// 10002 drops to 10002, and the NPC logic then thaws it.
				if (AdventuresCore.GlobalFloingBubbleCounter > 1 && AdventuresCore.GlobalFloingBubbleCounter < 5000)
				{
					if (GameObjects[woi.Child].Frozen == 10899)
					{
						GameObjects[woi.Child].Frozen = 10900;
					}
				}
				else if (GameObjects[woi.Child].Frozen > 10002)
				{
					GameObjects[woi.Child].Frozen = 10002;
				}
				// The bubble turns fully opaque during the last 60 ticks per bubble before 5000.
				// For example, with 2 bubbles it becomes opaque above 4880.
				if (AdventuresCore.GlobalFloingBubbleCounter > 5000 - 60 * AdventuresCore.NofFloingBubbles)
				{
					Blitz3D.EntityAlpha(woi.Entity, 1f);
				}
				else
				{
					Blitz3D.EntityAlpha(woi.Entity, 0.5f);
				}
			}
			// The block tracks the position of the object it holds.
			int child = woi.Child;
			woi.X = GameObjects[child].X;
			woi.Y = GameObjects[child].Y;
			// A child at Frozen 0 has thawed, so the block releases it. The child's tiles are
			// vacated and its current tile is re-occupied. The child is then linked to the block's
			// data through command 62, the block is destroyed, and the end-of-move tile check runs
			// for the child.
			if (GameObjects[woi.Child].Frozen == 0)
			{
				Sound.PlaySoundFX(84, (int)woi.X, (int)woi.Y);
				GameObjects[child].Frozen = 1;
				Objects_Tiles.VacateObjectTile(child);
				if (GameObjects[child].MovementTimer > 0)
				{
					// If the child is mid-step, TileX2/TileY2 are copied into TileX/TileY so the
					// second Vacate call clears the destination tile too. The current tile is then
					// restored.
					int tileX = GameObjects[child].TileX;
					int tileY = GameObjects[child].TileY;
					GameObjects[child].TileX = GameObjects[child].TileX2;
					GameObjects[child].TileY = GameObjects[child].TileY2;
					Objects_Tiles.VacateObjectTile(child);
					GameObjects[child].TileX = tileX;
					GameObjects[child].TileY = tileY;
				}
				GameObjects[child].Frozen = 0;
				Objects_Tiles.OccupyObjectTile(child, GameObjects[child].TileX, GameObjects[child].TileY);
				if (GameObjects[woi.Child].ObjType == 110)
				{
					GameObjects[woi.Child].ObjData[1] = woi.ObjData[0];
					Commands.ActivateCommand(62, GameObjects[woi.Child].ID, -1, GameObjects[woi.Child].ObjData[1], -1);
				}
				// Child is cleared before the block is destroyed. The local variable child keeps
				// the index for the tile check that follows.
				woi.Child = -1;
				ObjectsCore.DestroyObject(woi, 0);
				Objects_Tiles.EndMoveTileCheck(child, GameObjects[child].TileX, GameObjects[child].TileY);
			}
			if (woi.ObjData[3] == 1)
			{
				ObjectsCore.FloingBubbleFlag = true;
			}
		}
	}
	public class ConveyorTailLogic : BaseLogic
	{
		public override void Update(int i, Level level, WOI woi)
		{
			if (woi.Active == 1001)
			{
				int dirX = 0;
				int dirY = 0;
				// Adding 40 before % 4 keeps direction values down to -40 non-negative. For
				// example, -1 gives 39 % 4 = 3, which is (-1, 0), and 0 to 3 map to up, right,
				// down and left.
				switch ((woi.ObjData[2] + 40) % 4)
				{
				case 0:
					dirX = 0;
					dirY = -1;
					break;
				case 1:
					dirX = 1;
					dirY = 0;
					break;
				case 2:
					dirX = 0;
					dirY = 1;
					break;
				case 3:
					dirX = -1;
					dirY = 0;
					break;
				}
				if (woi.ObjData[4] == 3)
				{
					// Type 3 turns toward the movement direction with a 180-degree adjustment.
					ObjectsCore.TurnObjectTowardDirection(i, dirX, dirY, 6, 180);
				}
				if (woi.ObjData[4] == (int)ConveyorTypes.CLOUD)
				{
					// The cloud type spins by ObjData[9]/10 degrees per frame.
					woi.Yaw = (woi.Yaw + woi.ObjData[9] / 10f) % 360f;
				}
				if (woi.ObjData[4] == (int)ConveyorTypes.CLOUD)
				{
					// The scale pulses between 0.805 and 0.995 times a base of 1.5 for clouds or
					// 0.8 for other types. The timer term repeats every 90 LevelTimer ticks.
					woi.XScale = 1.5f * (0.9f + 0.095f * GameMath.Sin((float)(GlobalDefines.LevelTimer * 4 % 360)));
					woi.YScale = 1.5f * (0.9f + 0.095f * GameMath.Sin((float)(GlobalDefines.LevelTimer * 4 % 360)));
				}
				else
				{
					woi.XScale = 0.8f * (0.9f + 0.095f * GameMath.Sin((float)(GlobalDefines.LevelTimer * 4 % 360)));
					woi.YScale = 0.8f * (0.9f + 0.095f * GameMath.Sin((float)(GlobalDefines.LevelTimer * 4 % 360)));
				}
				woi.ZScale = 1f;
			}
			// Setting Active to 0 removes the tail by clearing Exists.
			if (woi.Active == 0)
			{
				woi.Exists = false;
			}
		}
	}
}
