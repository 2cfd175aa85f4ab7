/*
 * Each frame that Active is positive, emits one particle of type ObjData[0] at the fountain's tile
 * centre. The particle rises quickly and drifts a little at random.
 */
using QuaveRia;
using static QuaveRia.ObjectsWOITypeDefine;
using WAPlayer.Core;

namespace WAPlayer.Adventures.Logic
{
	public class FountainLogic : BaseLogic
	{
		public override void Update(int i, Level level, WOI woi)
		{
			if (woi.Active > 0)
			{
				Particles.AddParticle(woi.ObjData[0], (float)woi.TileX + 0.5f, woi.ZAdjust + 0.5f, -(float)woi.TileY - 0.5f, 0f, 0.1f, GameMath.Rnd(-0.01f, 0.01f), GameMath.Rnd(0.07f, 0.099f), GameMath.Rnd(-0.01f, 0.01f), 0f, 0.001f, 0f, -0.001f, 0f, 150, 3, 255, 255, 255);
			}
		}
	}
}
