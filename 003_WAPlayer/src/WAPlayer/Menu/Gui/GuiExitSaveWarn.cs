/*
 * Runs the in-game warning shown before the player leaves without saving. The constructor keeps
 * the level running when the dialog closes. OnInit closes an open rucksack, stores the current
 * mode in OldGameMode, switches to InGameMenus and sizes the dialog backdrop to the item count.
 * OnClick either ends the level and adventure, or opens the save screen flagged to exit after
 * saving.
 */
using System.Collections.Generic;

using QuaveRia;
using BlitzEngine;
using static BlitzEngine.Blitz3D;

using WAPlayer.Adventures;
using WAPlayer.Core;

namespace WAPlayer.Menu.Gui
{
    public class GuiExitSaveWarn : GuiBase
    {
        public GuiExitSaveWarn()
        {
            EndLevelOnClose = false;
        }

        public override List<string> GetMenuText()
        {
            var menuText = new List<string>();
            // 'Yes, that's fine.' sits at index 4 and 'No, save my game!' at index 5, the values
            // OnClick switches on.
            return menuText.Add("Do you want to", "exit without saving", "your game?", "", "Yes, that's fine.", "No, save my game!");
        }

        public override void OnInit()
        {
            MenuActive[0] = 3;
            MenuActive[1] = 3;
            MenuActive[2] = 3;
            // The rucksack is closed and the mode set to InGame first, so OldGameMode below
            // records InGame rather than a rucksack state.
            if (AdventuresCore.GameMode == AdventuresCore.GameStates.RucksackOpen || AdventuresCore.GameMode == AdventuresCore.GameStates.RucksackSwap)
            {
                AdventuresCore.GameMode = AdventuresCore.GameStates.InGame;
                MenuIcons.CloseRucksack(8);
            }

            AdventuresCore.OldGameMode = AdventuresCore.GameMode;
            AdventuresCore.GameMode = AdventuresCore.GameStates.InGameMenus;
            MenuDefine.IconSize[9] = 1;
            MenuDefine.DialogTimer = 0;
            MenuDefine.IconHelpText[9] = "Close";

            float dialogwidth = 0;
            var dialogsurface = GetSurface(MenuDefine.DialogBackgroundEntity, 1);

            // The backdrop quad is 4.4 wide and its height grows with the item count: with 6 items
            // its top is at 0.2 + 0.96 = 1.16 and its bottom at -0.96.
            VertexCoords(dialogsurface, 0, -2.2f - dialogwidth, 0.2f + (0.16f * MenuDefine.CurrentMenuNofItems), 5f);
            VertexCoords(dialogsurface, 1, 2.2f + dialogwidth, 0.2f + (0.16f * MenuDefine.CurrentMenuNofItems), 5f);
            VertexCoords(dialogsurface, 2, -2.2f - dialogwidth, -(0.16f * MenuDefine.CurrentMenuNofItems), 5f);
            VertexCoords(dialogsurface, 3, 2.2f + dialogwidth, -(0.16f * MenuDefine.CurrentMenuNofItems), 5f);
            ShowEntity(MenuDefine.DialogBackgroundEntity);
            MenuDefine.DialogBackgroundSize = 70;
        }

        public override bool OnUpdate()
        {
            ShowEntity(AdventuresCore.MouseCursor);
            AdventuresCore.MouseCursorVisible = true;
            return true;
        }

        public override void OnClick(int currentMenuLine)
        {
            switch (currentMenuLine)
            {
                case 4:
                    Menu.EndMenu();
                    AdventuresCore.EndLevel();
                    AdventuresCore.EndAdventure();
                    MenuManager.SetContent(new GuiMainMenu());
                    break;
                case 5:
                    // When the game was in a dialog interchange, the menu just closes instead of
                    // opening the save screen.
                    if (AdventuresCore.OldGameMode == AdventuresCore.GameStates.DialogInterchange)
                    {
                        Menu.EndMenu();
                    }
                    else
                    {
                        Menu.EndMenu();
                        MenuManager.SetContent(new GuiSelectSave(0));
                        Player.ExitAfterThisSave = true;
                    }
                    break;
            }
        }
    }
}
