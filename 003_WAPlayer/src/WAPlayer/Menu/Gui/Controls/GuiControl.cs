/*
 * Base type for nested GUI elements. Each control keeps a list of child controls and forwards
 * Init, Update and Draw to every child in list order. When drawing, it passes each child the
 * offset it received plus its own Position, so a child's Position is relative to its parent.
 */
using QuaveRia;
using QuaveRia.WAMath;
using System.Collections.Generic;

namespace WAPlayer.Menu.Gui.Controls
{
    public abstract class GuiControl
    {
        public Vector2f Position { get; set; }
        protected List<GuiControl> Controls = new List<GuiControl>();

        public GuiControl() : this(new Vector2f(0.0f, 0.0f))
        {}

        public GuiControl(Vector2f pos)
        {
            this.Position = pos;
        }

        public virtual void Init()
        {
            foreach (GuiControl control in Controls)
            {
                control.Init();
            }
        }

        public virtual void Update()
        {
            foreach (GuiControl control in Controls)
            {
                control.Update();
            }
        }

        public virtual void Draw(Vector2f offset)
        {
            foreach (GuiControl control in Controls)
            {
                // Example: with an incoming offset of (10, 5) and a Position of (2, 3), each child
                // is drawn with offset (12, 8).
                control.Draw(new Vector2f(offset.X + Position.X, offset.Y + Position.Y));
            }
        }
    }
}
