using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using QuaveRia;
using WAPlayer.Menu;
using Xunit;
using static Tests.Game.MenuJobTests;

namespace Tests.Game
{
    // The custom-content jobs: runs of bin/wg.exe from the title (profile Ann made in the run) in a fresh folder with a copy of
    // bin/UserData/Custom. The hub starts at (2,3), its entrance to Adventure1 is at (4,3), its replay station at (3,1); Adventure1
    // starts by its star and is left at (3,3), its won command plays Hub/1.cut (level 1 loaded at frame 100, the end at 400: hub (3,3)).
    [Collection("Globals")]
    public class CustomJobTests
    {
        // list pages: row r at y = 103 + 26.5 r, fixed entries at x 100, creators (from row 0) and user tags (from row 1) at x 276
        const string All = "100 103", New = "100 129", Gold = "100 156", Completed = "100 182", NotCompleted = "100 235", Random = "100 262",
            ByTags = "100 447", Row0 = "300 103", Row1 = "300 129", Play = "160 570", Current = "UserData/Player Profiles/Ann/Current/",
            HubLevel = "Starting Level: " + Current + "Hub/1.wlv", AdventureLevel = "Starting Level: " + Current + "Adventure/1.wlv",
            HubAdventure = "Starting Adventure: UserData/Custom/Hubs/Demo Hub#A tiny hub with one adventure/Adventure1\n";

        // PLAY on the second entry if there is one, else on the first
        static readonly string[] Pick = { Row1, Play, Row0, Play };

        // keyboard mode → Play Custom Hub → the hub (a while on its logo) → PLAY → 2 steps to the entrance → its start → 3 steps to the star
        static readonly string[] ToHubWin = { "key Escape", "type Ann\\n", Stinky, Options, Keyboard, Back, Hub, Row0, "+8000 move 320 570", "320 570",
            "+3000 key Right", "key Right", "+5000 click 400 300 left", "+2000 key Right", "key Right", "key Right" };

        /// <summary>
        /// The lines must appear in this order with anything between them. \r is removed so that
        /// "\n" in an expected line also matches Windows line ends.
        /// </summary>
        static void InOrder(string output, params string[] lines) => Assert.Matches("(?s)" + string.Join(".*", lines.Select(Regex.Escape)), output.Replace("\r", ""));

        /// <summary>
        /// With the default "" this is the Adventures folder itself.
        /// </summary>
        static string Adventures(string work, string name = "") => Path.Combine(work, "UserData/Custom/Adventures", name);

        static string CustomWork(bool wonCommand = true)
        {
            string work = ProgramRunner.NewWorkDir();
            // Each job works on its own copy, so deleting, archiving and patching master.dat never
            // change bin.
            WAPlayer.Player.CopyDirFilesWithoutProgress(Path.Combine(ProgramRunner.BinDir, "UserData/Custom"), Path.Combine(work, "UserData/Custom"));
            if (!wonCommand) // master.dat: 13 strings, exit won and lost, goal, then the won commands (hub level, command, data): 101 → 0
            {
                using (var fs = File.Open(Path.Combine(work, "UserData/Custom/Hubs/Demo Hub#A tiny hub with one adventure/Adventure1/master.dat"), FileMode.Open))
                {
                    // The readers are not disposed, because disposing one would close fs before
                    // the write below.
                    for (int i = 0; i < 13; i++) new BinaryReader(fs).ReadBlitzString();
                    // This skips to the first won command. Writing 0 over its 101 means winning
                    // returns straight to the hub with no cutscene.
                    fs.Position += 32;
                    new BinaryWriter(fs).Write(0);
                }
            }
            return work;
        }

        // master.dat's 7th string is the creator; the list shows the creators in the folders' order
        static string CreatorLine(string work, string creator) => "276 " + (103 + 53 * Directory.GetDirectories(Adventures(work)).Select(dir =>
        {
            // Reads all 7 strings and keeps the 7th, the creator.
            using (var br = new BinaryReader(File.OpenRead(dir + "/master.dat"))) return Enumerable.Range(0, 7).Select(i => br.ReadBlitzString()).ToList()[6];
        }).Distinct().ToList().IndexOf(creator) / 2);

        // an untagged copy of Demo Adventure by another creator, with a score (1 gem and 1 coin to get, `got` of each got) if got >= 0
        static void AddAdventure(string work, string name, string creator, int got = -1)
        {
            Directory.CreateDirectory(Adventures(work, name));
            // .tag files are skipped so the copy carries no tags.
            foreach (string f in Directory.GetFiles(Adventures(work, "Demo Adventure")).Where(f => !f.EndsWith(".tag"))) File.Copy(f, Adventures(work, name + "/" + Path.GetFileName(f)));
            using (var br = new BinaryReader(File.OpenRead(Adventures(work, "Demo Adventure/master.dat"))))
            using (var bw = new BinaryWriter(File.Create(Adventures(work, name + "/master.dat"))))
            {
                // The 7th string is still read so the reader stays aligned; only its value is
                // replaced by creator.
                for (int i = 0; i < 7; i++) bw.WriteBlitzString(br.ReadBlitzString() is string text && i < 6 ? text : creator);
                // ReadBytes returns fewer bytes at the end of the file, so a shorter rest is
                // copied whole.
                bw.Write(br.ReadBytes(4096));
            }
            if (got >= 0) Score(Adventures(work, name), got);
        }

