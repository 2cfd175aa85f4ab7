/*
 * Runs one frame of behaviour for a single game object, covering fade, freeze, first-frame setup,
 * texture choice by ObjData[2], showing or hiding, and queued Data10 moves. When not moving,
 * flying or in its own dialog, it turns with the player and, if ObjData[6] is set, runs a timed
 * shot cycle that spawns spell balls toward the player. Every frame it also deactivates matching
 * objects on a tile flagged with bit 16 and plays a step sound when a move begins. ObjData[3]
 * holds the previous frame's MovementTimer for that check, and ObjData[4] and ObjData[5] hold the
 * aim of a shot.
 */
namespace WAPlayer.Adventures.Logic
{
	using System;

	using BlitzEngine;
	using Sound = WAPlayer.Core.Sound;

	using QuaveRia;
	using static QuaveRia.ObjectsWOITypeDefine;

	using WAPlayer.Core;
	using WAPlayer.Menu;

	public class TrollLogic : BaseLogic
	{
		public override void Update(int i, Level level, WOI woi)
		{
			if (woi.Active == 1001)
			{
				if (woi.Indigo == 0)
				{
					Blitz3D.EntityAlpha(woi.Entity, 1F);
				}
				else
				{
					Blitz3D.EntityAlpha(woi.Entity, 0.2F);
				}
			}

			// Starting a freeze rescales 1, -1 and 10001 to 1000, -1000 and 11000 and plays sound
			// 114. The value then counts down below with an early return.
			if (woi.Frozen == 1 || woi.Frozen == 10001 || woi.Frozen == -1)
			{
				if (woi.Frozen == 10001)
				{
					woi.Frozen += 999;
				}
				else
				{
					woi.Frozen = 1000 * woi.Frozen;
				}

				Blitz3D.AnimateMD2(woi.Entity, 3, 0.5F, 121, 135, 0);
				Sound.PlaySoundFX(114, (int)woi.X, (int)woi.Y);
			}

			// Leaving the freeze also reloads Timer from ObjData[7], so the shot cycle restarts
			// from its full delay.
			if (woi.Frozen == 2 || woi.Frozen == 10002)
			{
				Blitz3D.AnimateMD2(woi.Entity, 2, 0.005F, 81, 82, 0);
				woi.CurrentAnim = 10;
				woi.Timer = woi.ObjData[7];
				woi.Frozen = 0;
			}

			if (woi.Frozen > 2 || woi.Frozen <= -1)
			{
				woi.Frozen--;
				return;
			}

			if (woi.TileTypeCollision == 0)
			{
				woi.Data10 = -1;
				woi.TileTypeCollision = 23065;
				woi.ObjectTypeCollision = 80;
				woi.TileX = (int)GameMath.Floor(woi.X);
				woi.TileY = (int)GameMath.Floor(woi.Y);
				woi.TileX2 = (int)GameMath.Floor(woi.X);
				woi.TileY2 = (int)GameMath.Floor(woi.Y);

				if (woi.MoveXGoal == 0 && woi.MoveYGoal == 0)
				{
					woi.MoveXGoal = (int)GameMath.Floor(woi.X);
					woi.MoveYGoal = (int)GameMath.Floor(woi.Y);
					Blitz3D.AnimateMD2(woi.Entity, 2, 0.005F, 81, 82, 0);
					woi.CurrentAnim = 10;
				}
			}

			if (woi.ObjData[2] > 0)
			{
				// Only eight textures are indexed: ObjData[2] = 10 selects ThwartTexture[2].
				Blitz3D.EntityTexture(woi.Entity, GlobalGraphicsDefine.ThwartTexture[woi.ObjData[2] % 8], 0, 0);
			}

			if (woi.Active == 0)
			{
				Blitz3D.HideEntity(woi.Entity);
			}
			else
			{
				Blitz3D.ShowEntity(woi.Entity);
			}

			float objectDistance = AdventuresCore.Maximum2(Math.Abs(woi.TileX - GameObjects[AdventuresCore.PlayerObject].TileX), Math.Abs(woi.TileY - GameObjects[AdventuresCore.PlayerObject].TileY));

			if (!(AdventuresCore.GameMode == AdventuresCore.GameStates.DialogInterchange && MenuDefine.DialogObject1 == i))
			{
				if (woi.Linked == -1 && woi.Data10 >= 0)
				{
					woi.MoveXGoal = woi.Data10 % 200;
					woi.MoveYGoal = woi.Data10 / 200;
					woi.MovementType = 10;
					woi.Data10 = -1;
				}
			}

			if (AdventuresCore.GameMode == AdventuresCore.GameStates.DialogInterchange && MenuDefine.DialogObject1 == i)
			{
				if (woi.CurrentAnim != 10 && woi.ObjData[8] != 7)
				{
					woi.CurrentAnim = 10;
				}
			}
			else if (woi.MovementType > 0)
			{
				if (woi.MovementTimer == 0)
				{
					woi.ObjData[9]++;
				}

				if (woi.MovementTimer > 0)
				{
					woi.ObjData[9] = 0;
				}

				if (woi.ObjData[9] > 10)
				{
					Blitz3D.AnimateMD2(woi.Entity, 2, 0.005F, 81, 82, 0F);
					woi.CurrentAnim = 10;
					// The direction vectors here are object minus target, the reverse of
					// KaboomLogic's target minus object.
					_ = ObjectsCore.TurnObjectTowardDirection(i, woi.TileX - woi.MoveXGoal, woi.TileY - woi.MoveYGoal, 4, (int)-woi.YawAdjust);
				}
				else
				{
					if (woi.CurrentAnim != 1)
					{
						if (woi.ObjData[1] == 1)
						{
							Blitz3D.AnimateMD2(woi.Entity, 2, 1F, 42, 79, 0);
						}
						else
						{
							Blitz3D.AnimateMD2(woi.Entity, 2, 1F, 2, 39, 0);
						}

						woi.CurrentAnim = 1;
					}

					_ = ObjectsCore.TurnObjectTowardDirection(i, woi.TileX - woi.TileX2, woi.TileY - woi.TileY2, 4, (int)-woi.YawAdjust);
				}

				if (woi.MovementTimer == 0 && woi.TileX == woi.MoveXGoal && woi.TileY == woi.MoveYGoal)
				{
					woi.MovementType = 0;
					woi.CurrentAnim = 10;
					Blitz3D.AnimateMD2(woi.Entity, 2, 0.005F, 81, 82, 0);
				}
			}
			else if (woi.Flying / 10 == 1)
			{
				if (woi.CurrentAnim != 11)
				{
					woi.CurrentAnim = 11;
				}

				_ = ObjectsCore.TurnObjectTowardDirection(i, woi.TileX - woi.TileX2, woi.TileY - woi.TileY2, 10, (int)-woi.YawAdjust);
			}
			else if (woi.Flying / 10 == 2)
			{
				if (woi.CurrentAnim != 13)
				{
					woi.CurrentAnim = 13;
				}
			}
			else
			{
				// The turn happens only while the player object has ObjType 1 and an index below
				// NofObjects. Otherwise the object turns 180 degrees once, and Status 1 keeps that
				// from repeating.
				if (GameObjects[AdventuresCore.PlayerObject].ObjType == 1 && AdventuresCore.PlayerObject < NofObjects)
				{
					_ = ObjectsCore.TurnObjectTowardDirection(i, -GameObjects[AdventuresCore.PlayerObject].X + woi.X, -GameObjects[AdventuresCore.PlayerObject].Y + woi.Y, 6, (int)-woi.YawAdjust);
				}
				else if (woi.Status == 0)
				{
					woi.Yaw += 180;
					woi.Status = 1;
				}

				// Timer counts down one per frame and the cycle runs below zero. At -1 the attack
				// animation starts, at -10 the unit vector toward the player is stored scaled by
				// 10000, at -30 the shot fires, and at -40 Timer reloads from ObjData[7].
				if (woi.ObjData[6] > 0 && woi.Active == 1001 && woi.Indigo == 0)
				{
					float shotX = GameObjects[AdventuresCore.PlayerObject].X - woi.X;
					float shotY = GameObjects[AdventuresCore.PlayerObject].Y - woi.Y;
					float divider = GameMath.CalculateDistance(shotX, shotY, 0, 0);
					shotX /= divider;
					shotY /= divider;
					woi.Timer--;

					if (woi.Timer < 0)
					{
						// The aim is stored at -10 and read back at -30, so the shot goes where
						// the player was 20 frames before it fires.
						if (woi.Timer == -10)
						{
							woi.ObjData[4] = (int)(shotX * 10000);
							woi.ObjData[5] = (int)(shotY * 10000);
						}

						if (woi.Timer == -1)
						{
							Blitz3D.AnimateMD2(woi.Entity, 3, 1F, 81, 119, 1);
						}

						if (woi.Timer == -40)
						{
							woi.Timer = woi.ObjData[7];
						}

						// Dividing by 5000 doubles the stored unit vector. For a player due east,
						// shotX is 2, so the tile checked is TileX + 2 and the ball starts at
						// TileX + 1.7 with x speed 0.2. The sounds play even when the checked tile
						// blocks the ball.
						if (woi.Timer == -30)
						{
							shotX = woi.ObjData[4] / 5000F;
							shotY = woi.ObjData[5] / 5000F;
							int x = (int)Math.Round(woi.TileX + shotX);
							int y = (int)Math.Round(woi.TileY + shotY);

							if (AdventuresCore.LevelTileLogic[x, y] != 1)
							{
								Objects_WA1.CreateSpellBall(woi.TileX + (0.5F + (0.6F * shotX)), woi.TileY + (0.5F + (0.6F * shotY)), 1.1F, 0.1F * shotX, 0.1F * shotY, 4, -1, -1, 0, 300, false, false);
							}

							Sound.PlaySoundFX(103, woi.TileX, woi.TileY);
							Sound.PlaySoundFX(113, (int)woi.X, (int)woi.Y);
						}
					}
				}
			}

			// On a tile with bit 16, every active object with ObjType 170 to 179 on this tile
			// plays sound 107, clears bit 16 and is deactivated with activation speed 20.
			if ((AdventuresCore.ObjectTileLogic[woi.TileX, woi.TileY] & 16) > 0)
			{
				for (int p = 0; p < NofObjects; p++)
				{
					if (GameObjects[p].ObjType / 10 == 17 && GameObjects[p].Active == 1001 && GameObjects[p].TileX == woi.TileX && GameObjects[p].TileY == woi.TileY)
					{
						Sound.PlaySoundFX(107, (int)woi.X, (int)woi.Y);
						AdventuresCore.ObjectTileLogic[woi.TileX, woi.TileY] -= 16;
						GameObjects[p].ActivationType = 0;
						GameObjects[p].ActivationSpeed = 20;
						_ = ObjectsCore.DeactivateObject(GameObjects[p]);
					}
				}
			}

			// Sound 106 plays only on the frame MovementTimer turns nonzero after being 0 the
			// frame before, which is why ObjData[3] is refreshed last.
			if (woi.MovementTimer > 0 && woi.ObjData[3] == 0)
			{
				Sound.PlaySoundFX(106, (int)woi.X, (int)woi.Y);
			}

			woi.ObjData[3] = woi.MovementTimer;
		}
	}
}
