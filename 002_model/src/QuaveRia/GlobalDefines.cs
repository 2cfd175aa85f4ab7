/*
 * Process-wide game settings and shared handles, all static and, except D360, reassignable by any
 * class; the values here are only starting defaults.
 */
using BlitzEngine;

namespace QuaveRia
{
    public static class GlobalDefines
    {
        public const int D360 = 360;

        public static bool IsPlayer = true;
        public static Episodes WAEpisode = Episodes.No_WA;
        public static int GateKeyVersion = 1;
        public static int PortalVersion = 0;
        public static string GlobalDirName = "UserData";

        public static bool CompleteCustomHub = false;
        public static string CompleteCustomHubName = "";
        /// <summary>
        /// Same text as the launcher's CustomHubs.CompleteHubsDirectory, held as a separate field.
        /// </summary>
        public static string CompleteCustomHubsDirectory = "UserData/Custom/CompleteHubs";
        public static int CompleteCustomHubOverideDataCount = 0;
        public static string[] CompleteCustomHubOverideData = new string[500];

        public static Entity LevelCamera;
        public static Entity cube2;
        public static float CameraZoomLevel = 1;
        public static bool Widescreen = false;
        public static int LevelTimer = 0;
        public static bool IsThereAFlipBridge = false;

        public static Texture IconTextureCustom;
        /// <summary>
        /// Five slots that GlobalGraphics.PopulateGlobalGraphics fills from
        /// Data/Graphics/mirror0.jpg to mirror4.jpg.
        /// </summary>
        public static Texture[] MirrorTexture = new Texture[5];
    }
}
