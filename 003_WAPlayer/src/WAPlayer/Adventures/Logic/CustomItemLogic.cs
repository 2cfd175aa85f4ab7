/*
 * Runs each frame for a custom pickup item. While Active is 1000 or less it plays the removal
 * animation: spin, rise, a particle burst and a shrink. Otherwise it bobs the item and waits for
 * the player to stand still on its tile. When that happens it either adds an inventory entry or
 * triggers objects and the adventure win, and then deactivates itself. On level -49 of Marvin3 it
 * also fires one of two commands every frame, based on the wall clock.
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
	public class CustomItemLogic : BaseLogic
	{
		public override void Update(int i, Level level, WOI woi)
		{
			// This runs on every frame, even before the item is picked up. WA3BlueFlower is
			// negated at the end of a pickup here, so this only runs while that value is negative.
			if (GlobalDefines.WAEpisode == Episodes.Marvin3 && AdventuresCore.AdventureCurrentLevel == -49 && AdventuresCore.WA3BlueFlower < 0 && AdventuresCore.WA3BlueFlowerStatus > 0)
			{
				// The check passes only during the first minute of 12:00 or 00:00 local time: the
				// hour must be "12" or "00" and the minute must be "00". At any other time command
				// 2 is fired.
				if ((DateTime.Now.ToString("HH:mm:ss").Substring(0, 2) == "12" || DateTime.Now.ToString("HH:mm:ss").Substring(0, 2) == "00") && DateTime.Now.ToString("HH:mm:ss").Substring(3, 2) == "00")
				{
					Commands.ActivateCommand(1, 6, 0, 0, 0);
				}
				else
				{
					Commands.ActivateCommand(2, 6, 0, 0, 0);
				}
			}
			// Caches the integer tile under the item once. TileTypeCollision is used as a one-shot
			// flag so this does not run again.
			if (woi.TileTypeCollision == 0)
			{
				woi.TileTypeCollision = 1;
				woi.TileX = (int)GameMath.Floor(woi.X);
				woi.TileY = (int)GameMath.Floor(woi.Y);
				woi.TileX2 = (int)GameMath.Floor(woi.X);
				woi.TileY2 = (int)GameMath.Floor(woi.Y);
			}
			// Values from 601 to 1000 raise the item, from Z 0.6 at 1000 to Z 2.6 at 600. At 400
			// it emits 60 particles. Below 600 the scale is Active/600, so 300 gives half size.
			if (woi.Active < 1001)
			{
				woi.Yaw += 10f;
				if (woi.Active > 600)
				{
					woi.Z = 0.6f + (float)(2 * (1000 - woi.Active)) / 400f;
				}
				else
				{
					woi.Z = 2.6f;
				}
				if (woi.Active == 400)
				{
					for (int p = 1; p <= 60; p++)
					{
						Particles.AddParticle((int)GameMath.Rnd(16f, 23f), (float)woi.TileX + 0.5f, 2.6f, -(float)woi.TileY - 0.5f, (float)GameMath.Rand(0, 360), 0.2f, GameMath.Rnd(-0.035f, 0.035f), GameMath.Rnd(-0.015f, 0.015f), GameMath.Rnd(-0.035f, 0.035f), 0f, 0f, 0f, 0f, 0f, 50, 3, 255, 255, 255);
					}
				}
				if (woi.Active < 600)
				{
					woi.ScaleXAdjust = (float)woi.Active / 600f;
					woi.ScaleYAdjust = (float)woi.Active / 600f;
					woi.ScaleZAdjust = (float)woi.Active / 600f;
					// Returning here skips the pickup branch. It also skips the level -49 update,
					// which only sits on the pickup path.
					return;
				}
			}
			else
			{
				woi.Yaw += GameMath.Cos((float)(GlobalDefines.LevelTimer % 360));
				woi.Z = 0.5f;
				// Chebyshev distance in tiles, so 0 means the player is on the item's own tile.
				float distance = AdventuresCore.Maximum2((float)Math.Abs(woi.TileX - GameObjects[AdventuresCore.PlayerObject].TileX), (float)Math.Abs(woi.TileY - GameObjects[AdventuresCore.PlayerObject].TileY));
				if (GameObjects[AdventuresCore.PlayerObject].MovementTimer == 0 && (double)distance == 0.0)
				{
					// Capacity is InventorySize squared. For example, size 4 allows 16 items.
					if ((float)AdventuresCore.NofInventoryItems < Math.Pow((double)AdventuresCore.InventorySize, 2.0))
					{
						// Clears bit 16 of the tile's logic flags so the tile no longer reports an
						// item on it.
						if ((AdventuresCore.ObjectTileLogic[woi.TileX, woi.TileY] & 16) > 0)
						{
							AdventuresCore.ObjectTileLogic[woi.TileX, woi.TileY] -= 16;
						}
						// SubTypes below 10 and at 20 or above become inventory items. SubTypes 10
						// to 19 act as triggers instead.
						if (woi.SubType < 10 || woi.SubType >= 20)
						{
							float iconOffset;
							if (woi.SubType == -1)
							{
								MenuIcons.AddItemToInventory(-1, 1001, -1, 23, "Gloves", "Examine");
								// Resetting to 0 means the win check below, SubType % 10 == 1,
								// cannot fire for gloves.
								woi.SubType = 0;
							}
							else if (woi.SubType == -2)
							{
								MenuIcons.AddItemToInventory(-1, 2001, -1, 66, "Lamp", "- 99 -");
								AdventuresCore.CurrentLightPower = 99;
							}
							else if (woi.SubType == -3)
							{
								MenuIcons.AddItemToInventory(-1, 2011, 2011, 67, "GlowGem", "Charged");
								AdventuresCore.CurrentLightPower = -1;
								// Picking up the GlowGem sets light power to -1 and removes every
								// lamp entry (id 2001) in slots 0 to 99.
								for (int j = 0; j <= 99; j++)
								{
									if (AdventuresCore.InventoryItem[j] == 2001)
									{
										MenuIcons.RemoveItemFromInventory(j);
									}
								}
							}
							else if (woi.SubType == -4)
							{
								MenuIcons.AddItemToInventory(-1, 2021, 2021, 68, "Spy-Eye", "Use");
							}
							else if (woi.SubType == -5)
							{
								MenuIcons.AddItemToInventory(-1, 2041, 2041, 64 + woi.ObjData[0], "Glyph", "Use");
							}
							else if (woi.SubType == -6)
							{
								int k = 0;
								// If any of the 8 map pieces is already found, k jumps to 1000 and
								// leaves the loop as 1001. If none is found, k ends at 8. So the
								// Map entry is added only for the first piece; later pieces only
								// set their flag.
								while (k <= 7)
								{
									if (AdventuresCore.MapPieceFound[k])
									{
										k = 1000;
									}
									k++;
								}
								if (k < 1000)
								{
									MenuIcons.AddItemToInventory(-1, 2051, 2051, 64 + woi.ObjData[0], "Map", "Read");
								}
								AdventuresCore.MapPieceFound[woi.ObjData[1]] = true;
							}
							else
							{
								// The item id comes from the SubType. For example, SubType 3 gives
								// 4031 and SubType 21 gives 4211.
								MenuIcons.AddItemToInventory(-1, 4001 + woi.SubType * 10, woi.ObjData[1], woi.ObjData[0] + 64, woi.TextData[0], woi.TextData[1]);
							}
							Sound.PlaySoundFX(174, -1, -1);
							MenuDefine.IconSize[8] = 601;
							iconOffset = 0f;
							if (GlobalDefines.Widescreen && Player.WideIcons)
							{
								iconOffset = 0.82f;
							}
							// Places 36 particles in a ring of radius 0.5 around a fixed screen
							// point, one every 10 degrees. Each one drifts outward. The ring is
							// moved 0.82 to the right when widescreen wide icons are on.
							for (int l = 0; l <= 359; l += 10)
							{
								Particles.AddParticle2(16, 1.74f + 0.5f * GameMath.Sin((float)l) + iconOffset, 1.63f + 0.5f * GameMath.Cos((float)l), 5f, 0f, 0.08f, -0.01f * GameMath.Sin((float)l), -0.01f * GameMath.Cos((float)l), 0f, 0f, -0.001f, 0f, 0f, 0f, 50, 2, 255, 255, 255);
							}
							woi.ActivationSpeed = 10;
							// C# % keeps the sign, so negative SubTypes never count here. SubTypes
							// 1 and 21 do end the adventure.
							if (woi.SubType % 10 == 1)
							{
								AdventuresCore.AdventureWon();
							}
						}
						else
						{
							// 1 wins the adventure. 2, 3 and 4 act only on objects within one tile
							// of the item. 5, 6 and 7 act at any distance. 2 and 5 activate, 3 and
							// 6 deactivate, 4 and 7 toggle. All of them target every live object
							// whose ID equals ObjData[1].
							int subType = woi.SubType % 10;
							if (subType == 1)
							{
								AdventuresCore.AdventureWon();
							}
							else if (subType >= 2 && subType <= 7)
							{
								int itemTileX = (int)GameMath.Floor(woi.X);
								int itemTileY = (int)GameMath.Floor(woi.Y);
								for (int m = 0; m < NofObjects; m++)
								{
									if (GameObjects[m].Exists && GameObjects[m].ID == woi.ObjData[1])
									{
										if ((Math.Abs(GameObjects[m].TileX - itemTileX) <= 1 && Math.Abs(GameObjects[m].TileY - itemTileY) <= 1) || (subType == 5 || subType == 6 || subType == 7))
										{
											if (subType == 2 || subType == 5)
											{
												ObjectsCore.ActivateObject(GameObjects[m]);
											}
											else if (subType == 3 || subType == 6)
											{
												ObjectsCore.DeactivateObject(GameObjects[m]);
											}
											else if (subType == 4 || subType == 7)
											{
												ObjectsCore.ToggleObject(m);
											}
										}
									}
								}
							}
							woi.ActivationSpeed = 100;
						}
						woi.ActivationType = 0;
						// Setting ID to -1 before deactivating keeps other objects from matching
						// this item by ID.
						woi.ID = -1;
						ObjectsCore.DeactivateObject(woi);
						if (GlobalDefines.WAEpisode == Episodes.Marvin3 && AdventuresCore.AdventureCurrentLevel == -49)
						{
							AdventuresCore.WA3BlueFlower = -AdventuresCore.WA3BlueFlower;
							AdventuresCore.WA3BlueFlowerStatus = 2;
							return;
						}
					}
					else
					{
						// If the inventory is full, the item stays in place and this message is
						// shown again on every frame the player stands on it.
						MenuDefine.MessageLineText1 = "You Cannot Carry Any More";
						MenuDefine.MessageLineText2 = "";
						MenuDefine.MessageLineTimer = 100;
					}
				}
			}
		}
	}
}
