// Stand-in for the Blitz3D engine: handle types. A handle is an object; BBPointer is their base and holds the id.
using System;
using System.Collections.Generic;

namespace BlitzEngine
{
    public class BBPointer
    {
        static int _next;
        public IntPtr Pointer;

        protected BBPointer() { Pointer = NextId(); }
        internal static IntPtr NextId() => (IntPtr)(++_next);
        protected BBPointer(IntPtr pointer) { Pointer = pointer; }

        // Handles compare by id, as Blitz's integer handles do; id 0 is null.
        public static bool operator ==(BBPointer a, BBPointer b) => (a?.Pointer ?? IntPtr.Zero) == (b?.Pointer ?? IntPtr.Zero);
        public static bool operator !=(BBPointer a, BBPointer b) => !(a == b);
        public override bool Equals(object obj) => obj is BBPointer p && p == this;
        public override int GetHashCode() => Pointer.GetHashCode();
    }

    /// <summary>An entity handle; <c>new Entity(e.Pointer)</c> addresses the same node.</summary>
    public class Entity : BBPointer
    {
        internal readonly Node N;

        public Entity(IntPtr pointer) : base(pointer) { Node.All.TryGetValue(pointer, out N); }
        internal Entity(Node n) : base(n.Id) { N = n; }
    }

    internal class Node
    {
        internal static readonly Dictionary<IntPtr, Node> All = new Dictionary<IntPtr, Node>();
        internal readonly IntPtr Id = BBPointer.NextId();
        internal readonly Entity Handle;
        internal string Name = "";
        internal Node Parent;
        internal readonly List<Node> Children = new List<Node>();
        internal readonly List<Surface> Surfaces = new List<Surface>();
        internal float X, Y, Z, Pitch, Yaw, Roll, SX = 1, SY = 1, SZ = 1;
        internal bool Hidden;
        internal int PickMode, AnimMode, AnimStart;
        internal float Zoom = 1;
        internal int[] Viewport;

        internal Node(Node parent)
        {
            Handle = new Entity(this);
            All[Id] = this;
            SetParent(parent);
        }

        internal void SetParent(Node parent)
        {
            Parent?.Children.Remove(this);
            Parent = parent;
            parent?.Children.Add(this);
        }
    }

    public class Surface : BBPointer
    {
        internal readonly List<Vtx> V = new List<Vtx>();
        internal readonly List<int> T = new List<int>();

        internal Surface Copy()
        {
            var s = new Surface();
            foreach (var v in V) s.V.Add(v.Copy());
            s.T.AddRange(T);
            return s;
        }
    }

    internal class Vtx
    {
        internal float X, Y, Z, NX, NY, NZ, U, V, W = 1, U1, V1, W1 = 1, R = 255, G = 255, B = 255, A = 1;
        internal Vtx Copy() => (Vtx)MemberwiseClone();
    }

    public class Texture : BBPointer
    {
        internal int Width = 1, Height = 1;
    }

    /// <summary>
    /// An image here keeps only a size and no pixels, unlike a Blitz3D image.
    /// </summary>
    public class Image : BBPointer
    {
        internal int Width, Height;
    }

    public class Brush : BBPointer { }

    /// <summary>
    /// A sound here holds no audio data, unlike a Blitz3D sound.
    /// </summary>
    public class Sound : BBPointer { }

    public class Channel : BBPointer
    {
        internal bool Playing = true;
    }

    /// <summary>A drawing buffer (BackBuffer, ImageBuffer).</summary>
    public class BlitzBuffer : BBPointer
    {
        internal int Width, Height;
    }

    public class Dir : BBPointer
    {
        internal readonly Queue<string> Names = new Queue<string>();
    }

    public class Stream : BBPointer
    {
        internal readonly System.IO.Stream S;
        public Stream(System.IO.Stream stream) { S = stream; }
    }

    public class BlitzFile : Stream
    {
        public BlitzFile(System.IO.Stream stream) : base(stream) { }
    }
}
