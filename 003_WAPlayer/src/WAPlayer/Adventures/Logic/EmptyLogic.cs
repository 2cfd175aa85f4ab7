/*
 * An update that does nothing, leaving the object's state untouched.
 */
using static QuaveRia.ObjectsWOITypeDefine;

namespace WAPlayer.Adventures.Logic
{
    public class EmptyLogic : BaseLogic
    {
        public override void Update(int i, Level level, WOI woi)
        {
        }
    }
}
