/*
 * Asks the player to confirm overwriting an existing save slot and writes the save on yes. OnInit
 * closes any open rucksack, moves the game into the in-game menu state and sizes and shows the
 * dialog backdrop. OnClick acts on answer lines whose numbers are positions in the GetMenuText
 * list. The slot, name and title for the save come from MenuDefine fields this class reads but
 * never sets.
 */
using BlitzEngine;
using Sound = WAPlayer.Core.Sound;
using System;
using System.Collections.Generic;
using QuaveRia;
using WAPlayer.Adventures;
using WAPlayer.Core;

namespace WAPlayer.Menu.Gui
{
    public class GuiOverwriteWarn : GuiBase
    {
      
        public GuiOverwriteWarn() : base()
        {
            // Cleared so that closing this dialog does not carry the end-level flag.
            EndLevelOnClose = false;
        }

        public override List<string> GetMenuText()
        {
            // List positions are the line numbers OnClick receives: 4 is yes and 5 is no, and
            // entry 1 is replaced by the save name in OnInit.
            return new List<string>().Add("Overwrite Game", "sss", "Are You Sure?", "-------------",
                "Yes, Please", "No, Thanks!");
        }

        public override void OnInit()
        {
            MenuActive[0] = 3;
            MenuActive[1] = 3;
            MenuActive[2] = 3;
            MenuActive[3] = 3;
            MenuText[1] = MenuDefine.GameNameToBeSaved;
            // The rucksack is closed first so that OldGameMode below records InGame rather than a
            // rucksack state.
            if (AdventuresCore.GameMode == AdventuresCore.GameStates.RucksackOpen ||
                AdventuresCore.GameMode == AdventuresCore.GameStates.RucksackSwap)
            {
                AdventuresCore.GameMode = AdventuresCore.GameStates.InGame;
                MenuIcons.CloseRucksack(8);
            }

            AdventuresCore.OldGameMode = AdventuresCore.GameMode;
            AdventuresCore.GameMode = AdventuresCore.GameStates.InGameMenus;
            MenuDefine.IconSize[9] = 1;
            MenuDefine.DialogTimer = 0;
            MenuDefine.IconHelpText[9] = "Close";

            float extraWidth = 0f;
            Surface surface = Blitz3D.GetSurface(MenuDefine.DialogBackgroundEntity, 0x1);
            // Corners span x -2.2 to 2.2 at depth 5, with the top at 0.2 + 0.16n and the bottom at
            // -0.16n for n items. With n = 6, the top is 1.16 and the bottom -0.96.
            Blitz3D.VertexCoords(surface, 0, -2.2f - extraWidth, 0.2f + 0.16f * MenuDefine.CurrentMenuNofItems,
                5f);
            Blitz3D.VertexCoords(surface, 1, 2.2f + extraWidth, 0.2f + 0.16f * MenuDefine.CurrentMenuNofItems,
                5f);
            Blitz3D.VertexCoords(surface, 2, -2.2f - extraWidth, -0.16f * MenuDefine.CurrentMenuNofItems, 5f);
            Blitz3D.VertexCoords(surface, 3, 2.2f + extraWidth, -0.16f * MenuDefine.CurrentMenuNofItems, 5f);
            Blitz3D.ShowEntity(MenuDefine.DialogBackgroundEntity);
            MenuDefine.DialogBackgroundSize = 70;
        }

        public override bool OnUpdate()
        {
            Blitz3D.ShowEntity(AdventuresCore.MouseCursor);
            AdventuresCore.MouseCursorVisible = true;
            return true;
        }


        public override void OnClick(int currentMenuLine)
        {
            switch (currentMenuLine)
            {
                case 4:
                {
                    Sound.PlaySoundFXNow(132);
                    // When LightRedGoal2 holds -1, all six second goals are copied from the
                    // current goals before SaveGame runs.
                    if (Level.LightRedGoal2 == -1)
                    {
                        Level.LightRedGoal2 = Level.LightRedGoal;
                        Level.LightGreenGoal2 = Level.LightGreenGoal;
                        Level.LightBlueGoal2 = Level.LightBlueGoal;
                        Level.AmbientRedGoal2 = Level.AmbientRedGoal;
                        Level.AmbientGreenGoal2 = Level.AmbientGreenGoal;
                        Level.AmbientBlueGoal2 = Level.AmbientBlueGoal;
                    }

                    // Builds the four characters after the day in dd-MMM-yyyy (month abbreviation
                    // and hyphen), then the two-digit day, two spaces and the HH:mm:ss time.
                    string savedAt = DateTime.Today.ToString("dd-MMM-yyyy").Substring(3, 4) +
                                    DateTime.Today.ToString("dd-MM-yyyy").Substring(0, 2) + " ";
                    savedAt = savedAt + " " + DateTime.Now.ToString("HH:mm:ss");
                    AdventuresCore.SaveGame(MenuDefine.GameSlotToBeSaved, savedAt,
                        MenuDefine.AdventureTitle4Saving);
                    Menu.EndMenu();


                    MenuDefine.MessageLineText1 = "Game Saved in Slot #" + MenuDefine.GameSlotToBeSaved.ToString();
                    MenuDefine.MessageLineText2 = "";
                    MenuDefine.MessageLineTimer = 300;
                    Player.TimeOfLastGameSaved = Blitz3D.MilliSecs();
                    // On save-and-exit, the level and adventure end and the main menu replaces
                    // this screen.
                    if (Player.ExitAfterThisSave)
                    {
                        AdventuresCore.EndLevel();
                        AdventuresCore.EndAdventure();
                        MenuManager.SetContent(new GuiMainMenu());
                    }

                    break;
                }
                case 5:
                    Sound.PlaySoundFXNow(130);
                    Menu.EndMenu();
                    MenuManager.SetContent(new GuiSelectSave(0));
                    break;
            }
        }

        public override void OnEscape()
        {
            // Escape only closes the menu and writes no save.
            Menu.EndMenu();
        }
    }
}
