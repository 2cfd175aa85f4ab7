/*
 * Plays a used item's exit animation: the item spins, emits a ring of 30 particles when Timer is
 * 120, and destroys itself once Timer has counted down to zero.
 */
#pragma warning disable CA1416
using BlitzEngine;

using WAPlayer.Core;
using QuaveRia;

namespace WAPlayer.Adventures.Logic.Deprecated
{
    public class UsedItemLogic : BaseLogic
    {
        public override void Update(int i, Level level, ObjectsWOITypeDefine.WOI woi)
        {
            woi.Yaw = (woi.Yaw + 10) % 360;
            if (woi.Timer == 120)
            {
                for (int j = 0; j <= 29; j += 1)
                {
                    int q = GameMath.Rand(0, 360);
                    // Each particle starts on a circle of radius 1.8 around the item, and its
                    // velocity points back toward the centre.
                    Particles.AddParticle(23, woi.X + 1.8f * GameMath.Sin(q), woi.Z, -woi.Y - 1.8f * GameMath.Cos(q), 0, 0.4f, 0.06f * -GameMath.Sin(q), 0, 0.06f * GameMath.Cos(q), 5, 0, 0, 0, 0, 30, 3);
                }
            }
            woi.Timer -= 1;
            if (woi.Timer <= 0)
            {
                ObjectsCore.DestroyObject(woi, 0);
            }
        }
    }
}
