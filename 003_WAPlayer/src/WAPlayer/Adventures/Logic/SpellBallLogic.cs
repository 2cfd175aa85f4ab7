/*
 * Advances one spell ball per update. It moves the ball one axis at a time. It destroys the ball
 * when it leaves the level or its timer steps onto zero, and bounces it off tiles whose logic is
 * 13. When a ball flagged for it enters a new tile, it triggers buttons, conveyors, transporters,
 * pits and other objects there. It then steers floing bubbles toward the player and leaves trail
 * particles. A blocked tile or a colliding object ends the spell, giving the player WaitCastSpell
 * if they cast it; otherwise reaching the target tile's centre calls OnMagicReachGoal.
 */
namespace WAPlayer.Adventures.Logic
{
    using BlitzEngine;
    using Sound = WAPlayer.Core.Sound;
    using System;
    using QuaveRia;
    using static QuaveRia.ObjectsWOITypeDefine;
    using WAPlayer.Core;

    public class SpellBallLogic : BaseLogic
    {
        public override void Update(int i, Level level, WOI woi)
        {
            // Frozen.
            if (woi.Frozen != 0)
            {
                // While frozen, the whole update is skipped, timer included, until the global
                // floing-bubble counter reaches zero. Then the freeze is cleared and this update
                // carries on normally.
                if (AdventuresCore.GlobalFloingBubbleCounter == 0)
                    woi.Frozen = 0;
                else
                    return;
            }

            woi.Timer--;
            // Only the exact step onto zero ends the spell here. A timer that starts at zero or
            // below keeps going negative, so only an edge, wall or collision ends that ball, which
            // is when the Timer < 0 bursts below fire.
            if (woi.Timer == 0) // Faded?
            {
                ObjectsCore.DestroyObject(woi, 0);
                return;
            }

            // X and Y are moved and tested separately, so a bounce reverses only the axis that met
            // the wall. A ball moving diagonally into a vertical wall keeps its DY.
            woi.X += woi.DX;
            if (woi.X < 0 || woi.X > level.LevelWidth - 1) // Hit end of level?
            {
                ObjectsCore.DestroyObject(woi, 0);
                return;
            }
            // DX is flipped and then added again, which cancels this update's X step and puts the
            // ball back where it was. The sound uses TileX/TileY, which still hold last update's
            // tile.
            if (AdventuresCore.LevelTileLogic[(int)GameMath.Floor(woi.X), (int)GameMath.Floor(woi.Y)] == 13) // Bounce off wall?
            {
                Sound.PlaySoundFX(88, woi.TileX, woi.TileY);
                woi.DX = -woi.DX;
                woi.X += woi.DX;
            }

            woi.Y += woi.DY;
            if (woi.Y < 0 || woi.Y > level.LevelHeight - 1) // Hit end of level?
            {
                ObjectsCore.DestroyObject(woi, 0);
                return;
            }
            if (AdventuresCore.LevelTileLogic[(int)GameMath.Floor(woi.X), (int)GameMath.Floor(woi.Y)] == 13) // Bounce off wall?
            {
                Sound.PlaySoundFX(88, woi.TileX, woi.TileY);
                woi.DY = -woi.DY;
                woi.Y += woi.DY;
            }

            // Apply Magic Effects
            int j;
            int enteredNewTile = 0;
            // Entering a new tile stores the previous tile in ObjData[4]/[5]. When both axes
            // change in one update, the Y branch runs second and stores the already-updated TileX,
            // so ObjData[4] then holds the new column.
            if (GameMath.Floor(woi.X) != woi.TileX)
            {
                woi.ObjData[4] = woi.TileX;
                woi.ObjData[5] = woi.TileY;
                woi.TileX = (int)GameMath.Floor(woi.X);
                // Tile-entry effects are only armed for SubType 2 balls whose ObjData[7] is 1.
                if (woi.SubType == 2 && woi.ObjData[7] == 1) enteredNewTile = 1;
            }
            if (GameMath.Floor(woi.Y) != woi.TileY)
            {
                woi.ObjData[4] = woi.TileX;
                woi.ObjData[5] = woi.TileY;
                woi.TileY = (int)GameMath.Floor(woi.Y);
                if (woi.SubType == 2 && woi.ObjData[7] == 1) enteredNewTile = 1;
            }
            if (enteredNewTile == 1)
            {
                // Every object is compared against the ball's new tile, and each case below
                // matches on type, state and tile on its own.
                for (j = 0; j < ObjectsWOITypeDefine.NofObjects; j++)
                {
                    // Activate pressure button if on top of it.
                    if (ObjectsWOITypeDefine.GameObjects[j].ObjType == 90 && ObjectsWOITypeDefine.GameObjects[j].Active == 1001 && ObjectsWOITypeDefine.GameObjects[j].ObjData[8] == 0 &&
                        ObjectsWOITypeDefine.GameObjects[j].TileX == woi.TileX && ObjectsWOITypeDefine.GameObjects[j].TileY == woi.TileY)
                    {
                        Objects_EngineBase.ActivateButton(j);
                    }

                    // Activate tracks/toggle pressure plate if on top of it.
                    if (ObjectsWOITypeDefine.GameObjects[j].ObjType == 45 || ObjectsWOITypeDefine.GameObjects[j].ObjType == 46)
                    {
                        // Type 45 and 46 objects with ObjData[5] == 1 must be at Active 1001 and
                        // idle (MovementTimer 0). A 45 on the tile is started directly, and the
                        // break ends the whole scan, so later objects get no effect. A 46 starts
                        // every idle type 45 whose ObjData[0] and ObjData[1] match its own.
                        if (ObjectsWOITypeDefine.GameObjects[j].ObjData[5] == 1 && ObjectsWOITypeDefine.GameObjects[j].Active == 1001 && ObjectsWOITypeDefine.GameObjects[j].MovementTimer == 0 &&
                            ObjectsWOITypeDefine.GameObjects[j].TileX == woi.TileX && ObjectsWOITypeDefine.GameObjects[j].TileY == woi.TileY)
                        {
                            if (ObjectsWOITypeDefine.GameObjects[j].ObjType == 45)
                            {
                                ConveyorLogic.ActivateConveyor(j);
                                break;
                            }
                            else
                            {
                                for (int x = 0; x < ObjectsWOITypeDefine.NofObjects; x++)
                                {
                                    if (ObjectsWOITypeDefine.GameObjects[x].ObjType == 45 && ObjectsWOITypeDefine.GameObjects[x].ObjData[0] == ObjectsWOITypeDefine.GameObjects[j].ObjData[0] && ObjectsWOITypeDefine.GameObjects[x].ObjData[1] == ObjectsWOITypeDefine.GameObjects[j].ObjData[1] && ObjectsWOITypeDefine.GameObjects[x].MovementTimer == 0)
                                    {
                                        ConveyorLogic.ActivateConveyor(x);
                                    }
                                }
                            }
                        }
                    }
                    if (ObjectsWOITypeDefine.GameObjects[j].ObjType == 45 || ObjectsWOITypeDefine.GameObjects[j].ObjType == 46)
                    {
                        // The ObjData[5] == 0 case has no Active or MovementTimer test and uses
                        // ObjectsCore.ActivateObject. A 45 gets the same break, and a 46 uses the
                        // same ObjData[0]/[1] match.
                        if (ObjectsWOITypeDefine.GameObjects[j].ObjData[5] == 0 &&
                            ObjectsWOITypeDefine.GameObjects[j].TileX == woi.TileX && ObjectsWOITypeDefine.GameObjects[j].TileY == woi.TileY)
                        {
                            if (ObjectsWOITypeDefine.GameObjects[j].ObjType == 45)
                            {
                                ObjectsCore.ActivateObject(ObjectsWOITypeDefine.GameObjects[j]);
                                break;
                            }
                            else
                            {
                                for (int y = 0; y < ObjectsWOITypeDefine.NofObjects; y++)
                                {
                                    if (ObjectsWOITypeDefine.GameObjects[y].ObjType == 45 && ObjectsWOITypeDefine.GameObjects[y].ObjData[0] == ObjectsWOITypeDefine.GameObjects[j].ObjData[0] && ObjectsWOITypeDefine.GameObjects[y].ObjData[1] == ObjectsWOITypeDefine.GameObjects[j].ObjData[1])
                                    {
                                        ObjectsCore.ActivateObject(ObjectsWOITypeDefine.GameObjects[y]);
                                    }
                                }
                            }
                        }
                    }

                    // Activate transporter.
                    if (ObjectsWOITypeDefine.GameObjects[j].ObjType == 210 && ObjectsWOITypeDefine.GameObjects[j].Active == 1001 &&
                        ObjectsWOITypeDefine.GameObjects[j].TileX == woi.TileX && ObjectsWOITypeDefine.GameObjects[j].TileY == woi.TileY)
                    {
                        Objects_WA1.ActivateTransporter(j);
                    }

                    // Deactivate active object on this tile.
                    if (ObjectsWOITypeDefine.GameObjects[j].ObjType == 40 && ObjectsWOITypeDefine.GameObjects[j].Active == 1001 &&
                        ObjectsWOITypeDefine.GameObjects[j].TileX == woi.TileX && ObjectsWOITypeDefine.GameObjects[j].TileY == woi.TileY)
                    {
                        ObjectsCore.DeactivateObject(ObjectsWOITypeDefine.GameObjects[j]);
                    }

                    // Step on pit.
                    if (ObjectsWOITypeDefine.GameObjects[j].ObjType == 450 && ObjectsWOITypeDefine.GameObjects[j].ObjData[0] == 0 &&
                        GameMath.Floor(ObjectsWOITypeDefine.GameObjects[j].X) == woi.TileX && GameMath.Floor(ObjectsWOITypeDefine.GameObjects[j].Y) == woi.TileY)
                    {
                        // Pits are matched by floored X/Y rather than TileX/TileY. Setting
                        // ObjData[0] to 1 makes each pit react only once, since the test requires
                        // ObjData[0] == 0.
                        ObjectsWOITypeDefine.GameObjects[j].ObjData[0] = 1;
                        ObjectsWOITypeDefine.GameObjects[j].ObjData[1] = 0;
                        Sound.PlaySoundFX(97, ObjectsWOITypeDefine.GameObjects[j].TileX, ObjectsWOITypeDefine.GameObjects[j].TileY);
                    }
                }
                enteredNewTile = 0;
            }

            // Floing Bubble
            if (woi.ObjData[9] == 1)
            {
                // Each axis gains 0.001 per update toward the player, but only while below 0.05 in
                // that direction; the clamps below then cap both components at ±0.05. For example,
                // a DX of 0.0495 becomes 0.0505 and is clamped to 0.05. A launch speed above 0.05
                // is cut down here too.
                float maxSpeed = 0.05f;

                if (woi.X < ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].X && woi.DX < maxSpeed)
                    woi.DX += 1 / 1000f;
                if (woi.X > ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].X && woi.DX > -maxSpeed)
                    woi.DX -= 1 / 1000f;

