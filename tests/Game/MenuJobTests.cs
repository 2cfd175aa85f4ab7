/*
 * Runs wg.exe through ProgramRunner, feeding it a script of timed clicks, key presses and typed
 * text, then checks what it logged and wrote. Screens pulls the menu names out of the "Starting
 * Menu:" lines in order, and most assertions compare that string. ReadGlobal and ReadProfile
 * decode global.wdf and a profile's playerfile.wpf so the tests can check what the game saved.
 * Other test classes reuse the internal helpers and coordinate constants through `using static`.
 * The menu tests need a fresh folder; NewWork builds one holding a single profile, and each later
 * run in it begins from the title.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using QuaveRia;
using Xunit;

namespace Tests.Game
{
    // The game's menu jobs, each run as `mono bin/wg.exe` (800x600) in a fresh folder with an input script.
    public class MenuJobTests
    {
        // GuiBase: line L of N is hit at y = 15 + 50 * (1 + (10 - N) / 2 + L), 160 < x < 640; the characters are circles;
        // Bottom: the main menu's "Player: (click to change)" and the hub list's EXIT
        internal const string Any = "400 300", NewProfile = "400 515", Line1 = "400 115", Line2 = "400 165", Ok = "400 440",
            Yes = "400 340", No = "400 390", Stinky = "287 224", Loof = "519 229", Custom = "631 414", Done = "400 465",
            Adventure = "400 265", Hub = "400 315", Load = "400 365", Options = "400 415", Exit = "400 465", Bottom = "400 570",
            Keyboard = "400 240", SoundVolume = "400 290", MusicVolume = "400 340", Contrast = "400 390", Credits = "400 440", Back = "400 490";

        internal static (int ExitCode, string Output) RunGame(string work, params string[] steps)
        {
            // The steps become a script named "wg". The caller gets back the exit code and the
            // whole console output.
            return ProgramRunner.RunProgram("wg.exe", work, ProgramRunner.Script("wg", steps), 30000);
        }

        // the screens opened, in order
        internal static string Screens(string output)
        {
            // Joins the captured names with single spaces; output with no such line gives an empty
            // string.
            return string.Join(" ", Regex.Matches(output, @"Starting Menu: (\w+)").Cast<Match>().Select(m => m.Groups[1].Value));
        }

        internal static string Run(string work, params string[] steps)
        {
            return Screens(RunGame(work, steps).Output);
        }

        internal static string Profile(string work, string name = "")
        {
            // With the default empty name, Path.Combine drops the last part and returns the
            // profiles folder itself.
            return Path.Combine(work, "UserData/Player Profiles", name);
        }

        // a fresh folder whose first run made the profile `name` (Stinky)
        internal static string NewWork(string name)
        {
            string work = ProgramRunner.NewWorkDir();
            // The typed name carries the script's \n escape to confirm it, and clicking Stinky
            // picks the character, which writes the profile.
            Run(work, "key Escape", "type " + name + "\\n", Stinky);
            return work;
        }

        // global.wdf: player, character, sound volume, music volume, keyboard mode, dialog contrast
        internal static string ReadGlobal(string work)
        {
            using (var br = new BinaryReader(File.OpenRead(Path.Combine(work, "UserData/global.wdf"))))
            {
                // Two Blitz strings and four Int32s joined by spaces; a new profile reads "Eve
                // Stinky 5 3 1 0", as the main menu test asserts.
                return br.ReadBlitzString() + " " + br.ReadBlitzString() + " " + string.Join(" ", Enumerable.Range(0, 4).Select(i => br.ReadInt32()));
            }
        }

        // playerfile.wpf of the custom player: hub fields, then player and character
        static string ReadProfile(string work, string name)
        {
            using (var br = new BinaryReader(File.OpenRead(Path.Combine(Profile(work, name), "Current/playerfile.wpf"))))
            {
                // An int, three Blitz strings and an int are skipped to reach the player and
                // character names.
                br.ReadInt32(); br.ReadBlitzString(); br.ReadBlitzString(); br.ReadBlitzString(); br.ReadInt32();
                return br.ReadBlitzString() + " " + br.ReadBlitzString();
            }
        }

        [Fact]
        public void TitleIntroLeadsToProfileListOrLastPlayersMainMenu()
        {
            string work = ProgramRunner.NewWorkDir();
            // With no profile, Escape after 20 s still goes from the title to the name entry.
            Assert.Equal("GuiTitle GuiSelectProfile GuiEnterProfile", Run(work, "+20000 key Escape")); // no profile: its name is asked
            Run(work, "key Escape", "type Ann\\n", Stinky);
            // Once a profile exists, the title goes straight to the last player's main menu.
            Assert.Equal("GuiTitle GuiMainMenu", Run(work, "+20000 click " + Any)); // the intro still runs at 20 s
            // Removing the folder between runs sends the next run back to the profile list.
            Directory.Delete(Profile(work, "Ann"), true);
            Assert.Equal("GuiTitle GuiSelectProfile GuiEnterProfile", Run(work, "key Escape"));
        }

        [Fact]
        public void IntroRunOutOrADeletedProfileLeadsToAPlayerWhoCanPlay()
        {
            // no profile and no click: the name is asked; then Ann; Bob, made later, deletes Ann and plays on as Default
            string work = ProgramRunner.NewWorkDir();
            // The shipped UserData is copied in so the Demo Adventure can be started.
            WAPlayer.Player.CopyDirFilesWithoutProgress(Path.Combine(ProgramRunner.BinDir, "UserData"), Path.Combine(work, "UserData"));
            string[] play = { Adventure, "50 100", "300 100", "160 560", "+4000 move 400 300", "+100 click 400 300 left" };
            // No input for 60 s, so the intro runs out by itself before the name is typed.
            var first = RunGame(work, new[] { "+60000 type Ann\\n", Stinky }.Concat(play).ToArray());
            Assert.StartsWith("GuiTitle GuiSelectProfile GuiEnterProfile GuiSelectCharacter GuiMainMenu", Screens(first.Output));
            Assert.Contains("Loading Level: UserData/Player Profiles/Ann/Current/Adventure/1.wlv", first.Output);
            Run(work, Any, Bottom, NewProfile, "type Bob\\n", Stinky);
            // Line1 or Line2 is picked from where Ann sits in the folder listing, the order the
            // game's list uses.
            string ann = Directory.GetDirectories(Profile(work))[0].EndsWith("Ann") ? Line1 : Line2; // the list's order
            var second = RunGame(work, new[] { Any, Bottom, "move " + ann, "key Delete", Yes }.Concat(play).ToArray());
            Assert.Equal((0, 0), (first.ExitCode, second.ExitCode));
            Assert.Contains("GuiDeleteProfileWarn GuiMainMenu GuiCustomSelectMenu", Screens(second.Output));
            Assert.Contains("Loading Level: UserData/Player Profiles/Default/Current/Adventure/1.wlv", second.Output);
            // After Ann is deleted, the game plays on under Default, whose folder is then made
            // next to Bob's.
            Assert.Equal(new[] { "Bob", "Default" }, Directory.GetDirectories(Profile(work)).Select(Path.GetFileName).OrderBy(n => n));
        }

        [Fact]
        public void NewProfileNeedsANameNotTaken()
        {
            string work = ProgramRunner.NewWorkDir();
            Directory.CreateDirectory(Profile(work, "Ann"));
            // Ann's folder exists before the run, so typing Ann brings the name warning; Ok
            // returns to the list, and Bob gets as far as the character choice.
            Assert.Equal("GuiTitle GuiSelectProfile GuiEnterProfile GuiProfileNameWarn GuiSelectProfile GuiEnterProfile GuiSelectCharacter",
                Run(work, "key Escape", NewProfile, "type \\n", "type Ann\\n", Ok, NewProfile, "type Bob\\n"));
            // The run ends before a character is chosen, so Bob's profile folder is never made.
            Assert.False(Directory.Exists(Profile(work, "Bob"))); // written with the character
        }

        [Fact]
        public void CharacterChoiceWritesTheProfile()
        {
            string work = ProgramRunner.NewWorkDir();
            Assert.Equal("GuiTitle GuiSelectProfile GuiEnterProfile GuiSelectCharacter GuiMainMenu", Run(work, "key Escape", "type Cy\\n", Loof));
            Assert.Equal("Cy Loof", ReadProfile(work, "Cy"));
            // Choosing the character also makes Current/Hub, Current/Adventure and SaveFiles.
            Assert.All(new[] { "Current/Hub", "Current/Adventure", "SaveFiles" }, dir => Assert.True(Directory.Exists(Path.Combine(Profile(work, "Cy"), dir))));

            Assert.Equal("GuiTitle GuiMainMenu GuiSelectProfile GuiEnterProfile GuiSelectCharacter GuiCreateCharacter GuiMainMenu",
                Run(work, Any, Bottom, NewProfile, "type Di\\n", Custom, "type Rex", Done));
            Assert.Equal("Di Rex", ReadProfile(work, "Di"));
        }

        [Fact]
        public void ProfileIsSelectedFromTheListOrDeleted()
        {
            string work = NewWork("Ann");
            Run(work, Any, Bottom, NewProfile, "type Bob\\n", Stinky);
            string[] list = Directory.GetDirectories(Profile(work)).Select(Path.GetFileName).ToArray(); // the list's order
            Assert.Equal("GuiTitle GuiMainMenu GuiSelectProfile GuiMainMenu GuiSelectProfile GuiDeleteProfileWarn GuiMainMenu GuiSelectProfile GuiDeleteProfileWarn GuiMainMenu",
                Run(work, Any, Bottom, Line1, Bottom, "move " + Line2, "key Back", No, Bottom, "move " + Line2, "key Delete", Yes));
            Assert.True(Directory.Exists(Profile(work, list[0])));
            Assert.False(Directory.Exists(Profile(work, list[1])));
            Assert.StartsWith("Default Stinky", ReadGlobal(work));
        }

        [Fact]
        public void MainMenuLinesOpenTheirScreensAndTheLastPlayerComesBack()
        {
            string work = NewWork("Eve");
            Assert.Equal("Eve Stinky 5 3 1 0", ReadGlobal(work));
            string slot = Path.Combine(Profile(work, "Eve"), "SaveFiles/1");
            Directory.CreateDirectory(slot);
            // A hand-written wla (time, "Hub", 1234) means slot 1 is not empty when the Load line
            // opens GuiSelectSave.
            using (var bw = new BinaryWriter(File.Create(Path.Combine(slot, "wla"))))
            {
                bw.WriteBlitzString("01.01.2024 10:00");
                bw.WriteBlitzString("Hub");
                bw.Write(1234);
            }
            Assert.Equal("GuiTitle GuiMainMenu GuiCustomSelectMenu GuiMainMenu GuiCustomHubSelectMenu GuiMainMenu GuiSelectSave GuiMainMenu " +
                "GuiOptions GuiMainMenu GuiExitGame GuiMainMenu GuiSelectProfile",
                Run(work, Any, Adventure, "key Escape", Hub, Bottom, Load, "key Escape", Options, "key Escape", Exit, "key Escape", Bottom));
            // Going through every main menu screen and back leaves global.wdf unchanged.
            Assert.Equal("Eve Stinky 5 3 1 0", ReadGlobal(work));
        }

        [Fact]
        public void OptionsSurviveARestartAndCreditsRollBy()
        {
            string work = NewWork("Fay");
            // Starting from 5 3 1 0: sound is clicked twice and ends at 1, music goes 3 to 4,
            // keyboard 1 to 2 and contrast 0 to 1.
            Run(work, Any, Options, Keyboard, SoundVolume, SoundVolume, MusicVolume, Contrast, Back);
            Assert.Equal("Fay Stinky 1 4 2 1", ReadGlobal(work));
            // After 60 s, Escape returns from the credits to the options and then the main menu,
            // and the second run still reads the saved values.
            Assert.Equal("GuiTitle GuiMainMenu GuiOptions GuiCredits GuiOptions GuiMainMenu", Run(work, Any, Options, Credits, "+60000 key Escape"));
            Assert.Equal("Fay Stinky 1 4 2 1", ReadGlobal(work));
        }

        [Fact]
        public void ExitGameAsksThenShowsTheDemoTrailerThenEnds()
        {
            string work = NewWork("Gus");
            // Escape on the main menu opens the exit question again, and Yes starts the trailer.
            // Twenty clicks spaced 5 s apart then follow.
            var result = RunGame(work, new[] { Any, Exit, No, "key Escape", Yes }.Concat(Enumerable.Repeat("+5000 click 400 580", 20)).ToArray());
            Assert.Equal(0, result.ExitCode);
            Assert.EndsWith("GuiMainMenu GuiExitGame GuiMainMenu GuiExitGame GuiTrailer", Screens(result.Output));
            Assert.DoesNotContain("ExecFile", result.Output); // "No, just exit" after the trailer (about a minute)
            // The game exited with code 0 before the script ran out of steps.
            Assert.DoesNotContain("Script finished", result.Output); // it ended before the script did
        }
    }
}
