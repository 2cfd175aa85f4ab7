using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using QuaveRia;
using WAPlayer.Adventures;
using WAPlayer.Menu;
using Xunit;
using static Tests.Game.MenuJobTests;
using WOI = QuaveRia.ObjectsWOITypeDefine.WOI;

namespace Tests.Game
{
    // The world's jobs in the shipped "Demo Adventure" (start (1,1), coin (2,2), gem (2,4), button (3,3), gate (5,3), star (6,3),
    // lava (1,6), water (4,6), trinket (4,4)), run as `mono bin/wg.exe` from the title in a folder with a copy of bin/UserData;
    // read from what a run leaves: the in-game Save (slot n) writes level and player as they are, a win the .score.
    [Collection("Globals")]
    public class WorldJobTests
    {
        // main menu → Play Custom Adventure → the first creator → the adventure → PLAY → its start screen → a click
        static readonly string[] ToLevel = { "key Escape", "type Ann\\n", Stinky, Adventure, "50 100", "300 100", "160 560", "+4000 move 400 300", "+100 click 400 300 left" };

        // the camera follows the player (15 up, 8 back, pitched 55°, zoom 2): tile (tx, ty) seen from a player standing on (px, py)
        static string Tile(int px, int py, int tx, int ty, int wait = 3000)
        {
            // This projects through a camera with focal factor 800 around the screen centre (400,
            // 300). With s ≈ 0.819 and c ≈ 0.574, the player's own tile gives ly ≈ -2.02 and lz ≈
            // 16.84, so it lands at (400, 396).
            double s = Math.Sin(55 * Math.PI / 180), c = Math.Cos(55 * Math.PI / 180), ly = -14.95 * c + (8 - ty + py) * s, lz = 14.95 * s + (8 - ty + py) * c;
            long x = (long)Math.Round(400 + (tx - px) / lz * 800), y = (long)Math.Round(300 - ly / lz * 800);
            return $"+{wait} move {x} {y}\n+100 click {x} {y} left";
        }

        // Escape → the in-game menu → Save Game → slot n
        static string Save(int n) => $"+3000 key Escape\n+1000 move 400 265\n+100 click 400 265 left\n+2000 move {75 * n + 25} 175\n+100 click {75 * n + 25} 175 left";

        /// <summary>
        /// The given steps run only once the player stands on level 1.
        /// </summary>
        static (string Work, string Output) Play(params string[] steps) => Run(ToLevel.Concat(steps));

        static (string Work, string Output) Run(IEnumerable<string> steps)
        {
            string work = ProgramRunner.NewWorkDir();
            // Each test gets its own copy of the shipped UserData, so saves and scores never reach
            // bin/UserData or another test.
            WAPlayer.Player.CopyDirFilesWithoutProgress(Path.Combine(ProgramRunner.BinDir, "UserData"), Path.Combine(work, "UserData"));
            var result = RunGame(work, steps.ToArray());
            Assert.Equal(0, result.ExitCode);
            return (work, result.Output);
        }

        static string Slot(string work, int n, string file) => Path.Combine(Profile(work, "Ann"), "SaveFiles/" + n + "/" + file);

        internal static List<WOI> Objects(string file) => Objects(file, out _, out _);

        // the objects of a level file (format of Level.Save): their count at `count`, the rest of the level from `rest`
        internal static List<WOI> Objects(string file, out int count, out int rest)
        {
            using (var br = new BinaryReader(File.OpenRead(file)))
            {
                // The stored width carries +1000. C# evaluates left to right, so the width is read
                // before the height. An 8x8 level skips 64 × 56 + 12 = 3596 bytes.
                int size = (br.ReadInt32() - 1000) * br.ReadInt32();
                br.BaseStream.Seek(size * 56 + 12, SeekOrigin.Current);
                br.ReadBlitzString();
                br.ReadBlitzString();
                var objects = new List<WOI>();
                // This is the offset of the object-count int, taken before that int is read.
                count = (int)br.BaseStream.Position;
                for (int n = br.ReadInt32(); n > 0; n--)
                {
                    var woi = new WOI();
                    ObjectsWOIType.FillObjectWithDefaults(woi);
                    br.FillObject(woi);
                    // Each record of a custom-episode level is followed by 31 strings, so this
                    // reader fits only that format.
                    for (int j = 0; j < 31; j++) br.ReadBlitzString();
                    objects.Add(woi);
                }
                // This is the offset just past the last object record.
                rest = (int)br.BaseStream.Position;
                return objects;
            }
        }

