/*
 * Animates and triggers mirror objects. SubType 0 fades the mirror out. SubTypes 1–5 fade it in
 * and animate one of the MirrorTexture entries from LevelTimer. Once the mirror is fully active
 * and the player stands still just past it, the mirror issues one command and resets SubType to 0,
 * so it then deactivates.
 */
using QuaveRia;
using WAPlayer.Core;
using static QuaveRia.GlobalDefines;
using static QuaveRia.ObjectsWOITypeDefine;
using static BlitzEngine.Blitz3D;

using static QuaveRia.GlobalGraphicsDefine;
using static QuaveRia.GameMath;
using static WAPlayer.Player;
using static WAPlayer.Adventures.AdventuresCore;

namespace WAPlayer.Adventures.Logic {

	public class MirrorLogic : BaseLogic {

		public override void Update(int i, Level level, WOI woi) {

			switch (woi.SubType) {
				case 0:
					woi.ActivationSpeed = 20;
					ObjectsCore.DeactivateObject(woi);
					break;
				case 1:
				case 2:
				case 3:
				case 4:
				case 5:
					woi.ActivationSpeed = 4;
					ObjectsCore.ActivateObject(woi);
					EntityTexture(woi.Entity, MirrorTexture[woi.SubType - 1]);
					// All offset, scale and rotation values come from LevelTimer, so every mirror
					// sharing a texture animates in step.
					PositionTexture(MirrorTexture[woi.SubType - 1], Sin(LevelTimer / 10f), Cos(LevelTimer / 17f));
					ScaleTexture(MirrorTexture[woi.SubType - 1], 0.5f + 0.1f * Sin(LevelTimer / 7f), 0.5f + 0.1f * Cos(LevelTimer / 11f));
					RotateTexture(MirrorTexture[woi.SubType - 1], LevelTimer / 24f);
					if (LevelTimer % 400 == 0) {
						WAPlayer.Core.Sound.PlaySoundFX(123, (int)woi.X, (int)woi.Y);
					}
					break;
			}

			if (woi.Active == 1001) {
				if (GameObjects[PlayerObject].MovementTimer == 0) {
					// The mirror must lie on the row at the player's TileY - 1, within 3 tiles
					// horizontally; the test is on whole tiles via Floor.
					if (Floor(woi.Y) == GameObjects[PlayerObject].TileY - 1 && (System.Math.Abs(Floor(woi.X) - GameObjects[PlayerObject].TileX) < 4)) {
						// The custom glyph tables only apply when their enabled flag is positive,
						// in the Core episode. CustomGlyphCMD applies past the hub and
						// CustomGlyphCMDHub in the hub. Both are indexed by SubType-1 for SubTypes
						// 1–10.
						if (GlobalDefines.WAEpisode == Episodes.Core && CustomGlyphEnabled > 0 && AdventureCurrentStatus > AdventureStates.Hub && woi.SubType > 0 && woi.SubType <= 10) {
							Commands.ActivateCommand(CustomGlyphCMD[woi.SubType - 1, 0], CustomGlyphCMD[woi.SubType - 1, 1], CustomGlyphCMD[woi.SubType - 1, 2], CustomGlyphCMD[woi.SubType - 1, 3], CustomGlyphCMD[woi.SubType - 1, 4]);
						} else if (GlobalDefines.WAEpisode == Episodes.Core && CustomGlyphEnabledHub > 0 && AdventureCurrentStatus == AdventureStates.Hub && woi.SubType > 0 && woi.SubType <= 10) {
							Commands.ActivateCommand(CustomGlyphCMDHub[woi.SubType - 1, 0], CustomGlyphCMDHub[woi.SubType - 1, 1], CustomGlyphCMDHub[woi.SubType - 1, 2], CustomGlyphCMDHub[woi.SubType - 1, 3], CustomGlyphCMDHub[woi.SubType - 1, 4]);
						} else {
							switch (woi.SubType) {
								case 1:
									Commands.ActivateCommand(7, 57, 12, 29, 0);
									break;
								case 2:
									Commands.ActivateCommand(7, 66, 28, 24, 0);
									break;
								case 3:
									Commands.ActivateCommand(7, 56, 47, 54, 0);
									break;
								case 4:
									Commands.ActivateCommand(7, 61, 4, 24, 0);
									break;
								case 5:
									Commands.ActivateCommand(7, 57, 12, 29, 0);
									break;
							}
						}
						// Resetting SubType to 0 makes the next update deactivate the mirror, so
						// the command fires once.
						woi.SubType = 0;
					}
				}
			}
		}
	}
}
