/*
 * Runs one frame of behaviour for a single game object, given its index i and record woi, and
 * writes its changes straight back into that record and the shared tile and object tables. Each
 * frame goes through these steps in order: fade, freeze countdown, first-frame setup, death
 * animation, ObjData[8] effects, cage transitions, movement animation, and finally chasing the
 * player or escaping a tile flagged with bit 2. The freeze, death and SubType -1 checks return
 * early, so the later steps run only for a free, living object. SubType carries the mode: 1
 * chases, 2 waits at its goal, 4 and 5 are the caged forms of 1 and 2, and -2 marks death.
 */
namespace WAPlayer.Adventures.Logic
{
	using System;

	using BlitzEngine;
	using Sound = WAPlayer.Core.Sound;

	using QuaveRia;
	using static QuaveRia.ObjectsWOITypeDefine;

	using WAPlayer.Core;

	public class BabyBoomerLogic : BaseLogic
	{
		public override void Update(int i, Level level, WOI woi)
		{
			// The Indigo test only runs when Active is exactly 1001: 0 gives full opacity and any
			// other value gives 0.2 alpha.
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

			// Starting a freeze rescales the trigger: 1 becomes 1000, -1 becomes -1000, and 10001
			// becomes 11000.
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

			// A Frozen value above 2 counts down one per frame and skips the rest of the update,
			// starting on the same frame the freeze began. From 1000 it reaches 2 after 998
			// frames, which triggers the reset above. A negative value only grows more negative.
			if (woi.Frozen > 2 || woi.Frozen < 0)
			{
				woi.Frozen--;
				return;
			}

			// A TileTypeCollision of 0 marks an object that has not been set up yet, so this block
			// runs once. It snaps the tile and previous-tile coordinates to the floor of the
			// position and starts the object in chase mode (SubType 1).
			if (woi.TileTypeCollision == 0)
			{
				woi.TileTypeCollision = 24089;
				woi.ObjectTypeCollision = 320;
				woi.TileX = (int)GameMath.Floor(woi.X);
				woi.TileY = (int)GameMath.Floor(woi.Y);
				woi.TileX2 = (int)GameMath.Floor(woi.X);
				woi.TileY2 = (int)GameMath.Floor(woi.Y);
				woi.MovementType = 0;
				woi.MovementTimer = 0;
				woi.MovementSpeed = 35;
				woi.SubType = 1;
				woi.CurrentAnim = 3;
			}

			// Dead 1 spins the object 10 degrees and raises it 0.01 per frame, while Dead 3 sinks
			// it. Both set SubType -2 and stop the update.
			if (woi.Dead == 1)
			{
				woi.Yaw = (woi.Yaw + 10F) % 360F;
				woi.Z += 0.01F;
				woi.SubType = -2;
				return;
			}

			if (woi.Dead == 3)
			{
				woi.Yaw = 90F;
				woi.Z -= 0.005F;
				woi.SubType = -2;
				return;
			}

			if (woi.SubType == -1)
			{
				return;
			}

			if (woi.ObjData[8] == 1 && GameMath.Rand(0, 100) < 20)
			{
				Particles.AddParticle(23, woi.X, GameMath.Rnd(0.7F, 0.8F), -woi.Y, 0F, 0.05F, GameMath.Rnd(-0.005F, 0.005F), GameMath.Rnd(0F, 0.005F), GameMath.Rnd(-0.005F, 0.005F), 0F, 0.004F, 0F, 0F, 0F, 50, 3, 255, 255, 255);
			}

			// ObjData[8] drives the effects. A sound plays at every multiple of 10 from 50 up,
			// with its pitch rising with the value: 60 gives 44000 + 4500 = 48500. Each of the
			// five particle rolls succeeds when Rand(0,100) falls below ObjData[8].
			if (woi.ObjData[8] > 0)
			{
				Blitz3D.EntityTexture(woi.Entity, GlobalGraphicsDefine.KaboomTextureSquint, 0, 0);

				if (woi.ObjData[8] % 10 == 0 && woi.ObjData[8] >= 50)
				{
					Blitz3D.SoundPitch(SoundDefine.SoundFX[77], 44000 + woi.ObjData[8] * 75);
					Sound.PlaySoundFX(77, -1, -1);
				}

				for (int j = 1; j <= 5; j++)
				{
					if (GameMath.Rand(0, 100) < woi.ObjData[8])
					{
						Particles.AddParticle(GameMath.Rand(16, 18), woi.X, GameMath.Rnd(0.7F, 0.8F), -woi.Y, 0F, 0.1F, GameMath.Rnd(-0.02F, 0.02F), GameMath.Rnd(0F, 0.02F), GameMath.Rnd(-0.02F, 0.02F), 0, 0.004F, 0, -0.0001F, 0, 50, 3, 255, 255, 255);
					}
				}
			}

			// This runs after the block above, so for values 1 to 49 it replaces the squint
			// texture again; the squint only stays from 50 up.
			if (woi.ObjData[8] >= 50)
			{
				Blitz3D.EntityTexture(woi.Entity, GlobalGraphicsDefine.KaboomTextureSquint, 0, 0);
			}
			else
			{
				Blitz3D.EntityTexture(woi.Entity, GlobalGraphicsDefine.KaboomTexture[0], 0, 0);
			}

			// The SubType check lets this fire only once per caging. Mode 2 maps to 5 and any
			// other mode to 4, and the uncaged branch reverses this by subtracting 3.
			if (woi.Caged && woi.SubType != 4 && woi.SubType != 5)
			{
				Sound.PlaySoundFX(79, woi.TileX, woi.TileY);

				if (woi.SubType == 2)
				{
					woi.SubType = 5;
				}
				else
				{
					woi.SubType = 4;
				}

				Blitz3D.AnimateMD2(woi.Entity, 0, 0.2F, 1, 2, 0F);
				woi.CurrentAnim = 10;
			}

			if (!woi.Caged)
			{
				if (woi.SubType == 4 || woi.SubType == 5)
				{
					woi.SubType -= 3;
					woi.MovementTypeData = 0;

					// A waiting boomer released on its own goal tile moves to the first neighbour
					// that accepts it, and that tile becomes its new goal.
					if (woi.SubType == 2 && woi.TileX == woi.MoveXGoal && woi.TileY == woi.MoveYGoal)
					{
						int xOffsetSign = 1;
						int yOffsetSign = 1;

						if (GameMath.Rand(0, 100) < 50)
						{
							xOffsetSign = -1;
						}

						if (GameMath.Rand(0, 100) < 50)
						{
							yOffsetSign = -1;
						}

						// The random signs change the scan order of the 3x3 block, which includes
						// the object's own tile. Setting both offsets to 2 ends both loops after
						// the first accepted tile.
						for (int xOffset = -1; xOffset <= 1; xOffset++)
						{
							for (int yOffset = -1; yOffset <= 1; yOffset++)
							{
								if (Objects_Tiles.CanObjectMoveToTile(i, woi.TileX + (xOffset * xOffsetSign), woi.TileY + (yOffset * yOffsetSign), true, true))
								{
									_ = Objects_Tiles.MoveObjectToTile(i, woi.TileX + (xOffset * xOffsetSign), woi.TileY + (yOffset * yOffsetSign));
									woi.MoveXGoal = woi.TileX + (xOffset * xOffsetSign);
									woi.MoveYGoal = woi.TileY + (yOffset * yOffsetSign);
									xOffset = 2;
									yOffset = 2;
								}
							}
						}
					}
				}
			}

			if (woi.Caged)
			{
				_ = ObjectsCore.TurnObjectTowardDirection(i, GameObjects[AdventuresCore.PlayerObject].TileX - woi.TileX, GameObjects[AdventuresCore.PlayerObject].TileY - woi.TileY, 3, 0);
				return;
			}
			else if (woi.MovementType > 0)
			{
				// ObjData[9] counts consecutive frames of MovementType > 0 with MovementTimer at 0
				// and resets while a step is in progress. At 10, the idle animation is forced
				// below.
				if (woi.MovementTimer == 0)
				{
					woi.ObjData[9]++;
				}

				if (woi.MovementTimer > 0)
				{
					woi.ObjData[9] = 0;
				}

				woi.Z = 0;

				if (woi.CurrentAnim != 1 && woi.ObjData[9] < 10)
				{
					Blitz3D.AnimateMD2(woi.Entity, 1, 1.5F, 1, 30, 0F);
					woi.CurrentAnim = 1;
				}

				_ = ObjectsCore.TurnObjectTowardDirection(i, -(woi.TileX - woi.TileX2), -(woi.TileY - woi.TileY2), 4, (int)-woi.YawAdjust);

				// On arrival only SubType 2 stops moving; a chaser keeps its MovementType and just
				// gets the idle animation.
				if (woi.MovementTimer == 0 && woi.TileX == woi.MoveXGoal && woi.TileY == woi.MoveYGoal)
				{
					if (woi.SubType == 2)
					{
						woi.MovementType = 0;
						woi.CurrentAnim = 10;
					}

					Blitz3D.AnimateMD2(woi.Entity, 0, 0.2F, 1, 2, 0F);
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
			}
			else if (woi.Flying / 10 == 2)
			{
				if (woi.CurrentAnim != 11)
				{
					Blitz3D.AnimateMD2(woi.Entity, 3, 2F, 31, 60, 0F);
					woi.CurrentAnim = 11;
				}
			}
			else
			{
				Blitz3D.AnimateMD2(woi.Entity, 0, 0.2F, 1, 2, 0F);
			}

			if (woi.ObjData[9] == 10)
			{
				woi.CurrentAnim = 10;
				Blitz3D.AnimateMD2(woi.Entity, 0, 0.2F, 1, 2, 0F);
			}

			// Between steps a chaser retargets the player's current tile. If its own tile has bit
			// 2 set, it switches back to chasing with MovementType 14 and tries to step off to a
			// neighbour.
			if (woi.MovementTimer == 0)
			{
				if (woi.SubType == 1)
				{
					woi.MoveXGoal = GameObjects[AdventuresCore.PlayerObject].TileX;
					woi.MoveYGoal = GameObjects[AdventuresCore.PlayerObject].TileY;
				}

				if ((AdventuresCore.ObjectTileLogic[woi.TileX, woi.TileY] & 2) > 0)
				{
					if (woi.SubType == 2)
					{
						Sound.PlaySoundFX(74, woi.TileX, woi.TileY);
					}

					woi.SubType = 1;
					woi.MovementType = 14;
					bool xMoved = false;
					int xOffsetSign = 1;
					int yOffsetSign = 1;

					if (GameMath.Rand(0, 100) < 50)
					{
						xOffsetSign = -1;
					}

					if (GameMath.Rand(0, 100) < 50)
					{
						yOffsetSign = -1;
					}

					for (int xOffset = -1; xOffset <= 1; xOffset++)
					{
						for (int yOffset = -1; yOffset <= 1; yOffset++)
						{
							if (Objects_Tiles.CanObjectMoveToTile(i, woi.TileX + (xOffset * xOffsetSign), woi.TileY + (yOffset * yOffsetSign), true, true))
							{
								_ = Objects_Tiles.MoveObjectToTile(i, woi.TileX + (xOffset * xOffsetSign), woi.TileY + (yOffset * yOffsetSign));
								xOffset = 2;
								yOffset = 2;
								xMoved = true;
							}
						}
					}

					if (!xMoved)
					{
						int playerTileX = GameObjects[AdventuresCore.PlayerObject].TileX;
						int playerTileY = GameObjects[AdventuresCore.PlayerObject].TileY;

						if (playerTileX != woi.TileX || playerTileY != woi.TileY)
						{
							// When no neighbour is free, it may still move onto the player's tile
							// if that tile is adjacent and also has bit 2. Bit 2 is taken off that
							// tile only around this check and move and is then added back.
							if (Math.Abs(playerTileX - woi.TileX) <= 1 && Math.Abs(playerTileY - woi.TileY) <= 1 && (AdventuresCore.ObjectTileLogic[playerTileX, playerTileY] & 2) > 0)
							{
								AdventuresCore.ObjectTileLogic[playerTileX, playerTileY] -= 2;

								if (Objects_Tiles.CanObjectMoveToTile(i, playerTileX, playerTileY, true, true))
								{
									_ = Objects_Tiles.MoveObjectToTile(i, playerTileX, playerTileY);
									xMoved = true;
								}

								AdventuresCore.ObjectTileLogic[playerTileX, playerTileY] += 2;
							}
						}
					}
				}
			}
		}
	}
}