                if (woi.Y < ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].Y && woi.DY < maxSpeed)
                    woi.DY += 1 / 1000f;
                if (woi.Y > ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].Y && woi.DY > -maxSpeed)
                    woi.DY -= 1 / 1000f;

                if (woi.DX > maxSpeed) woi.DX = maxSpeed;
                if (woi.DX < -maxSpeed) woi.DX = -maxSpeed;
                if (woi.DY > maxSpeed) woi.DY = maxSpeed;
                if (woi.DY < -maxSpeed) woi.DY = -maxSpeed;
            }

            // Particles
            int color;
            int r;
            int g;
            int b;

            color = 31; // AnimFFP
            r = woi.SubType;
            // SubType picks the spell colour. SubType 8 draws a new random spell index every
            // update, so the trail keeps changing colour.
            if (r == 8) r = GameMath.Rand(0, 6); // General Spell
            {
                // All three lookups use r as the spell index, so r has to be overwritten last.
                // Reassigning it earlier would feed a colour value back in as the index.
                b = MagicData.GetSpellColor(r, 0);
                g = MagicData.GetSpellColor(r, 1);
                r = MagicData.GetSpellColor(r, 2);
            }
            // A trail particle is added only on even LevelTimer values and never when ObjData[8]
            // is -99. Each coordinate is jittered by up to 0.1, with Z passed second and negated Y
            // third.
            if (GlobalDefines.LevelTimer % 2 == 0 && woi.ObjData[8] != -99)
            {
                Particles.AddParticle(color, woi.X + GameMath.Rnd(-0.1f, 0.1f), woi.Z + GameMath.Rnd(-0.1f, 0.1f), -woi.Y + GameMath.Rnd(-0.1f, 0.1f), 0, 0.5f, 0, 0, 0, 3, 0.01f, 0, 0, 0, 75, 3, b, g, r);
            }

            // Check for collisions for surrounding tiles
            float xOffset;
            float yOffset;
            xOffset = 0;
            yOffset = 0;
            for (j = 0; j <= 3; j++)
            {
                // j / 2 is integer division, so xOffset is -0.1 for j 0 and 1 and +0.1 for j 2 and
                // 3. yOffset is never reset, so it runs 0, -0.1, -0.1, 0.1. The probe points are
                // therefore (-0.1,0), (-0.1,-0.1), (0.1,-0.1) and (0.1,0.1).
                xOffset = (2 * GameMath.Floor((j / 2)) - 1) * 0.1f;
                if (j == 1) yOffset = -0.1f;
                if (j == 3) yOffset = 0.1f;
                if (Objects_Tiles.CanObjectMoveToTile(i, (int)GameMath.Floor(woi.X + xOffset), (int)GameMath.Floor(woi.Y + yOffset), false, true) == false)
                {
                    // A blocked tile equal to the one in ObjData[2]/[3] is ignored, so only other
                    // blocked tiles end the spell.
                    if (GameMath.Floor(woi.X + xOffset) != woi.ObjData[2] || GameMath.Floor(woi.Y + yOffset) != woi.ObjData[3])
                    {
                        ObjectsCore.DestroyObject(woi, 0);
                        if (woi.Timer < 0) // Natural End to Spell
                        {
                            // k runs 1, 17, …, 353, giving 23 spell-coloured particles in colour
                            // 31 - 8, set 0.2 from the ball and drifting outward.
                            for (int k = 1; k <= 360; k += 16)
                            {
                                Particles.AddParticle(color - 8, woi.X + 0.2f * GameMath.Sin(k * 3), GameMath.Rnd(0, 1), -woi.Y - 0.2f * GameMath.Cos(k * 3), 0, 0.25f, 0.01f * GameMath.Sin(k * 3), GameMath.Rnd(0.01f, 0.02f), -0.01f * GameMath.Cos(k * 3), 1, 0, 0, 0, 0, GameMath.Rand(30, 40), 3, b, g, r);
                            }
                        }
                        // Status 1 marks a ball the player cast; ending it puts the player's
                        // control back into WaitCastSpell.
                        if (woi.Status == 1) // Player Cast Spell
                        {
                            AdventuresCore.PlayerControlMode = AdventuresCore.PlayerControlModes.WaitCastSpell;
                        }
                        return;
                    }
                }
            }

            // Collision with other objects
            for (j = 0; j < ObjectsWOITypeDefine.NofObjects; j++)
            {
                // A squared distance below 0.3 means a radius of about 0.55 tiles, and the object
                // must exist with Active above zero. Objects of type 250, SubType 1 with
                // ObjData[5] == 1 are passed over.
                if (Math.Pow(woi.X - ObjectsWOITypeDefine.GameObjects[j].X, 2) + Math.Pow(woi.Y - ObjectsWOITypeDefine.GameObjects[j].Y, 2) < 0.3 && ObjectsWOITypeDefine.GameObjects[j].Exists && ObjectsWOITypeDefine.GameObjects[j].Active > 0)
                {
                    if (ObjectsWOITypeDefine.GameObjects[j].ObjType != 250 || ObjectsWOITypeDefine.GameObjects[j].SubType != 1 || ObjectsWOITypeDefine.GameObjects[j].ObjData[5] != 1)
                    {
                        // OnMagicCollision decides whether the hit uses up the ball; on false the
                        // scan moves on to the next object. This ending burst is white instead of
                        // spell-coloured.
                        if (Magic.OnMagicCollision(i, j))
                        {
                            ObjectsCore.DestroyObject(woi, 0);
                            if (woi.Timer < 0) // Natural End to Spell
                            {
                                for (int k = 1; k <= 360; k += 16)
                                {
                                    Particles.AddParticle(color - 8, woi.X + 0.2f * GameMath.Sin(k * 3), GameMath.Rnd(0, 1), -woi.Y - 0.2f * GameMath.Cos(k * 3), 0, 0.25f, 0.01f * GameMath.Sin(k * 3), GameMath.Rnd(0.01f, 0.02f), -0.01f * GameMath.Cos(k * 3), 1, 0, 0, 0, 0, GameMath.Rand(30, 40), 3, 255, 255, 255);
                                }
                            }
                            if (woi.Status == 1) // Player Cast Spell
                            {
                                AdventuresCore.PlayerControlMode = AdventuresCore.PlayerControlModes.WaitCastSpell;
                            }
                            return;
                        }
                    }
                }
            }

            // Check if it has reached its target
            if (woi.TileX == woi.ObjData[0] && woi.TileY == woi.ObjData[1] && Math.Abs(woi.X - woi.TileX - 0.5f) < 0.25f && Math.Abs(woi.Y - woi.TileY - 0.5f) < 0.25f)
            {
                // The ball must be on tile ObjData[0],ObjData[1] and within 0.25 of its centre on
                // both axes; for example, X 5.6 on tile 5 gives |5.6 - 5 - 0.5| = 0.1. j is passed
                // as the finished scan left it, equal to NofObjects. The ball is not destroyed
                // here.
                Magic.OnMagicReachGoal(i, j);
            }
        }
    }
}
