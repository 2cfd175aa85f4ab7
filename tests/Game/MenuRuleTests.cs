/*
 * Checks the game's menus and display settings. Two tests drive the built game with input scripts
 * through Run from MenuJobTests: one compares the screens the game passes through, and the other
 * checks the profile folders it leaves behind. The third calls Player.ReadDisplayFile in-process
 * on files made by WriteDisplay. Because the class is in the Globals collection, xUnit never runs
 * it in parallel with other classes in that collection.
 */
using System;
using System.IO;
using System.Linq;
using QuaveRia;
using WAPlayer;
using Xunit;
using static Tests.Game.MenuJobTests;

namespace Tests.Game
{
    [Collection("Globals")]
    public class MenuRuleTests
    {
        /// <summary>
        /// Writes display.wdf as bare Int32 values in the given order, with no trailing VSync byte,
        /// and creates the folder first.
        /// </summary>
        static void WriteDisplay(string dir, params int[] values)
        {
            Directory.CreateDirectory(dir);
            using (var bw = new BinaryWriter(File.Create(Path.Combine(dir, "display.wdf"))))
            {
                foreach (int v in values) bw.Write(v);
            }
        }

        [Fact]
        public void MenuLinesScaleWithTheDisplayAndOnlyTheMiddleIsHit()
        {
            string work = ProgramRunner.NewWorkDir();
            // Two modes, 640x480 and 800x600, with index 0 chosen and window mode 2, so the game
            // runs at 640x480 as the click positions below assume.
            WriteDisplay(Path.Combine(work, "UserData"), 2, 640, 480, 32, 800, 600, 32, 0, 2);
            // 640x480: Stinky at (230, 179); main menu lines 6 Options and 7 Exit Game span y 312..352 and 352..392, x 128..512
            Assert.Equal("GuiTitle GuiSelectProfile GuiEnterProfile GuiSelectCharacter GuiMainMenu GuiOptions GuiMainMenu GuiExitGame",
                Run(work, "key Escape", "type Hal\\n", "230 179", "120 332", "520 332", "500 315", "key Escape", "300 370"));
        }

        [Fact]
        public void ProfileNameKeepsLettersDigitsAndSpacesUpTo20Trimmed()
        {
            string work = ProgramRunner.NewWorkDir();
            // "Jo.e_\bY" becomes "JoY": the dot and underscore are dropped and the backspace
            // removes the e. "JoY " plus A to P makes 20 characters, so Q onward is cut, and "Kim
            // " loses its trailing spaces.
            Run(work, "key Escape", "type Jo.e_\\bY ABCDEFGHIJKLMNOPQRSTUVWXYZ\\n", Stinky, Bottom, NewProfile, "type Kim  \\n", Stinky);
            Assert.Equal(new[] { "JoY ABCDEFGHIJKLMNOP", "Kim" },
                Directory.GetDirectories(Profile(work)).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal));
        }

        [Fact]
        public void DisplayFileSetsTheChosenModeAndWidescreen()
        {
            string work = ProgramRunner.NewWorkDir(), old = GlobalDefines.GlobalDirName;
            try
            {
                GlobalDefines.GlobalDirName = work;
                WriteDisplay(work, 2, 640, 480, 32, 1280, 720, 32, 1, 3); // no VSync byte: an older file
                Player.ReadDisplayFile();
                // Index 1 selects the second mode, 1280x720.
                Assert.Equal((1280, 720, true), (Player.GfxWidth, Player.GfxHeight, GlobalDefines.Widescreen));
                WriteDisplay(work, 2, 640, 480, 32, 1280, 720, 32, 0, 2);
                Player.ReadDisplayFile();
                Assert.Equal((640, 480, false), (Player.GfxWidth, Player.GfxHeight, GlobalDefines.Widescreen));
                File.Delete(Path.Combine(work, "display.wdf"));
                Player.ReadDisplayFile(); // no file: the mode stays
                Assert.Equal((640, 480), (Player.GfxWidth, Player.GfxHeight));
            }
            finally
            {
                GlobalDefines.GlobalDirName = old;
                // Restores fixed defaults of 800x600 without widescreen, not the values held
                // before the test.
                Player.GfxWidth = 800;
                Player.GfxHeight = 600;
                GlobalDefines.Widescreen = false;
            }
        }
    }
}
