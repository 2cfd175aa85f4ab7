/*
 * Overrides the per-frame update for arcade machine objects with an empty body, so they do
 * nothing.
 */
using QuaveRia;
using WAPlayer.Core;
using WAPlayer.Menu;
using static QuaveRia.ObjectsWOITypeDefine;
using BlitzEngine;

namespace WAPlayer.Adventures.Logic
{
	public class ArcadeMachineLogic : BaseLogic
	{
		public override void Update(int i, Level level, WOI woi)
		{
		}
	}
}
