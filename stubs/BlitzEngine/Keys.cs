// Stand-in for the Blitz3D engine: key codes (DirectInput scancodes, as Blitz3D's KeyDown uses).
namespace BlitzEngine.Enums
{
    /// <summary>
    /// Only some DirectInput scancodes have names here; codes between them, such as 26, 27 or 39 to
    /// 41, have no member.
    /// </summary>
    public enum Keys
    {
        Escape = 1, D1 = 2, D2 = 3, D3 = 4, D4 = 5, D5 = 6, D6 = 7, D7 = 8, D8 = 9, D9 = 10, D0 = 11,
        Minus = 12, Equals = 13, Back = 14, Tab = 15,
        Q = 16, W = 17, E = 18, R = 19, T = 20, Y = 21, U = 22, I = 23, O = 24, P = 25,
        Return = 28, LControl = 29,
        A = 30, S = 31, D = 32, F = 33, G = 34, H = 35, J = 36, K = 37, L = 38,
        LShift = 42, Z = 44, Key_X = 45, C = 46, V = 47, B = 48, N = 49, M = 50,
        RShift = 54, LeftAlt = 56, Space = 57,
        F1 = 59, F2 = 60, F3 = 61, F4 = 62, F5 = 63, F6 = 64, F7 = 65, F8 = 66, F9 = 67, F10 = 68,
        Num7 = 71, Num8 = 72, Num9 = 73, Num4 = 75, Num5 = 76, Num6 = 77, Num1 = 79, Num2 = 80, Num3 = 81, Num0 = 82,
        F11 = 87, F12 = 88, NumPadEnter = 156, RControl = 157, RightAlt = 184,
        Home = 199, Up = 200, PageUp = 201, Left = 203, Right = 205, End = 207, Down = 208, PageDown = 209,
        Insert = 210, Delete = 211
    }
}
