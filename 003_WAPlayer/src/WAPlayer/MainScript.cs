/*
 * An entry object that stores itself in the static Instance and creates the Player. On Start it
 * initialises the Blitz engine and then hands control to the player. An error that escapes the
 * game is logged, shown in a dialog with its stack trace, and ends the engine.
 */
using System;
using System.Windows.Forms;
using BlitzEngine;
using QuaveRia.Util;

namespace WAPlayer
{
    public class MainScript
    {
        public static MainScript Instance;

        private readonly Player _player;

        public MainScript() {
            Instance = this;
            _player = new Player();
        }

        public void Start() {
            if (!Blitz3D.InitBlitz()) {
                Logger.Error("Failed to initialize Blitz!");
                return;
            }

            try {
                StartGame();
            } catch (Exception e) {
                Logger.Error(e, "An Unexpected Error Occurred");
                MessageBox.Show(e.Message + ":\n" + e.StackTrace, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Blitz3D.End();
            }
        }

        public void StartGame() {
            _player.Start();
        }
    }
}
