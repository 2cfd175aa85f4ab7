/*
 * Base class for the game's menu dialogs, which hold up to ten text lines that are drawn as
 * floating text over an animated background quad and clicked with the mouse. Init copies the
 * subclass's GetMenuText into MenuText, marks every line clickable and counts the lines, then
 * calls the subclass hooks OnInit and PostInit in that order. Each frame Update polls the mouse,
 * calls OnUpdate as a gate, then Draw works out which line is under the cursor and renders the
 * lines, and finally a click on a clickable line is passed to OnClick. The item count and the
 * dialog timers live in the shared MenuDefine state.
 */
using BlitzEngine;
using WAPlayer.Adventures;
using WAPlayer.Menu.Gui.Controls;
using QuaveRia;
using static BlitzEngine.Blitz3D;
using static WAPlayer.Menu.Menu;
using static WAPlayer.Adventures.AdventuresCore;
using Level = WAPlayer.Adventures.Level;

namespace WAPlayer.Menu.Gui
{
    public abstract class GuiBase : GuiControl
    {
        #region Public Constructors

        public GuiBase()
        {
            EndLevelOnClose = true;
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// Set to true here; GuiAbortMenu clears it in its own constructor.
        /// </summary>
        public bool EndLevelOnClose { get; protected set; }

        #endregion Public Properties

        #region Public Fields

        /// <summary>
        /// Per-line state: 1 draws static text and 2 draws pulsing text that can be clicked;
        /// subclasses set 3 for static headers. Only state 2 can be clicked.
        /// </summary>
        public int[] MenuActive = new int[10];

        public string[] MenuText = new string[10];

        #endregion Public Fields

        #region Private Fields

        /// <summary>
        /// Written by Draw each frame and read by PostDraw and the click check later in the same
        /// Update, so Draw must run before both; −1 means no line is under the cursor.
        /// </summary>
        private int _currentMenuLine;

        #endregion Private Fields

        #region Public Methods

        /// <summary>
        /// Entries past the tenth are dropped and missing ones become "", so ActivateGui counts
        /// only the real lines.
        /// </summary>
        public override void Init()
        {
            System.Collections.Generic.List<string> temp = GetMenuText();
            for (int i = 0; i < MenuText.Length; i++)
            {
                if (i < temp.Count)
                {
                    MenuText[i] = temp[i];
                }
                else
                {
                    MenuText[i] = "";
                }
            }

            ActivateGui();

            base.Init();
            OnInit();

            PostInit();

        }

        /// <summary>
        /// Button state is rebuilt from scratch each frame, so a released button counts as false.
        /// </summary>
        public override void Update()
        {
            UpdateWorld();

            Player.Mouse1 = false;
            Player.Mouse2 = false;

            if (MouseDown(1) || MouseHit(1)) 
            {
                Player.Mouse1 = true;
            }
            if (MouseDown(2) || MouseHit(2))
            {
                Player.Mouse2 = true;
            }

            base.Update();

            if (!OnUpdate()) 
            {
                return;
            }

            Draw(new QuaveRia.WAMath.Vector2f(0f, 0f));
            PostDraw(_currentMenuLine);

            // After a click the mouse is set to NonResponsive, so holding the button cannot fire
            // OnClick again; Draw sets it back to Responsive only once both buttons are released.
            if (Player.Mouse1 &&
                Player.MouseGameMode == Player.MouseGameModes.Responsive &&
                _currentMenuLine >= 0 &&
                _currentMenuLine < MenuDefine.CurrentMenuNofItems &&
                MenuActive[_currentMenuLine] == 2)
            {
                OnClick(_currentMenuLine);
                Player.MouseGameMode = Player.MouseGameModes.NonResponsive;
            }
        }

        public virtual bool OnUpdate()
        {
            return true;
        }

        /// <summary>
        /// s pushes the first line down when there are fewer items, keeping the block centred: 10
        /// items give s = 1 and 5 items give s = 3.5.
        /// </summary>
        public override void Draw(QuaveRia.WAMath.Vector2f offset)
        {
            float s = (1.0f + (0.5f * (10 - MenuDefine.CurrentMenuNofItems)));

            if (MenuDefine.DialogBackgroundSize < 90)
            {
                MenuDefine.DialogBackgroundSize += 2;
            }
            if (this is GuiFloinging)
            {  
                // Dialogs of type GuiFloinging move the background 21 units forward instead of 20.
                PositionEntity(MenuDefine.DialogBackgroundEntity, 0f, 0f, 20f - (21f * GameMath.Sin(MenuDefine.DialogBackgroundSize)), false);
            }
            else
            {
                PositionEntity(MenuDefine.DialogBackgroundEntity, 0f, 0f, 20f - (20f * GameMath.Sin(MenuDefine.DialogBackgroundSize)), false);
            }

            if (MenuDefine.DialogContrast == 3)
            {
                EntityAlpha(MenuDefine.DialogBackgroundEntity, 0f);
            }
            else
            {
                EntityAlpha(MenuDefine.DialogBackgroundEntity, ((float)MenuDefine.DialogBackgroundSize / (float)100));
            }

            MenuIcons.ControlIcons();

            if (GlobalDefines.Widescreen)
            {
                // Turns cursor pixels into world units at depth 20, spanning −13.28 to 13.345
                // horizontally in widescreen and −10 to 10 otherwise, with y running from 7.5 at
                // the top to −7.5 at the bottom.
                PositionEntity(AdventuresCore.MouseCursor, -13.28f + (26.625f * (float)(MouseX()) / (float)(Player.GfxWidth)), 7.5f - (15f * (float)(MouseY()) / (float)(Player.GfxHeight)), 20);
            }
            else
            {
                PositionEntity(AdventuresCore.MouseCursor, -10.0f + (20f * (float)(MouseX()) / (float)(Player.GfxWidth)), 7.5f - (15.0f * (float)(MouseY()) / (float)(Player.GfxHeight)), 20);
            }

            if (!(Player.Mouse1 || Player.Mouse2))
            {
                Player.MouseGameMode = Player.MouseGameModes.Responsive;

                for (int i = 0; i <= 79; i++)
                {
                    if (MenuDefine.IconEntity[i] != null)
                    {
                        // Blitz3D pick mode 2 restores polygon picking on every existing icon.
                        EntityPickMode(MenuDefine.IconEntity[i], 2);
                    }
                }
            }

            MenuDefine.MenuTimer += 1;
            MenuDefine.DialogTimer += 1;

            _currentMenuLine = -1;
            // Lines can only be hovered in the middle three fifths of the screen width.
            if ((MouseX() > Player.GfxWidth / 5) && (MouseX() < (Player.GfxWidth * 4) / 5))
            {
                _currentMenuLine = (int)System.Math.Round((double)((MouseY() - (((-10.0f + (50.0f * s))) * Player.GfxHeight) / 600) / ((50 * Player.GfxHeight) / 600f) - 0.5f));
            }

            for (int line = 0; line <= MenuDefine.CurrentMenuNofItems - 1; line++)
            {
                if (MenuActive[line] == 1)
                {
                    float c = 1;

                    string text = MenuText[line];

                    // x = (26 − length × c) / (2c) centres the text in a 26-unit width at scale c;
                    // "Yes, Please" at c = 1 starts at 7.5.
                    Particles.DisplayText(text, (26 - (text.Length * c)) / (c * 2), ((s + line) / c), 2.0f, c, 100, 100, 0);
                }
                else if (MenuActive[line] == 2)
                {
                    if (line != _currentMenuLine)
                    {
                        // The per-line phase of 60 staggers the pulse, and the hovered line pulses
                        // twice as far and in a different colour.
                        float c = 1.05f + (0.05f * GameMath.Sin((float)MenuDefine.DialogTimer * 2 + line * 60));

                        string text = MenuText[line];

                        Particles.DisplayText(text, (26 - (text.Length * c)) / (c * 2), ((s + line) / c), 2.0f, c, 255, 255, 0);
                    }
                    else
                    {
                        float c = 1.1f + (0.1f * GameMath.Sin((float)MenuDefine.DialogTimer * 2 + line * 60));

                        string text = MenuText[line];

                        Particles.DisplayText(text, (26 - (text.Length * c)) / (c * 2), ((s + line) / c), 2.0f, c, 255, 255, 255);
                    }
                }
                else if (MenuActive[line] == 3)
                {
                    float c = 1.0f;

                    string text = MenuText[line];
                    

                    float b;
                    // Only the first line of GuiSelectProfile is raised by 0.4 of a line.
                    if ((this is GuiSelectProfile) && line == 0) 
                    {
                        b = 0.4f;
                    } 
                    else 
                    { 
                        b = 0.0f;
                    }

                    Particles.DisplayText(text, (26 - (text.Length * c)) / (c * 2), ((s + line - b) / c), 2.0f, c, 255, 255, 100);
                }
            }

            base.Draw(offset);
        }

        public virtual void PostDraw(int currentMenuLine) { }
        public virtual void OnClick(int currentMenuLine) { }
        public virtual void OnClose() { }
        public virtual void OnEscape() { }
        public virtual void PostInit() { }
        public abstract void OnInit();

        public virtual System.Collections.Generic.List<string> GetMenuText()
        {
            return new System.Collections.Generic.List<string>();
        }

        /// <summary>
        /// CurrentMenuNofItems becomes one past the highest non-empty line, so an empty line
        /// between filled ones is still counted and drawn.
        /// </summary>
        public void ActivateGui()
        {
            MenuDefine.CurrentMenuNofItems = 0;

            for (int number = 0; number <= 9; number++)
            {
                MenuActive[number] = 2;

                if (!string.IsNullOrEmpty(MenuText[number]))
                {
                    MenuDefine.CurrentMenuNofItems = number + 1;
                }
            }

            // Save-slot entities are hidden so that they do not show behind a newly opened dialog.
            for (int s = 0; s <= 9; s++)
            {
                HideEntity(MenuDefine.SaveSlotEntity[s]);
            }

            MenuDefine.MenuTime = MilliSecs();

            RotateEntity(Level.LevelLight, 35f, -35f, 0f);
        }

        #endregion Public Methods
    }
}
