/*
 * Runs one frame of behaviour for a single game object: fade, freeze countdown, first-frame setup,
 * death animation and showing or hiding by Active. It then shows a one-off particle when the
 * player comes near and starts queued moves stored in Data10. The object holds still while it is
 * the object in an open dialog. Otherwise it either animates a move toward MoveXGoal/MoveYGoal or
 * idles in a pose chosen by ObjData[7] (turning and bobbing) and ObjData[8] (animation). The early
 * returns skip the rest of the frame, so the order of the blocks matters.
 */
namespace WAPlayer.Adventures.Logic
{
	using System;

	using BlitzEngine;

	using QuaveRia;
	using static QuaveRia.ObjectsWOITypeDefine;

	using WAPlayer.Core;
	using WAPlayer.Menu;

	public class KaboomLogic : BaseLogic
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

			// Freeze handling matches the other logic classes: 1, -1 and 10001 become 1000, -1000
			// and 11000. The value counts down one per frame with an early return, and reaching 2
			// or 10002 clears it to 0.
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

				woi.CurrentAnim = 11;
				Blitz3D.AnimateMD2(woi.Entity, 3, 2F, 31, 50, 0);
			}

			if (woi.Frozen == 2 || woi.Frozen == 10002)
			{
				woi.Frozen = 0;
				woi.CurrentAnim = 10;
				Blitz3D.AnimateMD2(woi.Entity, 0, 0.2F, 1, 2, 0);
			}

			if (woi.Frozen > 2 || woi.Frozen < 0)
			{
				woi.Frozen--;
				return;
			}

			// This runs once, because TileTypeCollision stops being 0. Data10 is set to -1,
			// meaning no queued move, and a goal left at (0,0) is replaced by the starting tile so
			// the object does not walk off.
			if (woi.TileTypeCollision == 0)
			{
				woi.Data10 = -1;
				woi.TileTypeCollision = 23065;
				woi.ObjectTypeCollision = 64;
				woi.TileX = (int)GameMath.Floor(woi.X);
				woi.TileY = (int)GameMath.Floor(woi.Y);
				woi.TileX2 = (int)GameMath.Floor(woi.X);
				woi.TileY2 = (int)GameMath.Floor(woi.Y);
				woi.ActivationSpeed = 50;

				if (woi.MoveXGoal == 0 && woi.MoveYGoal == 0)
				{
					woi.MoveXGoal = (int)GameMath.Floor(woi.X);
					woi.MoveYGoal = (int)GameMath.Floor(woi.Y);
					woi.CurrentAnim = 10;
					Blitz3D.AnimateMD2(woi.Entity, 0, 0.2F, 1, 2, 0);
				}
			}

			if (woi.Dead == 1)
			{
				woi.Yaw = (woi.Yaw + 10) % 360;
				woi.Z += 0.01F;
				return;
			}

			if (woi.Dead == 3)
			{
				woi.Yaw = 0;
				woi.Z -= 0.005F;
				return;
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

			// Exclamation works as a latch. A value from 0 to 99 spawns that particle type once
			// when the player is closer than 4 tiles and adds 100. Moving farther than 4 subtracts
			// 100 again, re-arming it. At exactly 4 neither happens.
			if (woi.Exclamation >= 100 && woi.Exclamation < 200 && objectDistance > 4.0F)
			{
				woi.Exclamation -= 100;
			}

			if (woi.Exclamation >= 0 && woi.Exclamation < 100 && objectDistance < 4.0F)
			{
				Particles.AddParticle(woi.Exclamation, woi.TileX + 0.5F, 1.3F, -woi.TileY - 0.5F, 0F, 0.5F, 0, 0.0125F, 0, 0, 0.004F, 0, -0.0001F, 0, 150, 3, 255, 255, 255);
				woi.Exclamation += 100;
			}

			if (!(AdventuresCore.GameMode == AdventuresCore.GameStates.DialogInterchange && MenuDefine.DialogObject1 == i))
			{
				// Data10 packs a goal as x + 200*y, so 1205 gives the goal (5, 6). It is consumed
				// only when Linked is -1 and outside this object's dialog, so a move queued during
				// the dialog waits until the dialog ends.
				if (woi.Linked == -1 && woi.Data10 >= 0)
				{
					woi.MoveXGoal = woi.Data10 % 200;
					woi.MoveYGoal = woi.Data10 / 200;
					woi.MovementType = 10;
					woi.Data10 = -1;
				}
			}

			// While it is the open dialog's object, it stays grounded and idle, though CurrentAnim
			// 16 is kept. The update stops here.
			if (AdventuresCore.GameMode == AdventuresCore.GameStates.DialogInterchange && MenuDefine.DialogObject1 == i)
			{
				if (woi.CurrentAnim != 10 && woi.CurrentAnim != 16)
				{
					woi.CurrentAnim = 10;
					Blitz3D.AnimateMD2(woi.Entity, 0, 0.2F, 1, 2, 0F);
				}

				woi.Z = 0;
				return;
			}

			if (woi.MovementType > 0)
			{
				if (woi.MovementTimer == 0)
				{
					woi.ObjData[9]++;
				}

				if (woi.MovementTimer > 0)
				{
					woi.ObjData[9] = 0;
				}

				woi.Z = 0;

				// After more than 10 frames moving with no step in progress, it shows the idle
				// pose and faces its goal instead of the last step.
				if (woi.ObjData[9] > 10)
				{
					Blitz3D.AnimateMD2(woi.Entity, 0, 0.2F, 1, 2, 0F);
					woi.CurrentAnim = 10;
					_ = ObjectsCore.TurnObjectTowardDirection(i, -(woi.TileX - woi.MoveXGoal), -(woi.TileY - woi.MoveYGoal), 4, (int)-woi.YawAdjust);
				}
				else
				{
					if (woi.CurrentAnim != 1)
					{
						Blitz3D.AnimateMD2(woi.Entity, 1, 1.5F, 1, 30, 0F);
						woi.CurrentAnim = 1;
					}

					_ = ObjectsCore.TurnObjectTowardDirection(i, -(woi.TileX - woi.TileX2), -(woi.TileY - woi.TileY2), 4, (int)-woi.YawAdjust);
				}

				// Reaching the goal between steps ends movement and the rest of the frame.
				if (woi.MovementTimer == 0 && woi.TileX == woi.MoveXGoal && woi.TileY == woi.MoveYGoal)
				{
					woi.MovementType = 0;
					woi.CurrentAnim = 10;
					Blitz3D.AnimateMD2(woi.Entity, 0, 0.2F, 1, 2, 0F);
					return;
				}
			}
			else if (woi.Flying / 10 == 1)
			{
				if (woi.CurrentAnim != 11)
				{
					Blitz3D.AnimateMD2(woi.Entity, 3, 2F, 31, 60, 0F);
					woi.CurrentAnim = 11;
				}

				_ = ObjectsCore.TurnObjectTowardDirection(i, -(woi.TileX - woi.TileX2), -(woi.TileY - woi.TileY2), 10, (int)-woi.YawAdjust);
				return;
			}
			else if (woi.Flying / 10 == 2)
			{
				if (woi.CurrentAnim != 11)
				{
					Blitz3D.AnimateMD2(woi.Entity, 3, 2F, 31, 60, 0F);
					woi.CurrentAnim = 11;
					return;
				}
			}
			else
			{
				// The ones digit of ObjData[7] picks the idle facing: 0 turns to yaw 0, 1 tracks
				// the player, and 2 to 5 spin at -0.5, -2, +0.5 or +2 degrees per frame.
				switch (woi.ObjData[7] % 10)
				{
					case 0:
					{
						if (woi.Yaw != 0)
						{
							_ = ObjectsCore.TurnObjectTowardDirection(i, 0, 1F, 4, 0);
						}

						break;
					}

					case 1:
					{
						_ = ObjectsCore.TurnObjectTowardDirection(i, GameObjects[AdventuresCore.PlayerObject].X - woi.X, GameObjects[AdventuresCore.PlayerObject].Y - woi.Y, 6, (int)-woi.YawAdjust);
						break;
					}

					case 2:
					{
						// C# % keeps the sign of the dividend, so spinning downward leaves Yaw
						// between -360 and 0, not between 0 and 360.
						woi.Yaw = (woi.Yaw - 0.5F) % 360.0F;
						break;
					}

					case 3:
					{
						woi.Yaw = (woi.Yaw - 2) % 360.0F;
						break;
					}

					case 4:
					{
						woi.Yaw = (woi.Yaw + 0.5F) % 360.0F;
						break;
					}

					case 5:
					{
						woi.Yaw = (woi.Yaw + 2) % 360.0F;
						break;
					}
				}

				// The tens digit of ObjData[7] adds bobbing. For 1, the angle LevelTimer*3.6 wraps
				// every 100 ticks with height up to 0.4; for 2, 7.2 wraps every 50 ticks with
				// height up to 0.2.
				if (woi.ObjData[7] / 10 == 1)
				{
					woi.Z = 0.4F * Math.Abs(GameMath.Sin(GlobalDefines.LevelTimer * 3.6F % 360.0F));
				}
				else if (woi.ObjData[7] / 10 == 2)
				{
					woi.Z = 0.2F * Math.Abs(GameMath.Sin(GlobalDefines.LevelTimer * 7.2F % 360.0F));
				}

				switch (woi.ObjData[8])
				{
					case 0:
					{
						if (woi.CurrentAnim != 10)
						{
							woi.CurrentAnim = 10;
							Blitz3D.AnimateMD2(woi.Entity, 0, 0.2F, 1, 2, 0F);
						}

						break;
					}

					case 1:
					{
						if (woi.CurrentAnim != 13)
						{
							woi.CurrentAnim = 13;
							Blitz3D.AnimateMD2(woi.Entity, 3, 0.5F, 31, 50, 0F);
						}

						break;
					}

					case 2:
					{
						// Pose 2 plays frames 31 to 50 forward while the player is more than 3
						// tiles away and in reverse within 3. The separate codes 13 and 113 let
						// each direction start only when the range changes.
						if (woi.CurrentAnim != 13 && objectDistance > 3.0F)
						{
							woi.CurrentAnim = 13;
							Blitz3D.AnimateMD2(woi.Entity, 3, 0.5F, 31, 50, 0);
						}

						if (woi.CurrentAnim != 113 && objectDistance <= 3.0F)
						{
							woi.CurrentAnim = 113;
							Blitz3D.AnimateMD2(woi.Entity, 3, -0.5F, 50, 31, 0);
						}

						break;
					}

					case 3:
					{
						// Pose 3 only changes on ticks where LevelTimer is a multiple of 240. From
						// idle it may randomly start frames 55 to 70, and from any other animation
						// it plays them back to idle.
						if (woi.CurrentAnim == 10)
						{
							if (GameMath.Rand(1, 10) < 5 && GlobalDefines.LevelTimer % 240 == 0)
							{
								woi.CurrentAnim = 15;
								Blitz3D.AnimateMD2(woi.Entity, 2, 0.5F, 55, 70, 0F);
							}
						}
						else if (GlobalDefines.LevelTimer % 240 == 0)
						{
							woi.CurrentAnim = 10;
							Blitz3D.AnimateMD2(woi.Entity, 3, -0.2F, 70, 53, 0);
						}

						break;
					}

					case 4:
					{
						if (woi.CurrentAnim != 15)
						{
							woi.CurrentAnim = 15;
							Blitz3D.AnimateMD2(woi.Entity, 2, 0.5F, 59, 70, 0F);
						}

						break;
					}

					case 5:
					{
						if (woi.CurrentAnim != 16)
						{
							woi.CurrentAnim = 16;
							Blitz3D.AnimateMD2(woi.Entity, 2, 0.5F, 31, 50, 0);
						}

						break;
					}
				}
			}
		}
	}
}
