/*
 * Carries out numbered commands with up to four data arguments; a number with no case does
 * nothing. Commands that address objects by colour or ID scan every GameObjects slot below
 * NofObjects and skip slots whose Exists is false. Level and adventure changes call SaveLevel
 * first, while the old level is still loaded, and only then EndLevel, so the state written is the
 * one the player leaves. SaveLevel reads AdventureCurrentStatus and AdventureCurrentLevel to name
 * the file, which is why it must run before any new level or adventure starts.
 */
using BlitzEngine;
using QuaveRia;
using WAPlayer.Menu;
using WAPlayer.Menu.Gui;
using static QuaveRia.ObjectsWOITypeDefine;

namespace WAPlayer.Adventures
{
    // the commands of buttons, dialog replies, glyphs and won adventures; colours address objects by ID = 500 + colour * 5 + sub colour
    public static class Commands
    {
        /// <summary>
        /// Each case reads only the dN arguments its comment names; the others are ignored.
        /// </summary>
        public static void ActivateCommand(int cmd, int d1 = 0, int d2 = 0, int d3 = 0, int d4 = 0)
        {
            switch (cmd)
            {
                case 1: // switch colour d1, sub colour d2 on
                case 2: // ... off
                    for (int i = 0; i < NofObjects; i++)
                    {
                        // Every matching object is switched, not just the first; e.g. colour 2,
                        // sub colour 3 targets ID 513.
                        if (GameObjects[i].Exists && GameObjects[i].ID == 500 + d1 * 5 + d2)
                        {
                            if (cmd == 1)
                            {
                                ObjectsCore.ActivateObject(i);
                            }
                            else
                            {
                                ObjectsCore.DeactivateObject(i);
                            }
                        }
                    }
                    break;

                case 7: // the player to level d1, tile (d2, d3), facing d4
                    // Saving must come before EndLevel, since SaveLevel reads the current status
                    // and level number to build the file path.
                    SaveLevel();
                    AdventuresCore.EndLevel();
                    // The facing is set between EndLevel and the start call, so it is in place
                    // before the next level is built.
                    AdventuresCore.PlayerLevelStartingYaw = d4;
                    if (AdventuresCore.AdventureCurrentStatus == AdventuresCore.AdventureStates.Hub)
                    {
                        // In a hub the level number is passed negated, and SaveLevel likewise
                        // negates the current level when naming a hub file; this path returns
                        // without the cursor and mouse resets below.
                        AdventuresCore.StartHubLevel(-d1, d2, d3, false);
                        break;
                    }

                    // Loads the profile's working copy, e.g. d1 = 4 reads
                    // .../Current/Adventure/4.wlv, then records 4 as the current level and places
                    // the player at (d2, d3).
                    AdventuresCore.StartLevel(GlobalDefines.GlobalDirName + "/Player Profiles/" + AdventuresCore.PlayerName + "/Current/Adventure/" + d1 + ".wlv", false);
                    AdventuresCore.AdventureCurrentLevel = d1;
                    Objects_EngineBase.CreatePlayer(AdventuresCore.Level, d2, d3);
                    // Input is set non-responsive so a held click does not act at once in the new
                    // level.
                    Player.MouseGameMode = Player.MouseGameModes.NonResponsive;
                    Particles.ResetParticles("Data/Graphics/particles.bmp");
                    // The level cursor goes back to unit scale, no rotation and half alpha, and
                    // the mouse cursor is shown again.
                    Blitz3D.ScaleEntity(AdventuresCore.LevelCursor, 1, 1, 1);
                    Blitz3D.RotateEntity(AdventuresCore.LevelCursor, 0, 0, 0);
                    Blitz3D.EntityAlpha(AdventuresCore.LevelCursor, 0.5f);
                    Blitz3D.ShowEntity(AdventuresCore.MouseCursor);
                    AdventuresCore.MouseCursorVisible = true;
                    break;

                case 8: // (re)start adventure d1 of the hub, a replay when it is the chosen one; in a custom adventure: that one again
                    if (d1 == 0 && AdventuresCore.AdventureCurrentStatus == AdventuresCore.AdventureStates.Hub)
                    {
                        // adventure 0 of a hub: choose a completed adventure to replay
                        if (System.Array.IndexOf(AdventuresCore.AdventureCompleted, true, 1) > 0) MenuManager.SetContent(new GuiFloinging());
                        break;
                    }

                    AdventuresCore.DelayData1 = d1;
                    // A replay needs a positive number equal to CurrentReplayAdventure; e.g. d1 =
                    // 3 with CurrentReplayAdventure 3 replays, d1 = 0 never does.
                    bool replay = d1 > 0 && d1 == AdventuresCore.CurrentReplayAdventure;
                    if (AdventuresCore.AdventureCurrentStatus == AdventuresCore.AdventureStates.Hub)
                    {
                        SaveLevel();
                        if (replay)
                        {
                            // Replaying from a hub remembers the hub level and the player's tile,
                            // read here while the player object is still in place.
                            AdventuresCore.PreReplayAdventureLevel = AdventuresCore.AdventureCurrentLevel;
                            AdventuresCore.PreReplayAdventureX = GameObjects[AdventuresCore.PlayerObject].TileX;
                            AdventuresCore.PreRePlayAdventureY = GameObjects[AdventuresCore.PlayerObject].TileY;
                        }
                    }

                    // Both remaining paths end the level and then the adventure before starting
                    // anew.
                    AdventuresCore.EndLevel();
                    AdventuresCore.EndAdventure();
                    if (AdventuresCore.AdventureCurrentStatus == AdventuresCore.AdventureStates.CustomAdventure)
                    {
                        AdventuresCore.StartAdventure(AdventuresCore.AdventureCurrentName, AdventuresCore.AdventureStates.CustomAdventure, 0);
                        break;
                    }

                    // The hub folder is the custom hub's directory when inside one, else
                    // Player.AdvDirPath; e.g. d1 = 2 starts <hub>/Adventure2.
                    string hub = MenuDefine.InCustomHub ? GlobalDefines.GlobalDirName + "/Custom/Hubs/" + MenuDefine.InCustomHubNameTruncated : Player.AdvDirPath;
                    AdventuresCore.StartAdventure(hub + "/Adventure" + d1, replay ? AdventuresCore.AdventureStates.ReplayAdventure : AdventuresCore.AdventureStates.RegularAdventure, d1);
                    break;

                case 21: // a hint: dialog d1 from interchange d2
                    MenuDialog.StartDialog(d1, d2, false);
                    break;

                case 42: // produce a copy of an object of colour d1, sub colour d2 at tile (d3, d4)
                    for (int i = 0; i < NofObjects; i++)
                    {
                        if (GameObjects[i].Exists && GameObjects[i].ID == 500 + d1 * 5 + d2)
                        {
                            // Only the first matching object is copied: this break leaves the for
                            // loop, and the one after the loop leaves the switch.
                            ObjectsCore.CopyObject(GameObjects[i], d3, d4);
                            break;
                        }
                    }
                    break;

                case 61: // NPC d1 walks to tile (d2, d3)
                case 62: // NPC d1 changes look: texture d2, expression d3 (-1 keeps)
                case 63: // NPC d1 changes manner: turning d2, idle animation d3 (-1 keeps)
                case 64: // NPC d1 is put on tile (d2, d3)
                    for (int i = 0; i < NofObjects; i++)
                    {
                        WOI npc = GameObjects[i];
                        // There is no break, so every existing object with ID d1 receives the
                        // change.
                        if (!npc.Exists || npc.ID != d1)
                        {
                            continue;
                        }

                        if (cmd == 61)
                        {
                            // Packs the target tile into one value: tile (5, 3) gives 5 + 600 =
                            // 605, unambiguous while x stays below 200.
                            npc.Data10 = d2 + 200 * d3;
                        }
                        else if (cmd == 62)
                        {
                            // Any negative argument keeps the current value, not only -1.
                            npc.ObjData[0] = d2 >= 0 ? d2 : npc.ObjData[0];
                            npc.ObjData[1] = d3 >= 0 ? d3 : npc.ObjData[1];
                            if (npc.ObjType >= 110 && npc.ObjType <= 119)
                            {
                                // Objects of type 110..119 are retextured on child 3; the texture
                                // number is 1-based, so texture 2, expression 0 picks
                                // StinkerTexture[1, 0].
                                Blitz3D.EntityTexture(Blitz3D.GetChild(npc.Entity, 3), GlobalGraphicsDefine.StinkerTexture[npc.ObjData[0] - 1, npc.ObjData[1]]);
                            }
                        }
                        else if (cmd == 63)
                        {
                            npc.ObjData[7] = d2 >= 0 ? d2 : npc.ObjData[7];
                            npc.ObjData[8] = d3 >= 0 ? d3 : npc.ObjData[8];
                        }
                        else
                        {
                            // TeleportObject receives the slot index i, not the ID.
                            ObjectsCore.TeleportObject(i, d2, d3);
                        }
                    }
                    break;

                case 101: // custom cutscene d1
                    MenuCustomCutscenesDefine.CurrentCustomCutscene = d1;
                    // The cutscene screen opens only when initialisation returns 0; any other
                    // result leaves the current content.
                    if (MenuCustomCutscenes.InitializeCustomCutscene() == 0)
                    {
                        MenuManager.SetContent(new GuiCutscene(3));
                    }
                    break;
            }
        }

