/*
 * Drives a gem each frame. The gem is a score gem when ObjData[0] is 0 or 1, and a shard when
 * ObjData[0] is 2. While Active is 1000 or less it runs the collection animation. Otherwise it
 * marks its tile, spins and waits for the player to stand still on that tile. Score gems add score
 * and gem counts at once. Shards go into the inventory, but only if there is room.
 */
using QuaveRia;
using WAPlayer.Core;
using WAPlayer.Menu;
using static QuaveRia.ObjectsWOITypeDefine;
using BlitzEngine;
using Sound = WAPlayer.Core.Sound;
using System;

namespace WAPlayer.Adventures.Logic
{
	public class GemLogic : BaseLogic
	{
		public override void Update(int i, Level level, WOI woi)
		{
			if (woi.TileTypeCollision == 0)
			{
				woi.TileTypeCollision = 1;
				woi.TileX = (int)GameMath.Floor(woi.X);
				woi.TileY = (int)GameMath.Floor(woi.Y);
				woi.TileX2 = (int)GameMath.Floor(woi.X);
				woi.TileY2 = (int)GameMath.Floor(woi.Y);
			}
			// Odd Active values show the entity again. Below 100 it is hidden, so the gem blinks
			// near the end.
			if (woi.Active % 2 == 1)
			{
				Blitz3D.ShowEntity(woi.Entity);
			}
			if (woi.Active < 1001)
			{
				woi.Yaw += 10f;
				if (woi.Active > 600)
				{
					// The rise goes from Z 0.6 at Active 1000 to Z 1.6 at Active 600. This is half
					// the height of the custom item's rise.
					woi.Z = 0.6f + (float)(1000 - woi.Active) / 400f;
				}
				else
				{
					woi.Z = 1.6f;
				}
				if (woi.Active == 400)
				{
					for (int p = 1; p <= 20; p++)
					{
						Particles.AddParticle(19, (float)woi.TileX + 0.5f, 1.6f, -(float)woi.TileY - 0.5f, (float)GameMath.Rand(0, 360), 0.15f, GameMath.Rnd(-0.035f, 0.035f), GameMath.Rnd(-0.015f, 0.015f), GameMath.Rnd(-0.035f, 0.035f), 0f, 0f, 0f, 0f, 0f, 50, 3, 255, 255, 255);
					}
					// In Marvin1 adventures 200 to 203 the extra particle at 400 is skipped.
					// Elsewhere, a collected gem (ID -1) gets particle 14 if ObjData[0] is 0 and
					// particle 15 if it is 1.
					if (GlobalDefines.WAEpisode != Episodes.Marvin1 || (AdventuresCore.AdventureCurrentNumber < 200 || AdventuresCore.AdventureCurrentNumber > 203))
					{
						if (woi.ID == -1)
						{
							if (woi.ObjData[0] == 0)
							{
								Particles.AddParticle(14, (float)woi.TileX + 0.5f, 1.6f, -(float)woi.TileY - 0.5f, 0f, 1f, 0f, 0.01f, 0f, 0f, 0.01f, 0f, 0f, 0f, 50, 3, 255, 255, 255);
							}
							if (woi.ObjData[0] == 1)
							{
								Particles.AddParticle(15, (float)woi.TileX + 0.5f, 1.6f, -(float)woi.TileY - 0.5f, 0f, 1f, 0f, 0.01f, 0f, 0f, 0.01f, 0f, 0f, 0f, 50, 3, 255, 255, 255);
							}
						}
					}
				}
				if (woi.Active < 600)
				{
					woi.ScaleXAdjust = (float)woi.Active / 600f;
					woi.ScaleYAdjust = (float)woi.Active / 600f;
					woi.ScaleZAdjust = (float)woi.Active / 600f;
				}
				if (woi.Active < 100)
				{
					Blitz3D.HideEntity(woi.Entity);
					return;
				}
			}
			else
			{
				// Sets bit 16 on the tile while the gem is waiting, so the tile reports an item.
				// Pickup clears the bit.
				if ((AdventuresCore.ObjectTileLogic[woi.TileX, woi.TileY] & 16) == 0)
				{
					AdventuresCore.ObjectTileLogic[woi.TileX, woi.TileY] += 16;
				}
				if (woi.ObjData[0] == 2 && GameMath.Rand(0, 10) < 3)
				{
					Particles.AddParticle(16 + woi.ObjData[1] + GameMath.Rand(0, 1) * 8, (float)woi.TileX + 0.5f, GameMath.Rnd(0f, 1f), -(float)woi.TileY - 0.5f, 0f, 0.01f, GameMath.Rnd(-0.01f, 0.01f), GameMath.Rnd(-0.01f, 0.01f), GameMath.Rnd(0f, 0.02f), GameMath.Rnd(-4f, 4f), 0.01f, 0f, 0f, 0f, 70, 3, 255, 255, 255);
				}
				// Yaw is exactly 0 only before the first spin, so this gives each non-type-1 gem a
				// random starting roll and yaw once.
				if ((double)woi.Yaw == 0.0 && woi.ObjData[0] != 1)
				{
					woi.Roll = (float)GameMath.Rand(-10, 10);
					woi.Yaw = (float)GameMath.Rand(1, 180);
				}
				if (woi.ObjData[0] == 0 || woi.ObjData[0] == 2)
				{
					woi.Yaw += GameMath.Rnd(1.8f, 2.2f);
				}
				if (woi.ObjData[0] == 1)
				{
					// Adding i % 3 / 3 gives gems with neighbouring indices slightly different
					// spin speeds.
					woi.Pitch = woi.Pitch + GameMath.Rnd(2f, 3f) + (float)(i % 3) / 3f;
				}
				woi.Z = 0.4f;
				float distance = AdventuresCore.Maximum2((float)Math.Abs(woi.TileX - GameObjects[AdventuresCore.PlayerObject].TileX), (float)Math.Abs(woi.TileY - GameObjects[AdventuresCore.PlayerObject].TileY));
				if (GameObjects[AdventuresCore.PlayerObject].MovementTimer == 0 && (double)distance == 0.0)
				{
					if (woi.ObjData[0] == 2)
					{
						if ((float)AdventuresCore.NofInventoryItems < Math.Pow((double)AdventuresCore.InventorySize, 2.0))
						{
							if ((AdventuresCore.ObjectTileLogic[woi.TileX, woi.TileY] & 16) > 0)
							{
								AdventuresCore.ObjectTileLogic[woi.TileX, woi.TileY] -= 16;
							}
							// The shard's data value is ObjData[1], and its icon is 40 +
							// ObjData[1].
							MenuIcons.AddItemToInventory(-1, 3021, woi.ObjData[1], woi.ObjData[1] + 40, "Shard", "Use");
							MenuDefine.IconSize[8] = 601;
							float iconOffset = 0f;
							if (GlobalDefines.Widescreen && Player.WideIcons)
							{
								iconOffset = 0.82f;
							}
							for (int j = 0; j <= 359; j += 10)
							{
								Particles.AddParticle2(16, 1.74f + 0.5f * GameMath.Sin((float)j) + iconOffset, 1.63f + 0.5f * GameMath.Cos((float)j), 5f, 0f, 0.08f, -0.01f * GameMath.Sin((float)j), -0.01f * GameMath.Cos((float)j), 0f, 0f, -0.001f, 0f, 0f, 0f, 50, 2, 255, 255, 255);
							}
							woi.ActivationType = 0;
							woi.ActivationSpeed = 10;
							ObjectsCore.DeactivateObject(woi);
							woi.ID = -1;
							Sound.PlaySoundFX(174, -1, -1);
							return;
						}
						MenuDefine.MessageLineText1 = "You Cannot Carry Any More";
						MenuDefine.MessageLineText2 = "";
						MenuDefine.MessageLineTimer = 100;
						return;
					}
					else
					{
						woi.ID = -1;
						if ((AdventuresCore.ObjectTileLogic[woi.TileX, woi.TileY] & 16) > 0)
						{
							AdventuresCore.ObjectTileLogic[woi.TileX, woi.TileY] -= 16;
						}
						// Marvin1 adventures 200 to 202 give no score, but the gem counters still
						// go up. Type 0 gems are worth 100 and type 1 gems 250.
						if (GlobalDefines.WAEpisode != Episodes.Marvin1 || (AdventuresCore.AdventureCurrentNumber < 200 || AdventuresCore.AdventureCurrentNumber > 202))
						{
							if (woi.ObjData[0] == 0)
							{
								AdventuresCore.PlayerScore += 100;
								AdventuresCore.CurrentAdventureScore += 100;
							}
							if (woi.ObjData[0] == 1)
							{
								AdventuresCore.PlayerScore += 250;
								AdventuresCore.CurrentAdventureScore += 250;
							}
						}
						AdventuresCore.CurrentAdventureGems++;
						AdventuresCore.PlayerGems++;
						woi.ActivationType = 0;
						woi.ActivationSpeed = 20;
						// Lowers the count of gems left in the adventure. This happens only for
						// score gems, not for shards.
						AdventuresCore.NofGemsInAdventure--;
						if (GlobalDefines.WAEpisode == Episodes.Marvin1 && AdventuresCore.AdventureCurrentNumber >= 200 && AdventuresCore.AdventureCurrentNumber <= 202)
						{
							Sound.PlaySoundFX(14, -1, -1);
						}
						else
						{
							Sound.PlaySoundFX(11, -1, -1);
						}
						ObjectsCore.DeactivateObject(woi);
					}
				}
			}
		}
	}
}
