/*
 * Updates one floating bubble per frame. Each bubble update increments the shared
 * GlobalFloingBubbleCounter, so the counter rises by the number of updated bubbles per frame and
 * acts as a common lifetime: past 4000 the bubbles jitter, and past 5000 each one is destroyed. A
 * bubble that touches a listed object type encases it in an ice block and is destroyed. It also
 * lifts the counter to at least 4000, which brings the end closer for the rest. FloingBubbleFlag
 * is raised on every call that is not cut short at the tile check.
 */
using System;
using BlitzEngine;
using Sound = WAPlayer.Core.Sound;
using WAPlayer.Core;
using QuaveRia;


namespace WAPlayer.Adventures.Logic
{
    public class FloingBubbleLogic :BaseLogic
    {
        public override void Update(Int32 i, Level level, ObjectsWOITypeDefine.WOI woi)
        {
            woi.TileX = (Int32)GameMath.Floor(woi.X);
            woi.TileY = (Int32)GameMath.Floor(woi.Y);

            // A tile whose logic value is 1 removes the bubble at once, before it adds to the
            // shared counter.
            if (AdventuresCore.LevelTileLogic[(Int32)GameMath.Floor(woi.X), (Int32)GameMath.Floor(woi.Y)] == 1)
            {
                ObjectsCore.DestroyObject(woi, 0);
                return;
            }
            Blitz3D.TurnEntity(woi.Entity, 0.1f, 0.15f, 0.27f, false);
            // The phase offset i*27 keeps bubbles from pulsing in step, and the scale stays within
            // 0.1 of 0.8.
            woi.XScale = 0.8f + 0.1f * GameMath.Sin((Single)((GlobalDefines.LevelTimer + i * 27) % GlobalDefines.D360));
            woi.YScale = 0.8f + 0.1f * GameMath.Sin((Single)((GlobalDefines.LevelTimer + i * 27) % GlobalDefines.D360));
            woi.ZScale = 0.8f + 0.1f * GameMath.Sin((Single)((GlobalDefines.LevelTimer + i * 27) % GlobalDefines.D360));
            AdventuresCore.GlobalFloingBubbleCounter++;
            if (AdventuresCore.GlobalFloingBubbleCounter > 5000)
            {
                woi.TileX = (Int32)GameMath.Floor(woi.X);
                woi.TileY = (Int32)GameMath.Floor(woi.Y);
                ObjectsCore.DestroyObject(woi, 0);
                Sound.PlaySoundFX(84, woi.TileX, woi.TileY);
            }
            if (AdventuresCore.GlobalFloingBubbleCounter > 4000)
            {
                woi.XAdjust = GameMath.Rnd(-0.05f, 0.05f);
                woi.YAdjust = GameMath.Rnd(-0.05f, 0.05f);
            }
            // The threshold for full opacity comes earlier when there are more bubbles. With 10
            // bubbles it is 5000 - 600 = 4400.
            if (AdventuresCore.GlobalFloingBubbleCounter > 5000 - 60 * AdventuresCore.NofFloingBubbles) {Blitz3D.EntityAlpha(woi.Entity, 1.0f);}
            else { Blitz3D.EntityAlpha(woi.Entity, 0.5f); }

            // An object is tested when it lies within a squared distance of 0.4 (about 0.63
            // tiles), has Frozen below 10000, exists, and has a positive Active.
            for (int j = 0; j < ObjectsWOITypeDefine.NofObjects; j++)
            {
               if(ObjectsWOITypeDefine.GameObjects[j].Frozen < 10000 && Math.Pow(woi.X - ObjectsWOITypeDefine.GameObjects[j].X,2) + Math.Pow(woi.Y - ObjectsWOITypeDefine.GameObjects[j].Y,2) < 0.4f && ObjectsWOITypeDefine.GameObjects[j].Exists && ObjectsWOITypeDefine.GameObjects[j].Active > 0)
               {
                    switch (ObjectsWOITypeDefine.GameObjects[j].ObjType)
                   {
                       case 1:
                       case 110:
                       case 120:
                       case 150:
                       case 210:
                       case 250:
                       case 260:
                       case 290:
                       case 380:
                       case 390:
                       case 400:
                       case 420:
                       case 422:
                       case 423:
                       case 430:
                       case 431:
                       case 432:
                       case 433:
                       case 472:
                       {
                           if(ObjectsWOITypeDefine.GameObjects[j].ObjType == 45 && ObjectsWOITypeDefine.GameObjects[j].MovementTimer <= 0) {continue;}
                           // The ice block goes on the bubble's floored tile and is tied to object
                           // j. Because the loop then continues, one bubble can encase several
                           // objects in the same frame.
                           Objects_EngineBase.CreateIceBlock((Int32)GameMath.Floor(woi.X),(Int32)GameMath.Floor(woi.Y),j,1,1);
                           ObjectsCore.DestroyObject(woi,0);
                           if(AdventuresCore.GlobalFloingBubbleCounter >= 4000){ continue;}
                           // The counter is only raised when it is below 4000, so it is never
                           // moved backwards from a later stage.
                           AdventuresCore.GlobalFloingBubbleCounter = 4000;
                           continue;
                        }

                       case 220:
                       case 370:
                       {
                           // Types 220 and 370 are only encased while their Status is 0.
                           if(ObjectsWOITypeDefine.GameObjects[j].Status != 0) { continue;}
                           Objects_EngineBase.CreateIceBlock((Int32)GameMath.Floor(woi.X),(Int32)GameMath.Floor(woi.Y),j,1,1);
                           ObjectsCore.DestroyObject(woi,0);
                           if(AdventuresCore.GlobalFloingBubbleCounter >= 4000){ continue;}
                           AdventuresCore.GlobalFloingBubbleCounter = 4000;
                           continue;
                        }

                       case 50:
                       {
                           // A type 50 object with SubType 1 and ObjData[8] equal to -99 is
                           // removed outright instead of being frozen.
                           if (ObjectsWOITypeDefine.GameObjects[j].SubType == 1 && ObjectsWOITypeDefine.GameObjects[j].ObjData[8] == -99)
                           {
                               ObjectsCore.DestroyObject(ObjectsWOITypeDefine.GameObjects[j], 0);
                               continue;
                           }
                           // Other nonzero subtypes except 5 get Frozen = 1. Unlike the cases
                           // above, no ice block is created and the bubble is not destroyed.
                           if (ObjectsWOITypeDefine.GameObjects[j].SubType > 0 && ObjectsWOITypeDefine.GameObjects[j].SubType != 5)
                           {
                               ObjectsWOITypeDefine.GameObjects[j].Frozen = 1;
                               // A SubType 6 object caught while the player is casting moves
                               // player control to WaitCastSpell.
                               if (ObjectsWOITypeDefine.GameObjects[j].SubType == 6 && AdventuresCore.PlayerControlMode == AdventuresCore.PlayerControlModes.CastSpell)
                               { AdventuresCore.PlayerControlMode = AdventuresCore.PlayerControlModes.WaitCastSpell; }
                               if (AdventuresCore.GlobalFloingBubbleCounter < 4000)
                               { AdventuresCore.GlobalFloingBubbleCounter = 4000; }
                               continue;
                           }
                           continue;
                        }
                       default:
                       {
                           continue;
                        }
                   }
               }
            }
            ObjectsCore.FloingBubbleFlag = true;
        }
    }
}
