/*
 * Each frame, this runs the push bot's freeze countdown, its one-time collision setup and its
 * facing. A freeze trigger in Frozen starts a countdown that skips the rest of the update until it
 * ends. ObjData[2] picks one of four facing directions, and every unfrozen frame ends by copying
 * MovementTimer into Data10.
 */
using BlitzEngine;

namespace WAPlayer.Adventures.Logic
{
    public class PushBotLogic : BaseLogic
    {
        public override void Update(int i, Level level, QuaveRia.ObjectsWOITypeDefine.WOI woi)
        {
            if (woi.Active == 1001)
            {
                if (woi.Indigo == 0)
                {
                    Blitz3D.EntityAlpha(woi.Entity, 1.0F);
                }
                else
                {
                    Blitz3D.EntityAlpha(woi.Entity, 0.2F);
                }
            }
            // The triggers 1, 10001 and -1 become 1000, 11000 and -1000, and the countdown check
            // below then decrements and returns in this same frame.
            if (woi.Frozen == 1 || woi.Frozen == 10001 || woi.Frozen == -1)
            {
                if (woi.Frozen == 10001)
                    woi.Frozen += 999;
                else
                    woi.Frozen = 1000 * woi.Frozen;
                woi.Pitch = QuaveRia.GameMath.Rand(-30, 30);
                woi.Roll = QuaveRia.GameMath.Rand(-30, 30);
                woi.Z = 0.3F;
                WAPlayer.Core.Sound.PlaySoundFX(86, (int)woi.X, (int)woi.Y);
            }
            // A positive countdown reaches 2 or 10002 on one frame and restores the upright pose
            // on the next. A negative countdown never meets this test.
            if (woi.Frozen == 2 || woi.Frozen == 10002)
            {
                woi.Frozen = 0;
                woi.Pitch = 0.0F;
                woi.Roll = 0.0F;
                woi.Z = 0.0F;
            }
            if (woi.Frozen > 2 || woi.Frozen < 0)
            {
                woi.Frozen--;
                return;
            }
            // Init
            if (woi.TileTypeCollision == 0)
            {
                // A TileTypeCollision of 0 marks an uninitialised bot. Giving it a nonzero value
                // makes this block run only once. The ID uses the same formula as flip bridges.
                woi.MovementSpeed = 60;
                woi.TileX = (int)QuaveRia.GameMath.Floor(woi.X);
                woi.TileY = (int)QuaveRia.GameMath.Floor(woi.Y);
                woi.ObjectTypeCollision = 64;
                woi.TileTypeCollision = 24089;
                woi.MovementType = 0;
                woi.ID = 500 + woi.ObjData[0] * 5 + woi.ObjData[1];
            }
            // Codes 0 to 3 face (0,1), (-1,0), (0,-1) and (1,0). Any other value leaves the facing
            // as it is.
            if (woi.ObjData[2] == 0)
            {
                ObjectsCore.TurnObjectTowardDirection(i, 0.0F, 1.0F, 8, 0);
            }
            else if (woi.ObjData[2] == 1)
            {
                ObjectsCore.TurnObjectTowardDirection(i, -1.0F, 0.0F, 8, 0);
            }
            else if (woi.ObjData[2] == 2)
            {
                ObjectsCore.TurnObjectTowardDirection(i, 0.0F, -1.0F, 8, 0);
            }
            else if (woi.ObjData[2] == 3)
            {
                ObjectsCore.TurnObjectTowardDirection(i, 1.0F, 0.0F, 8, 0);
            }
            woi.Data10 = woi.MovementTimer;
        }
    }
}