        // <adventure>/Ann.score: completed, time, gems, gems total, coins, coins total, score
        static void Score(string dir, int got)
        {
            // got 1 means all gems and coins (1 of 1) and counts as gold; got 0 means completed
            // without them.
            using (var bw = new BinaryWriter(File.Create(dir + "/Ann.score"))) foreach (int v in new[] { 1, 30, got, 1, got, 1, 700 }) bw.Write(v);
        }

        // Gold Run gold and new, Half Run completed, both by Zed; with demoGold Demo Adventure and 8 more by Zed gold too
        static string ListWork(bool demoGold = false)
        {
            string work = CustomWork();
            AddAdventure(work, "Gold Run", "Zed", 1);
            AddAdventure(work, "Half Run", "Zed", 0);
            // Gold Run is left out of known.txt, so New lists it.
            File.WriteAllLines(Adventures(work, "known.txt"), new[] { "Demo Adventure", "Half Run" });
            // With demoGold, 10 of the 11 adventures are gold and Half Run is the only one that is
            // not.
            for (int i = 1; i <= (demoGold ? 8 : 0); i++) AddAdventure(work, "Gold " + i, "Zed", 1);
            if (demoGold) Score(Adventures(work, "Demo Adventure"), 1);
            return work;
        }

        // the custom adventure list from the main menu, then the steps: the folder of the first adventure started ("" if none)
        static string FromList(string work, out string output, params string[] steps)
        {
            output = RunGame(work, new[] { "key Escape", "type Ann\\n", Stinky, Adventure }.Concat(steps).ToArray()).Output;
            // Trim drops the trailing \r. A failed match gives "", which means no adventure was
            // started.
            return Regex.Match(output, "Starting Adventure: UserData/Custom/Adventures/(.+)").Groups[1].Value.Trim();
        }

        [Fact]
        public void CustomListByCreatorsAndTagsFiltersAndRefresh()
        {
            // These are functions of the work folder because CreatorLine's row depends on the
            // folder order in that run's copy.
            var lists = new System.Func<string, string[]>[] { w => new[] { CreatorLine(w, "WAPlayer") }, w => new[] { ByTags, "276 129" }, // Favourites
                w => new[] { Gold }, w => new[] { Completed }, w => new[] { NotCompleted }, w => new[] { New } };
            // Every run uses a fresh ListWork, so one filter's run never affects the next.
            Assert.Equal(new[] { "Demo Adventure", "Demo Adventure", "Gold Run", "Half Run", "Demo Adventure", "Gold Run" },
                lists.Select(list => { string w = ListWork(); return FromList(w, out _, list(w).Concat(Pick).ToArray()); }));
            // Random starts at once one not gold: the only one of 11, twice
            Assert.Equal(new[] { "Half Run", "Half Run" }, new[] { 1, 2 }.Select(n => FromList(ListWork(true), out _, Random)));
            // REFRESH reads the list again and keeps its filter
            Assert.Equal("Half Run", FromList(ListWork(), out string output, new[] { Completed, "720 570" }.Concat(Pick).ToArray()));
            // REFRESH restarts the select screen, so it appears twice in a row.
            Assert.Contains("GuiCustomSelectMenu GuiCustomSelectMenu", Screens(output));
        }

        [Fact]
        public void ArchiveFilesTheAdventureUnderANewTagShownInTheTagsList()
        {
            // ARCHIVE, a new tag, Back, "Sort Adventures", "Sort by Tags", the second user tag
            string work = CustomWork();
            Assert.Equal("Demo Adventure", FromList(work, out string output,
                new[] { All, Row0, "480 570", "type Puzzles\\n", "400 556", "400 515", ByTags, "276 156" }.Concat(Pick).ToArray()));
            Assert.EndsWith("GuiCustomSelectMenu GuiCustomArchiveMenu GuiCustomSelectMenu", Screens(output));
            Assert.True(File.Exists(Adventures(work, "Demo Adventure/Puzzles.tag")));
            using (var br = new BinaryReader(File.OpenRead(Adventures(work, "Current.tags"))))
            {
                // EndOfFile being true means Current.tags holds exactly these two tags.
                Assert.Equal(("Favourites", "Puzzles", true), (br.ReadBlitzString(), br.ReadBlitzString(), br.EndOfFile()));
            }
        }

