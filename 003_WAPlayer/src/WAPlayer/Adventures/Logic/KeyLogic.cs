/*
 * Drives a key or key card each frame. It animates the removal when Active is 1000 or less.
 * Otherwise it swings or spins the model and waits for the player to stand still on its tile. On
 * pickup it adds a key entry if the inventory has room.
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
	public class KeyLogic : BaseLogic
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
					return;
				}
			}
			else
			{
				// "!KeyCard" spins in 4-degree steps through 0 to 356 as LevelTimer advances. Any
				// other model rocks through plus or minus 30 degrees of roll.
				if (woi.ModelName == "!KeyCard")
				{
					woi.Yaw2 = (float)(GlobalDefines.LevelTimer % 90 * 4);
				}
				else
				{
					woi.Roll2 = 30f * GameMath.Sin((float)(GlobalDefines.LevelTimer % 360));
				}
				woi.Z = 0.4f;
				float distance = AdventuresCore.Maximum2((float)Math.Abs(woi.TileX - GameObjects[AdventuresCore.PlayerObject].TileX), (float)Math.Abs(woi.TileY - GameObjects[AdventuresCore.PlayerObject].TileY));
				if (GameObjects[AdventuresCore.PlayerObject].MovementTimer == 0 && (double)distance == 0.0)
				{
					if ((float)AdventuresCore.NofInventoryItems < Math.Pow((double)AdventuresCore.InventorySize, 2.0))
					{
						if ((AdventuresCore.ObjectTileLogic[woi.TileX, woi.TileY] & 16) > 0)
						{
							AdventuresCore.ObjectTileLogic[woi.TileX, woi.TileY] -= 16;
						}
						// The data value packs both fields: ObjData[0] 2 and ObjData[1] 3 give 500
						// + 10 + 3 = 513. Only "!Key" gets icon 48 + ObjData[0]. Every other model
						// name gets the KeyCard icon, 32 + ObjData[0].
						if (woi.ModelName == "!Key")
						{
							MenuIcons.AddItemToInventory(-1, 3001, 500 + woi.ObjData[0] * 5 + woi.ObjData[1], woi.ObjData[0] + 48, "Key", "Use");
						}
						else
						{
							MenuIcons.AddItemToInventory(-1, 3001, 500 + woi.ObjData[0] * 5 + woi.ObjData[1], woi.ObjData[0] + 32, "KeyCard", "Use");
						}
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
				}
			}
		}
	}
}
