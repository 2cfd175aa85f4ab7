/*
 * Turns a windmill rotor by one degree each frame and pins its height offset at 5.65.
 */
using QuaveRia;
using WAPlayer.Menu;
using static QuaveRia.ObjectsWOITypeDefine;

namespace WAPlayer.Adventures.Logic
{
	public class WindmillRotorLogic : BaseLogic
	{
		public override void Update(int i, Level level, WOI woi)
		{
			// At YawAdjust 0 or 180 the rotor turns on roll. At any other facing it turns on
			// pitch.
			if (woi.YawAdjust == 0f || woi.YawAdjust == 180f)
			{
				woi.Roll += 1f;
			}
			else
			{
				woi.Pitch += 1f;
			}
			woi.ZAdjust = 5.65f;
		}
	}
}
