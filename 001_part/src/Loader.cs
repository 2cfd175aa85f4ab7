/*
 * Restores the launcher's saved hub mode, episode and custom hub name from options.wdf and checks
 * them against the hubs and episodes found on disk. Any choice that is no longer available falls
 * back to Editor mode. It then runs MainLoader repeatedly until End is set. ReadOptions and
 * WriteOptions share one binary layout, so their field order must stay identical. The static
 * fields hold the chosen mode, the switch flag and the loaded sounds for other code.
 */
using System.IO;
using BlitzEngine;
using QuaveRia;

namespace WALauncher
{
    public class Loader
    {
        public enum HubModes
        {
            Editor,
            CompleteHubs,
            OfficialHubs
        }

        public static HubModes HubMode = HubModes.Editor;
        public static bool AllowSwitch = true;
        public static bool End;
        public static Sound SoundFX1;
        public static Sound SoundFX2;

        public void Start()
        {
            // restore the last choice
            string hubName = ReadOptions();

            CustomHubs.FindCompleteHubs();
            GameSwitch.FindEpisodes();

            // FindIndex gives -1 when no hub has the saved name, including an empty name, so
            // CompleteHubs mode then drops to Editor below.
            CustomHubs.CustomHubID = CustomHubs.CompleteHubs.FindIndex(hub => hub.Name == hubName);
            if (HubMode == HubModes.CompleteHubs && CustomHubs.CustomHubID < 0)
            {
                HubMode = HubModes.Editor;
            }
            // Official mode is kept only when the episode is above zero, inside GameSwitch.WA's
            // bounds and flagged true there; for example, episode 2 needs WA length of at least 3
            // and WA[2] true.
            if (HubMode == HubModes.OfficialHubs && !((int)GlobalDefines.WAEpisode > 0 && (int)GlobalDefines.WAEpisode < GameSwitch.WA.Length && GameSwitch.WA[(int)GlobalDefines.WAEpisode]))
            {
                HubMode = HubModes.Editor;
            }
            // Clears the selection belonging to each inactive mode, so only the active mode's hub
            // or episode survives.
            if (HubMode != HubModes.CompleteHubs)
            {
                CustomHubs.CustomHubID = -1;
            }
            if (HubMode != HubModes.OfficialHubs)
            {
                GlobalDefines.WAEpisode = Episodes.No_WA;
            }

            // menu click sounds (Data/sound/menuclick.wav and LoadGame.wav under their .wdf names)
            SoundFX1 = Blitz3D.LoadSound("Data/sound/nfovdmjdl.wdf");
            SoundFX2 = Blitz3D.LoadSound("Data/sound/MpbeHbnf.wdf");

            // Each pass builds a fresh MainLoader, and the loop ends only once some code sets End.
            End = false;
            while (!End)
            {
                new MainLoader().Start();
            }
        }

        // options.wdf: int HubMode, int WAEpisode, hub name (int length + bytes)
        public static string ReadOptions()
        {
            // Defaults are set first, so a missing file yields Editor, No_WA and an empty hub
            // name.
            HubMode = HubModes.Editor;
            GlobalDefines.WAEpisode = Episodes.No_WA;
            if (!File.Exists("options.wdf"))
            {
                return "";
            }
            using (BinaryReader br = new BinaryReader(File.OpenRead("options.wdf")))
            {
                HubMode = (HubModes)br.ReadInt32();
                GlobalDefines.WAEpisode = (Episodes)br.ReadInt32();
                return br.ReadBlitzString();
            }
        }

        public static void WriteOptions()
        {
            string hubName = "";
            // A name is stored only for CompleteHubs mode with a custom hub selected; the empty
            // name written otherwise matches no hub when read back.
            if (HubMode == HubModes.CompleteHubs && CustomHubs.CustomHub)
            {
                hubName = CustomHubs.CompleteHubs[CustomHubs.CustomHubID].Name;
            }
            using (BinaryWriter bw = new BinaryWriter(File.Open("options.wdf", FileMode.Create)))
            {
                bw.Write((int)HubMode);
                bw.Write((int)GlobalDefines.WAEpisode);
                bw.WriteBlitzString(hubName);
            }
        }
    }
}
