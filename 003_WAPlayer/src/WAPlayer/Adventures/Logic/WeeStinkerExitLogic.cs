/*
 * Each frame, the exit updates its tile and, on every third tick, emits a particle circling its
 * tile centre. It also pulls nearby waiting objects of type 120 or 400 toward itself. An object
 * qualifies when it exists, is idle, has SubType 1 and is within 3 tiles on both axes. It gets
 * this tile as its goal, MovementType 13 and SubType 2, so it is picked up only once.
 */
using System;
using BlitzEngine;
using static BlitzEngine.Blitz3D;
using QuaveRia;
using static QuaveRia.GlobalDefines;
using static QuaveRia.GameMath;
using static QuaveRia.ObjectsWOITypeDefine;
using Particles = QuaveRia.Particles;
using Sound = WAPlayer.Core.Sound;
using static WAPlayer.Core.SoundDefine;
using static WAPlayer.Adventures.AdventuresCore;
using static WAPlayer.Adventures.ObjectsCore;
namespace WAPlayer.Adventures.Logic
{
    public class WeeStinkerExitLogic : BaseLogic
    {
        public override void Update(int i, Level level, WOI woi)
        {
            woi.TileX = (int)Floor(woi.X);
            woi.TileY = (int)Floor(woi.Y);
            if (LevelTimer % 3 == 0)
            {
                // The emission point moves around the tile centre with radius 0.2, and its phase
                // advances 10 per tick.
                Particles.AddParticle(Rand(16, 23), woi.TileX + 0.5f + 0.2f * Sin(LevelTimer * 10),
                    0, -(woi.TileY + 0.5f + 0.2f * Cos(LevelTimer * 10)), Rand(0, 360), 0.1f, 0, 0.02f, 0, 0, 0.005f, 0, 0, 0, 100, 3, 255, 255, 255);
            }
            for (int k = 0; k < NofObjects; k++)
            {
                // Within 3 tiles on each axis gives a 7 by 7 tile square centred on the exit.
                if (GameObjects[k].Exists && (GameObjects[k].ObjType == 120 || GameObjects[k].ObjType == 400) &&
                    (GameObjects[k].MovementTimer == 0) && (GameObjects[k].SubType == 1) &&
                    (Math.Abs(GameObjects[k].TileX - woi.TileX) <= 3) && (Math.Abs(GameObjects[k].TileY - woi.TileY) <= 3))
                {
                    GameObjects[k].MoveXGoal = woi.TileX;
                    GameObjects[k].MoveYGoal = woi.TileY;
                    GameObjects[k].MovementType = 13; // Give an urge to reach destination of stinker pote exit
                    GameObjects[k].SubType = 2; // Unlock stinker so it can move
                }
            }
        }
    }
}
