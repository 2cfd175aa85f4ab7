/*
 * Runs a gate that holds its tile until the player has enough stars, or, as a toll, enough coins.
 * It writes tile logic 1 while active and 0 once Active is 0. When the player is within one tile
 * of it, the gate either deactivates itself or shows a message with the amount required.
 */
namespace WAPlayer.Adventures.Logic
{
    using BlitzEngine;
    using Sound = WAPlayer.Core.Sound;
    using System;
    using QuaveRia;
    using static QuaveRia.ObjectsWOITypeDefine;
    using WAPlayer.Menu;
    using WAPlayer.Core;

    public class StarGateLogic : BaseLogic
    {
        public override void Update(int i, Level level, WOI woi)
        {
            woi.TileX = (int)GameMath.Floor(woi.X);
            woi.TileY = (int)GameMath.Floor(woi.Y);

            // A negative requirement is relative to the player's current stars or coins.
            if (woi.ObjData[0] < 0)
            {
                // The relative amount is worked out only once. For example, -3 with 10 stars
                // becomes 13, three more than the player has now. Because the result is positive,
                // it is not recomputed on later updates.
                if (woi.ObjData[1] == 0)
                    woi.ObjData[0] = AdventuresCore.PlayerStars - woi.ObjData[0];
                else
                    woi.ObjData[0] = AdventuresCore.PlayerCoins - woi.ObjData[0];
            }

            // Deactivate
            if (woi.Active == 0)
            {
                AdventuresCore.LevelTileLogic[woi.TileX, woi.TileY] = 0;
                return;
            }

            AdventuresCore.LevelTileLogic[woi.TileX, woi.TileY] = 1;

            if (woi.Active == 1001 && woi.ObjType != 426)
            {
                // Within one tile includes diagonals. The check and message repeat on every update
                // while the player stays nearby, so the message timer keeps being reset to 30.
                if (Math.Abs(woi.TileX - ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].TileX) <= 1 && Math.Abs(woi.TileY - ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].TileY) <= 1)
                {
                    if (woi.ObjData[1] == 0) // Need Stars
                    {
                        if (AdventuresCore.PlayerStars >= woi.ObjData[0])
                        {
                            ObjectsCore.DeactivateObject(woi); // Stars reached
                            Sound.PlaySoundFX(1, -1, -1);
                        }
                        else
                        {
                            MenuDefine.MessageLineTimer = 30;
                            MenuDefine.MessageLineText1 = "This StarGate will open once you";
                            MenuDefine.MessageLineText2 = "have earned " + woi.ObjData[0].ToString() + " stars.";
                        }
                    }
                    else // Need Coins
                    {
                        if (AdventuresCore.PlayerCoins >= woi.ObjData[0])
                        {
                            ObjectsCore.DeactivateObject(woi); // Coins reached
                            Sound.PlaySoundFX(1, -1, -1);
                            // Only the coin gate charges the player; the star gate leaves
                            // PlayerStars untouched.
                            AdventuresCore.PlayerCoins -= woi.ObjData[0]; // It is a toll
                        }
                        else
                        {
                            MenuDefine.MessageLineTimer = 30;
                            MenuDefine.MessageLineText1 = "This TollGate will open once you";
                            MenuDefine.MessageLineText2 = "have earned " + woi.ObjData[0].ToString() + " coins.";
                        }
                    }
                }
            }
        }
    }
}
