using System.IO;
using QuaveRia;

namespace WALauncher
{
    public static class GameSwitch
    {
        public static bool AllowGameSwitch;
        public static bool[] WA = new bool[(int)Episodes.Potooie_Zones + 1];
        public static string[] Versions = new string[(int)Episodes.Potooie_Zones + 1];
        // each episode's own name: Episodes gives its numbers alias names too, and ToString may pick any of them
        public static string[] Names = { "No_WA", "QFTRS", "Music_of_Ice", "Potooie_Zones" };

        // an official episode is installed when its game data folder is there (GameData/WA<episode>)
        public static void FindEpisodes()
        {
            AllowGameSwitch = false;
            for (int e = (int)Episodes.QFTRS; e <= (int)Episodes.Potooie_Zones; e++)
            {
                string dir = "GameData/WA" + e;
                WA[e] = Directory.Exists(dir);
                Versions[e] = "";
                if (WA[e])
                {
                    AllowGameSwitch = true;
                    Versions[e] = "0.99";
                    if (File.Exists(dir + "/version.wdf"))
                    {
                        using (BinaryReader br = new BinaryReader(File.OpenRead(dir + "/version.wdf")))
                        {
                            Versions[e] = br.ReadInt32() + "." + br.ReadInt32() + br.ReadInt32();
                        }
                    }
                }
            }
        }
    }
}
