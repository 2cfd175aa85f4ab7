using BlitzEngine;

namespace WAPlayer.Adventures.Logic
{
    public class LurkerLogic : BaseLogic
    {
        public override void Update(int i, Level level, QuaveRia.ObjectsWOITypeDefine.WOI woi)
        {
            int j;
            int k;
            // A lurker waits in the floor until a listed, non-flying, living object stands on or
            // orthogonally next to its tile, then runs a timed sequence counted in ObjData[1]. It
            // tilts open, shakes the camera and destroys listed objects in the surrounding 3x3
            // block. It then marks that block in AdventuresCore.LevelTileLogic, sinks, clears the
            // block again and re-arms. ObjData[0] holds the phase and ObjData[2] the index of the
            // triggering object. Destroying a type 241 object also destroys the lurker and skips
            // the tile marking.
            j = (int)QuaveRia.GameMath.Floor(woi.X);
            k = (int)QuaveRia.GameMath.Floor(woi.Y);
            if (woi.ObjData[0] == 0) // Waiting
            {
                // A nonzero YawAdjust is copied into Yaw once and then cleared, so later frames
                // keep that facing.
                if (woi.YawAdjust != 0.0F)
                {
                    woi.Yaw = woi.YawAdjust;
                    woi.YawAdjust = 0.0F;
                }
                // Pitch2 180 and Z -0.1 are set again on every waiting frame, which also restores
                // the pose after a cycle left Z at -1.6.
                woi.Pitch2 = 180.0F;
                woi.Z = -0.1F;
                // Search for NPCs around
                woi.ObjData[2] = -1;
                {
                    var lastObject = QuaveRia.ObjectsWOITypeDefine.NofObjects - 1;
                    int r;
                    // The scan does not stop at a match, so each match plays the sound again and
                    // ObjData[2] ends as the highest matching index.
                    for (r = 0; r <= lastObject; r++)
                    {
                        if (QuaveRia.ObjectsWOITypeDefine.GameObjects[r].Flying == 0 && QuaveRia.ObjectsWOITypeDefine.GameObjects[r].Dead == 0)
                        {
                            if (QuaveRia.ObjectsWOITypeDefine.GameObjects[r].ObjType == 1 || QuaveRia.ObjectsWOITypeDefine.GameObjects[r].ObjType == 110 || QuaveRia.ObjectsWOITypeDefine.GameObjects[r].ObjType == 120 || QuaveRia.ObjectsWOITypeDefine.GameObjects[r].ObjType == 150 || QuaveRia.ObjectsWOITypeDefine.GameObjects[r].ObjType == 220 || QuaveRia.ObjectsWOITypeDefine.GameObjects[r].ObjType == 230 || QuaveRia.ObjectsWOITypeDefine.GameObjects[r].ObjType == 240 || QuaveRia.ObjectsWOITypeDefine.GameObjects[r].ObjType == 241 || QuaveRia.ObjectsWOITypeDefine.GameObjects[r].ObjType == 242 || QuaveRia.ObjectsWOITypeDefine.GameObjects[r].ObjType == 250 || QuaveRia.ObjectsWOITypeDefine.GameObjects[r].ObjType == 260 || QuaveRia.ObjectsWOITypeDefine.GameObjects[r].ObjType == 290 || QuaveRia.ObjectsWOITypeDefine.GameObjects[r].ObjType == 330 || QuaveRia.ObjectsWOITypeDefine.GameObjects[r].ObjType == 340 || QuaveRia.ObjectsWOITypeDefine.GameObjects[r].ObjType == 370 || QuaveRia.ObjectsWOITypeDefine.GameObjects[r].ObjType == 380 || QuaveRia.ObjectsWOITypeDefine.GameObjects[r].ObjType == 390 || QuaveRia.ObjectsWOITypeDefine.GameObjects[r].ObjType == 400 || QuaveRia.ObjectsWOITypeDefine.GameObjects[r].ObjType == 420 || QuaveRia.ObjectsWOITypeDefine.GameObjects[r].ObjType == 421 || QuaveRia.ObjectsWOITypeDefine.GameObjects[r].ObjType == 422 || QuaveRia.ObjectsWOITypeDefine.GameObjects[r].ObjType == 423 || QuaveRia.ObjectsWOITypeDefine.GameObjects[r].ObjType == 430 || QuaveRia.ObjectsWOITypeDefine.GameObjects[r].ObjType == 431 || QuaveRia.ObjectsWOITypeDefine.GameObjects[r].ObjType == 432 || QuaveRia.ObjectsWOITypeDefine.GameObjects[r].ObjType == 433 || QuaveRia.ObjectsWOITypeDefine.GameObjects[r].ObjType == 460 || QuaveRia.ObjectsWOITypeDefine.GameObjects[r].ObjType == 472)
                            {
                                // The area is a plus shape of five tiles: the lurker's tile and
                                // its four orthogonal neighbours. With the lurker at (4,7), an
                                // object on (4,8) or (5,7) triggers it, but one on (5,8) does not.
                                if ((QuaveRia.ObjectsWOITypeDefine.GameObjects[r].TileX == j && System.Math.Abs(QuaveRia.ObjectsWOITypeDefine.GameObjects[r].TileY - k) <= 1) || (QuaveRia.ObjectsWOITypeDefine.GameObjects[r].TileY == k && System.Math.Abs(QuaveRia.ObjectsWOITypeDefine.GameObjects[r].TileX - j) <= 1))
                                {
                                    WAPlayer.Core.Sound.PlaySoundFX(97, j, k);
                                    // Because phase 1 is set before the opening block below, that
                                    // block runs in this same frame and the counter reaches 1 at
                                    // once.
                                    woi.ObjData[0] = 1;
                                    woi.ObjData[1] = 0;
                                    woi.ObjData[2] = r;
                                }
                            }
                        }
                    }
                }
            }
            // This is set when a type 241 object is destroyed on frame 20, so the 3x3 block is not
            // marked for a lurker that no longer exists.
            bool lurkerDestroyed = false;
            if (woi.ObjData[0] == 1) // Opening
            {
                woi.ObjData[1]++;
                // Frames 1 to 19 each lower Pitch2 by 9, taking it from 180 to 9 (19 × 9 = 171).
                if (woi.ObjData[1] < 20)
                    woi.Pitch2 -= 9.0F;
                else if (woi.ObjData[1] == 20)
                {
                    Level.CameraShakeTimer = 30;
                    // A negative ObjData[2] skips the destruction pass, but the tiles are still
                    // marked below.
                    if (woi.ObjData[2] >= 0)
                    {
                        {
                            var lastObject = QuaveRia.ObjectsWOITypeDefine.NofObjects - 1;
                            int s;
                            for (s = 0; s <= lastObject; s++)
                            {
                                if (QuaveRia.ObjectsWOITypeDefine.GameObjects[s].Flying == 0 && QuaveRia.ObjectsWOITypeDefine.GameObjects[s].Dead == 0)
                                {
                                    if (QuaveRia.ObjectsWOITypeDefine.GameObjects[s].ObjType == 1 || QuaveRia.ObjectsWOITypeDefine.GameObjects[s].ObjType == 110 || QuaveRia.ObjectsWOITypeDefine.GameObjects[s].ObjType == 120 || QuaveRia.ObjectsWOITypeDefine.GameObjects[s].ObjType == 150 || QuaveRia.ObjectsWOITypeDefine.GameObjects[s].ObjType == 220 || QuaveRia.ObjectsWOITypeDefine.GameObjects[s].ObjType == 230 || QuaveRia.ObjectsWOITypeDefine.GameObjects[s].ObjType == 240 || QuaveRia.ObjectsWOITypeDefine.GameObjects[s].ObjType == 241 || QuaveRia.ObjectsWOITypeDefine.GameObjects[s].ObjType == 242 || QuaveRia.ObjectsWOITypeDefine.GameObjects[s].ObjType == 243 || QuaveRia.ObjectsWOITypeDefine.GameObjects[s].ObjType == 250 || QuaveRia.ObjectsWOITypeDefine.GameObjects[s].ObjType == 260 || QuaveRia.ObjectsWOITypeDefine.GameObjects[s].ObjType == 290 || QuaveRia.ObjectsWOITypeDefine.GameObjects[s].ObjType == 330 || QuaveRia.ObjectsWOITypeDefine.GameObjects[s].ObjType == 340 || QuaveRia.ObjectsWOITypeDefine.GameObjects[s].ObjType == 370 || QuaveRia.ObjectsWOITypeDefine.GameObjects[s].ObjType == 380 || QuaveRia.ObjectsWOITypeDefine.GameObjects[s].ObjType == 390 || QuaveRia.ObjectsWOITypeDefine.GameObjects[s].ObjType == 400 || QuaveRia.ObjectsWOITypeDefine.GameObjects[s].ObjType == 420 || QuaveRia.ObjectsWOITypeDefine.GameObjects[s].ObjType == 421 || QuaveRia.ObjectsWOITypeDefine.GameObjects[s].ObjType == 422 || QuaveRia.ObjectsWOITypeDefine.GameObjects[s].ObjType == 423 || QuaveRia.ObjectsWOITypeDefine.GameObjects[s].ObjType == 430 || QuaveRia.ObjectsWOITypeDefine.GameObjects[s].ObjType == 431 || QuaveRia.ObjectsWOITypeDefine.GameObjects[s].ObjType == 432 || QuaveRia.ObjectsWOITypeDefine.GameObjects[s].ObjType == 433 || QuaveRia.ObjectsWOITypeDefine.GameObjects[s].ObjType == 460 || QuaveRia.ObjectsWOITypeDefine.GameObjects[s].ObjType == 472)
                                    {
                                        // Unlike the trigger test, this is a full 3x3 square. It
                                        // checks both TileX/TileY and TileX2/TileY2, so an object
                                        // counts if either pair lies within one tile of the lurker
                                        // on both axes. This type list also includes 243.
                                        if ((System.Math.Abs(QuaveRia.ObjectsWOITypeDefine.GameObjects[s].TileY - k) <= 1 && System.Math.Abs(QuaveRia.ObjectsWOITypeDefine.GameObjects[s].TileX - j) <= 1) || (System.Math.Abs(QuaveRia.ObjectsWOITypeDefine.GameObjects[s].TileY2 - k) <= 1 && System.Math.Abs(QuaveRia.ObjectsWOITypeDefine.GameObjects[s].TileX2 - j) <= 1))
                                        {
                                            // Hiding the entity first takes it out of view before
                                            // DestroyObject runs.
                                            Blitz3D.HideEntity(QuaveRia.ObjectsWOITypeDefine.GameObjects[s].Entity);
                                            ObjectsCore.DestroyObject(QuaveRia.ObjectsWOITypeDefine.GameObjects[s], 0);
                                            if (QuaveRia.ObjectsWOITypeDefine.GameObjects[s].ObjType == 241)
                                            {
                                                // The lurker destroys itself but the scan goes on,
                                                // so other objects in the block are still removed.
                                                // The 60-frame shake replaces the 30 set above.
                                                ObjectsCore.DestroyObject(woi, 0);
                                                lurkerDestroyed = true;
                                                Level.CameraShakeTimer = 60;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    if (!lurkerDestroyed)
                    {
                        {
                            for (int t = -1; t <= 1; t++)
                            {
                                {
                                    for (int u = -1; u <= 1; u++)
                                    {
                                        // Each of the nine tiles around the lurker is set to 1.
                                        // ZBotNPCLogic, for example, will not fire a spell ball
                                        // into a tile holding 1.
                                        AdventuresCore.LevelTileLogic[j + t, k + u] = 1;
                                    }
                                }
                            }
                        }
                    }
                }
                else if (woi.ObjData[1] >= 100)
                {
                    // Frames 21 to 99 do nothing. Frames 100 to 174 lower Z by 0.02 each, which is
                    // 75 steps from -0.1 to -1.6.
                    if (woi.ObjData[1] < 175)
                        woi.Z -= 0.02F;
                    else if (woi.ObjData[1] == 175)
                    {
                        {
                            // On frame 175 the same nine tiles are reset to 0, releasing the block
                            // marked on frame 20.
                            for (int v = -1; v <= 1; v++)
                            {
                                {
                                    for (int w = -1; w <= 1; w++)
                                    {
                                        AdventuresCore.LevelTileLogic[j + v, k + w] = 0;
                                    }
                                }
                            }
                        }
                    }
                    else if (woi.ObjData[1] >= 400)
                    {
                        // Frames 176 to 399 are idle. On frame 400 the phase returns to waiting,
                        // and ObjData[1] stays at 400 until the next trigger sets it back to 0.
                        if (woi.ObjData[1] == 400)
                        {
                            woi.ObjData[0] = 0; // Waiting
                        }
                    }
                }
            }
        }
    }
}
