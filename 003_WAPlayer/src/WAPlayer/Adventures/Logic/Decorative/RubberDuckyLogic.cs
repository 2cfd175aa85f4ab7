/*
 * Animates a floating object that stays on tiles of logic 2. It either steps between such tiles or
 * stays put facing the player, while rocking and occasionally leaving ripple particles or playing
 * a sound. It is destroyed as soon as the tile under it is not logic 2.
 */
using BlitzEngine;
using Sound = WAPlayer.Core.Sound;
using QuaveRia;
using static QuaveRia.ObjectsWOITypeDefine;
using WAPlayer.Core;

namespace WAPlayer.Adventures.Logic.Decorative
{
    public class RubberDuckyLogic : BaseLogic
    {
        public override void Update(int i, Level level, WOI woi)
        {
            if(woi.TileTypeCollision == 0)
            {
                // One-time setup: the collision fields go from 0 to -1 so this block runs once.
                // ObjData[1] becomes the rocking amplitude and ObjData[2] its phase.
                woi.TileTypeCollision = -1;
                woi.ObjectTypeCollision = -1;
                woi.MoveXGoal = woi.TileX;
                woi.MoveYGoal = woi.TileY;
                woi.ObjData[1] = GameMath.Rand(1, 3);
                woi.ObjData[2] = GameMath.Rand(0, 360);
                woi.MovementSpeed = 4;
                woi.TileX = (int)GameMath.Floor(woi.X);
                woi.TileY = (int)GameMath.Floor(woi.Y);
            }

            // ObjData[0] = 1 enables wandering; any other value keeps the object in place and
            // turns it toward the player object.
            if(woi.ObjData[0] == 1)
            {
                // A new step is tried only while MovementTimer is 0. Each such update has 30 in
                // 1000 odds of drawing an offset on both axes.
                if(woi.MovementTimer == 0)
                {
                    if(GameMath.Rand(0, 1000) < 30)
                    {
                        woi.ObjData[3] = GameMath.Rand(-1, 1);
                        woi.ObjData[4] = GameMath.Rand(-1, 1);

                        int tx = woi.TileX + woi.ObjData[3];
                        int ty = woi.TileY + woi.ObjData[4];

                        if(tx >= 0 && ty >= 0 && tx < level.LevelWidth && ty < level.LevelHeight)
                        {
                            // The target must be logic 2 with no object on it, and for diagonal
                            // steps so must both side tiles. Only then is the move handed to
                            // MoveObjectToTile and the goal recorded.
                            if(AdventuresCore.LevelTileLogic[tx, ty] == 2 && AdventuresCore.ObjectTileLogic[tx, ty] == 0)
                            {
                                if(AdventuresCore.LevelTileLogic[woi.TileX, ty] == 2 && AdventuresCore.ObjectTileLogic[woi.TileX, ty] == 0)
                                {
                                    if(AdventuresCore.LevelTileLogic[tx, woi.TileY] == 2 && AdventuresCore.ObjectTileLogic[tx, woi.TileY] == 0)
                                    {
                                        Objects_Tiles.MoveObjectToTile(i, tx, ty);
                                        woi.MoveXGoal = tx;
                                        woi.MoveYGoal = ty;
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // While moving, the object faces from its current tile toward TileX2/TileY2.
                    // On 5 in 100 updates it leaves a particle at height -0.4 under itself.
                    ObjectsCore.TurnObjectTowardDirection(i, woi.TileX2 - woi.TileX, woi.TileY2 - woi.TileY, 2, 0);

                    if(GameMath.Rand(0, 100) < 5)
                        Particles.AddParticle(4, woi.X, -0.4f, -woi.Y, 0.0f, 0.1f, 0.0f, 0.0f, 0.0f, 0.0f, 0.004f, 0.0f, 0.0f, 0.0f, 100, 4, 255, 255, 255);
                }
            }
            else
            {
                ObjectsCore.TurnObjectTowardDirection(i, ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].X - woi.X, ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].Y - woi.Y, 2, 0);
            }
            // Roll swings by ObjData[1] and pitch by twice that at three times the rate, both
            // offset by the phase in ObjData[2].
            woi.Roll2 = woi.ObjData[1] * GameMath.Sin((GlobalDefines.LevelTimer + woi.ObjData[2]) % 360);
            woi.Pitch2 = 2 * woi.ObjData[1] * GameMath.Cos((GlobalDefines.LevelTimer * 3 + woi.ObjData[2]) % 360);

            // About 3 in 1500 updates play sound effect 121 at a random pitch from the object's
            // position.
            if(GameMath.Rand(0, 1500) < 3)
            {
                Blitz3D.SoundPitch(SoundDefine.SoundFX[121], GameMath.Rand(19000, 22000));
                Sound.PlaySoundFX(121, (int)woi.X, (int)woi.Y);
            }

            // The tile under the current position is checked on every update, so drifting off
            // logic-2 tiles destroys the object.
            if(AdventuresCore.LevelTileLogic[(int)GameMath.Floor(woi.X), (int)GameMath.Floor(woi.Y)] != 2)
                ObjectsCore.DestroyObject(woi, 0);
        }
    }
}
