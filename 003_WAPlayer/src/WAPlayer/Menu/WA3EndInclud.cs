using WAPlayer.Menu.Gui;

namespace WAPlayer.Menu
{
    public static class WA3EndInclud
    {
        // the end of episode 3: the credits, then back to the menus
        public static void DoWA3Ending(int d0, int d1, int d2)
        {
            MenuManager.SetContent(new GuiCredits());
        }
    }
}
