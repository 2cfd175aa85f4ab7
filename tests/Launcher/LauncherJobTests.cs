/*
 * Runs the built launcher as a separate program for each job, then checks what it prints and the
 * display.wdf and options.wdf it leaves. NewWork makes a fresh folder with the named complete
 * hubs, and Run feeds the launcher a script built by Script. ReadDisplay and ReadOptions then
 * parse the two files back. The click positions in the constants assume the 640x480 launcher
 * window.
 */
using System.IO;
using QuaveRia;
using Xunit;

namespace Tests.Launcher
{
    // The launcher's jobs, each run as `mono bin/WALauncher.exe` in a fresh folder with an input script.
    public class LauncherJobTests
    {
        // click areas of the 640x480 launcher window (Loader.cs)
        const string Mode = "320 308", Window = "320 328", VSync = "320 348", Show = "50 442", Hub = "50 460", Play = "320 430";

        // one step a second: "key NAME", or "X Y left|right" (the pointer moves there, then clicks)
        internal static string Script(params string[] steps)
        {
            return ProgramRunner.Script("WALauncher", steps);
        }

        internal static string Run(string work, params string[] steps)
        {
            // Returns only the printed output; the exit code is checked only where a test calls
            // RunProgram itself.
            return ProgramRunner.RunProgram("WALauncher.exe", work, Script(steps)).Output;
        }

        internal static string NewWork(params string[] hubs)
        {
            string work = ProgramRunner.NewWorkDir();
            foreach (string hub in hubs)
            {
                // A folder counts as a hub only if it holds hardcodeddata.dat, so each one gets an
                // empty file of that name.
                Directory.CreateDirectory(Path.Combine(work, "UserData/Custom/CompleteHubs", hub));
                File.WriteAllText(Path.Combine(work, "UserData/Custom/CompleteHubs", hub, "hardcodeddata.dat"), "");
            }
            return work;
        }

        // display.wdf: count, count x (w, h, depth), index, window mode, [vsync]
        internal static int[] ReadDisplay(string file, out bool? vsync)
        {
            using (var br = new BinaryReader(File.OpenRead(file)))
            {
                // Slot 0 holds the mode count and the file's other ints follow it. For 2 modes
                // that is 1 + 6 + 2 = 9 slots, putting the chosen index at count * 3 + 1 and the
                // window mode at count * 3 + 2.
                var values = new int[br.ReadInt32() * 3 + 3];
                values[0] = values.Length / 3 - 1;
                for (int i = 1; i < values.Length; i++) values[i] = br.ReadInt32();
                // Files that end after the ints have no VSync byte, which is reported as null.
                vsync = br.EndOfFile() ? (bool?)null : br.ReadBoolean();
                return values;
            }
        }

        // options.wdf: hub mode, episode, hub name
        internal static string ReadOptions(string work)
        {
            using (var br = new BinaryReader(File.OpenRead(Path.Combine(work, "options.wdf"))))
            {
                return br.ReadInt32() + " " + br.ReadInt32() + " " + br.ReadBlitzString();
            }
        }

        static int Count(string text, string line)
        {
            // Splitting on the text gives one more piece than there are non-overlapping
            // occurrences: two hits give three pieces.
            return text.Split(new[] { line }, System.StringSplitOptions.None).Length - 1;
        }

        [Fact]
        public void DisplaySettingsAreSavedAndShownAgain()
        {
            string work = NewWork();
            // A first run with only Escape creates display.wdf with the detected modes.
            Run(work, "key Escape");
            int[] first = ReadDisplay(Path.Combine(work, "UserData/display.wdf"), out bool? vsync);
            int count = first[0], index = first[count * 3 + 1];

            // Two left clicks and one right click on the mode line move the index forward by one,
            // wrapping at the mode count. A right click on the window line gives window mode 3,
            // and a left click on the VSync line turns it off.
            Run(work, Mode + " left", Mode + " left", Mode + " right", Window + " right", VSync + " left", "key Escape");
            int[] second = ReadDisplay(Path.Combine(work, "UserData/display.wdf"), out vsync);
            Assert.Equal((index + 1) % count, second[count * 3 + 1]);
            Assert.Equal(3, second[count * 3 + 2]);
            Assert.False(vsync);

            // A third run reads the saved file and prints the settings back.
            string output = Run(work, "key Escape");
            Assert.Contains("WindowedMaximized", output);
            Assert.Contains("VSync: Off", output);
        }

