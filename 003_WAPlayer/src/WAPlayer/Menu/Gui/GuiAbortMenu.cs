using WAPlayer.Adventures;
using WAPlayer.Menu.Gui.Controls;
using QuaveRia;
using static BlitzEngine.Blitz3D;
using static WAPlayer.Menu.Menu;
using static WAPlayer.Adventures.AdventuresCore;

namespace WAPlayer.Menu.Gui
{
    public class GuiAbortMenu : GuiBase
    {
        #region Public Constructors

        /// <summary>
        /// Any type outside 0–2 gets the base class's empty text, so no line is clickable and
        /// OnClick and OnEscape do nothing.
        /// </summary>
        public GuiAbortMenu(int type)
        {
            _type = type;
            // Overrides the true default set by the GuiBase constructor.
            EndLevelOnClose = false;
        }

        #endregion Public Constructors

        #region Private Fields

        /// <summary>
        /// Selects the dialog variant: 0 abort, 1 restart, 2 exit.
        /// </summary>
        private int _type;

        #endregion Private Fields

        #region Public Methods

        public override System.Collections.Generic.List<string> GetMenuText()
        {
            switch (_type)
            {
                case 0:
                    return new System.Collections.Generic.List<string>(new[] {
                            "Abort Adventure",
                            "Are You Sure?",
                            "-------------",
                            "Yes, Please",
                            "No, Thanks!"
                        });

                case 1:
                    return new System.Collections.Generic.List<string>(new[] {
                            "Restart Adventure",
                            "Are You Sure?",
                            "-------------",
                            "Yes, Please",
                            "No, Thanks!"
                        });

                case 2:
                    return new System.Collections.Generic.List<string>(new[] {
                            "Exit Game",
                            "Are You Sure?",
                            "-------------",
                            "Yes, Please",
                            "No, Thanks!"
                        });

                default:
                    return base.GetMenuText();
            }
        }

        /// <summary>
        /// Runs after ActivateGui has set every line to 2 (clickable) and CurrentMenuNofItems to 5,
        /// so these writes demote only the three header lines.
        /// </summary>
        public override void OnInit()
        {
            // State 3 draws a line without the hover pulse, and GuiBase.Update ignores clicks on
            // any line not in state 2.
            MenuActive[0] = 3;
            MenuActive[1] = 3;
            MenuActive[2] = 3;

            // The rucksack is closed first so that OldGameMode records InGame rather than a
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

            var f = 0.0f;

            var s = GetSurface(MenuDefine.DialogBackgroundEntity, 1);
            // The quad's height follows the item count: with 5 items the top edge is at 0.2 + 0.16
            // × 5 = 1.0 and the bottom at −0.8, at a fixed width of 4.4.
            VertexCoords(s, 0, -2.2f - f, 0.2f + 0.16f * MenuDefine.CurrentMenuNofItems, 5.0f);
            VertexCoords(s, 1, 2.2f + f, 0.2f + 0.16f * MenuDefine.CurrentMenuNofItems, 5.0f);
            VertexCoords(s, 2, -2.2f - f, -0.16f * MenuDefine.CurrentMenuNofItems, 5.0f);
            VertexCoords(s, 3, 2.2f + f, -0.16f * MenuDefine.CurrentMenuNofItems, 5.0f);

            ShowEntity(MenuDefine.DialogBackgroundEntity);

            // Draw raises this by 2 per frame until it reaches 90, so the background slides
            // forward and its alpha rises from 0.7 to 0.9 over 10 frames.
            MenuDefine.DialogBackgroundSize = 70;
        }

        /// <summary>
        /// Keeps the cursor visible while the dialog is open, and returning true lets
        /// GuiBase.Update go on to draw and handle clicks.
        /// </summary>
        public override bool OnUpdate()
        {
            ShowEntity(AdventuresCore.MouseCursor);

            AdventuresCore.MouseCursorVisible = true;

            return true;
        }

