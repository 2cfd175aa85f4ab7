/*
 * Runs the main script and shows any exception that escapes it in a message box with its message
 * and stack trace.
 */
using BlitzEngine;
using System;
using System.Windows.Forms;

namespace WAPlayer {
	public static class Program {
		public static void Main(string[] args) {
			try {
				new MainScript().Start();
			}
			catch (Exception e) {
				string errorMsg = "Error";
				// Blitz3D exceptions get a "Runtime" or "Debug" title.
				if (e is Blitz3DException blitzException) {
					errorMsg = (blitzException.RuntimeError ? "Runtime" : "Debug") + " Error";
				}
				MessageBox.Show((e.Message + "\n\n" + e.StackTrace), errorMsg, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}
	}
}
