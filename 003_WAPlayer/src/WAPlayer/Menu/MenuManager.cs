/*
 * Holds one active menu GUI in shared static state: switching closes the old GUI before the new
 * one initializes, and updates and escape presses go to it.
 */
using BlitzEngine;
using QuaveRia.Util;
using WAPlayer.Menu.Gui;

namespace WAPlayer.Menu {
	public static class MenuManager {
		public static GuiBase CurrentGui { get; private set; }

		public static void SetContent(GuiBase content) {
			Logger.Info("Starting Menu: " + content?.GetType()?.Name);
			CurrentGui?.OnClose();
			CurrentGui = content;
			CurrentGui?.Init();
		}

		public static void Update() {
			// Positive odd values or 1000 reset to 1; for example, 7 becomes 1 while 4 stays 4.
			if (MenuDefine.IconSize[7] > 0) {
				if (MenuDefine.IconSize[7] % 2 == 1 || MenuDefine.IconSize[7] == 1000) {
					MenuDefine.IconSize[7] = 1;
				}
			}
			if (MenuDefine.IconSize[8] > 0) {
				if (MenuDefine.IconSize[8] % 2 == 1 || MenuDefine.IconSize[8] == 1000) {
					MenuDefine.IconSize[8] = 1;
				}
			}

			CurrentGui?.Update();
		}

		public static void OnEscape() {
			CurrentGui?.OnEscape();
		}
	}
}
