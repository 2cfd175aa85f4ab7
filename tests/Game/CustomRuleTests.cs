/*
 * Tests the menu, cutscene and complete-hub rules in-process by setting the game's static globals
 * and calling its methods directly. InNewDir points GlobalDirName at a fresh work folder for one
 * rule and puts the old value back afterwards. The tests share static state with each other and
 * with the game code, so most of them save the statics they change and restore them in finally
 * blocks. The list-filter test instead resets its selection fields to empty and zero.
 */
using System;
using System.IO;
using System.Linq;
using QuaveRia;
using WAPlayer;
using WAPlayer.Adventures;
using WAPlayer.Menu;
using Xunit;
using C = WAPlayer.Menu.MenuCustomCutscenesDefine;
using H = WAPlayer.CompleteHubs;

namespace Tests.Game
{
    // The rules under the custom-content jobs, run in-process with a fresh folder as GlobalDirName.
    [Collection("Globals")]
    public class CustomRuleTests
    {
        /// <summary>
        /// Runs a rule with GlobalDirName set to a new work folder that already holds an empty
        /// Custom/Adventures/A. The finally block restores the old folder even when an assertion
        /// throws, so later tests in the Globals collection see the old value.
        /// </summary>
        static void InNewDir(Action<string> rule)
        {
            string old = GlobalDefines.GlobalDirName, dir = ProgramRunner.NewWorkDir();
            try
            {
                GlobalDefines.GlobalDirName = dir;
                Directory.CreateDirectory(dir + "/Custom/Adventures/A");
                rule(dir);
            }
            finally
            {
                GlobalDefines.GlobalDirName = old;
            }
        }

        [Fact]
        public void TagMatchesATagFileOfTheAdventureByNameWithoutCase()
        {
            InNewDir(dir =>
            {
                // Puzzles.tag gives adventure A the tag Puzzles; Notes.txt is there to check that
                // a file without the .tag extension is not taken as a tag.
                File.WriteAllText(dir + "/Custom/Adventures/A/Puzzles.tag", "");
                File.WriteAllText(dir + "/Custom/Adventures/A/Notes.txt", "");
                // Worked cases: "PUZZLES" matches because case is ignored. "Puzzles.tag" fails
                // because the extension is not part of the tag. "Puzz" fails because a prefix is
                // not enough. "Notes" fails because only .tag files count.
                Assert.Equal(new[] { true, true, false, false, false },
                    new[] { "Puzzles", "PUZZLES", "Puzzles.tag", "Puzz", "Notes" }.Select(tag => WAPlayer.Menu.Menu.CheckForCustomTag(tag, "A")));
            });
        }

        [Fact]
        public void ListFiltersSelectByCreatorCompletionNewnessAndTags()
        {
            // A by Zed gold and tagged Fav, B by Max completed, C by Zed not completed and new
            string Select(string user, string tag)
            {
                (MenuDefine.SelectedUser, MenuDefine.SelectedCustomTag) = (user, tag);
                // UpdateAdventures rebuilds SelectedUserAdventures from SelectedUser and
                // SelectedCustomTag, which the line above has just set.
                WAPlayer.Menu.Menu.UpdateAdventures();
                // The selection is 1-based and holds indices into CustomLevelListFileName; the
                // names are joined into a string such as "AC" so one string compares a whole
                // selection.
                return string.Concat(Enumerable.Range(1, MenuDefine.NofSelectedUserAdventures).Select(i => MenuDefine.CustomLevelListFileName[MenuDefine.SelectedUserAdventures[i]]));
            }
            InNewDir(dir =>
            {
                for (int i = 0; i < 3; i++)
                {
                    (MenuDefine.CustomLevelListFileName[i], MenuDefine.CustomLevelListCreator[i], MenuDefine.CustomLevelListCompleted[i]) = ("ABC".Substring(i, 1), i == 1 ? "Max" : "Zed", 2 - i);
                    // The folders are created on disk because tag checks look for files inside
                    // each adventure's folder.
                    Directory.CreateDirectory(dir + "/Custom/Adventures/" + "ABC"[i]);
                }
                // Only A carries a tag file, so only A is listed under the tag "Fav".
                File.WriteAllText(dir + "/Custom/Adventures/A/Fav.tag", "");
                (MenuDefine.NofCustomLevels, MenuDefine.NofNewAdventures, MenuDefine.NewAdventures[1]) = (3, 1, "C");
                try
                {
                    // Worked cases: "zed" gives AC, so the creator matches without case.
                    // "Completed" gives only B, so gold is not counted as completed, while "Gold
                    // and Completed" gives AB. "Not Completed" and "New" both give C.
                    Assert.Equal(new[] { "AC", "ABC", "A", "B", "AB", "C", "C" },
                        new[] { "zed", "All Levels", "Gold", "Completed", "Gold and Completed", "Not Completed", "New" }.Select(user => Select(user, "")));
                    // With no user set, a tag name selects: "Fav" gives A alone, "Not Archived"
                    // gives the untagged B and C, and "All", "Gold and Completed" and "New" select
                    // as the user filters of those names do.
                    Assert.Equal(new[] { "A", "BC", "ABC", "AB", "C" }, new[] { "Fav", "Not Archived", "All", "Gold and Completed", "New" }.Select(tag => Select("", tag)));
                }
                finally
                {
                    (MenuDefine.SelectedUser, MenuDefine.SelectedCustomTag, MenuDefine.NofNewAdventures, MenuDefine.NofCustomLevels) = ("", "", 0, 0);
                }
            });
        }