        /// <summary>
        /// Single throws unless the level holds exactly one object of that type.
        /// </summary>
        static WOI Saved(string work, int slot, int objType) => Objects(Slot(work, slot, "savelevel.wlv")).Single(o => o.ObjType == objType);

        static string PlayerTile(string work, int slot) => Saved(work, slot, 1).TileX + "," + Saved(work, slot, 1).TileY;

        static int Active(string work, int slot, int objType) => Saved(work, slot, objType).Active;

        // playerfile.wpf of the custom episode: the rucksack's items, then coins (stored as 5 (c + 3)^2 + 11), collected, gems
        static string Rucksack(string work, int slot)
        {
            using (var br = new BinaryReader(File.OpenRead(Slot(work, slot, "playerfile.wpf"))))
            {
                br.ReadInt32(); br.ReadBlitzString(); br.ReadBlitzString(); br.ReadBlitzString(); br.ReadInt32(); br.ReadBlitzString(); br.ReadBlitzString();
                // 11 ints, 44 bytes.
                br.BaseStream.Seek(4 * 11, SeekOrigin.Current); // look, size, voice, pitch, rucksack size
                int n = br.ReadInt32();
                var items = new List<string>();
                // All 100 inventory slots are always stored. Only the first n hold items.
                for (int i = 0; i < 100; i++)
                {
                    br.ReadInt32(); br.ReadInt32(); br.ReadInt32();
                    string name = br.ReadBlitzString();
                    br.ReadBlitzString();
                    if (i < n) items.Add(name);
                }
                // This reverses 5 (c + 3)^2 + 11. One coin is stored as 91: (91 - 11) / 5 = 16,
                // √16 = 4, 4 - 3 = 1.
                int coins = (int)Math.Round(Math.Sqrt((br.ReadInt32() - 11) / 5.0)) - 3;
                // collected
                br.ReadInt32();
                return string.Join(" ", items) + " coins " + coins + " gems " + br.ReadInt32();
            }
        }

        [Fact]
        public void CustomAdventureStartsOnLevelOneWithThePlayerOnItsStartTile()
        {
            var (work, output) = Play(Save(1));
            // (?s) lets '.' span the lines between the log entries.
            Assert.Matches("(?s)Starting Menu: GuiCustomSelectMenu.*Starting Adventure: UserData/Custom/Adventures/Demo Adventure\\s.*" +
                "Loading Level: UserData/Player Profiles/Ann/Current/Adventure/1.wlv.*Creating Player: 1.5, 1.5", output);
            Assert.True(File.Exists(Path.Combine(Profile(work, "Ann"), "Current/Adventure/master.dat")));
            Assert.Equal("1,1", PlayerTile(work, 1));
        }

        [Fact]
        public void PlayerWalksToAClickedFloorTileNotToWallOrWaterAndArrowKeysStep()
        {
            // keyboard mode on in the options first; the wall (5,2) and the water (4,6) are refused
            var (work, _) = Run(new[] { "key Escape", "type Ann\\n", Stinky, Options, Keyboard, Back }.Concat(ToLevel.Skip(3))
                .Concat(new[] { Tile(1, 1, 5, 2), Save(1), Tile(1, 1, 3, 2), Tile(3, 2, 4, 6), Save(2), "+3000 key Up", Save(3) }));
            // Slot 1 is still the start tile, since the wall was refused. Slot 2 stays at (3,2),
            // since the water was refused. Slot 3 shows that Up moved one tile toward y - 1.
            Assert.Equal(new[] { "1,1", "3,2", "3,1" }, new[] { 1, 2, 3 }.Select(n => PlayerTile(work, n)));
        }

