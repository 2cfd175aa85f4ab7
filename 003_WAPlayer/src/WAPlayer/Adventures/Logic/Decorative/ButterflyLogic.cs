/*
 * Drives a free-flying decorative object that wanders between free tiles of the level and steers
 * smoothly toward the centre of a goal tile while bobbing up and down. The first update sets the
 * object up and changes TileTypeCollision from 0 to -1. Each later update may pick a new
 * neighbouring goal tile, then accelerates the object toward that goal. It then animates the
 * height and, for models other than "!Busterfly", the size and a particle trail.
 */
using QuaveRia;
using static QuaveRia.ObjectsWOITypeDefine;
using WAPlayer.Core;

namespace WAPlayer.Adventures.Logic.Decorative
{
    public class ButterflyLogic : BaseLogic
    {
        public override void Update(int i, Level level, WOI woi)
        {
            // Tile coordinates are refreshed from the float position on every update, so the goal
            // check below compares against the tile the object occupies now.
            woi.TileX = (int)GameMath.Floor(woi.X);
            woi.TileY = (int)GameMath.Floor(woi.Y);

            if(woi.TileTypeCollision == 0)
            {
                // Setting -1 makes this block run only on the first update.
                woi.TileTypeCollision = -1;

                if(woi.ModelName == "!Busterfly")
                {
                    woi.XScale = 0.01f;
                    woi.YScale = 0.01f;
                    woi.ZScale = 0.01f;
                    woi.Roll2 = 90.0f;
                    BlitzEngine.Blitz3D.AnimateMD2(woi.Entity, 2, 0.40f, 2, 9, 0.0f);
                }
                else
                    BlitzEngine.Blitz3D.EntityBlend(woi.Entity, 3);

                woi.MoveXGoal = woi.TileX;
                woi.MoveYGoal = woi.TileY;
                // ObjData[1] is a phase offset for the bobbing, and ObjData[2] is a frequency
                // multiplier that only the "!Busterfly" bob uses.
                woi.ObjData[1] = GameMath.Rand(0, 360);
                woi.ObjData[2] = GameMath.Rand(1, 4);
            }

            // A new goal is considered only once the object has entered its goal tile. ObjData[3]
            // and ObjData[4] keep the last chosen step, so with 70% odds the butterfly keeps its
            // previous heading.
            if(woi.TileX == woi.MoveXGoal && woi.TileY == woi.MoveYGoal)
            {
                if(GameMath.Rand(0, 100) < 30)
                {
                    woi.ObjData[3] = GameMath.Rand(-1, 1);
                    woi.ObjData[4] = GameMath.Rand(-1, 1);
                }

                int tx = woi.TileX + woi.ObjData[3];
                int ty = woi.TileY + woi.ObjData[4];

                if(tx >= 0 && ty >= 0 && tx < level.LevelWidth && ty < level.LevelHeight)
                {
                    // The target must be logic 0 with no object on it. For a diagonal step, both
                    // side tiles it passes between must be logic 0, 2 or 4 and free of objects, so
                    // it cannot cut across a blocked corner. If any test fails, the goal stays
                    // unchanged and the check repeats on the next update.
                    if(AdventuresCore.LevelTileLogic[tx, ty] == 0 && AdventuresCore.ObjectTileLogic[tx, ty] == 0)
                    {
                        if(AdventuresCore.LevelTileLogic[woi.TileX, ty] == 0 || AdventuresCore.LevelTileLogic[woi.TileX, ty] == 2 ||
                            AdventuresCore.LevelTileLogic[woi.TileX, ty] == 4)
                        {
                            if(AdventuresCore.ObjectTileLogic[woi.TileX, ty] == 0)
                            {
                                if(AdventuresCore.LevelTileLogic[tx, woi.TileY] == 0 || AdventuresCore.LevelTileLogic[tx, woi.TileY] == 2 ||
                                    AdventuresCore.LevelTileLogic[tx, woi.TileY] == 4)
                                {
                                    if(AdventuresCore.ObjectTileLogic[tx, woi.TileY] == 0)
                                    {
                                        woi.MoveXGoal = tx;
                                        woi.MoveYGoal = ty;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Velocity changes by 0.001 per update toward the goal tile's centre and stops growing
            // at about 0.015. The object therefore overshoots and swings around the centre rather
            // than stopping on it.
            if(woi.X < woi.MoveXGoal + 0.5f && woi.DX < 0.015f)
                woi.DX += 0.001f;
            if(woi.X > woi.MoveXGoal + 0.5f && woi.DX > -0.015f)
                woi.DX -= 0.001f;
            if(woi.Y < woi.MoveYGoal + 0.5f && woi.DY < 0.015f)
                woi.DY += 0.001f;
            if(woi.Y > woi.MoveYGoal + 0.5f && woi.DY > -0.015f)
                woi.DY -= 0.001f;

            woi.X += woi.DX;
            woi.Y += woi.DY;

            if(woi.ModelName == "!Busterfly")
            {
                // n lies in -0.2..0.2, so Z moves between 0.2 and 0.6; ObjData[2] makes this bob 1
                // to 4 times faster than the timer.
                float n = 0.2f * GameMath.Sin(woi.ObjData[2] * (GlobalDefines.LevelTimer + woi.ObjData[1]) % 360);
                ObjectsCore.TurnObjectTowardDirection(i, woi.DX, woi.DY, 2, 90);
                woi.Z = 0.4f + n;
            }
            else
            {
                float n2 = 0.2f * GameMath.Sin((GlobalDefines.LevelTimer + woi.ObjData[1]) % 360);
                woi.Z = 0.4f + n2;

                // With n2 in -0.2..0.2, scale runs from 0 to 0.8, so the sprite shrinks as it
                // sinks; the clamp keeps scale from going below 0.
                float scale = 0.4f + 2.0f * n2;
                if(scale < 0.0f)
                    scale = 0.0f;

                woi.XScale = scale;
                woi.YScale = scale;
                woi.ZScale = scale;

                // Every fourth update a particle is spawned three velocity steps behind the
                // object, sized by the current scale, with Y negated as in the other position
                // arguments.
                if(GlobalDefines.LevelTimer % 4 == 1)
                    Particles.AddParticle(GameMath.Rand(24, 30), woi.X - 3.0f * woi.DX, woi.Z, -woi.Y + 3.0f * woi.DY, 0, 0.3f * scale, 0, 0, 0, 3, 0, 0, 0, 0, 15, 3, 255, 255, 255);
            }
        }
    }
}
