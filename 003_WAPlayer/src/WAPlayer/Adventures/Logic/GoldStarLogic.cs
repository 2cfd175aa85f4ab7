/*
 * Runs a gold star each frame. In the hub it is drawn at half size and lower. There, collecting it
 * adds to PlayerStars and destroys it. Elsewhere, collecting it wins the adventure and hides the
 * star.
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
	public class GoldStarLogic : BaseLogic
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
			woi.Z = 0.8f;
			if (AdventuresCore.AdventureCurrentStatus == AdventuresCore.AdventureStates.Hub)
			{
				woi.XScale = 0.5f;
				woi.YScale = 0.5f;
				woi.ZScale = 0.5f;
				woi.Z = 0.4f;
			}
			woi.Yaw += 2f;
			// Once Active drops to 1000 or less the star only keeps spinning. Sparkles and pickup
			// stop.
			if (woi.Active < 1001)
			{
				return;
			}
			float distance = AdventuresCore.Maximum2((float)Math.Abs(woi.TileX - GameObjects[AdventuresCore.PlayerObject].TileX), (float)Math.Abs(woi.TileY - GameObjects[AdventuresCore.PlayerObject].TileY));
			if (GlobalDefines.LevelTimer < 1000000000)
			{
				int chance = GameMath.Rand(0, 300);
				// The sparkle chance rises as the player gets closer. The Rand(0, 300) roll must
				// be below 50 within 2 tiles, then 40, 28 and 15, and 2 at distance 6. From 7
				// tiles away there are no sparkles.
				if ((distance < 3f && chance < 50) || (distance < 4f && chance < 40) || (distance < 5f && chance < 28) || (distance < 6f && chance < 15) || (distance < 7f && chance < 2))
				{
					Particles.AddParticle(19, (float)woi.TileX + 0.5f, 0.7f + woi.ZAdjust, -(float)woi.TileY - 0.5f, (float)GameMath.Rand(0, 360), 0.16f, GameMath.Rnd(-0.015f, 0.015f), 0.03f, GameMath.Rnd(-0.015f, 0.015f), 0f, 0.001f, 0f, -0.00025f, 0f, 100, 3, 255, 255, 255);
				}
			}
			if (GameObjects[AdventuresCore.PlayerObject].MovementTimer == 0 && (double)distance == 0.0)
			{
				if (AdventuresCore.AdventureCurrentStatus == AdventuresCore.AdventureStates.Hub)
				{
					Sound.PlaySoundFX(1, -1, -1);
					AdventuresCore.PlayerStars++;
					MenuDefine.MessageLineText1 = "You have earned a Star!";
					MenuDefine.MessageLineText2 = "Total Stars: " + AdventuresCore.PlayerStars.ToString();
					MenuDefine.MessageLineTimer = 180;
					ObjectsCore.DestroyObject(woi, 0);
					return;
				}
				AdventuresCore.AdventureWon();
				// Setting Active to 0 puts the star on the early-return path from the next frame
				// on, so the win cannot trigger twice.
				woi.Active = 0;
				Blitz3D.HideEntity(woi.Entity);
			}
		}
	}
}
