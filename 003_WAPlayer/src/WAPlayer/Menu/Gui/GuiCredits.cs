/*
 * Scrolls the credit lines upward as MenuTimer grows and returns to the options screen once the
 * last line has left the top or the player clicks; OnInit zeroes the timer so every visit starts
 * from the bottom.
 */
using System.Collections.Generic;
using QuaveRia;

namespace WAPlayer.Menu.Gui
{
    // Options -> Credits: MenuDefine.CreditText scrolls up over the options backdrop
    public class GuiCredits : GuiOptions
    {
        public override List<string> GetMenuText()
        {
            return new List<string>();
        }

        public override void OnInit()
        {
            base.OnInit();
            MenuDefine.MenuTimer = 0;
        }

        public override bool OnUpdate()
        {
            base.OnUpdate();

            float y = 0;
            for (int i = 0; i < MenuDefine.CreditText.Length; i++)
            {
                string text = MenuDefine.CreditText[i];
                if (string.IsNullOrEmpty(text)) continue;
                y = 23 + (i - 10) * 1.2f - MenuDefine.MenuTimer / 20f;
                if (y > -1 && y < 24)
                {
                    // colour 0 white, 1 yellow, else orange
                    int c = MenuDefine.CreditColour[i];
                    Particles.DisplayText(text, 25 - 0.5f * text.Length, y, 1, 1, 255, c < 2 ? 255 : 200, c == 0 ? 255 : 0);
                }
            }

            // y ends as the position of the last non-empty line, so the screen closes once that
            // line passes -1; a click counts only in responsive mode, which it then switches off.
            if (y < -1 || (Player.Mouse1 && Player.MouseGameMode == Player.MouseGameModes.Responsive))
            {
                Player.MouseGameMode = Player.MouseGameModes.NonResponsive;
                OnEscape();
                return false;
            }
            return true;
        }

        public override void OnEscape()
        {
            Menu.EndMenu();
            MenuManager.SetContent(new GuiOptions());
        }
    }
}
