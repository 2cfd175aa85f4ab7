// Stand-in for the Blitz3D engine: the screen. Nothing is drawn; Text and Print write their text as lines to stdout.
using System;
using System.IO;

namespace BlitzEngine
{
    public static partial class Blitz3D
    {
        static readonly int[][] Modes = { new[] { 640, 480, 32 }, new[] { 800, 600, 32 } };
        static int _width = 640, _height = 480;

        static void Out(string line)
        {
            Console.WriteLine(line);
            Console.Out.Flush();
        }

        public static bool InitBlitz() => true;

        public static void Graphics(int width, int height, BitDepth depth = BitDepth._0, WindowMode mode = 0, int unused = 0)
        {
            // Only the size is stored; depth and mode are ignored and no display opens, unlike
            // Blitz3D's Graphics.
            _width = width;
            _height = height;
            Advance(250); // opening a display takes the clock a quarter second, as a mode switch takes time
        }

        public static void Graphics3D(int width, int height, BitDepth depth = BitDepth._0, WindowMode mode = 0) => Graphics(width, height, depth, mode);
        public static void EndGraphics() { }
        public static int GraphicsWidth() => _width;
        public static int GraphicsHeight() => _height;
        public static void AppTitle(string title, string closePrompt = "") { }

        public static int CountGfxRenderers() => 1;
        public static string GfxRendererName(int index) => "Headless";
        public static void SetGfxRenderer(int index) { }

        public static int CountGfxModes3D() => Modes.Length;
        static int Mode(int i, int k) => i >= 1 && i <= Modes.Length ? Modes[i - 1][k] : 0;
        public static int GfxModeWidth(int i) => Mode(i, 0);
        public static int GfxModeHeight(int i) => Mode(i, 1);
        public static int GfxModeDepth(int i) => Mode(i, 2);
        public static bool GfxMode3DExists(int width, int height, BitDepth depth) =>
            Array.Exists(Modes, m => m[0] == width && m[1] == height && (depth == BitDepth._0 || m[2] == (int)depth));

        public static void ShowPointer() { }
        public static void Color(int red, int green, int blue) { }
        public static void Rect(int x, int y, int width, int height, bool solid = true) { }
        public static void Locate(int x, int y) { }
        /// <summary>
        /// x, y and the centering flags are ignored, where Blitz3D places the text on the current
        /// buffer at that point.
        /// </summary>
        public static void Text(int x, int y, string text, bool centerX = false, bool centerY = false) => Out(text);
        public static void Print(string text = "") => Out(text);

        /// <summary>
        /// No buffers are swapped and vwait is ignored; Blitz3D's Flip shows the back buffer and
        /// waits for the vertical blank when vwait is true.
        /// </summary>
        public static void Flip(bool vwait = true) => Advance(17);
        public static void RenderWorld(float tween = 1) { }

        // --- images and buffers (placeholders: the art files are missing)
        public static Image LoadImage(string path) => new Image { Width = 1, Height = 1 };
        public static Image CreateImage(int width, int height, int frames = 1) => new Image { Width = width, Height = height };
        public static void FreeImage(Image image) { }
        public static void DrawImage(Image image, int x, int y, int frame = 0) { }
        public static void DrawImageRect(Image image, int x, int y, int rectX, int rectY, int width, int height, int frame = 0) { }
        public static void GrabImage(Image image, int x, int y, int frame = 0) { }
        public static void ScaleImage(Image image, float x, float y) { }

        public static BlitzBuffer BackBuffer() => new BlitzBuffer { Width = _width, Height = _height };
        public static BlitzBuffer ImageBuffer(Image image, int frame = 0) => new BlitzBuffer { Width = image?.Width ?? 1, Height = image?.Height ?? 1 };
        public static BlitzBuffer TextureBuffer(Texture texture, int frame = 0) => new BlitzBuffer { Width = texture?.Width ?? 1, Height = texture?.Height ?? 1 };
        public static void SetBuffer(BlitzBuffer buffer) { }

        /// <summary>Writes a blank 24-bit BMP of the buffer's size; false when the folder does not exist.</summary>
        public static bool SaveBuffer(BlitzBuffer buffer, string path)
        {
            if (buffer == null || !Directory.Exists(Path.GetDirectoryName(Path.GetFullPath(path)))) return false;
            int w = buffer.Width, h = buffer.Height, row = (w * 3 + 3) & ~3;
            using (var bw = new BinaryWriter(File.Create(path)))
            {
                bw.Write((byte)'B'); bw.Write((byte)'M'); bw.Write(54 + row * h); bw.Write(0); bw.Write(54);
                bw.Write(40); bw.Write(w); bw.Write(h); bw.Write((short)1); bw.Write((short)24);
                bw.Write(0); bw.Write(row * h); bw.Write(2835); bw.Write(2835); bw.Write(0); bw.Write(0);
                bw.Write(new byte[row * h]);
            }
            return true;
        }
    }
}
