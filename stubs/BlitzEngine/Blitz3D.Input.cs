// Stand-in for the Blitz3D engine: the clock and the input devices, played by the script named in BLITZ_INPUT.
using System;
using System.Collections.Generic;
using BlitzEngine.Enums;

namespace BlitzEngine
{
    public static partial class Blitz3D
    {
        // Own clock in ms: +1 at each call that reads input or the clock, +ms at Delay, +17 at Flip; never sleeps.
        static long _clock;
        static int _mouseX, _mouseY, _wheel;
        static readonly bool[] _buttons = new bool[4];
        static readonly int[] _hits = new int[4];
        static readonly HashSet<int> _keys = new HashSet<int>();
        static readonly Queue<int> _chars = new Queue<int>();

        static void Advance(long ms)
        {
            _clock += ms;
            InputScript.Pump(_clock);
        }

        static void Poll() => Advance(1);

        internal static void SetButton(int button, bool down)
        {
            if (down && !_buttons[button]) _hits[button]++;
            _buttons[button] = down;
        }

        internal static void SetKey(int key, bool down) { if (down) _keys.Add(key); else _keys.Remove(key); }
        internal static void AddChar(int c) => _chars.Enqueue(c);
        internal static void AddWheel(int n) => _wheel += n;

        public static int MilliSecs() { Poll(); return (int)_clock; }
        public static void Delay(int ms) => Advance(Math.Max(0, ms));

        public static int MouseX() { Poll(); return _mouseX; }
        public static int MouseY() { Poll(); return _mouseY; }
        public static void MoveMouse(int x, int y) { _mouseX = x; _mouseY = y; }

        public static int MouseZSpeed()
        {
            Poll();
            int n = _wheel;
            _wheel = 0;
            return n;
        }

        public static bool MouseDown(int button) { Poll(); return button >= 1 && button <= 3 && _buttons[button]; }

        /// <summary>True when the button was pressed since the last call.</summary>
        public static bool MouseHit(int button)
        {
            Poll();
            if (button < 1 || button > 3 || _hits[button] == 0) return false;
            _hits[button] = 0;
            return true;
        }

        public static bool KeyDown(Keys key) { Poll(); return _keys.Contains((int)key); }

        /// <summary>The next typed character (13 Enter, 8 Backspace), 0 when none.</summary>
        public static int GetKey() { Poll(); return _chars.Count > 0 ? _chars.Dequeue() : 0; }

        public static int WaitKey() => GetKey();
    }
}
