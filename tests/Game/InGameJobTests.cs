using System;
using System.IO;
using System.Linq;
using QuaveRia;
using System.Text.RegularExpressions;
using Xunit;
using static Tests.Game.MenuJobTests;
using A = WAPlayer.Adventures.AdventuresCore;

namespace Tests.Game
{
    // The in-game jobs in the shipped "Demo Adventure" (start (1,1), NPC (4,1), button (3,3), gate (5,3), trinket (4,4),
    // glove charger (1,4)), each a run of bin/wg.exe from the title in a fresh folder with a copy of bin/UserData.
    [Collection("Globals")]
    public class InGameJobTests
    {
        // in-game menu (6 lines) at y = 165 + 50 L; the 5-line questions' "Yes" at 340; icons 0 (glove), 8 (rucksack), 9 (menu)
        const string Resume = "400 165", LoadGame = "400 215", SaveGame = "400 265", Restart = "400 315", Abort = "400 365", ExitGame = "400 415",
            Yes6 = "400 365", Glove = "40 39", Rucksack = "680 39", MenuIcon = "760 39";
        /// <summary>
        /// These steps take the game from the title into the demo's first level as Ann playing
        /// Stinky; every job's own steps follow them.
        /// </summary>
        static readonly string[] ToLevel = { "key Escape", "type Ann\\n", Stinky, Adventure, "50 100", "300 100", "160 560", "+3000 move 400 300", "+100 click 400 300 left" };

        // tile (tx, ty) on screen seen from the player on (px, py): the camera follows him 15 up, 8 back, pitched 55°, zoom 2
        static string Tile(int px, int py, int tx, int ty)
        {
            // ly and lz are the tile's height and depth in camera space. For the player's own
            // tile, ly = -2.02 and lz = 16.84.
            double s = Math.Sin(55 * Math.PI / 180), c = Math.Cos(55 * Math.PI / 180), ly = -14.95 * c + (8 - ty + py) * s, lz = 14.95 * s + (8 - ty + py) * c;
            // 800 is the half width of 400 times zoom 2. Screen y grows downward, so the player's
            // own tile lands at (400, 396).
            string xy = Math.Round(400 + (tx - px) / lz * 800) + " " + Math.Round(300 - ly / lz * 800);
            // The 4 s wait comes before the move, so the previous walk or screen has time to
            // settle.
            return $"+4000 move {xy}\n+100 click {xy} left";
        }

        /// <summary>
        /// Slot n's box is at x = 75n + 25, so slot 1 is at 100 and slot 2 is at 175, the same
        /// point the Load steps click.
        /// </summary>
        static string Save(int n) => $"+2000 key Escape\n+1000 move {SaveGame}\n+100 click {SaveGame} left\n+1000 move {75 * n + 25} 175\n+100 click {75 * n + 25} 175 left";

        static string Play(out string output, params string[] steps) => Play(out output, w => { }, steps);

        static string Play(out string output, Action<string> prepare, params string[] steps)
        {
            string work = ProgramRunner.NewWorkDir();
            // The game writes into its own copy of UserData, so the shipped files stay untouched
            // between jobs.
            WAPlayer.Player.CopyDirFilesWithoutProgress(Path.Combine(ProgramRunner.BinDir, "UserData"), Path.Combine(work, "UserData"));
            // Runs before the game starts, for example to rewrite the level.
            prepare(work);
            output = RunGame(work, ToLevel.Concat(steps).ToArray()).Output;
            return work;
        }

        // the level made dark (light and ambient 0), with the trinket copied to (x, y) as the custom item subType, ObjData[1] data1
        static void DarkLevelWith(string work, params (int X, int Y, int SubType, int Data1)[] items)
        {
            // count is the offset of the object count int, and rest is the offset just after the
            // last object.
            string file = Path.Combine(work, "UserData/Custom/Adventures/Demo Adventure/1.wlv");
            var objects = WorldJobTests.Objects(file, out int count, out int rest);
            byte[] level = File.ReadAllBytes(file);
            using (var bw = new BinaryWriter(File.Create(file)))
            {
                bw.Write(level, 0, count);
                // The object count now includes the items appended after the original objects.
                bw.Write(objects.Count + items.Length);
                bw.Write(level, count + 4, rest - count - 4);
                // The trinket (179) is the template; its fields are overwritten for each item, so
                // one instance is written several times.
                var woi = objects.Single(o => o.ObjType == 179);
                foreach (var item in items)
                {
                    (woi.TileX, woi.TileY, woi.X, woi.Y, woi.SubType, woi.ObjData[1]) = (item.X, item.Y, item.X + .5f, item.Y + .5f, item.SubType, item.Data1);
                    bw.WriteObject(woi);
                    // Each object record here is followed by 31 strings.
                    for (int j = 0; j < 31; j++) bw.WriteBlitzString("BLA");
                }
                bw.Write(level, rest, 4); // edge style, then light and ambient
                // Six zero ints replace the 24 bytes after the edge style, which is why the copy
                // resumes at rest + 28.
                for (int j = 0; j < 6; j++) bw.Write(0);
                bw.Write(level, rest + 28, level.Length - rest - 28);
            }
        }

