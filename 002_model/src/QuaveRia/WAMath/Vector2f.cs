/*
 * A mutable pair of float coordinates, set by the constructor.
 */
namespace QuaveRia.WAMath
{
    public class Vector2f
    {
        public float X;
        public float Y;

        public Vector2f(float x, float y)
        {
            X = x;
            Y = y;
        }
    }
}
