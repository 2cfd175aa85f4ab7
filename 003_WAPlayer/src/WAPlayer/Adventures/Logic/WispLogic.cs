/*
 * Moves and animates a wisp. The first call sets the collision masks, tile fields and movement.
 * Later calls take a packed goal tile from Data10, pick a random hover style every D360 frames,
 * and set height, yaw and roll from that style. Particles are emitted at random while the wisp is
 * fully active.
 */
using System;
using BlitzEngine;
using WAPlayer.Core;
using QuaveRia;


namespace WAPlayer.Adventures.Logic
{
    public class WispLogic :BaseLogic
    {
        public override void Update(Int32 i, Level level, ObjectsWOITypeDefine.WOI woi)
        {
            // Alpha is only updated while Active is 1001; a nonzero Indigo gives 0.2.
            if (woi.Active == 1001)
            {
                if (woi.Indigo == 0) { Blitz3D.EntityAlpha(woi.Entity, 1.0f); }
                else { Blitz3D.EntityAlpha(woi.Entity, 0.2f); }
            }

            // TileTypeCollision is zero only until this block has run, so initialisation happens
            // once.
            if (woi.TileTypeCollision == 0)
            {
                woi.TileTypeCollision = 24093;
                woi.ObjectTypeCollision = 256 + 16 * 4;
                woi.TileX = (Int32)GameMath.Floor(woi.X);
                woi.TileY = (Int32)GameMath.Floor(woi.Y);
                woi.TileX2 = (Int32)GameMath.Floor(woi.X);
                woi.TileY2 = (Int32)GameMath.Floor(woi.Y);
                woi.MoveXGoal = (Int32)GameMath.Floor(woi.X);
                woi.MoveYGoal = (Int32)GameMath.Floor(woi.Y);
                woi.MovementType = 10;
                woi.MovementSpeed = 45;
                woi.Status = 0;
            }
            Blitz3D.EntityFX(woi.Entity, 1);

            // No new goal is taken while this wisp is the first object of an open dialog.
            if ((AdventuresCore.GameMode != AdventuresCore.GameStates.DialogInterchange || Menu.MenuDefine.DialogObject1 != i))
            {
                if (woi.Linked == -1 && woi.Data10 >= 0)
                {
                    // Data10 packs a tile as x + 200*y, so 1234 gives x 34 and y 6. Setting it to
                    // -1 marks the goal as used, so each packed goal is applied once.
                    woi.MoveXGoal = woi.Data10 % 200;
                    woi.MoveYGoal = woi.Data10 / 200;
                    woi.MovementType = 10;
                    woi.Data10 = -1;
                }
            }

            // The style is re-rolled whenever LevelTimer is a multiple of D360. Status 0 gets
            // about 60 percent of rolls, 1 about 20 percent, and 2 and 3 about 10 percent each.
            if (GlobalDefines.LevelTimer % GlobalDefines.D360 == 0)
            {
                Int32 i_alt = GameMath.Rand(0, 100);
                if (i_alt < 60) {woi.Status = 0;}
                else if (i_alt < 80) {woi.Status = 1;}
                else if (i_alt < 90) {woi.Status = 2;}
                else {woi.Status = 3;}
            }

            if (woi.Status == 0)
            {
                woi.Z = 0.6f + 0.1f * GameMath.Sin((Single)(GlobalDefines.LevelTimer % GlobalDefines.D360));
                woi.Yaw = 30 * GameMath.Sin((Single)((GlobalDefines.LevelTimer * 4) % GlobalDefines.D360));
                woi.Roll = 20 * GameMath.Sin((Single)((GlobalDefines.LevelTimer * 2) % GlobalDefines.D360));
            }
            else if (woi.Status == 1)
            {
                woi.Z = 0.6f + 0.1f * GameMath.Sin((Single)(GlobalDefines.LevelTimer % GlobalDefines.D360));
                woi.Yaw = 180 * GameMath.Sin((Single)((GlobalDefines.LevelTimer) % GlobalDefines.D360));
                woi.Roll = 20 * GameMath.Sin((Single)((GlobalDefines.LevelTimer * 2) % GlobalDefines.D360));
            }
            else if (woi.Status == 2)
            {
                woi.Z = 0.6f + 0.1f * GameMath.Sin((Single)(GlobalDefines.LevelTimer % GlobalDefines.D360));
                woi.Yaw = 360 * GameMath.Sin((Single)((GlobalDefines.LevelTimer / 2) % GlobalDefines.D360));
                woi.Roll = 180 * GameMath.Sin((Single)((GlobalDefines.LevelTimer * 2) % GlobalDefines.D360));
            }
            else if (woi.Status == 3)
            {
                // Style 3 uses half the period and a larger height swing, up to 0.4 on either side
                // of 0.6.
                woi.Z = 0.6f + 0.4f * GameMath.Sin((Single)(GlobalDefines.LevelTimer % (GlobalDefines.D360 / 2)));
                woi.Yaw = 60 * GameMath.Sin((Single)((GlobalDefines.LevelTimer * 4) % GlobalDefines.D360));
                woi.Roll = 20 * GameMath.Sin((Single)((GlobalDefines.LevelTimer * 2) % GlobalDefines.D360));
            }

            // There is about a 3 percent chance per frame. The particles start at the tile centre,
            // not at the exact position.
            if (GameMath.Rand(0, 100) < 3 && woi.Active == 1001)
            { Particles.AddParticle(GameMath.Rand(16,23), woi.TileX + 0.5f, 0.7f, -woi.TileY - 0.5f, (Single)GameMath.Rand(0, 360), 0.16f, GameMath.Rnd(-0.015f, 0.015f), 0.03f, GameMath.Rnd(-0.015f, 0.015f), 0, 0.001f, 0, -0.00025f, 0, 100, 3,255,255,255); }
        }
    }
}
