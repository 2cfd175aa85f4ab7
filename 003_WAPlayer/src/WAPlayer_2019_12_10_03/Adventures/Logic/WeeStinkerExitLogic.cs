using System;
using BlitzEngine;
using static BlitzEngine.Blitz3D;
using static BlitzEngine.B3dAnimation;
using static BlitzEngine.B3dCamera;
using static BlitzEngine.B3dCollision;
using static BlitzEngine.B3dFile;
using static BlitzEngine.B3dGraphics;
using static BlitzEngine.B3dLight;
using static BlitzEngine.B3dMath;
using static BlitzEngine.B3dMesh;
using static BlitzEngine.B3dPixmap;
using static BlitzEngine.B3dStream;
using static BlitzEngine.B3dSprite;
using static BlitzEngine.B3dSurface;
using static BlitzEngine.B3dTerrain;
using static BlitzEngine.B3dText;
using QuaveRia;
using static QuaveRia.GlobalDefines;
using static QuaveRia.GameMath;
using static QuaveRia.ObjectsWOITypeDefine;
using static QuaveRia.ObjectUtils;
using static QuaveRia.ObjectCollision;
using static QuaveRia.ObjectMovement;
using Particles = QuaveRia.Particles;
using Input = QuaveRia.Input;
using Core = WAPlayer.Core.Core;
using WAMap = WAPlayer.Core.WAMap;
using Sound = WAPlayer.Core.Sound;
using TempValue = WAPlayer.Core.TempValue;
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
                Particles.AddParticle(Rand(16, 23), woi.TileX + 0.5f + 0.2f * Sin(LevelTimer * 10),
                    0, -(woi.TileY + 0.5f + 0.2f * Cos(LevelTimer * 10)), Rand(0, 360), 0.1f, 0, 0.02f, 0, 0, 0.005f, 0, 0, 0, 100, 3, 255, 255, 255);
            }
            for (int k = 0; k < NofObjects; k++)
            {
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
