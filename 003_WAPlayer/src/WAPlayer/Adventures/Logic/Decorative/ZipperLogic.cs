/*
 * Moves an additively blended object along a path of tiles that share one texture. It travels one
 * tile at a time in straight lines and turns at random when the path ends or by chance. ObjData[0]
 * holds the path texture, and DX and DY hold the heading as whole steps per axis. The object also
 * pulses in size and leaves a particle every fourth update.
 */
using QuaveRia;
using static QuaveRia.ObjectsWOITypeDefine;

namespace WAPlayer.Adventures.Logic.Decorative
{
    public class ZipperLogic : BaseLogic
    {
        public override void Update(int i, Level level, WOI woi)
        {
            woi.TileX = (int)GameMath.Floor(woi.X);
            woi.TileY = (int)GameMath.Floor(woi.Y);

            // -1 means no texture has been chosen yet. The texture under the object at that moment
            // becomes the only one it will travel on.
            if(woi.ObjData[0] == -1)
                woi.ObjData[0] = level.LevelTileTexture[woi.TileX, woi.TileY];

            if(woi.TileTypeCollision == 0)
            {
                woi.TileTypeCollision = -1;
                // Blend mode 3 in Blitz3D is additive blending.
                BlitzEngine.Blitz3D.EntityBlend(woi.Entity, 3);
                woi.MoveXGoal = woi.TileX;
                woi.MoveYGoal = woi.TileY;
                woi.ObjData[1] = GameMath.Rand(0, 360);
                woi.ObjData[2] = GameMath.Rand(1, 4);
            }

            float bxf = woi.X - GameMath.Floor(woi.X);
            float byf = woi.Y - GameMath.Floor(woi.Y);

            // Decisions are made only at a tile centre: the goal tile must be reached and the
            // fractional position within 0.05 of 0.5 on both axes. Moving 0.05 per update from one
            // centre, the object reaches the next centre after 20 updates; the window tolerates
            // small float drift.
            if(woi.TileX == woi.MoveXGoal && woi.TileY == woi.MoveYGoal)
            {
                if(bxf > 0.45f && bxf < 0.55f)
                {
                    if(byf > 0.45f && byf < 0.55f)
                    {
                        // Change objective.
                        bool found = false;
                        if(woi.DX != 0 || woi.DY != 0)
                        {
                            // A moving object keeps its heading unless Rand(0,20) returns 0, and
                            // only while the tile ahead carries the path texture.
                            if(GameMath.Rand(0, 20) > 0)
                            {
                                int tx = (int)(woi.TileX + woi.DX);
                                int ty = (int)(woi.TileY + woi.DY);
                                
                                if(tx >= 0 && ty >= 0 && tx < level.LevelWidth && ty < level.LevelHeight)
                                {
                                    if(level.LevelTileTexture[tx, ty] == woi.ObjData[0])
                                    {
                                        woi.MoveXGoal = tx;
                                        woi.MoveYGoal = ty;
                                        found = true;
                                    }
                                }
                            }
                        }

                        // Otherwise a fresh heading is drawn on one axis, chosen with even odds. A
                        // draw of 0 or a tile off the path leaves DX and DY at 0, so the object
                        // waits at the centre and retries on the next update.
                        if(!found)
                        {
                            woi.DX = 0;
                            woi.DY = 0;

                            if(GameMath.Rand(0, 100) < 50)
                                woi.DX = GameMath.Rand(-1, 1);
                            else
                                woi.DY = GameMath.Rand(-1, 1);

                            int tx = (int)(woi.TileX + woi.DX);
                            int ty = (int)(woi.TileY + woi.DY);
                            found = false;

                            if(tx >= 0 && ty >= 0 && tx < level.LevelWidth && ty < level.LevelHeight)
                            {
                                if(level.LevelTileTexture[tx, ty] == woi.ObjData[0])
                                {
                                    woi.MoveXGoal = tx;
                                    woi.MoveYGoal = ty;
                                    found = true;
                                }
                            }

                            if(!found)
                            {
                                woi.DX = 0;
                                woi.DY = 0;
                            }
                        }
                    }
                }
            }

            // DX and DY are whole steps here, so each update moves 0.05 of a tile.
            woi.X += woi.DX * 0.05f;
            woi.Y += woi.DY * 0.05f;

            woi.Z = 0;

            // Size pulses between 0.6 and 0.8 with LevelTimer.
            float scale = 0.7f + 0.1f * GameMath.Sin(GlobalDefines.LevelTimer % 360);
            if(scale < 0.0f)
                scale = 0.0f;

            woi.XScale = scale;
            woi.YScale = scale;
            woi.ZScale = scale;

            // Every fourth update a particle with a random first argument of 24 to 30 is left at
            // the object's position, sized to the current scale.
            if(GlobalDefines.LevelTimer % 4 == 1)
                Particles.AddParticle(GameMath.Rand(24, 30), woi.X, woi.Z, -woi.Y, 0, 0.4f * scale, 0, 0, 0, 3.0f, 0, 0, 0, 0, 25, 3, 255, 255, 255);
        }
    }
}
