// Stand-in for the Blitz3D engine: small value types of the BlitzEngine API.
using System;
using System.Collections.Generic;

namespace BlitzEngine
{
    public class GFXMode
    {
        public int Width, Height;
        public BitDepth Depth;
        public bool Wide;

        public GFXMode(int width, int height, BitDepth depth, bool wide = false)
        {
            Width = width; Height = height; Depth = depth; Wide = wide;
        }

        public override string ToString() => Width + " x " + Height + " x " + (int)Depth;
    }

    public class Blitz3DException : Exception
    {
        public bool RuntimeError { get; set; }
        public Blitz3DException(string message) : base(message) { }
    }

    /// <summary>Blitz's Data/Read/Restore: values read in order.</summary>
    public class BlitzData<T>
    {
        readonly List<T> _items = new List<T>();
        int _pos;

        public BlitzData<T> Add(params T[] items) { _items.AddRange(items); return this; }
        public T Read() => _pos < _items.Count ? _items[_pos++] : default(T);
        public void Restore() { _pos = 0; }
    }
}