        /// <summary>
        /// With an empty file name, this gives the slot folder itself.
        /// </summary>
        static string Slot(string work, int n, string file = "") => Path.Combine(Profile(work, "Ann"), "SaveFiles/" + n, file);

        static ObjectsWOITypeDefine.WOI One(string work, int slot, int objType) => WorldJobTests.Objects(Slot(work, slot, "savelevel.wlv")).Single(o => o.ObjType == objType);

        static int Players(string work, int slot) => WorldJobTests.Objects(Slot(work, slot, "savelevel.wlv")).Count(o => o.ObjType == 1);

        /// <summary>
        /// The tile of the player (ObjType 1) in the saved level, as "x,y".
        /// </summary>
        static string At(string work, int slot) => One(work, slot, 1).TileX + "," + One(work, slot, 1).TileY;

        // the saved player file, read back by the game
        static void LoadPlayer(string work, int slot)
        {
            // The saved player file is read as a custom episode, the same as in the game.
            GlobalDefines.WAEpisode = Episodes.Custom;
            A.LoadPlayer(Slot(work, slot, "playerfile.wpf"));
        }

        [Fact]
        public void EscapeOrTheMenuIconOpensTheInGameMenuAndResumeReturnsToTheLevel()
        {
            // The menu icon is clicked twice: once to open the menu and once to close it.
            string work = Play(out string output, "key Escape", Resume, MenuIcon, MenuIcon, Tile(1, 1, 2, 2), Save(1));
            Assert.EndsWith("GuiCustomSelectMenu GuiGameMenu GuiGameMenu GuiGameMenu GuiSelectSave", Screens(output));
            Assert.Equal("2,2", At(work, 1)); // the level ran on after both closings
        }

        [Fact]
        public void SaveGameFillsTheSlotAndAUsedSlotAsksBeforeItMovesToSlotZero()
        {
            // The first save goes to an empty slot 1. The second lands on a used slot 1, asks, and
            // Yes6 confirms.
            string work = Play(out string output, Save(1), Tile(1, 1, 2, 2), Save(1), Yes6);
            Assert.EndsWith("GuiSelectSave GuiGameMenu GuiSelectSave GuiOverwriteWarn", Screens(output));
            foreach (string file in new[] { "wla", "savelevel.wlv", "playerfile.wpf", "Adventure/1.wlv", "Adventure/1.dia" })
                Assert.True(File.Exists(Slot(work, 1, file)), file);
            Assert.True(Directory.Exists(Slot(work, 1, "Hub")));
            Assert.Contains("Demo Adventure", File.ReadAllText(Slot(work, 1, "wla")));
            // A .bmp file starts with "BM".
            Assert.Equal("BM", File.ReadAllText(Directory.GetFiles(Slot(work, 1), "*.bmp").Single()).Substring(0, 2)); // the thumbnail
            Assert.Equal(("2,2", "1,1"), (At(work, 1), At(work, 0)));
        }

        [Fact]
        public void LoadSavedGameFromEitherMenuBringsBackTheLevelAndOnePlayer()
        {
            string work = Play(out _, Tile(1, 1, 2, 2), Save(1), Tile(2, 2, 1, 1), "key Escape", LoadGame, "100 175", Save(2));
            Assert.Equal(("2,2", 1), (At(work, 2), Players(work, 2)));
            Assert.Equal("1,1", At(work, 0)); // the state left behind is kept in slot 0 (savelevel.wlv)
            // A second run in the same folder loads slot 1 from the main menu's Load line.
            string output = RunGame(work, Any, Load, "100 175", Save(3)).Output;
            Assert.Equal("GuiTitle GuiMainMenu GuiSelectSave GuiGameMenu GuiSelectSave", Screens(output));
            Assert.Equal(("2,2", 1), (At(work, 3), Players(work, 3)));
        }

        [Fact]
        public void RestartGoesBackToLevelOneAndAbortToTheListWithTheRucksackAsBefore()
        {
            // Walks to the trinket, restarts, saves, then aborts. The click 3 s after Yes gets
            // past the start of the level.
            string work = Play(out string output, Tile(1, 1, 2, 2), Tile(2, 2, 4, 4), "key Escape", Restart, Yes, "+3000 click 400 300", Save(1), "key Escape", Abort, Yes);
            Assert.EndsWith("GuiGameMenu GuiAbortMenu GuiGameMenu GuiSelectSave GuiGameMenu GuiAbortMenu GuiCustomSelectMenu", Screens(output));
            Assert.Equal(2, Regex.Matches(output, "Starting Adventure: UserData/Custom/Adventures/Demo Adventure").Count);
            // After the restart, the player is back on the start tile and the button (171) and
            // trinket (179) are active again.
            Assert.Equal(("1,1", 1001, 1001), (At(work, 1), One(work, 1, 171).Active, One(work, 1, 179).Active));
            LoadPlayer(work, 1);
            // Coins are 0 and the rucksack holds only 1001, the same as at the first start.
            Assert.Equal((0, 1, 1001, 9091), (A.CurrentAdventureCoins, A.NofInventoryItems, A.InventoryItem[0], A.InventoryItem[1]));
        }

