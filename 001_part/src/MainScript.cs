/*
 * Initialises the Blitz runtime and hands control to Loader, returning early with a logged error
 * if initialisation fails. Any exception escaping the launcher is logged, shown with its stack
 * trace and followed by Blitz3D.End. Instance points at the most recently constructed MainScript.
 */
using System;
using System.Windows.Forms;
using BlitzEngine;
using QuaveRia.Util;

namespace WALauncher
{
    public class MainScript
    {
        public static MainScript Instance;

        private readonly Loader _loader;

        public MainScript()
        {
            Instance = this;
            _loader = new Loader();
        }

        public void Start()
        {
            if (!Blitz3D.InitBlitz())
            {
                Logger.Error("Failed to initialize Blitz!");
                return;
            }

            try
            {
                StartGame();
            }
            catch (Exception e)
            {
                Logger.Error(e, "An Unexpected Error Occurred");
                MessageBox.Show(e.Message + ":\n" + e.StackTrace, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Blitz3D.End();
            }
        }

        public void StartGame()
        {
            _loader.Start();
        }

        /// <summary>
        /// Writes the same message to the log and to the Blitz output.
        /// </summary>
        public static void PrintAndLog(string message = "")
        {
            Logger.Info(message);
            Blitz3D.Print(message);
        }


    }
}
