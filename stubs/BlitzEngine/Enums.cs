// Stand-in for the Blitz3D engine: enums of the BlitzEngine API.
namespace BlitzEngine
{
    public enum BitDepth { _0 = 0, _16 = 16, _32 = 32 }

    public enum WindowMode { FullScreen = 1, Windowed = 2, WindowedMaximized = 3 }

    public enum MouseButton { Left = 1, Right = 2 }

    public enum AnimationModes { Pause = 0, Loop = 1, Forward = 3 }
}
