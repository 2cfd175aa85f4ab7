namespace WAPlayer.Menu
{
    // the look of a menu line (GuiBase.MenuActive)
    public enum MenuType { Hidden, Text, Line, GreenBox }
}