        [Fact]
        public void DeleteAsksThenRemovesTheFolderAndTheListEntryOrKeepsThem()
        {
            foreach (bool yes in new[] { false, true })
            {
                string work = CustomWork();
                AddAdventure(work, "Spare Run", "Zed");
                // "400 355" answers yes and "400 388" answers no.
                string started = FromList(work, out string output, new[] { CreatorLine(work, "Zed"), Row0, "640 570", yes ? "400 355" : "400 388" }.Concat(Pick).ToArray());
                Assert.EndsWith("GuiCustomSelectMenu GuiCustomDeleteMenu GuiCustomSelectMenu", Screens(output));
                // Zed's list after the answer
                Assert.Equal((yes ? "" : "Spare Run", !yes, true), (started, Directory.Exists(Adventures(work, "Spare Run")), Directory.Exists(Adventures(work, "Demo Adventure"))));
            }
        }

        [Fact]
        public void CustomHubStartsAtItsStartItsEntranceStartsTheAdventureAndWinningReturnsToTheHub()
        {
            // CustomWork(false) removes the won command, which is why no GuiCutscene may appear
            // below. The old value is restored in finally because the "Globals" collection shares
            // this static state.
            string work = CustomWork(false), old = GlobalDefines.GlobalDirName, output = RunGame(work, ToHubWin.Concat(new[] { "+20000 end" }).ToArray()).Output;
            InOrder(output, "Starting Menu: GuiCustomHubSelectMenu", "Starting Custom Hub: Demo Hub#A tiny hub with one adventure\n", HubLevel, "Creating Player: 2, 3\n",
                HubAdventure, AdventureLevel, HubLevel, "Creating Player: 3, 3\n");
            Assert.DoesNotContain("GuiCutscene", output);
            try
            {
                // GetCurrentCustomHubs reads under GlobalDirName, so this points it at the copied
                // hubs.
                GlobalDefines.GlobalDirName = Path.Combine(work, "UserData");
                WAPlayer.Menu.Menu.GetCurrentCustomHubs(); // the list's line: name and subtitle
                Assert.Equal((1, "Demo Hub", "A tiny hub with one adventure"), (MenuDefine.NofCustomHubs, MenuDefine.CustomHubListName[0], MenuDefine.CustomHubListSubTitle[0]));
            }
            finally
            {
                GlobalDefines.GlobalDirName = old;
            }
        }

        [Fact]
        public void ReplayStationReplaysTheCompletedAdventureAndReturnsToWhereThePlayerStood()
        {
            // from (3,3) 2 steps up onto the station (3,1), its PLAY, the adventure won again: back to (3,2), the tile before the station
            InOrder(RunGame(CustomWork(false), ToHubWin.Concat(new[] { "+20000 key Up", "key Up", "400 318", "+5000 click 400 300 left",
                "+2000 key Right", "key Right", "key Right", "+20000 end" }).ToArray()).Output,
                "Creating Player: 3, 3\n", "Starting Menu: GuiFloinging\n", HubAdventure, AdventureLevel, HubLevel, "Creating Player: 3, 2\n");
        }

        [Fact]
        public void CompleteHubFromTheLauncherStartsWithItsMenuAndStartNewGameOpensItsFirstLevel()
        {
            // the launcher: "Show" switches to the complete hub, PLAY; the game: a profile, then line 4, a complete hub's "Start New Game"
            string work = CustomWork(), current = "UserData/Custom/CompleteHubs/Demo Complete Hub/UserData/Player Profiles/Ann/Current/";
            string output = ProgramRunner.RunProgram("WALauncher.exe", work, ProgramRunner.Script("WALauncher", "50 442 left", "320 430 left") +
                ProgramRunner.Script("wg", "key Escape", "type Ann\\n", Stinky, Hub), 120000).Output;
            InOrder(output, "Hub: Demo Complete Hub", "ExecFile: wg.exe", "Starting Menu: GuiMainMenu\n", "Starting Main Game",
                "Starting Level: " + current + "Hub/1.wlv", "Creating Player: 2, 3\n"); // the hub's start tile
            // A complete hub starts with its own menu, not the custom hub list.
            Assert.DoesNotContain("GuiCustomHubSelectMenu", output);
            Assert.True(File.Exists(Path.Combine(work, current, "Hub/1.wlv")));
        }

        [Fact]
        public void WonCommandPlaysTheHubCutsceneToItsEndOrEscapeSkipsIt()
        {
            // The first run waits 26 s so the cutscene ends by itself. The second is two script
            // lines: Escape after 17 s, then the end.
            string[] outputs = new[] { "+26000 end", "+17000 key Escape\n+1000 end" }.Select(end => RunGame(CustomWork(), ToHubWin.Concat(new[] { end }).ToArray()).Output).ToArray();
            // after the win: the cutscene loads its level at frame 100 and ends at 400 in hub level 1 at (3,3)
            Assert.Matches("(?s)GuiCutscene\\s(?:(?!Starting Level).)*Loading Level: " + Current + "Hub/1.wlv", outputs[0]);
            InOrder(outputs[0], AdventureLevel, "Starting Menu: GuiCutscene\n", HubLevel, "Creating Player: 3, 3\n");
            // Escape about 2 s into it (it lasts about 8 s): the end at once
            InOrder(outputs[1], "Starting Menu: GuiCutscene\n", HubLevel, "Creating Player: 3, 3\n");
        }
    }
}
