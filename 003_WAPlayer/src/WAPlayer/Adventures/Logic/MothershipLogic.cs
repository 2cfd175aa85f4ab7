/*
 * A mothership hovers at height 4 and spins slowly while flying between up to three waypoints
 * stored in ObjData[4] to ObjData[9], with Status as the waypoint index. At each arrival it can
 * spawn robots through command 42, then waits ObjData[0]×10 frames, counted in ObjData[1], before
 * moving on. Any active type 53 object within two units sets Status negative. Status then counts
 * down through a destruction scene of particles and sounds, after which the object is destroyed
 * and AdventuresCore.NofZBotsInAdventure is decreased.
 */
using BlitzEngine;

namespace WAPlayer.Adventures.Logic
{
    public class MothershipLogic : BaseLogic
    {
        public override void Update(int i, Level level, QuaveRia.ObjectsWOITypeDefine.WOI woi)
        {
            // At 0.3 degrees per frame, one full turn takes 1200 frames.
            woi.Yaw = (woi.Yaw + 0.3F) % 360.0F;
            // MovementSpeed acts as a first-run flag: once it is set to 10, this block never runs
            // again.
            if (woi.MovementSpeed != 10)
            {
                // Setting for the first time
                woi.ObjData[1] = -1;
                woi.YawAdjust = 0.0F;
                woi.MovementSpeed = 10;
                woi.TileX = (int)QuaveRia.GameMath.Floor(woi.X);
                woi.TileY = (int)QuaveRia.GameMath.Floor(woi.Y);
                woi.TileTypeCollision = 0;
                woi.ObjectTypeCollision = 0;
                woi.Z = 4.0F;
                QuaveRia.MeshControl.CreateShadow(i, woi.ScaleAdjust * 5.0F);
            }
            float speed;
            speed = 0.01F;
            // Mothership can be destroyed forever
            {
                var lastObject = QuaveRia.ObjectsWOITypeDefine.NofObjects - 1;
                int k;
                for (k = 0; k <= lastObject; k++)
                {
                    // On every frame, each matching type 53 object is destroyed and Status is
                    // reset to -1, so a match during the destruction scene restarts it.
                    if (QuaveRia.ObjectsWOITypeDefine.GameObjects[k].Active > 0 && QuaveRia.ObjectsWOITypeDefine.GameObjects[k].ObjType == 53 && System.Math.Abs(woi.X - QuaveRia.ObjectsWOITypeDefine.GameObjects[k].X) <= 2.0F && System.Math.Abs(woi.Y - QuaveRia.ObjectsWOITypeDefine.GameObjects[k].Y) <= 2.0F)
                    {
                        ObjectsCore.DestroyObject(QuaveRia.ObjectsWOITypeDefine.GameObjects[k], 0);
                        woi.Status = -1;
                        WAPlayer.Core.Sound.PlaySoundFX(96, (int)woi.X, (int)woi.Y);
                    }
                }
            }
            if (woi.Status < 0)
            {
                // Destruction scene
                woi.Roll = (woi.Roll + 0.03F) % 360.0F;
                woi.Pitch = (woi.Pitch - 0.1F) % 360.0F;
                QuaveRia.Particles.AddParticle(QuaveRia.GameMath.Rand(0, 3), woi.X + QuaveRia.GameMath.Rnd(-0.1F, 0.1F), woi.Z + QuaveRia.GameMath.Rnd(-0.1F, 0.1F), -woi.Y + QuaveRia.GameMath.Rnd(-0.1F, 0.1F), 0.0F, QuaveRia.GameMath.Rnd(0.1F, 0.5F), QuaveRia.GameMath.Rnd(-0.1F, 0.1F), QuaveRia.GameMath.Rnd(-0.01F, 0.01F), QuaveRia.GameMath.Rnd(-0.1F, 0.1F), 3.0F, 0.02F, 0.0F, 0.0F, 0.0F, 125, 3, 255, 255, 255);
                // The C# remainder keeps the sign of the left operand, so -30 % 30 is 0. Sounds
                // play when Status is -30, -60 and so on down to -180.
                if (woi.Status % 30 == 0)
                    WAPlayer.Core.Sound.PlaySoundFX(96, (int)woi.X, (int)woi.Y);
                woi.Status--;
                // Status is decremented before this test, so the object is destroyed on the 199th
                // frame of the scene, when -199 becomes -200.
                if (woi.Status == -200)
                {
                    ObjectsCore.DestroyObject(woi, 0);
                    AdventuresCore.NofZBotsInAdventure--;
                }
            }
            else
            {
                // Travelling
                int axesArrived;
                axesArrived = 0;
                // The target on each axis is the band 0.45 to 0.55 inside the waypoint tile. A
                // step of 0.01 cannot jump over a band 0.1 wide. For waypoint x=5, X moves until
                // it lies between 5.45 and 5.55.
                if (woi.X < woi.ObjData[4 + woi.Status * 2] + 0.45F)
                    woi.X += speed;
                else if (woi.X > woi.ObjData[4 + woi.Status * 2] + 0.55F)
                    woi.X -= speed;
                else
                    axesArrived++;
                if (woi.Y < woi.ObjData[5 + woi.Status * 2] + 0.45F)
                    woi.Y += speed;
                else if (woi.Y > woi.ObjData[5 + woi.Status * 2] + 0.55F)
                    woi.Y -= speed;
                else
                    axesArrived++;
                if (axesArrived == 2)
                {
                    // A negative ObjData[1] means no wait is running, so robots are produced once
                    // per arrival. ObjData[0]=3 gives a 30-frame wait. With ObjData[0] at 0, the
                    // decrement below leaves the point in this same frame.
                    if (woi.ObjData[1] < 0 && woi.ObjData[0] > 0)
                    {
                        // Produce robots
                        if (woi.ObjData[2] > 0 && woi.ObjData[3] > 0)
                            Commands.ActivateCommand(42, woi.ObjData[2], woi.ObjData[3], (int)QuaveRia.GameMath.Floor(woi.X), (int)QuaveRia.GameMath.Floor(woi.Y));
                        woi.ObjData[1] = woi.ObjData[0] * 10;
                    }
                    // After a full wait the counter ends at -1, which arms production again for
                    // the next waypoint.
                    woi.ObjData[1] = woi.ObjData[1] - 1;
                    if (woi.ObjData[1] < 0)
                    {
                        // Change to the next point
                        if (woi.Status < 2)
                        {
                            // A next waypoint with either coordinate at 0 or below counts as
                            // absent, so the route wraps to the first point. After the third point
                            // it always wraps.
                            if (woi.ObjData[6 + woi.Status * 2] > 0 && woi.ObjData[7 + woi.Status * 2] > 0)
                            {
                                woi.Status++;
                            }
                            else
                            {
                                woi.Status = 0;
                            }
                        }
                        else
                        {
                            woi.Status = 0;
                        }
                    }
                }
                woi.SubType++;
                // SubType counts up to 101, so the travel sound plays once every 101 frames.
                if (woi.SubType > 100)
                {
                    woi.SubType = 0;
                    WAPlayer.Core.Sound.PlaySoundFX(95, (int)woi.X, (int)woi.Y);
                }
            }
        }
    }
}