        [Fact]
        public void CutReaderReadsTheShippedHubCutsceneAndRefusesAnotherVersion()
        {
            // These are saved here and restored in the finally block below, because the rule sets
            // the profile name and the Hub state that decide where the reader looks for .cut
            // files.
            var (name, status) = (AdventuresCore.PlayerName, AdventuresCore.AdventureCurrentStatus);
            InNewDir(dir =>
            {
                (AdventuresCore.PlayerName, AdventuresCore.AdventureCurrentStatus) = ("Ann", AdventuresCore.AdventureStates.Hub);
                // With the player Ann in the Hub state, the reader is expected to find cutscene n
                // at Player Profiles/Ann/Current/Hub/n.cut.
                string hub = dir + "/Player Profiles/Ann/Current/Hub";
                Directory.CreateDirectory(hub);
                File.Copy(Path.Combine(ProgramRunner.BinDir, "UserData/Custom/Hubs/Demo Hub#A tiny hub with one adventure/Hub/1.cut"), hub + "/1.cut");
                // 2.cut holds nothing but the int 1, so the reader must stop at its first value
                // and return -1.
                File.WriteAllBytes(hub + "/2.cut", BitConverter.GetBytes(1));
                try
                {
                    // CurrentCustomCutscene picks the file number: 1 reads 1.cut, which gives 0
                    // for success.
                    C.CurrentCustomCutscene = 1;
                    Assert.Equal(0, MenuCustomCutscenes.InitializeCustomCutscene());
                    // one event each of camera, level, light and text, none of music and sound; the end at 400: type 0 to hub level 1 at (3,3); skippable
                    Assert.Equal((1, 1, 1, 0, 0, 0, 1, 400, 0, 1, 3, 3, true), (C.CamEvents, C.LevelLoadEvents, C.LightEvents, C.MusicEvents, C.MusicFadeEvents,
                        C.SoundEvents, C.TextEvents, C.EndEventTimer, C.EndType, C.d0, C.d1, C.d2, C.CutSceneSkipable));
                    // the camera until 400 at (1, 10, -11) + 0.008 a frame along x, pitched 55; level 1 at 100; "WELL DONE!" in yellow at row 20 until 350
                    Assert.Equal(new[] { 1, 10, -11, 0.008f, 0, 0, 55, 0, 0, 0, 0, 0 }, Enumerable.Range(1, 12).Select(k => C.camPosRot[1, k]));
                    Assert.Equal((400, 100, 1, 350, "WELL DONE!", 20f, 255, 255, 0), (C.NextCamEventTimer, C.NextLoadLevelEvent, C.cut_lev, C.NextTextEvent,
                        C.CutText[1, 1], C.CutTextY[1, 1], C.CutSceneRed[1, 1], C.CutSceneGreen[1, 1], C.CutSceneBlue[1, 1]));
                    // Number 2 reads the one-int file, which gives -1.
                    C.CurrentCustomCutscene = 2;
                    Assert.Equal(-1, MenuCustomCutscenes.InitializeCustomCutscene());
                }
                finally
                {
                    (AdventuresCore.PlayerName, AdventuresCore.AdventureCurrentStatus) = (name, status);
                }
            });
        }

