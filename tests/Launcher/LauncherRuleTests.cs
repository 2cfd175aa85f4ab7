/*
 * Checks launcher rules: how a saved hub choice is handled, how display.wdf is read back, and how
 * hubs are found, with an options round trip. Some tests run the launcher through the
 * LauncherJobTests helpers; one calls CustomHubs and Loader in-process. That test changes the
 * current directory and static launcher settings, so the class is in the Globals collection.
 */
using System.IO;
using QuaveRia;
using WALauncher;
using Xunit;
using static Tests.Launcher.LauncherJobTests;

namespace Tests.Launcher
{
    [Collection("Globals")]
    public class LauncherRuleTests
    {
        /// <summary>
        /// Writes options.wdf in the layout ReadOptions parses, with episode 0.
        /// </summary>
        static void WriteOptions(string work, int hubMode, string hub)
        {
            using (var bw = new BinaryWriter(File.Create(Path.Combine(work, "options.wdf"))))
            {
                bw.Write(hubMode);
                bw.Write(0);
                bw.WriteBlitzString(hub);
            }
        }

        [Fact]
        public void SavedHubComesBackOrFallsBackToEditorWhenGone()
        {
            string work = NewWork("alpha", "beta");
            WriteOptions(work, 1, "beta");
            Assert.Contains("Hub: beta", Run(work, "key Escape"));

            // Once the saved hub's folder is gone, the launcher falls back to editor mode and
            // rewrites the options with the defaults.
            Directory.Delete(Path.Combine(work, "UserData/Custom/CompleteHubs/beta"), true);
            string output = Run(work, "key Escape");
            Assert.DoesNotContain("Hub: ", output);
            Assert.Equal("0 0 ", ReadOptions(work));
        }

        [Fact]
        public void DisplayFileIsReadBack()
        {
            string work = NewWork();
            Directory.CreateDirectory(Path.Combine(work, "UserData"));
            using (var bw = new BinaryWriter(File.Create(Path.Combine(work, "UserData/display.wdf"))))
            {
                foreach (int v in new[] { 2, 640, 480, 32, 800, 600, 32, 0, 2 }) bw.Write(v); // no vsync byte: stays on
            }
            string output = Run(work, "key Escape");
            Assert.Contains("640 x 480 x 32", output);
            Assert.Contains("Windowed", output);
            Assert.Contains("VSync: On", output);
            // The file comes back with the same ints and now ends with a VSync byte set to true.
            Assert.Equal(new[] { 2, 640, 480, 32, 800, 600, 32, 0, 2 }, ReadDisplay(Path.Combine(work, "UserData/display.wdf"), out bool? vsync));
            Assert.True(vsync);
        }

        [Fact]
        public void HubListHoldsFoldersWithHubDataAndOptionsRoundTrip()
        {
            string work = NewWork("beta", "alpha");
            // A folder without hardcodeddata.dat is not a hub, and the list comes back in name
            // order even though beta was created first.
            Directory.CreateDirectory(Path.Combine(work, "UserData/Custom/CompleteHubs/nodata"));
            string old = Directory.GetCurrentDirectory();
            try
            {
                // Hub paths are relative to the current directory, as the Dir assertion shows.
                Directory.SetCurrentDirectory(work);
                CustomHubs.FindCompleteHubs();
                Assert.Equal(new[] { "alpha", "beta" }, CustomHubs.CompleteHubs.ConvertAll(h => h.Name));
                Assert.Equal("UserData/Custom/CompleteHubs/beta", CustomHubs.CompleteHubs[1].Dir);

                Loader.HubMode = Loader.HubModes.CompleteHubs;
                CustomHubs.CustomHubID = 1;
                Loader.WriteOptions();
                Loader.HubMode = Loader.HubModes.Editor;
                // ReadOptions returns the saved hub name and restores the hub mode from the file.
                Assert.Equal("beta", Loader.ReadOptions());
                Assert.Equal(Loader.HubModes.CompleteHubs, Loader.HubMode);
                Assert.Equal(Episodes.No_WA, GlobalDefines.WAEpisode);
            }
            finally
            {
                Directory.SetCurrentDirectory(old);
            }
        }
    }
}
