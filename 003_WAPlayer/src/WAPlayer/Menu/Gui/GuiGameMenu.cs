/*
 * Runs the in-game menu with six entries. OnInit replaces the save-slot images and grabs the
 * screen into the larger one. It then sets MenuActive flags for entries that depend on game state,
 * closes any open rucksack, stores the old GameMode and sizes the dialog backdrop. OnClick ends
 * this menu, and for entries 1 to 5 it hands over to a GuiSelectSave or GuiAbortMenu page through
 * MenuManager.SetContent.
 */
using BlitzEngine;
using Sound = WAPlayer.Core.Sound;
using System.Collections.Generic;
using WAPlayer.Adventures;
using WAPlayer.Core;
using static WAPlayer.Adventures.AdventuresCore;
using QuaveRia;
using static QuaveRia.WAExtensions;

namespace WAPlayer.Menu.Gui
{
    public class GuiGameMenu : GuiBase
    {
        public GuiGameMenu()
        {
            EndLevelOnClose = false;
        }

        public override List<string> GetMenuText()
        {
            // The order here matches the cases in OnClick, from 0 for Resume Game to 5 for Exit
            // Game.
            return new List<string>().Add("Resume Game", "Load Game", "Save Game", "Restart Adventure", "Abort Adventure", "Exit Game");
        }

        public override void OnInit()
        {
            Player.ExitAfterThisSave = false;
            // Images from an earlier opening are freed before new ones replace them.
            if (MenuDefine.SaveSlotImage != null)
            {
                Blitz3D.FreeImage(MenuDefine.SaveSlotImage);
            }
            MenuDefine.SaveSlotImage = Blitz3D.CreateImage(256, 256);
            if (MenuDefine.SaveSlotImage2 != null)
            {
                Blitz3D.FreeImage(MenuDefine.SaveSlotImage2);
            }
            MenuDefine.SaveSlotImage2 = Blitz3D.CreateImage(2048, 2048);
            // Copies the current buffer from its top-left corner into the large image, before the
            // dialog backdrop is shown further down.
            Blitz3D.GrabImage(MenuDefine.SaveSlotImage2, 0, 0);
            // Entries 1 and 2 (Load and Save) get MenuActive 1 during a dialog, and entries 3 and
            // 4 (Restart and Abort) get it in the hub. Save also gets it while LevelTimer is
            // between 1000002000 and 1000002500.
            if (GameMode == GameStates.DialogInterchange)
            {
                MenuActive[1] = 1;
                MenuActive[2] = 1;
            }
            if (AdventureCurrentStatus == AdventureStates.Hub)
            {
                MenuActive[3] = 1;
                MenuActive[4] = 1;
            }
            if (GlobalDefines.LevelTimer >= 1000002000 && GlobalDefines.LevelTimer <= 1000002500)
            {
                MenuActive[2] = 1;
            }
            if (GameMode == GameStates.RucksackOpen || GameMode == GameStates.RucksackSwap)
            {
                GameMode = GameStates.InGame;
                MenuIcons.CloseRucksack();
            }

            OldGameMode = GameMode;
            GameMode = GameStates.InGameMenus;
            MenuDefine.IconSize[9] = 1;
            MenuDefine.DialogTimer = 0;
            MenuDefine.IconHelpText[9] = @"Close";
            // Dx stays 0, so this backdrop is ±2.2 wide on every screen. Its height comes from
            // whatever CurrentMenuNofItems holds at this point.
            float Dx = 0.0f;
            Surface Surf = Blitz3D.GetSurface(MenuDefine.DialogBackgroundEntity, 1);
            Blitz3D.VertexCoords(Surf, 0, -2.2f - Dx, 0.2f + 0.16f * MenuDefine.CurrentMenuNofItems, 5);
            Blitz3D.VertexCoords(Surf, 1, 2.2f + Dx, 0.2f + 0.16f * MenuDefine.CurrentMenuNofItems, 5);
            Blitz3D.VertexCoords(Surf, 2, -2.2f - Dx, -0.16f * MenuDefine.CurrentMenuNofItems, 5);
            Blitz3D.VertexCoords(Surf, 3, 2.2f + Dx, -0.16f * MenuDefine.CurrentMenuNofItems, 5);
            Blitz3D.ShowEntity(MenuDefine.DialogBackgroundEntity);
            MenuDefine.DialogBackgroundSize = 70;
        }

        public override bool OnUpdate()
        {
            Blitz3D.ShowEntity(AdventuresCore.MouseCursor);
            AdventuresCore.MouseCursorVisible = true;
            return true;
        }

        /// <summary>
        /// Each entry ends the current menu before setting new content, so the next page takes its
        /// place. GuiSelectSave takes 1 for Load and 0 for Save; GuiAbortMenu takes 1 for Restart,
        /// 0 for Abort and 2 for Exit.
        /// </summary>
        public override void OnClick(int currentMenuLine)
        {
            switch (currentMenuLine)
            {
                case 0:
                    Menu.EndMenu();
                    Sound.PlaySoundFXNow(130);
                    break;
                case 1:
                    Menu.EndMenu();
                    MenuManager.SetContent(new GuiSelectSave(1));
                    Sound.PlaySoundFXNow(133);
                    break;
                case 2:
                    Menu.EndMenu();
                    MenuManager.SetContent(new GuiSelectSave(0));
                    Sound.PlaySoundFXNow(134);
                    break;
                case 3:
                    Menu.EndMenu();
                    MenuManager.SetContent(new GuiAbortMenu(1));
                    Sound.PlaySoundFXNow(131);
                    break;
                case 4:
                    Menu.EndMenu();
                    MenuManager.SetContent(new GuiAbortMenu(0));
                    Sound.PlaySoundFXNow(131);
                    break;
                case 5:
                    Menu.EndMenu();
                    MenuManager.SetContent(new GuiAbortMenu(2));
                    Sound.PlaySoundFXNow(131);
                    break;
            }
        }

        public override void OnEscape()
        {
            Menu.EndMenu();
        }
    }
}