        [Fact]
        public void CoinAndGemCrossedOnAWalkArePickedUpTheirCountsRiseAndTheyAreGone()
        {
            // (2,1) to (2,5): the one shortest way runs over the coin (2,2) and the gem (2,4)
            var (work, _) = Play(Save(1), Tile(1, 1, 2, 1), Tile(2, 1, 2, 5), "+3000 move 400 300", Save(2));
            Assert.Equal("Gloves coins 0 gems 0", Rucksack(work, 1));
            Assert.Equal("Gloves coins 1 gems 1", Rucksack(work, 2));
            // 171 is the coin and 173 the gem. 1001 means on in slot 1, and 0 means taken in slot
            // 2.
            Assert.Equal((1001, 1001, 0, 0), (Active(work, 1, 171), Active(work, 1, 173), Active(work, 2, 171), Active(work, 2, 173)));
        }

        [Fact]
        public void ButtonOpensTheGateOfItsColourAndThePlayerPassesIt()
        {
            // from the button (3,3) to (6,2) behind the wall x = 5: only through the gate (5,3)
            var (work, _) = Play(Tile(1, 1, 3, 3), Save(1), Tile(3, 3, 6, 2, 4000), Save(2));
            // Type 10 is the gate. Its Active of 0 is what lets the player through.
            Assert.Equal((0, "6,2"), (Active(work, 2, 10), PlayerTile(work, 2)));
        }

        [Fact]
        public void GoldStarWinsWritesTheScoreAndTheListShowsTheAdventureCompleted()
        {
            // The walk through the gate takes longer, hence the 4000 wait.
            var (work, output) = Play(Tile(1, 1, 3, 3), Tile(3, 3, 6, 2, 4000), Tile(6, 2, 6, 3), "+10000 move 400 300");
            Assert.EndsWith("GuiCustomSelectMenu GuiCustomSelectMenu", Screens(output));
            byte[] score = File.ReadAllBytes(Path.Combine(work, "UserData/Custom/Adventures/Demo Adventure/Ann.score"));
            // completed, time, gems, gems total, coins, coins total, score
            Assert.Equal(new[] { 1, 0, 1, 1, 1 }, new[] { 0, 2, 3, 4, 5 }.Select(i => BitConverter.ToInt32(score, 4 * i))); // the coin (2,2) on the way
            string old = GlobalDefines.GlobalDirName;
            try
            {
                // The completed list is read from this run's UserData. The global folder is put
                // back afterwards.
                GlobalDefines.GlobalDirName = Path.Combine(work, "UserData");
                AdventuresCore.PlayerName = "Ann";
                WAPlayer.Menu.Menu.GetCurrentCustomLevels();
                Assert.Equal(1, MenuDefine.CustomLevelListCompleted[Array.IndexOf(MenuDefine.CustomLevelListFileName, "Demo Adventure")]);
            }
            finally
            {
                GlobalDefines.GlobalDirName = old;
            }
        }

        [Fact]
        public void StayingBesideLavaLosesAndTheAdventureStartsAgainAsItWas()
        {
            // coin and trinket taken, then (2,5) beside the lava (1,6) for 600 frames; after the lost sequence level 1 again
            var (work, output) = Play(Tile(1, 1, 2, 2), Tile(2, 2, 4, 4, 4000), Tile(4, 4, 2, 5, 4000), Save(1), "+40000 move 400 300", "+100 click 400 300 left", Save(2));
            Assert.Equal("Gloves Trinket coins 1 gems 0", Rucksack(work, 1));
            Assert.Equal(2, Regex.Matches(output, "Starting Adventure: UserData/Custom/Adventures/Demo Adventure\\s").Count);
            Assert.Equal(2, Regex.Matches(output, "Creating Player: 1.5, 1.5").Count);
            // After the restart everything is as at the start: only Gloves, the start tile, and
            // the coin back on.
            Assert.Equal(("Gloves coins 0 gems 0", "1,1", 1001), (Rucksack(work, 2), PlayerTile(work, 2), Active(work, 2, 171)));
        }
    }
}