        [Fact]
        public void HardcodedDataGivesTheCompleteHubsMenuStartAndCredits()
        {
            // The two credit arrays are saved by reference; clones are swapped in before any
            // credit is written, so the finally block puts back arrays that were never changed.
            var old = (GlobalDefines.CompleteCustomHubsDirectory, GlobalDefines.CompleteCustomHubName, GlobalDefines.GateKeyVersion, MenuDefine.CreditText, MenuDefine.CreditColour);
            try
            {
                (GlobalDefines.CompleteCustomHubsDirectory, GlobalDefines.CompleteCustomHubName) = (Path.Combine(ProgramRunner.BinDir, "UserData/Custom/CompleteHubs"), "Demo Complete Hub");
                // First read of the shipped Demo Complete Hub, whose start tile (2,3) and gate key
                // version 1 are checked below.
                H.SetupCompleteHubs();
                Assert.Equal((1, 0, "Demo Complete Hub 1.0", 2, 3, 1), (H.CompleteCustomHubMenuTrack, H.CompleteCustomHubMenuType, H.CompleteCustomHubVersionString,
                    H.CompleteCustomHubStartX, H.CompleteCustomHubStartY, GlobalDefines.GateKeyVersion));

                // version 1 with a shard's command and a credit line at position 0
                (MenuDefine.CreditText, MenuDefine.CreditColour) = ((string[])old.CreditText.Clone(), (int[])old.CreditColour.Clone());
                (GlobalDefines.CompleteCustomHubsDirectory, GlobalDefines.CompleteCustomHubName) = (ProgramRunner.NewWorkDir(), "Mine");
                // The hub's folder must exist before File.Create can make hardcodeddata.dat inside
                // it.
                Directory.CreateDirectory(GlobalDefines.CompleteCustomHubsDirectory + "/Mine");
                // Writes hardcodeddata.dat in the order SetupCompleteHubs reads it, with the given
                // number of credit lines, then reads it back into the globals.
                void WriteHub(int credits)
                {
                    using (var bw = new BinaryWriter(File.Create(GlobalDefines.CompleteCustomHubsDirectory + "/Mine/hardcodeddata.dat")))
                    {
                        // As asserted below, the second int, 7, becomes CompleteCustomHubMenuTrack
                        // and the fifth, 2, becomes CompleteCustomHubMenuType.
                        Array.ForEach(new[] { 1, 7, 0, 0, 2, 0, 0, 0, 0 }, bw.Write);
                        Array.ForEach(new[] { 0, 0, 0, 0 }, bw.Write); // version text and 3 strings empty (length 0)
                        // 2 ints, start, 1 adventure (cheat flags 0 and 1), no icon and map name, gate keys, widescreen, shards, glyphs, credits
                        Array.ForEach(new[] { 0, 0, 4, 6, 1, 0, 1, 0, 0, 2, 0, 1, 3, 101, 1, 0, 0, 0, 0, credits }, bw.Write);
                        // Each credit is a Blitz string followed by its colour as an int, here 2.
                        for (int i = 0; i < credits; i++)
                        {
                            bw.WriteBlitzString("Made by Me");
                            bw.Write(2);
                        }
                    }
                    H.SetupCompleteHubs();
                }
                WriteHub(1);
                // the 12 lines kept for the player's credits move to 10, the hub's line follows them
                Assert.Equal((7, 2, 4, 6, true, 2, 101, "Made by Me", 2, old.CreditText[53]), (H.CompleteCustomHubMenuTrack, H.CompleteCustomHubMenuType, H.CompleteCustomHubStartX,
                    H.CompleteCustomHubStartY, H.HubAdventuresCheatDisabled[1], GlobalDefines.GateKeyVersion, Player.CustomShardCMDHub[0, 1], MenuDefine.CreditText[22],
                    MenuDefine.CreditColour[22], MenuDefine.CreditText[10]));

                // the most credits a hub holds: the lines after the last one stay empty
                WriteHub(250);
                // With 250 credits starting at index 22, the last one lands at 22 + 249 = 271, and
                // index 272 stays empty.
                Assert.Equal(("Made by Me", ""), (MenuDefine.CreditText[22 + 249], MenuDefine.CreditText[22 + 250]));
            }
            finally
            {
                (GlobalDefines.CompleteCustomHubsDirectory, GlobalDefines.CompleteCustomHubName, GlobalDefines.GateKeyVersion, MenuDefine.CreditText, MenuDefine.CreditColour) = old;
                (MenuDefine.InCustomHubIconName, Player.CustomMapName) = ("", "");
            }
        }
    }
}