        [Fact]
        public void ShowSwitchesBetweenEditorAndCompleteHub()
        {
            string work = NewWork("alpha");
            // With one hub, Show toggles between editor and hub mode, so three clicks end in hub
            // mode and show alpha twice. The display screen prints at start and after each click,
            // four times in all.
            string output = Run(work, Show + " left", Show + " left", Show + " left", "key Escape");
            Assert.Equal(2, Count(output, "Hub: alpha"));
            Assert.Equal(4, Count(output, "DISPLAY SETTINGS\n"));
            Assert.Equal("1 0 alpha", ReadOptions(work));
            // In hub mode the display file is written into the hub's own UserData folder.
            Assert.True(File.Exists(Path.Combine(work, "UserData/Custom/CompleteHubs/alpha/UserData/display.wdf")));
        }

        [Fact]
        public void HubIsChosenAmongTwo()
        {
            string work = NewWork("alpha", "beta");
            // Show enters hub mode on alpha; Hub left steps to beta, then wraps back to alpha, and
            // Hub right steps back to beta.
            string output = Run(work, Show + " left", Hub + " left", Hub + " left", Hub + " right", "key Escape");
            Assert.Matches("(?s)Hub: alpha.*Hub: beta.*Hub: alpha.*Hub: beta", output);
            Assert.Equal(4, Count(output, "Hub: "));
            Assert.Equal("1 0 beta", ReadOptions(work));
            Assert.True(File.Exists(Path.Combine(work, "UserData/Custom/CompleteHubs/beta/UserData/display.wdf")));
            // Only the chosen hub receives the display file.
            Assert.False(File.Exists(Path.Combine(work, "UserData/Custom/CompleteHubs/alpha/UserData/display.wdf")));
        }

        [Fact]
        public void InstalledEpisodesAreShownByTheirOwnNames()
        {
            string work = NewWork();
            Directory.CreateDirectory(Path.Combine(work, "GameData/WA1"));
            Directory.CreateDirectory(Path.Combine(work, "GameData/WA3"));
            // With no complete hubs but two episode folders, Show gives the official hubs and the
            // Hub click moves from the first episode to the second.
            string output = Run(work, Show + " left", Hub + " left", "key Escape");
            Assert.Matches("(?s)WA Episode: QFTRS\n.*WA Episode: Potooie_Zones\n", output);
            Assert.Equal("2 3 ", ReadOptions(work)); // official hubs, episode 3
        }

        [Fact]
        public void CtrlRDeletesDisplayFileAndDetectsModesAgain()
        {
            string work = NewWork();
            Directory.CreateDirectory(Path.Combine(work, "UserData"));
            using (var bw = new BinaryWriter(File.Create(Path.Combine(work, "UserData/display.wdf"))))
            {
                // One 640x480 mode, index 0, window mode 2, then VSync off.
                foreach (int v in new[] { 1, 640, 480, 32, 0, 2 }) bw.Write(v);
                bw.Write(false);
            }
            string output = Run(work, "key LControl+R", "key Escape");
            Assert.Matches("(?s)VSync: Off.*Ending current loader instance.*VSync: On", output);
            int[] display = ReadDisplay(Path.Combine(work, "UserData/display.wdf"), out bool? vsync);
            // Detection finds more than one mode again, and the new file has window mode 1 and
            // VSync on.
            Assert.True(display[0] > 1);
            Assert.Equal(1, display[display[0] * 3 + 2]);
            Assert.True(vsync);
        }

        [Fact]
        public void PlaySavesAndStartsTheGame()
        {
            string work = NewWork();
            bool game = File.Exists(Path.Combine(ProgramRunner.BinDir, "wg.exe"));
            // The time limit and the expected message depend on whether wg.exe is in the build
            // output.
            string output = ProgramRunner.RunProgram("WALauncher.exe", work, Script(Play + " left"), game ? 120000 : 15000).Output;
            Assert.Contains("Starting Game...", output);
            // Default options: editor hub mode, episode 0 and an empty hub name.
            Assert.Equal("0 0 ", ReadOptions(work));
            Assert.True(File.Exists(Path.Combine(work, "UserData/display.wdf")));
            Assert.Contains(game ? "ExecFile: wg.exe" : "Failed to open wg.exe", output); // else the error the launcher reports
        }

        [Fact]
        public void EscapeSavesAndEndsWithoutTheGame()
        {
            string work = NewWork();
            var result = ProgramRunner.RunProgram("WALauncher.exe", work, Script("key Escape"));
            Assert.Equal(0, result.ExitCode);
            Assert.Contains("Ending loader...", result.Output);
            Assert.DoesNotContain("Starting Game...", result.Output);
            Assert.DoesNotContain("Script finished", result.Output);
            Assert.True(File.Exists(Path.Combine(work, "UserData/display.wdf")));
            Assert.Equal("0 0 ", ReadOptions(work));
        }
    }
}