        public override void OnClick(int currentMenuLine)
        {
            switch (_type)
            {    // abort
                case 0:
                    switch (currentMenuLine)
                    {
                        // Abort confirmed: the level and adventure are ended before the player is
                        // sent to a destination that depends on the kind of adventure being left.
                        case 3:
                            EndLevel();
                            EndAdventure();
                            AdventuresCore.AdventureCancelData();

                            switch (AdventuresCore.AdventureCurrentStatus)
                            {
                                case AdventureStates.Hub:
                                case AdventureStates.RegularAdventure:
                                    // In Episode 4, once adventure 178 is complete, leaving
                                    // adventures 161–164, 167 or 168 sends the player to fixed hub
                                    // coordinates instead of the stored exit location.
                                    if (GlobalDefines.WAEpisode == Episodes.Episode4 &&  
                                        AdventuresCore.AdventureCompleted[178] &&
                                        (AdventuresCore.AdventureCurrentNumber == 161 ||  
                                         AdventuresCore.AdventureCurrentNumber == 162 ||  
                                         AdventuresCore.AdventureCurrentNumber == 163 ||  
                                         AdventuresCore.AdventureCurrentNumber == 164 ||  
                                         AdventuresCore.AdventureCurrentNumber == 167 ||  
                                         AdventuresCore.AdventureCurrentNumber == 168))
                                    {  
                                        AdventuresCore.StartHubLevel(-43, 10, 14);
                                    }
                                    else
                                    {
                                        // Otherwise the player returns to the stored exit level,
                                        // passed negated, at the stored exit coordinates.
                                        AdventuresCore.StartHubLevel(-AdventureExitLostLevel, AdventureExitLostX, AdventureExitLostY);
                                    }
                                    break;
                                case AdventureStates.CustomAdventure:
                                    // A custom adventure has no hub to go back to, so the dialog
                                    // background is hidden and control passes to test-mode exit or
                                    // to the custom adventure list.
                                    HideEntity(MenuDefine.DialogBackgroundEntity);
                                    if (Player.TestMode)
                                    {  
                                        Player.ExitTestMode();
                                    }
                                    else
                                    {
                                        MenuManager.SetContent(new GuiCustomSelectMenu());
                                    }
                                    break;
                                // A replay returns to the position saved before the replay began,
                                // except in Episode 2, which uses a fixed hub location.
                                case AdventureStates.ReplayAdventure:
                                    if (GlobalDefines.WAEpisode == Episodes.Episode2)
                                    { 
                                        AdventuresCore.StartHubLevel(-23, 27, 13);
                                    }
                                    else
                                    {
                                        AdventuresCore.StartHubLevel(AdventuresCore.PreReplayAdventureLevel, AdventuresCore.PreReplayAdventureX, AdventuresCore.PreRePlayAdventureY);
                                    }
                                    break;
                            }
                            break;

                        // Declining closes the dialog and leaves the game as it was.
                        case 4:
                            EndMenu();
                            Core.Sound.PlaySoundFXNow(130);
                            break;
                    }
                    break;

                case 1:

                    switch (currentMenuLine)
                    {
                        // Restart confirmed: the dialog closes and command 8 is queued with the
                        // adventure number for regular and replay adventures, or with 0 for custom
                        // ones; in any other state, such as the hub, only the adventure data is
                        // cancelled.
                        case 3:
                            EndMenu();
                            Core.Sound.PlaySoundFXNow(132);
                            AdventuresCore.AdventureCancelData();

                            if (AdventuresCore.AdventureCurrentStatus == AdventureStates.RegularAdventure ||
                                AdventuresCore.AdventureCurrentStatus == AdventureStates.ReplayAdventure)
                            {
                                Commands.ActivateCommand(8, AdventuresCore.AdventureCurrentNumber, 0, 0, 0);
                            }
                            else if (AdventuresCore.AdventureCurrentStatus == AdventureStates.CustomAdventure)
                            {
                                Commands.ActivateCommand(8, 0, 0, 0, 0);
                            }
                            break;
                        case 4:
                            Core.Sound.PlaySoundFXNow(130);
                            EndMenu();
                            break;
                    }
                    break;

                case 2:
                    switch (currentMenuLine)
                    {
                        case 3:
                            EndMenu();
                            // Episode 1 outside a custom hub skips the save check and exits at
                            // once.
                            if (GlobalDefines.WAEpisode != Episodes.Episode1 || MenuDefine.InCustomHub || GlobalDefines.CompleteCustomHub)
                            {
                                // If more than 60 000 ms have passed since the last save, a
                                // warning dialog opens instead of exiting; for example, a save 45
                                // s ago gives 45 000 and exits straight away.
                                if (MilliSecs() - Player.TimeOfLastGameSaved > 60000)
                                {
                                    Core.Sound.PlaySoundFXNow(135);
                                    MenuManager.SetContent(new GuiExitSaveWarn());
                                }
                                else
                                {
                                    AdventuresCore.EndLevel();
                                    AdventuresCore.EndAdventure();
                                    Core.Sound.PlaySoundFXNow(132);
                                    MenuManager.SetContent(new GuiMainMenu());
                                }
                            }
                            else
                            {
                                AdventuresCore.EndLevel();
                                AdventuresCore.EndAdventure();
                                // In test mode, leaving returns to the editor's test flow rather
                                // than the main menu.
                                if (Player.TestMode) 
                                {
                                    Player.ExitTestMode();
                                }
                                else
                                {
                                    Core.Sound.PlaySoundFXNow(132);
                                    MenuManager.SetContent(new GuiMainMenu());
                                }
                            }
                            break;

                        case 4:
                            Core.Sound.PlaySoundFXNow(130);
                            EndMenu();
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Escape on the exit dialog goes back to the game menu it was opened from, while abort and
        /// restart simply close.
        /// </summary>
        public override void OnEscape()
        {
            switch (_type)
            {
                case 0:
                case 1:
                    EndMenu();
                    break;

                case 2:
                    EndMenu();
                    MenuManager.SetContent(new GuiGameMenu());
                    break;
            }
        }

        #endregion Public Methods
    }
}
