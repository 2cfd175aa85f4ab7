/*
 * Spins its object one degree per update, wrapping yaw back below 360.
 */
using static QuaveRia.ObjectsWOITypeDefine;


namespace WAPlayer.Adventures.Logic
{
    public class TurretLogic : BaseLogic
    {
        public override void Update(int i, Level level, WOI woi)
        {
            woi.Yaw++;
            if (woi.Yaw >= 360)
            {
                woi.Yaw -= 360;
            }
        }
    }
}