        // the level being left keeps its state: saved back into Current/Hub or Current/Adventure (a load drops the player again)
        private static void SaveLevel()
        {
            // When LightRedGoal2 is -1, all six second goals are copied from the current light and
            // ambient goals before saving, so the file carries the current goals in both sets.
            if (Level.LightRedGoal2 == -1)
            {
                Level.LightRedGoal2 = Level.LightRedGoal;
                Level.LightGreenGoal2 = Level.LightGreenGoal;
                Level.LightBlueGoal2 = Level.LightBlueGoal;
                Level.AmbientRedGoal2 = Level.AmbientRedGoal;
                Level.AmbientGreenGoal2 = Level.AmbientGreenGoal;
                Level.AmbientBlueGoal2 = Level.AmbientBlueGoal;
            }

            // Hub files are named by the negated level number, e.g. level -3 saves to
            // Current/Hub/3.wlv; adventure levels use the number as is.
            string folder = AdventuresCore.AdventureCurrentStatus == AdventuresCore.AdventureStates.Hub ? "/Current/Hub/" + -AdventuresCore.AdventureCurrentLevel : "/Current/Adventure/" + AdventuresCore.AdventureCurrentLevel;
            AdventuresCore.Level.Save(GlobalDefines.GlobalDirName + "/Player Profiles/" + AdventuresCore.PlayerName + folder + ".wlv");
        }
    }
}
