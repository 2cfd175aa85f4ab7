/*
 * Plain field record for one letter: texture, position, angle, size, their d- and dd-prefixed
 * changes, lifespan, timer, colour and change.
 */
namespace QuaveRia
{
    public class Letter
    {
        public int texture;
        public float x, y, z;
        public float angle;
        public float size;
        public float dx, dy, dz;
        public float dangle;
        public float dsize;
        public float ddx, ddy, ddz;
        public int lifeSpan;
        public int timer;
        public int red, green, blue;
        public int change;
    }
}