        [Fact]
        public void ExitWarnsAboutAnOldSaveThenGoesToTheMainMenu()
        {
            // The first run waits 60 s, so the last save is old enough to warn about; the second
            // run, in the same folder, saves just before it exits.
            string output = RunGame(Play(out string first, "+60000 key Escape", ExitGame, Yes, Yes6), Any, Adventure, "50 100", "300 100", "160 560",
                "+3000 click 400 300", Save(1), "key Escape", ExitGame, Yes).Output;
            Assert.EndsWith("GuiGameMenu GuiAbortMenu GuiExitSaveWarn GuiMainMenu", Screens(first));
            Assert.EndsWith("GuiSelectSave GuiGameMenu GuiAbortMenu GuiMainMenu", Screens(output)); // saved a moment ago: no warning
        }

        [Fact]
        public void PickedUpItemAppearsInTheRucksackWhereItMoves()
        {
            // the trinket lands in the first free cell (1); the rucksack opens, cell 1 is taken and put down on cell 5
            string work = Play(out _, Tile(1, 1, 4, 4), Rucksack, "600 119", "680 199", Rucksack, Save(1));
            // Active 0 means the trinket was picked up and is gone from the level.
            Assert.Equal(0, One(work, 1, 179).Active);
            LoadPlayer(work, 1);
            // Cell 1 is empty (9091) again because the trinket moved to cell 5.
            Assert.Equal((1001, 9091, 4001, "Trinket"), (A.InventoryItem[0], A.InventoryItem[1], A.InventoryItem[5], A.InventorySubText[5]));
        }

        [Fact]
        public void MapAndSpyEyeRunTillAClickAndAWornCharmGoesBackIntoTheRucksack()
        {
            // picked up: Spy-Eye (1,2) to cell 1, map piece 5 (2,1) to cell 2, lamp (3,1) to cell 3; the map, then the Spy-Eye, whose end
            // wears the lamp in the dark (icon 1 "Remove"), which a click on icon 1 takes off
            string work = Play(out _, w => DarkLevelWith(w, (1, 2, -4, 0), (2, 1, -6, 5), (3, 1, -2, 0)), Tile(1, 1, 1, 2), Tile(1, 2, 2, 1), Tile(2, 1, 3, 1),
                Rucksack, "680 119", Save(1), "+3000 click 400 300", Rucksack, "600 119", Save(2), "+3000 click 400 300", Save(3), "120 39", Save(4));
            var charms = new[] { 1, 2, 3, 4 }.Select(n => { LoadPlayer(work, n); return A.CurrentCharm; }).ToList();
            // The map gives 4, the Spy-Eye 3 and the worn lamp 1; after icon 1 is clicked, no
            // charm is worn (0).
            Assert.Equal(new[] { 4, 3, 1, 0 }, charms);
            Assert.Equal((2021, 2051, 2001, 2001, "Vision", "Wear"), (A.InventoryItem[1], A.InventoryItem[2], A.InventoryItem[3], A.InventoryItem[4], A.InventorySubText[4], A.InventoryHelpText[4]));
        }

        [Fact]
        public void GloveSpellPressesTheButtonFromAfarAndCostsOnePower()
        {
            // charged on (1,4), one step back to (1,3), the glove icon puts the spell on, a click on the button (3,3) casts it
            string work = Play(out _, Tile(1, 1, 1, 4), Tile(1, 4, 1, 3), Glove, Tile(1, 3, 3, 3), Save(1));
            Assert.Equal(("1,3", 0), (At(work, 1), One(work, 1, 10).Active)); // the gate opened, nobody stood on the button
            LoadPlayer(work, 1);
            // The glove spell stays on with one power used, which leaves 8.
            Assert.Equal((2, 8), (A.CurrentSpell, A.CurrentSpellPower));
        }

        [Fact]
        public void TalkingWalksBesideTheCharacterAndRepliesEndOrRunTheirCommand()
        {
            // Each reply is clicked 5 s after the walk, once the dialog is on screen.
            string work = Play(out string output, Tile(1, 1, 4, 1), "+5000 click 400 350", Save(1), Tile(3, 1, 4, 1), "+5000 click 400 375", Save(2));
            // The NPC's dialog 1 is started once per talk.
            Assert.Equal(2, Regex.Matches(output, "Starting dialog: 1 ").Count);
            Assert.Equal(("3,1", 1001, 0), (At(work, 1), One(work, 1, 10).Active, One(work, 2, 10).Active)); // "Goodbye!", then the gate
            Assert.Contains("Hello, Stinky!", File.ReadAllText(Path.Combine(Profile(work, "Ann"), "Current/Adventure/1.dia"))); // shipped: [PLAYERNAME]
        }
    }
}
