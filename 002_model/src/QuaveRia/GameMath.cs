/*
 * Degree-based trigonometry and Blitz-style random numbers built on System.Math and one shared
 * Random instance.
 */
using System;

namespace QuaveRia
{
    // Blitz3D maths: angles in degrees, Rand inclusive at both ends
    public static class GameMath
    {
        private static readonly Random Random = new Random();

        public static float Sin(float degrees)
        {
            return (float)Math.Sin(degrees * Math.PI / 180.0);
        }

        public static float Cos(float degrees)
        {
            return (float)Math.Cos(degrees * Math.PI / 180.0);
        }

        public static float ATan(float value)
        {
            // Results are in degrees: ATan gives -90..90, and ATan2 uses both signs to cover
            // -180..180.
            return (float)(Math.Atan(value) * 180.0 / Math.PI);
        }

        public static float ATan2(float y, float x)
        {
            return (float)(Math.Atan2(y, x) * 180.0 / Math.PI);
        }

        public static float Floor(float value)
        {
            return (float)Math.Floor(value);
        }

        public static float Rnd(float from, float to)
        {
            // NextDouble is below 1, so the result lies in [from, to); Rnd(5, 1) still works,
            // giving (1, 5].
            return from + (float)Random.NextDouble() * (to - from);
        }

        public static int Rand(int from, int to)
        {
            // Reversed bounds are swapped, so Rand(6, 1) acts as Rand(1, 6).
            if (from > to)
            {
                var swap = from;
                from = to;
                to = swap;
            }
            // Random.Next excludes its upper bound, hence to + 1: Rand(1, 6) calls Next(1, 7) and
            // yields 1 to 6.
            return Random.Next(from, to + 1);
        }

        public static float CalculateDistance(float x1, float y1, float x2, float y2)
        {
            return (float)Math.Sqrt((x1 - x2) * (x1 - x2) + (y1 - y2) * (y1 - y2));
        }
    }
}
