/*
 * Runs the player object's per-update logic in an adventure level. Update advances a
 * lava-proximity timer while the passed object is unfrozen. It then lets an open charm 3 or 4, or
 * the dialog state, take over and return; otherwise it calls ControlPlayerIngame. That method
 * works in a fixed order: death sequences keyed by Dead, the ending phase at LevelTimer 1000000000
 * and above, the Frozen countdown, walking to a talk target, keyboard steps and a mouse state
 * machine on PlayerControlMode, then walk, fly or idle animations. State is shared through static
 * fields and the GameObjects array, and several branches reuse the single LevelCursor entity.
 */
using System;
using BlitzEngine.Enums;
using WAPlayer;
using WAPlayer.Adventures;
using WAPlayer.Adventures.Logic;
using WAPlayer.Core;
using WAPlayer.Menu;
using QuaveRia;

namespace WAPlayer.Adventures.Logic
{
    /// <summary>
    /// Player behaviour plugged into the BaseLogic update scheme; it holds no fields, so everything
    /// it reads or changes lives in static game state and the object array.
    /// </summary>
    public class PlayerLogic : BaseLogic
    {
        /// <summary>
        /// Called with the object index i, the level and the object record woi. The lava block and
        /// the charm and dialog branches use woi, while ControlPlayerIngame receives both and reads
        /// and writes mostly GameObjects[i].
        /// </summary>
        public override void Update(int i, Level level, QuaveRia.ObjectsWOITypeDefine.WOI woi)
        {
            // Lava damage and its smoke only advance while woi.Frozen is 0; during a talk freeze
            // or alert countdown the lava timer neither rises nor falls.
            if (woi.Frozen == 0)
            {
                // ##### PLAYER FOR INGAME ######

                int tx, ty;

                // Lava
                int LavaWarn = 0;
                // Tile coordinates of the object, floored so a position like (4.7, 2.1) maps to
                // tile (4, 2).
                tx = (int)GameMath.Floor(woi.X);
                ty = (int)GameMath.Floor(woi.Y);
                // Scans the 3x3 block of tiles centred on that tile, so standing next to lava
                // counts as well as standing on it.
                for (int x = -1; x <= 1; x++)
                {
                    for (int y = -1; y <= 1; y++)
                    {
                        // Neighbours with a negative coordinate are skipped, so at tile (0, 0)
                        // only the four tiles with x and y in 0..1 are tested.
                        if (tx + x >= 0 && tx + x <= level.LevelWidth)
                        {
                            if (ty + y >= 0 && ty + y <= level.LevelHeight)
                            {
                                // LevelTileLogic value 5 is the only value that sets the warning
                                // flag; one match anywhere in the block is enough.
                                if (AdventuresCore.LevelTileLogic[tx + x, ty + y] == 5)
                                {
                                    LavaWarn = 1;
                                }
                            }
                        }
                    }
                }
                // PlayerLavaTimer is a shared AdventuresCore field, so it persists across updates
                // and climbs by one per update while lava is near.
                if (LavaWarn == 1)
                {
                    AdventuresCore.PlayerLavaTimer++;
                    // Exact equality means each warning sound fires once on the way up; if the
                    // timer decays and later climbs back through 200, the sound plays again.
                    if (AdventuresCore.PlayerLavaTimer == 200)
                    {
                        Sound.PlaySoundFX(153, -1, -1);
                    }
                    if (AdventuresCore.PlayerLavaTimer == 400)
                    {
                        Sound.PlaySoundFX(154, -1, -1);

                    }
                    // At 600 updates near lava the object is destroyed with cause code 3 and the
                    // method returns at once, so no charm, dialog or control logic runs for it
                    // this update.
                    if (AdventuresCore.PlayerLavaTimer == 600)
                    {
                        ObjectsCore.DestroyObject(woi, 3); // Deadly Lava
                        return;
                    }
                }
                else
                {
                    // Away from lava the timer falls by one per update and stops at 0. Leaving at
                    // 450 and coming back therefore resumes from a lower value rather than from
                    // zero.
                    if (AdventuresCore.PlayerLavaTimer > 0)
                    {
                        AdventuresCore.PlayerLavaTimer--;
                    }
                }
                // Smoke thresholds are 120, 240, 360 and 480; for a timer of 300 only i3 = 1 and 2
                // pass, so at most two particles appear. Each passing level also needs a random
                // draw below 4 from Rand(1, 9).
                for (int i3 = 1; i3 <= 4; i3++)
                {
                    if (AdventuresCore.PlayerLavaTimer > i3 * 120 && GameMath.Rand(1, 9) < 4)
                    {
                        // The particle kind is i3 / 2 in integer division, giving 0, 1, 1, 2 for
                        // levels 1 to 4. The depth argument is -woi.Y because level Y maps onto
                        // negative engine Z, as elsewhere in this file.
                        QuaveRia.Particles.AddParticle(i3 / 2, woi.X + GameMath.Rnd(-0.1f, 0.1f), 0.5f, -woi.Y + GameMath.Rnd(-0.1f, 0.1f), 0, 0.2f, GameMath.Rnd(-0.012f, 0.012f), GameMath.Rnd(0, 0.12f), GameMath.Rnd(-0.012f, 0.012f), 5, 0.01f, 0, 0, 0, 35, 3, 255, 255, 255);
                    }
                }
            }

            // While charm 3 is open, the level cursor is hidden each update and the method
            // returns, so dialogs and ControlPlayerIngame are skipped while it is shown.
            if (AdventuresCore.CurrentCharm == 3)
            {
                // Spy-Glass

                BlitzEngine.Blitz3D.HideEntity(AdventuresCore.LevelCursor);

                // Only a click while the mouse mode is Responsive closes the charm; clicks in any
                // other mode are ignored and the charm stays open.
                if (Player.Mouse1 || Player.Mouse2)
                {
                    if (Player.MouseGameMode == Player.MouseGameModes.Responsive)
                    {
                        BlitzEngine.Blitz3D.ShowEntity(AdventuresCore.LevelCursor);
                        // Closing restores the cursor, clears CurrentCharm, turns the menu icons
                        // on and removes icon 1. Switching the mouse to NonResponsive keeps the
                        // closing click from also driving the mouse switch in ControlPlayerIngame,
                        // which runs only in Responsive mode, until something sets the mode back.
                        AdventuresCore.CurrentCharm = 0;
                        MenuIcons.TurnOnIcons();
                        MenuIcons.DeleteIcon(1);
                        Player.MouseGameMode = Player.MouseGameModes.NonResponsive;
                        Menu.Menu.AutoGlowGem();
                    }
                }

                return;
            }

            // Charm 4 shows eight map pieces that drift against the mouse. Like charm 3, it hides
            // the cursor and returns, so no player control runs while it is open.
            if (AdventuresCore.CurrentCharm == 4)
            {
                // Map

                // Adjust map pieces to mouse movements
                float np;
                float nq;
                // np and nq are the mouse position as a fraction of the screen, shifted to run
                // from -0.5 at the left or top edge to +0.5 at the right or bottom; the screen
                // centre gives 0.
                np = ((float)BlitzEngine.Blitz3D.MouseX() / (float)Player.GfxWidth - 0.5f);
                nq = ((float)BlitzEngine.Blitz3D.MouseY() / (float)Player.GfxHeight - 0.5f);
                for (int ii = 0; ii <= 7; ii++)
                {
                    // The pieces form a 4 by 2 grid: ii % 4 picks the column at x -3, -1, 1, 3 and
                    // ii / 4 picks the row at y 1 or -1. The mouse term adds up to plus or minus
                    // 2; with the mouse at the right edge (np 0.5), piece 5 sits at x = 2 - 3 + 2
                    // = 1 instead of -1. The mouse Y term is negated because screen Y grows
                    // downward.
                    BlitzEngine.Blitz3D.PositionEntity(MenuDefine.MapPieceEntity[ii], np * 4 - 3 + 2 * (ii % 4), -nq * 4 + 1 - 2 * (ii / 4), 5f);
                }

                BlitzEngine.Blitz3D.HideEntity(AdventuresCore.LevelCursor);

                if (Player.Mouse1 || Player.Mouse2)
                {
                    if (Player.MouseGameMode == Player.MouseGameModes.Responsive)
                    {
                        BlitzEngine.Blitz3D.ShowEntity(AdventuresCore.LevelCursor);
                        AdventuresCore.CurrentCharm = 0;
                        MenuIcons.TurnOnIcons();
                        MenuIcons.DeleteIcon(1);
                        Player.MouseGameMode = Player.MouseGameModes.NonResponsive;
                        for (int ii = 0; ii <= 7; ii++)
                        {
                            // On closing, each piece goes back to its rest grid position without
                            // the mouse offset, is pushed to depth 10 and is made fully
                            // transparent, so the map vanishes without being deleted.
                            BlitzEngine.Blitz3D.PositionEntity(MenuDefine.MapPieceEntity[ii], -3 + 2 * (ii % 4), 1 - 2 * (ii / 4), 10f);
                            BlitzEngine.Blitz3D.EntityAlpha(MenuDefine.MapPieceEntity[ii], 0);
                        }
                    }
                }

                return;
            }

            // During a dialog exchange the player takes no input. It and the dialog partners are
            // turned to face each other, and ControlPlayerIngame is skipped.
            if (AdventuresCore.GameMode == AdventuresCore.GameStates.DialogInterchange)
            {
                if (WAPlayer.Menu.MenuDefine.DialogObject1 >= 0)
                {
                    // DialogObject1 is a GameObjects index, and a negative value means none. The
                    // object at index i is turned along the vector from woi toward that partner at
                    // rate 4.
                    ObjectsCore.TurnObjectTowardDirection(i, QuaveRia.ObjectsWOITypeDefine.GameObjects[WAPlayer.Menu.MenuDefine.DialogObject1].X - woi.X,
                        QuaveRia.ObjectsWOITypeDefine.GameObjects[WAPlayer.Menu.MenuDefine.DialogObject1].Y - woi.Y, 4, 0);
                }
                if (WAPlayer.Menu.MenuDefine.DialogObject2 >= 0)
                {
                    // For object types 290 and 380, the direction passed runs from the player
                    // toward DialogObject2, the opposite of the direction used for every other
                    // type. Both cases pass the partner's negated YawAdjust, truncated to int.
                    if (QuaveRia.ObjectsWOITypeDefine.GameObjects[WAPlayer.Menu.MenuDefine.DialogObject2].ObjType == 290 || QuaveRia.ObjectsWOITypeDefine.GameObjects[WAPlayer.Menu.MenuDefine.DialogObject2].ObjType == 380)
                    {
                        ObjectsCore.TurnObjectTowardDirection(WAPlayer.Menu.MenuDefine.DialogObject2, -woi.X + QuaveRia.ObjectsWOITypeDefine.GameObjects[WAPlayer.Menu.MenuDefine.DialogObject2].X,
                            -woi.Y + QuaveRia.ObjectsWOITypeDefine.GameObjects[WAPlayer.Menu.MenuDefine.DialogObject2].Y, 4, (int)-QuaveRia.ObjectsWOITypeDefine.GameObjects[WAPlayer.Menu.MenuDefine.DialogObject2].YawAdjust);
                    }
                    else
                    {
                        ObjectsCore.TurnObjectTowardDirection(WAPlayer.Menu.MenuDefine.DialogObject2, woi.X - QuaveRia.ObjectsWOITypeDefine.GameObjects[WAPlayer.Menu.MenuDefine.DialogObject2].X,
                            woi.Y - QuaveRia.ObjectsWOITypeDefine.GameObjects[WAPlayer.Menu.MenuDefine.DialogObject2].Y, 4, (int)-QuaveRia.ObjectsWOITypeDefine.GameObjects[WAPlayer.Menu.MenuDefine.DialogObject2].YawAdjust);
                    }

                }

                // Once the player stands still, it switches to looping sequence 10 at a slow
                // speed; the CurrentAnim check keeps the sequence from restarting every update.
                if (woi.MovementTimer == 0 && woi.CurrentAnim != 10)
                {
                    BlitzEngine.Blitz3D.Animate(BlitzEngine.Blitz3D.GetChild(woi.Entity, 3), 1, 0.05f, 10, 0);
                    woi.CurrentAnim = 10;
                }
            }
            else
            {
                // Normal play: death, ending, freeze, talking, keyboard and mouse control all go
                // through this call.
                ControlPlayerIngame(i, level, woi);
            }
        }

        /// <summary>
        /// Handles one update of player control. It returns early from each death state, from the
        /// ending phase and from a running freeze countdown, so the later sections run only when
        /// none of those apply. Its results are left in shared state: move goals,
        /// PlayerControlMode, the talk target and the LevelCursor's position, colour, scale and
        /// texture cell.
        /// </summary>
        private void ControlPlayerIngame(int i, Level level, QuaveRia.ObjectsWOITypeDefine.WOI woi)
        {
            bool MouseGround;
            int tx;
            int ty;
            /* Control player for ingame modes */

            // ### Dying animations

            if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Dead == 1)
            {
                // The texture row is PlayerTextureBody - 1, so PlayerTextureBody must be at least
                // 1 and within the StinkerTexture table; this death uses column 4.
                BlitzEngine.Blitz3D.EntityTexture(BlitzEngine.Blitz3D.GetChild(QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Entity, 3),
                    QuaveRia.GlobalGraphicsDefine.StinkerTexture[AdventuresCore.PlayerTextureBody - 1, 4], 0, 0);

                // DeadTimer drives the whole sequence: the object spins and rises up to timer 99,
                // vanishes at 100, and the level is lost at 150.
                QuaveRia.ObjectsWOITypeDefine.GameObjects[i].DeadTimer = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].DeadTimer + 1;
                // At 10 degrees and 0.015 units per update, the 99 steps give about 2.75 turns and
                // a rise of about 1.49.
                if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i].DeadTimer < 100)
                {
                    QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Yaw = (QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Yaw + 10) % 360;
                    QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Z = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Z + 0.015f;
                }
                // At exactly 100 the model is hidden and Active is set to 0. A ring of particles
                // is emitted and attached objects are hidden.
                if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i].DeadTimer == 100)
                {

                    BlitzEngine.Blitz3D.HideEntity(QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Entity); QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Active = 0;

                    // Steps of 2 from 0 to 360 inclusive give 181 particles. Each is pushed
                    // outward along its angle with a random strength o between 0.7 and 1.5, and
                    // has an acceleration of the opposite sign that slows it down.
                    for (int i3 = 0; i3 <= 360; i3 += 2)
                    {
                        float o = GameMath.Rnd(0.7f, 1.5f);
                        QuaveRia.Particles.AddParticle(GameMath.Rand(16, 23), QuaveRia.ObjectsWOITypeDefine.GameObjects[i].X, QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Z + 0.5f, -QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Y, 0, 0.4f, o * 0.12f * GameMath.Sin(i3), 0, o * 0.12f * GameMath.Cos(i3), 5, 0.001f, -o * 0.0021f * GameMath.Sin(i3), 0, -o * 0.0021f * GameMath.Cos(i3), 75, 3, 255, 255, 255);
                    }
                    // Every object whose Parent is i is hidden, except the one recorded as
                    // GameObjects[i].Child, which is animated below instead.
                    for (int i2 = 0; i2 < QuaveRia.ObjectsWOITypeDefine.NofObjects; i2++)
                    {
                        if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i2].Parent == i)
                        {
                            if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Child != i2)
                            {
                                BlitzEngine.Blitz3D.HideEntity(QuaveRia.ObjectsWOITypeDefine.GameObjects[i2].Entity);
                            }
                        }
                    }

                }
                // The loss comes 50 updates after the burst. The camera position is stored first,
                // with Y negated into engine Z, so AdventureLost has the place of death.
                if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i].DeadTimer == 150)
                {
                    // A LevelTimer of 1000000000 or more marks the ending phase handled further
                    // down; in that phase a death does not call AdventureLost.
                    if (QuaveRia.GlobalDefines.LevelTimer < 1000000000)
                    {
                        AdventuresCore.AdventureLostCameraX = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].X;
                        AdventuresCore.AdventureLostCameraY = -QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Y;
                        AdventuresCore.AdventureLostCameraZ = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Z;

                        AdventuresCore.AdventureLost();
                    }

                }

                // A negative Child means nothing is attached; otherwise the attached object is
                // detached and animated here.
                if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Child >= 0)
                {
                    if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i].DeadTimer == 100)
                    {
                        // The child's ObjType is zeroed once, at the moment the body disappears.
                        QuaveRia.ObjectsWOITypeDefine.GameObjects[QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Child].ObjType = 0;
                    }
                    // After 100, the child turns 4 degrees per update with Roll2 held at -40 and
                    // sinks 0.005 per update.
                    if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i].DeadTimer > 100)
                    {
                        QuaveRia.ObjectsWOITypeDefine.GameObjects[QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Child].Yaw = (QuaveRia.ObjectsWOITypeDefine.GameObjects[QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Child].Yaw + 4) % 360;
                        QuaveRia.ObjectsWOITypeDefine.GameObjects[QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Child].Roll2 = -40;
                        // ObjData[0] of the child holds an engine entity handle. Its world
                        // position is copied back into the child's X and Y, with engine Z negated
                        // to give level Y, so the record follows the entity.
                        BlitzEngine.Entity child_ent = new BlitzEngine.Entity((IntPtr)QuaveRia.ObjectsWOITypeDefine.GameObjects[QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Child].ObjData[0]);
                        QuaveRia.ObjectsWOITypeDefine.GameObjects[QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Child].X = BlitzEngine.Blitz3D.EntityX(child_ent, true);
                        QuaveRia.ObjectsWOITypeDefine.GameObjects[QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Child].Y = -BlitzEngine.Blitz3D.EntityZ(child_ent, true);
                        QuaveRia.ObjectsWOITypeDefine.GameObjects[QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Child].Z = QuaveRia.ObjectsWOITypeDefine.GameObjects[QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Child].Z - 0.005f;
                    }
                }

                return;
            }

            // Dead 2 emits one particle per update and calls AdventureLost at DeadTimer 200, later
            // than the other death codes. It changes neither texture nor animation.
            if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Dead == 2)
            {
                // Destroyed by Dust Device
                QuaveRia.ObjectsWOITypeDefine.GameObjects[i].DeadTimer = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].DeadTimer + 1;
                // Turns the object toward direction (0, 1) at rate 4 each update, so it settles on
                // one heading while the effect plays.
                ObjectsCore.TurnObjectTowardDirection(i, 0, 1, 4, 0);
                float o = GameMath.Rnd(0.1f, 0.2f);
                // Rand(0, 90) * 4 gives an angle that is a multiple of 4 between 0 and 360 for the
                // particle's outward direction.
                int op = GameMath.Rand(0, 90) * 4;
                QuaveRia.Particles.AddParticle(0, QuaveRia.ObjectsWOITypeDefine.GameObjects[i].X + GameMath.Rnd(-0.1f, 0.1f), QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Z + 0.5f, -QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Y + GameMath.Rnd(-0.1f, 0f), 0, 0.4f, o * 0.12f * GameMath.Sin(op), 0.03f, o * 0.12f * GameMath.Cos(op), 5, 0.001f, -o * 0.0021f * GameMath.Sin(op), 0, -o * 0.0021f * GameMath.Cos(op), 75, 3, 255, 255, 255);

                // Same loss routine as the other death codes, skipped in the ending phase.
                if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i].DeadTimer == 200)
                {
                    if (QuaveRia.GlobalDefines.LevelTimer < 1000000000)
                    {
                        AdventuresCore.AdventureLostCameraX = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].X;
                        AdventuresCore.AdventureLostCameraY = -QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Y;
                        AdventuresCore.AdventureLostCameraZ = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Z;

                        AdventuresCore.AdventureLost();
                    }

                }

                return;
            }

            // Dead 3 resets Yaw to 0 and swaps the body texture to column 1 of the same
            // StinkerTexture row, so PlayerTextureBody follows the same range rule as in Dead 1.
            if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Dead == 3)
            {
                // Destroyed by Shock Ball
                QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Yaw = 0;
                BlitzEngine.Blitz3D.EntityTexture(BlitzEngine.Blitz3D.GetChild(QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Entity, 3),
                    QuaveRia.GlobalGraphicsDefine.StinkerTexture[AdventuresCore.PlayerTextureBody - 1, 1], 0, 0);

                QuaveRia.ObjectsWOITypeDefine.GameObjects[i].DeadTimer = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].DeadTimer + 1;
                // For the first 18 updates the object tips one pitch unit per update, drops 0.06
                // and slides 0.008 in Y. The 18 steps give a total drop of 1.08 and a slide of
                // 0.144.
                if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i].DeadTimer <= 18)
                {
                    QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Pitch2 = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Pitch2 + 1;
                    QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Z = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Z - 0.06f;
                    QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Y = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Y + 0.008f;
                }
                else
                {
                    // After that it keeps sinking slowly at 0.002 per update until the loss at
                    // DeadTimer 150.
                    QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Z = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Z - 0.002f;
                }

                if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i].DeadTimer == 150)
                {
                    if (QuaveRia.GlobalDefines.LevelTimer < 1000000000)
                    {
                        AdventuresCore.AdventureLostCameraX = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].X;
                        AdventuresCore.AdventureLostCameraY = -QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Y;
                        AdventuresCore.AdventureLostCameraZ = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Z;

                        AdventuresCore.AdventureLost();
                    }
                }

                // Unlike Dead 1, the child is handled from the first update. Its type is zeroed,
                // it turns 0.5 degrees per update, and its position follows its entity from
                // ObjData[0].
                if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Child >= 0)
                {
                    QuaveRia.ObjectsWOITypeDefine.GameObjects[QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Child].ObjType = 0;
                    QuaveRia.ObjectsWOITypeDefine.GameObjects[QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Child].Yaw = (QuaveRia.ObjectsWOITypeDefine.GameObjects[QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Child].Yaw + (float)0.5) % 360;
                    QuaveRia.ObjectsWOITypeDefine.GameObjects[QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Child].Roll2 = -40;
                    BlitzEngine.Entity child_ent = new BlitzEngine.Entity((IntPtr)QuaveRia.ObjectsWOITypeDefine.GameObjects[QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Child].ObjData[0]);
                    QuaveRia.ObjectsWOITypeDefine.GameObjects[QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Child].X = BlitzEngine.Blitz3D.EntityX(child_ent, true);
                    QuaveRia.ObjectsWOITypeDefine.GameObjects[QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Child].Y = -BlitzEngine.Blitz3D.EntityZ(child_ent, true);
                    // The child sinks 0.02 per update only while above -0.2, so it stops at the
                    // first value at or below -0.2. Starting from 0, that takes about 10 updates,
                    // give or take float rounding.
                    if (QuaveRia.ObjectsWOITypeDefine.GameObjects[QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Child].Z > -0.2f)
                    {
                        QuaveRia.ObjectsWOITypeDefine.GameObjects[QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Child].Z = QuaveRia.ObjectsWOITypeDefine.GameObjects[QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Child].Z - 0.02f;
                    }
                }

                return;
            }

            // Dead 4 uses the smoked texture instead of a StinkerTexture entry, so it does not
            // depend on PlayerTextureBody.
            if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Dead == 4)
            {
                // Destroyed by Dust Devil

                BlitzEngine.Blitz3D.EntityTexture(BlitzEngine.Blitz3D.GetChild(QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Entity, 3),
                    QuaveRia.GlobalGraphicsDefine.StinkerSmokedTexture, 0, 0);

                QuaveRia.ObjectsWOITypeDefine.GameObjects[i].DeadTimer = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].DeadTimer + 1;
                if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i].DeadTimer <= 18)
                {
                    QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Pitch2 = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Pitch2 + 1;

                    // The tile under the object sets the sinking speed for the first 18 updates:
                    // 0.03 per update on value 5, 0.006 otherwise. The floored X and Y index
                    // LevelTileLogic directly, so the object must be inside the level when it dies
                    // this way.
                    if (AdventuresCore.LevelTileLogic[(int)GameMath.Floor(QuaveRia.ObjectsWOITypeDefine.GameObjects[i].X), (int)GameMath.Floor(QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Y)] == 5)
                    {
                        QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Z = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Z - 0.0300f;
                    }
                    else
                    {
                        QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Z = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Z - 0.006f;
                    }

                }
                // This extra 0.002 applies on every update. On lava the first 18 updates drop
                // 0.032 each, 0.576 in total, and then 0.002 per update.
                QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Z = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Z - 0.002f;

                if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i].DeadTimer == 150)
                {
                    if (QuaveRia.GlobalDefines.LevelTimer < 1000000000)
                    {
                        AdventuresCore.AdventureLostCameraX = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].X;
                        AdventuresCore.AdventureLostCameraY = -QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Y;
                        AdventuresCore.AdventureLostCameraZ = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Z;

                        AdventuresCore.AdventureLost();
                    }
                }

                // Two particles per update: one of kind 24 to 26 scattered up to 0.4 around the
                // object at ground height, and one of kind 2 at its exact position.
                QuaveRia.Particles.AddParticle(GameMath.Rand(24, 26), QuaveRia.ObjectsWOITypeDefine.GameObjects[i].X + GameMath.Rnd(-0.4f, 0.4f), 0,
                    -QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Y + GameMath.Rnd(-0.4f, 0.4f), 0, 0.4f, GameMath.Rnd(-0.012f, 0.012f), GameMath.Rnd(0f, 0.12f), GameMath.Rnd(-0.012f, 0.012f), 5, 0.01f, 0, 0, 0, 35, 3, 255, 255, 255);

                QuaveRia.Particles.AddParticle(2, QuaveRia.ObjectsWOITypeDefine.GameObjects[i].X, 0, -QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Y, 0, 0.5f, GameMath.Rnd(-0.012f, 0.012f), GameMath.Rnd(0f, 0.12f), GameMath.Rnd(-0.012f, 0.012f), 5, 0.01f, 0, 0, 0, 35, 3, 255, 255, 255);

                // The child's type, slow turn, Roll2 and entity-driven X and Y are handled as in
                // Dead 3.
                if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Child >= 0)
                {
                    QuaveRia.ObjectsWOITypeDefine.GameObjects[QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Child].ObjType = 0;
                    QuaveRia.ObjectsWOITypeDefine.GameObjects[QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Child].Yaw = (QuaveRia.ObjectsWOITypeDefine.GameObjects[QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Child].Yaw + (float)0.5) % 360;
                    QuaveRia.ObjectsWOITypeDefine.GameObjects[QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Child].Roll2 = -40;
                    BlitzEngine.Entity child_ent = new BlitzEngine.Entity((IntPtr)QuaveRia.ObjectsWOITypeDefine.GameObjects[QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Child].ObjData[0]);
                    QuaveRia.ObjectsWOITypeDefine.GameObjects[QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Child].X = BlitzEngine.Blitz3D.EntityX(child_ent, true);
                    QuaveRia.ObjectsWOITypeDefine.GameObjects[QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Child].Y = -BlitzEngine.Blitz3D.EntityZ(child_ent, true);
                    QuaveRia.ObjectsWOITypeDefine.GameObjects[QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Child].Z = QuaveRia.ObjectsWOITypeDefine.GameObjects[QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Child].Z - 102;
                }

                return;
            }

            // Dead 5 only counts DeadTimer and triggers the loss at 150. This branch changes no
            // position, texture or animation.
            if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Dead == 5)
            {
                // Standing directly in the destruction of Veggietable... 

                QuaveRia.ObjectsWOITypeDefine.GameObjects[i].DeadTimer = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].DeadTimer + 1;
                if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i].DeadTimer == 150)
                {
                    if (QuaveRia.GlobalDefines.LevelTimer < 1000000000)
                    {
                        AdventuresCore.AdventureLostCameraX = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].X;
                        AdventuresCore.AdventureLostCameraY = -QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Y;
                        AdventuresCore.AdventureLostCameraZ = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Z;

                        AdventuresCore.AdventureLost();
                    }
                }

                return;
            }

            // The ending phase: once LevelTimer reaches 1000000000, the player only plays scripted
            // animations and the method returns, so no input is handled.
            if (QuaveRia.GlobalDefines.LevelTimer >= 1000000000)
            {
                // Ending animations for foamstones

                if (QuaveRia.GlobalDefines.LevelTimer > 1000001000 && QuaveRia.GlobalDefines.LevelTimer < 1000002000)
                {
                    // From 1000001001 to 1000001999 the player loops sequence 12 at speed 0.3 and
                    // turns 2 degrees per update. The CurrentAnim check stops the sequence
                    // restarting every update.
                    if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i].CurrentAnim != 12)
                    {
                        BlitzEngine.Blitz3D.Animate(BlitzEngine.Blitz3D.GetChild(QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Entity, 3), 1, 0.300f, 12, 0);
                    }
                    QuaveRia.ObjectsWOITypeDefine.GameObjects[i].CurrentAnim = 12;
                    QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Yaw = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Yaw + 2;
                }
                // Before and after that window (up to 1000000999, and from 1000002001 to
                // 1000002999) sequence 10 loops slowly. The boundary values 1000000000, 1000001000
                // and 1000002000, and anything from 1000003000 up, match no window, so the last
                // animation keeps running.
                if (QuaveRia.GlobalDefines.LevelTimer > 1000002000 && QuaveRia.GlobalDefines.LevelTimer < 1000003000)
                {
                    if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i].CurrentAnim != 10)
                    {
                        BlitzEngine.Blitz3D.Animate(BlitzEngine.Blitz3D.GetChild(QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Entity, 3), 1, 0.050f, 10, 0);
                    }
                    QuaveRia.ObjectsWOITypeDefine.GameObjects[i].CurrentAnim = 10;
                }
                if (QuaveRia.GlobalDefines.LevelTimer > 1000000000 && QuaveRia.GlobalDefines.LevelTimer < 1000001000)
                {
                    if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i].CurrentAnim != 10)
                    {
                        BlitzEngine.Blitz3D.Animate(BlitzEngine.Blitz3D.GetChild(QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Entity, 3), 1, 0.050f, 10, 0);
                    }
                    QuaveRia.ObjectsWOITypeDefine.GameObjects[i].CurrentAnim = 10;
                }


                return;
            }

            // Frozen counts away from -1000 by one per update (see the alert and wait steps
            // below), so this value is reached 180 updates after an alert from Frozen -1. The
            // object is then destroyed with cause code 4, and with no return the rest of the
            // method still runs.
            if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Frozen == -1180)
            {
                // -1000 - 180
                ObjectsCore.DestroyObject(woi, 4); // Crystal-Meditation
            }

            // Frozen values 1, -1 and 10001 start an alert. Each is scaled into a countdown that
            // the waiting step below runs down by one per update.
            if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Frozen == 1 || QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Frozen == 10001 || QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Frozen == -1)
            {
                // Get Alerted
                if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Frozen == 10001)
                {
                    // 10001 becomes 11000, which counts down to 10002 and is released after 8998
                    // updates.
                    QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Frozen = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Frozen + 999;
                }
                else
                {
                    // 1 becomes 1000, released at 2 after 998 updates. -1 becomes -1000, which
                    // counts away from zero until the -1180 check above destroys the object.
                    QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Frozen = 1000 * QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Frozen;
                }
                // Setting the move goal to TileX2/TileY2 stops any walk at the tile already being
                // entered, and the talk target is dropped.
                QuaveRia.ObjectsWOITypeDefine.GameObjects[i].MoveXGoal = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileX2;
                QuaveRia.ObjectsWOITypeDefine.GameObjects[i].MoveYGoal = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileY2;
                AdventuresCore.PlayerTalkToGoalObject = -1;
                // Sequence 11 plays once at speed 1; the alert sound is placed at the object's X
                // and Y, truncated to int.
                BlitzEngine.Blitz3D.Animate(BlitzEngine.Blitz3D.GetChild(QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Entity, 3), 3, 1f, 11, 0);
                Sound.PlaySoundFX(85, (int)QuaveRia.ObjectsWOITypeDefine.GameObjects[i].X, (int)QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Y);
            }
            // Release values 2 and 10002 end the freeze. Frozen returns to 0, the idle sequence 10
            // restarts, and control continues normally in this same update.
            if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Frozen == 2 || QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Frozen == 10002)
            {
                // Get Released - End talking animation
                QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Frozen = 0;
                QuaveRia.ObjectsWOITypeDefine.GameObjects[i].CurrentAnim = 10;
                BlitzEngine.Blitz3D.Animate(BlitzEngine.Blitz3D.GetChild(QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Entity, 3), 1, 0.050f, 10, 0);
            }
            // Any value above 2 or below 0 is still counting, including a value just set by an
            // alert, which is already decremented in the update that set it. Each such update
            // forces icons on and control mode Idle, then returns, so the player cannot act until
            // release.
            if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Frozen > 2 || QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Frozen < 0)
            {
                // Waiting to be released
                QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Frozen = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Frozen - 1;
                MenuIcons.TurnOnIcons();
                AdventuresCore.PlayerControlMode = AdventuresCore.PlayerControlModes.Idle;
                return;
            }

            // PlayerTalkToGoalObject holds the index of an object the player is walking to in
            // order to talk; -1 means none and -2 means the walk should be cancelled.
            if (AdventuresCore.PlayerTalkToGoalObject >= 0)
            {
                // The walk is abandoned if the target is moving, has Talkable 0, has Active below
                // 1001 or is frozen; the resulting -2 is handled just below.
                if (QuaveRia.ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerTalkToGoalObject].MovementTimer != 0 || QuaveRia.ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerTalkToGoalObject].Talkable == 0 || QuaveRia.ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerTalkToGoalObject].Active < 1001 || QuaveRia.ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerTalkToGoalObject].Frozen != 0)
                {
                    AdventuresCore.PlayerTalkToGoalObject = -2;
                }
                else if (Math.Abs(QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileX2 - QuaveRia.ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerTalkToGoalObject].TileX) < 2)
                {
                    // Reaching the target means the player's TileX2/TileY2 is within one tile of
                    // the target's TileX/TileY on both axes, so diagonal neighbours count.
                    if (Math.Abs(QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileY2 - QuaveRia.ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerTalkToGoalObject].TileY) < 2)
                    {
                        // PLAYER REACHED AND TALKS

                        if (QuaveRia.ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerTalkToGoalObject].Talkable > 0 && QuaveRia.ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerTalkToGoalObject].Talkable < 10001)
                        {

                            // #### OLD TALKABLE (Below 10000) ######

                            int tsound = 0;
                            // DefensePower picks the greeting sound: 0 to 9 map to 190 to 199, 10
                            // to 18 to 50 to 58, 19 to 21 to 74 to 76, and 22 to 33 to fixed ids.
                            // Any other value leaves tsound at 0, which is then played as is.
                            switch (QuaveRia.ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerTalkToGoalObject].DefensePower)
                            {
                                case 0:
                                case 1:
                                case 2:
                                case 3:
                                case 4:
                                case 5:
                                case 6:
                                case 7:
                                case 8:
                                case 9:
                                    tsound = 190 + QuaveRia.ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerTalkToGoalObject].DefensePower;
                                    break;
                                case 10:
                                case 11:
                                case 12:
                                case 13:
                                case 14:
                                case 15:
                                case 16:
                                case 17:
                                case 18:
                                    tsound = 40 + QuaveRia.ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerTalkToGoalObject].DefensePower;
                                    break;
                                case 19:
                                case 20:
                                case 21:
                                    tsound = 55 + QuaveRia.ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerTalkToGoalObject].DefensePower;
                                    break;
                                case 22:
                                    tsound = 141;
                                    break;
                                case 23:
                                    tsound = 145;
                                    break;
                                case 24:
                                    tsound = 149;
                                    break;
                                case 25:
                                    tsound = 86;
                                    break;
                                case 26:
                                    tsound = 107;
                                    break;
                                case 27:
                                    tsound = 87;
                                    break;
                                case 28:
                                    tsound = 113;
                                    break;
                                case 29:
                                    tsound = 114;
                                    break;
                                case 30:
                                    tsound = 104;
                                    break;
                                case 31:
                                    tsound = 187;
                                    break;
                                case 32:
                                    tsound = 188;
                                    break;
                                case 33:
                                    tsound = 189;
                                    break;
                            }
                            // In episodes 2 and 3 every old-style talker plays sound 169, and the
                            // table result goes unused.
                            if (GlobalDefines.WAEpisode == Episodes.Episode2 || GlobalDefines.WAEpisode == Episodes.Episode3)
                            {
                                Sound.PlaySoundFX(169, -1, -1);
                            }
                            else
                            {
                                Sound.PlaySoundFX(tsound, -1, -1);
                            }
                            // Type 330 also plays sound 11 on top of the greeting.
                            if (QuaveRia.ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerTalkToGoalObject].ObjType == 330)
                            {
                                Sound.PlaySoundFX(11, -1, -1);
                            }

                            // Talkable values from 1 to 10000 are passed to StartDialog unchanged.
                            Menu.MenuDialog.StartDialog(QuaveRia.ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerTalkToGoalObject].Talkable, -1, false);

                            // The camera shifts half way toward the partner and pulls back. With
                            // the target at (10, 4) and the player at (6, 8), CameraAddX is 2 and
                            // CameraAddZ is -(4 - 8) / 2 + 7 = 9, with CameraAddY at -5.
                            Level.CameraAddX = (QuaveRia.ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerTalkToGoalObject].X - QuaveRia.ObjectsWOITypeDefine.GameObjects[i].X) / 2;
                            Level.CameraAddZ = -(QuaveRia.ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerTalkToGoalObject].Y - QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Y) / 2 + 7;
                            Level.CameraAddY = -5;

                            // Both dialog slots point at the same object, so in the dialog state
                            // the player faces it and it is turned according to its type.
                            Menu.MenuDefine.DialogObject1 = AdventuresCore.PlayerTalkToGoalObject;
                            Menu.MenuDefine.DialogObject2 = AdventuresCore.PlayerTalkToGoalObject;
                        }
                        else if (QuaveRia.ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerTalkToGoalObject].Talkable >= 10001)
                        {
                            // ### NEW TALKABLE ####

                            Menu.MenuDialog.StartDialog(QuaveRia.ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerTalkToGoalObject].Talkable - 10000, -1, false);
                            // Values from 10001 up are shifted down by 10000 before StartDialog,
                            // so 10005 opens dialog 5. Only DialogObject1 is set, and the camera
                            // offsets are left alone.
                            Menu.MenuDefine.DialogObject1 = AdventuresCore.PlayerTalkToGoalObject;
                            Sound.PlaySoundFX(176, -1, -1);
                        }

                        // Whether or not a dialog started, the target is cleared through -2 so the
                        // walk goal is reset next.
                        AdventuresCore.PlayerTalkToGoalObject = -2;
                    }
                }
            }
            // Resets the walk goal to the tile being entered, so the player stops after its
            // current step, and marks the talk goal empty.
            if (AdventuresCore.PlayerTalkToGoalObject == -2)
            {
                // PLAYER GETTING BACK DONE (TALK)
                QuaveRia.ObjectsWOITypeDefine.GameObjects[i].MoveXGoal = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileX2;
                QuaveRia.ObjectsWOITypeDefine.GameObjects[i].MoveYGoal = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileY2;
                AdventuresCore.PlayerTalkToGoalObject = -1;
            }

            // MouseHeld is updated later in this method, so 0 here means no button was down in the
            // previous update. Only the first update of a right click toggles the spell; holding
            // the button does not toggle it again.
            if (Player.Mouse2 && AdventuresCore.MouseHeld == 0 && AdventuresCore.CurrentSpell >= 0 && AdventuresCore.CurrentSpellPower > 0)
            {
                // Switch Magic OFF
                Menu.Menu.ToggleSpell();
            }


            // Keyboard movement
            if (Player.KeyboardMode == Player.KeyboardModes.MouseAndKeyboard && AdventuresCore.PlayerControlMode == AdventuresCore.PlayerControlModes.Idle && AdventuresCore.GameMode == AdventuresCore.GameStates.InGame && QuaveRia.ObjectsWOITypeDefine.GameObjects[i].MovementTimer == 0 &&
                (!BlitzEngine.Blitz3D.KeyDown(Keys.LeftAlt) || !BlitzEngine.Blitz3D.KeyDown(Keys.RightAlt) || Player.MidnightVault != 5))
            {
                // DirectInput
                int DIXMove;
                int DIYMove;
                DIXMove = 0;
                DIYMove = 0;
                // Diagonals are tested before single directions, so Up with Left gives (-1, -1)
                // rather than Up alone. Number pad, arrow and W/A/S/D keys are equivalent, and
                // only the first matching case is used.
                if (BlitzEngine.Blitz3D.KeyDown(Keys.Num7) || (BlitzEngine.Blitz3D.KeyDown(Keys.Up) && BlitzEngine.Blitz3D.KeyDown(Keys.Left)) || (BlitzEngine.Blitz3D.KeyDown(Keys.W) && BlitzEngine.Blitz3D.KeyDown(Keys.A)))
                {
                    DIXMove = -1;
                    DIYMove = -1;
                }
                else if (BlitzEngine.Blitz3D.KeyDown(Keys.Num9) || (BlitzEngine.Blitz3D.KeyDown(Keys.Up) && BlitzEngine.Blitz3D.KeyDown(Keys.Right)) || (BlitzEngine.Blitz3D.KeyDown(Keys.W) && BlitzEngine.Blitz3D.KeyDown(Keys.D)))
                {
                    DIXMove = 1;
                    DIYMove = -1;
                }
                else if (BlitzEngine.Blitz3D.KeyDown(Keys.Num1) || (BlitzEngine.Blitz3D.KeyDown(Keys.Down) && BlitzEngine.Blitz3D.KeyDown(Keys.Left)) || (BlitzEngine.Blitz3D.KeyDown(Keys.S) && BlitzEngine.Blitz3D.KeyDown(Keys.A)))
                {
                    DIXMove = -1;
                    DIYMove = 1;
                }
                else if (BlitzEngine.Blitz3D.KeyDown(Keys.Num3) || (BlitzEngine.Blitz3D.KeyDown(Keys.Right) && BlitzEngine.Blitz3D.KeyDown(Keys.Down)) || (BlitzEngine.Blitz3D.KeyDown(Keys.D) && BlitzEngine.Blitz3D.KeyDown(Keys.S)))
                {
                    DIXMove = 1;
                    DIYMove = 1;
                }
                else if (BlitzEngine.Blitz3D.KeyDown(Keys.Num8) || BlitzEngine.Blitz3D.KeyDown(Keys.Up) || BlitzEngine.Blitz3D.KeyDown(Keys.W))
                {
                    DIXMove = 0;
                    DIYMove = -1;
                }
                else if (BlitzEngine.Blitz3D.KeyDown(Keys.Right) || BlitzEngine.Blitz3D.KeyDown(Keys.Num6) || BlitzEngine.Blitz3D.KeyDown(Keys.D))
                {
                    DIXMove = 1;
                    DIYMove = 0;
                }
                else if (BlitzEngine.Blitz3D.KeyDown(Keys.Down) || BlitzEngine.Blitz3D.KeyDown(Keys.Num2) || BlitzEngine.Blitz3D.KeyDown(Keys.S))
                {
                    DIXMove = 0;
                    DIYMove = 1;
                }
                else if (BlitzEngine.Blitz3D.KeyDown(Keys.Left) || BlitzEngine.Blitz3D.KeyDown(Keys.Num4) || BlitzEngine.Blitz3D.KeyDown(Keys.A))
                {
                    DIXMove = -1;
                    DIYMove = 0;
                }
                // A step happens only if some key mapped to a direction and CanObjectMoveToTile
                // accepts the neighbouring tile; a blocked step changes nothing.
                if (DIXMove != 0 || DIYMove != 0)
                {
                    if (Objects_Tiles.CanObjectMoveToTile(i, QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileX + DIXMove, QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileY + DIYMove, false, true))
                    {
                        // Move
                        BlitzEngine.Blitz3D.PositionEntity(AdventuresCore.LevelCursor, QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileX + DIXMove + 0.5f, 0.05f,
                            -(QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileY + DIYMove) - 0.5f, false);

                        // The cursor is reset to full size, set fully transparent and recoloured
                        // white, so the keyboard step shows no visible marker.
                        BlitzEngine.Blitz3D.ScaleEntity(AdventuresCore.LevelCursor, 1, 1, 1);
                        BlitzEngine.Blitz3D.EntityAlpha(AdventuresCore.LevelCursor, 0);
                        BlitzEngine.Blitz3D.EntityColor(AdventuresCore.LevelCursor, 255, 255, 255);

                        // Set nice colors
                        BlitzEngine.Blitz3D.VertexTexCoords(BlitzEngine.Blitz3D.GetSurface(AdventuresCore.LevelCursor, 1), 0, 0.00f, 0.0f, 1, 0);
                        // The four vertex coordinates select the cell from u 0 to 0.25 and v 0 to
                        // 0.25 of the cursor texture, the same cell used for plain walking.
                        BlitzEngine.Blitz3D.VertexTexCoords(BlitzEngine.Blitz3D.GetSurface(AdventuresCore.LevelCursor, 1), 1, 0.25f, 0.0f, 1, 0);
                        BlitzEngine.Blitz3D.VertexTexCoords(BlitzEngine.Blitz3D.GetSurface(AdventuresCore.LevelCursor, 1), 2, 0.00f, 0.25f, 1, 0);
                        BlitzEngine.Blitz3D.VertexTexCoords(BlitzEngine.Blitz3D.GetSurface(AdventuresCore.LevelCursor, 1), 3, 0.25f, 0.25f, 1, 0);

                        // Starts a one-tile walk with a 20-update cursor countdown, shorter than
                        // the 36 used for mouse walks, so MoveInitial ends sooner.
                        AdventuresCore.PlayerTalkToGoalObject = -1;
                        QuaveRia.ObjectsWOITypeDefine.GameObjects[i].MoveXGoal = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileX + DIXMove;
                        QuaveRia.ObjectsWOITypeDefine.GameObjects[i].MoveYGoal = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileY + DIYMove;

                        AdventuresCore.MoveCursorNewTarget = 20;
                        BlitzEngine.Blitz3D.EntityColor(AdventuresCore.LevelCursor, 100, 255, 100);

                        // Entering MoveInitial makes the mouse switch below run its countdown
                        // instead of Idle handling until the count reaches 0.
                        AdventuresCore.PlayerControlMode = AdventuresCore.PlayerControlModes.MoveInitial;
                        QuaveRia.ObjectsWOITypeDefine.GameObjects[i].MovementTypeData = 0; // No following object

                        // Switch icons off
                        MenuIcons.TurnOffIcons();

                        // Switch magic off
                        AdventuresCore.SpellActive = false;

                    }

                }



            }


            // Mouse Handling
            tx = (int)GameMath.Floor(AdventuresCore.MousePickX);
            // The mouse pick coordinates are floored to a tile. The ground counts as hit only for
            // 0..LevelWidth-1 and 0..LevelHeight-1, so for a level 20 wide, tx 20 is off the
            // ground.
            ty = (int)GameMath.Floor(AdventuresCore.MousePickY);
            MouseGround = false;
            if (tx >= 0 && ty >= 0 && tx < level.LevelWidth && ty < level.LevelHeight)
            {
                MouseGround = true;
            }


            // MouseHeld counts consecutive updates with either button down and resets to 0 on
            // release. MoveInitial uses it to tell a long hold (over 35) from a click.
            if (Player.Mouse1 || Player.Mouse2)
            {
                AdventuresCore.MouseHeld++;
            }
            else
            {
                AdventuresCore.MouseHeld = 0;
            }

            // The cursor scale is reset each update before the mode switch, so only the spell
            // pulse, MoveInitial and StinkerSent change its size.
            BlitzEngine.Blitz3D.ScaleEntity(AdventuresCore.LevelCursor, 1, 1, 1);
            // Mouse control runs only in Responsive mouse mode and the InGame state; otherwise the
            // cursor keeps its state from earlier updates.
            if (Player.MouseGameMode == Player.MouseGameModes.Responsive && AdventuresCore.GameMode == AdventuresCore.GameStates.InGame)
            {
                switch (AdventuresCore.PlayerControlMode)
                {
                    // Idle takes the first match of: spell targeting, grabbing an object on a
                    // bit-8 tile, talking on a bit-4 tile, then plain walking.
                    case AdventuresCore.PlayerControlModes.Idle:
                        if (MouseGround)
                        {
                            // With a spell active, the spell cursor replaces all other Idle
                            // handling; the break below ends Idle even when magic is not allowed
                            // on the tile.
                            if (AdventuresCore.SpellActive)
                            {
                                if (Magic.AllowMagicOnTile(i, tx, ty))
                                {
                                    // Magic cursor and shooting
                                    BlitzEngine.Blitz3D.PositionEntity(AdventuresCore.LevelCursor, tx + 0.5f, 0.05f, -ty - 0.5f, false);
                                    BlitzEngine.Blitz3D.EntityAlpha(AdventuresCore.LevelCursor, 0.6f);
                                    bool canshoot;
                                    // In widescreen, shooting is allowed only in the central three
                                    // quarters of the screen. With GfxWidth 1600 the band is 1200
                                    // wide and starts at (1600 - 1200) / 2 = 200, so MouseX must
                                    // lie between 200 and 1400. Non-widescreen, FitForWidescreen
                                    // or WidescreenCheat always allow it, and a red cursor marks
                                    // the blocked case.
                                    if ((QuaveRia.GlobalDefines.Widescreen == true && BlitzEngine.Blitz3D.MouseX() > (Player.GfxWidth - (Player.GfxWidth * 3) / 4) / 2 && BlitzEngine.Blitz3D.MouseX() < (Player.GfxWidth - (Player.GfxWidth * 3) / 4) / 2 + ((Player.GfxWidth * 3) / 4))
                                        || QuaveRia.GlobalDefines.Widescreen == false || Player.FitForWidescreen == true || Player.WidescreenCheat == true)
                                    {
                                        BlitzEngine.Blitz3D.EntityColor(AdventuresCore.LevelCursor, 255, 255, 255);
                                        canshoot = true;
                                    }
                                    else
                                    {
                                        BlitzEngine.Blitz3D.EntityColor(AdventuresCore.LevelCursor, 255, 0, 0);
                                        canshoot = false;
                                    }
                                    // The spell cursor uses the cell from u 0.5 to 0.75 and v 0.25
                                    // to 0.5.
                                    BlitzEngine.Blitz3D.VertexTexCoords(BlitzEngine.Blitz3D.GetSurface(AdventuresCore.LevelCursor, 1), 0, 0.50f, 0.25f, 1, 0);
                                    BlitzEngine.Blitz3D.VertexTexCoords(BlitzEngine.Blitz3D.GetSurface(AdventuresCore.LevelCursor, 1), 1, 0.75f, 0.25f, 1, 0);
                                    BlitzEngine.Blitz3D.VertexTexCoords(BlitzEngine.Blitz3D.GetSurface(AdventuresCore.LevelCursor, 1), 2, 0.50f, 0.5f, 1, 0);
                                    BlitzEngine.Blitz3D.VertexTexCoords(BlitzEngine.Blitz3D.GetSurface(AdventuresCore.LevelCursor, 1), 3, 0.75f, 0.5f, 1, 0);

                                    // The scale pulses between 1.0 and 1.5 around 1.25; the sine
                                    // argument advances 6 per LevelTimer step and wraps at 360.
                                    BlitzEngine.Blitz3D.ScaleEntity(AdventuresCore.LevelCursor, 1.25f + 0.25f * GameMath.Sin((GlobalDefines.LevelTimer * 6) % 360),
                                        1.25f + 0.25f * GameMath.Sin((GlobalDefines.LevelTimer * 6) % 360),
                                        1.25f + 0.25f * GameMath.Sin((GlobalDefines.LevelTimer * 6) % 360), false);
                                    if (Player.Mouse1 && canshoot)
                                    {
                                        int MouseXMove;
                                        int MouseYMove;
                                        int MouseMoveLength;
                                        MouseXMove = tx - QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileX;
                                        MouseYMove = ty - QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileY;
                                        // MouseMoveLength is the offset from the player's tile to
                                        // the clicked tile, truncated to int. Clicking the
                                        // player's own tile gives 0, so nothing is cast; a
                                        // diagonal neighbour gives 1.
                                        MouseMoveLength = (int)GameMath.CalculateDistance(MouseXMove, MouseYMove, 0, 0);
                                        // Shoot
                                        if (MouseMoveLength >= 1)
                                        {
                                            bool ShotIntoWall;
                                            // ShotIntoWall starts true and is cleared only when
                                            // the neighbouring tile toward the click has
                                            // LevelTileLogic 1. For diagonals, both the vertical
                                            // and horizontal neighbours must have it. The flag
                                            // then chooses which of the two cast branches runs.
                                            ShotIntoWall = true;
                                            // Check for raytrace for clicking onto blocked dirs
                                            // 1. straight
                                            if (MouseXMove > 1 && MouseYMove == 0 && AdventuresCore.LevelTileLogic[QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileX + 1, QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileY] == 1)
                                            {
                                                ShotIntoWall = false;
                                            }
                                            if (MouseXMove < 1 && MouseYMove == 0 && AdventuresCore.LevelTileLogic[QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileX - 1, QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileY] == 1)
                                            {
                                                ShotIntoWall = false;
                                            }
                                            if (MouseXMove == 0 && MouseYMove > 1 && AdventuresCore.LevelTileLogic[QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileX, QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileY + 1] == 1)
                                            {
                                                ShotIntoWall = false;
                                            }
                                            if (MouseXMove == 0 && MouseYMove < 1 && AdventuresCore.LevelTileLogic[QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileX, QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileY - 1] == 1)
                                            {
                                                ShotIntoWall = false;
                                            }
                                            // 2. diagonal: 50%, both blocked: 100%
                                            if (MouseXMove > 0 && MouseYMove > 0)
                                            {
                                                // Each diagonal quadrant checks the vertical
                                                // neighbour on its side together with the horizontal
                                                // one; a single blocked neighbour leaves the flag
                                                // set.
                                                if (AdventuresCore.LevelTileLogic[QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileX, QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileY + 1] == 1
                                                    && AdventuresCore.LevelTileLogic[QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileX + 1, QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileY] == 1)
                                                {
                                                    ShotIntoWall = false;
                                                }
                                            }
                                            if (MouseYMove < 0 && MouseXMove > 0)
                                            {
                                                if (AdventuresCore.LevelTileLogic[QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileX, QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileY - 1] == 1
                                                    && AdventuresCore.LevelTileLogic[QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileX + 1, QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileY] == 1)
                                                {
                                                    ShotIntoWall = false;
                                                }
                                            }
                                            if (MouseYMove > 0 && MouseXMove < 0)
                                            {
                                                if (AdventuresCore.LevelTileLogic[QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileX, QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileY + 1] == 1
                                                    && AdventuresCore.LevelTileLogic[QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileX - 1, QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileY] == 1)
                                                {
                                                    ShotIntoWall = false;
                                                }
                                            }
                                            if (MouseYMove < 0 && MouseXMove < 0)
                                            {
                                                if (AdventuresCore.LevelTileLogic[QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileX, QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileY - 1] == 1
                                                    && AdventuresCore.LevelTileLogic[QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileX - 1, QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileY] == 1)
                                                {
                                                    ShotIntoWall = false;
                                                }
                                            }
                                            // The two cast branches test exact complements, so
                                            // exactly one runs per click. This branch enters
                                            // WaitCastSpell and launches spell CurrentSpell + 10
                                            // with 2 as the tenth argument.
                                            if (!Player.WallBlinking && !ShotIntoWall)
                                            {
                                                AdventuresCore.PlayerControlMode = AdventuresCore.PlayerControlModes.WaitCastSpell;

                                                // Spell 5 fires here only with IndigoActive 0 or 3.
                                                // Otherwise no ball is created and no power is used,
                                                // though the mode change, power check and turning
                                                // below still run.
                                                if (AdventuresCore.CurrentSpell != 5 || AdventuresCore.IndigoActive == 0 || AdventuresCore.IndigoActive == 3)
                                                {
                                                    // The ball starts 0.6 tiles from the tile centre
                                                    // toward the click and moves 0.1 per step along the
                                                    // unit direction. For an offset (3, 4) of length 5,
                                                    // it starts at TileX + 0.86, TileY + 0.98 with
                                                    // velocity (0.06, 0.08).
                                                    Objects_WA1.CreateSpellBall(QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileX + 0.5f + 0.6f * MouseXMove / MouseMoveLength,
                                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileY + 0.5f + 0.6f * MouseYMove / MouseMoveLength, 0.7f, 0.1f * MouseXMove / MouseMoveLength,
                                                        0.1f * MouseYMove / MouseMoveLength, AdventuresCore.CurrentSpell + 10, tx, ty, 1, 2, false,
                                                        AdventuresCore.HomingActive);
                                                    AdventuresCore.CurrentSpellPower--;
                                                }
                                                // When power reaches 0, every inventory slot from 0
                                                // to 99 holding item 1001 gets texture 23. The spell
                                                // is also switched off, CurrentSpell becomes -1 and
                                                // icon 0 is deleted.
                                                if (AdventuresCore.CurrentSpellPower == 0)
                                                {
                                                    // Magic gone
                                                    Sound.PlaySoundFX(91, -1, -1);
                                                    for (int i2 = 0; i2 <= 99; i2++)
                                                    {
                                                        if (AdventuresCore.InventoryItem[i2] == 1001)
                                                        {
                                                            AdventuresCore.InventoryTexture[i2] = 23;
                                                            AdventuresCore.SpellActive = false;
                                                            AdventuresCore.CurrentSpell = -1;
                                                            MenuIcons.DeleteIcon(0);
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // Otherwise the icon caption shows the remaining
                                                    // power, such as "- 4 -", or "X 4 X" for spell 5
                                                    // with IndigoActive 3.
                                                    if (AdventuresCore.CurrentSpell == 5 && AdventuresCore.IndigoActive == 3)
                                                    {
                                                        MenuDefine.IconSubText[0] = "X " + AdventuresCore.CurrentSpellPower + " X";

                                                    }
                                                    else
                                                    {
                                                        MenuDefine.IconSubText[0] = "- " + AdventuresCore.CurrentSpellPower + " -";
                                                    }
                                                }

                                                // Body turning
                                                QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Yaw = GameMath.ATan2(-(ty - QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileY), tx - QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileX) + 90;

                                            }
                                            // This branch also plays the cast animation at once.
                                            // Spell 6 goes straight to CastSpell and any other
                                            // spell to WaitCastSpell.
                                            if (Player.WallBlinking || ShotIntoWall)
                                            {
                                                if (AdventuresCore.CurrentSpell != 5 || AdventuresCore.IndigoActive == 0 || AdventuresCore.IndigoActive == 3)
                                                {
                                                    // Blink
                                                    if (AdventuresCore.CurrentSpell == 6)
                                                    {
                                                        AdventuresCore.PlayerControlMode = AdventuresCore.PlayerControlModes.CastSpell;
                                                    }
                                                    else
                                                    {
                                                        AdventuresCore.PlayerControlMode = AdventuresCore.PlayerControlModes.WaitCastSpell;
                                                    }

                                                    // This ball uses the raw CurrentSpell id rather than
                                                    // +10, and 300 instead of 2 as its tenth argument.
                                                    // Start and velocity follow the same formula as
                                                    // above.
                                                    Objects_WA1.CreateSpellBall(QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileX + 0.5f + 0.6f * MouseXMove / MouseMoveLength,
                                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileY + 0.5f + 0.6f * MouseYMove / MouseMoveLength, 0.7f, 0.1f * MouseXMove / MouseMoveLength,
                                                        0.1f * MouseYMove / MouseMoveLength, AdventuresCore.CurrentSpell, tx, ty, 1, 300, false, AdventuresCore.HomingActive);
                                                    // Spell 5 adds one to IndigoActive each time it
                                                    // fires in this branch. With the guard, a shot from
                                                    // 0 moves it to 1, and further spell 5 shots here
                                                    // are skipped until IndigoActive is 0 or 3.
                                                    if (AdventuresCore.CurrentSpell == 5)
                                                    {
                                                        AdventuresCore.IndigoActive++;
                                                    }
                                                    AdventuresCore.CurrentSpellPower--;
                                                }
                                                if (AdventuresCore.CurrentSpellPower == 0)
                                                {
                                                    // Magic gone
                                                    Sound.PlaySoundFX(91, -1, -1);
                                                    for (int i2 = 0; i2 <= 99; i2++)
                                                    {
                                                        if (AdventuresCore.InventoryItem[i2] == 1001)
                                                        {
                                                            AdventuresCore.InventoryTexture[i2] = 23;
                                                            AdventuresCore.SpellActive = false;
                                                            AdventuresCore.CurrentSpell = -1;
                                                            MenuIcons.DeleteIcon(0);
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    if (AdventuresCore.CurrentSpell == 5 && AdventuresCore.IndigoActive == 3)
                                                    {
                                                        MenuDefine.IconSubText[0] = "X " + AdventuresCore.CurrentSpellPower + " X";

                                                    }
                                                    else
                                                    {
                                                        MenuDefine.IconSubText[0] = "- " + AdventuresCore.CurrentSpellPower + " -";
                                                    }
                                                }

                                                // Body turning and animation
                                                QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Yaw = GameMath.ATan2(-(ty - QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileY), tx - QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileX) + 90;
                                                // Sequence 5 plays once at speed 2; WaitCastSpell
                                                // switches to sequence 7 when the button is
                                                // released.
                                                QuaveRia.ObjectsWOITypeDefine.GameObjects[i].CurrentAnim = 5;
                                                BlitzEngine.Blitz3D.Animate(BlitzEngine.Blitz3D.GetChild(QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Entity, 3), 3, 2f, 5, 0);

                                            }

                                        }
                                    }
                                }
                                else
                                {
                                    // If not allowed magic on tile
                                    BlitzEngine.Blitz3D.EntityAlpha(AdventuresCore.LevelCursor, 0);
                                }
                                break;
                            }

                            // CursorSet records that one of the object checks has claimed the
                            // cursor, so later Idle checks are skipped.
                            bool CursorSet = false;

                            // Bit 8 of ObjectTileLogic marks tiles worth scanning for grabbable
                            // objects; without it the object loop is skipped.
                            if ((AdventuresCore.ObjectTileLogic[tx, ty] & 8) > 0)
                            {
                                for (int i2 = 0; i2 < QuaveRia.ObjectsWOITypeDefine.NofObjects; i2++)
                                {
                                    if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i2].Exists)
                                    {
                                        // Only types 120 and 400 with SubType 1 or 2 can be
                                        // grabbed, and only while standing still on the pointed
                                        // tile outside sequence 7. The first such object in the
                                        // array wins.
                                        if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i2].ObjType == 120 || QuaveRia.ObjectsWOITypeDefine.GameObjects[i2].ObjType == 400)
                                        {
                                            if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i2].SubType == 1 || QuaveRia.ObjectsWOITypeDefine.GameObjects[i2].SubType == 2)
                                            {
                                                if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i2].MovementTimer == 0 && QuaveRia.ObjectsWOITypeDefine.GameObjects[i2].CurrentAnim != 7 &&
                                                    QuaveRia.ObjectsWOITypeDefine.GameObjects[i2].TileX == tx && QuaveRia.ObjectsWOITypeDefine.GameObjects[i2].TileY == ty)
                                                {
                                                    BlitzEngine.Blitz3D.PositionEntity(AdventuresCore.LevelCursor, tx + 0.5f, 0.05f, -ty - 0.5f, false);
                                                    BlitzEngine.Blitz3D.ScaleEntity(AdventuresCore.LevelCursor, 1, 1, 1);
                                                    BlitzEngine.Blitz3D.EntityAlpha(AdventuresCore.LevelCursor, 0.6f);
                                                    BlitzEngine.Blitz3D.EntityColor(AdventuresCore.LevelCursor, 255, 255, 255);
                                                    // Grabbable objects get the cell from u 0.25 to 0.5
                                                    // and v 0 to 0.25, so this marker differs from the
                                                    // walking cursor.
                                                    BlitzEngine.Blitz3D.VertexTexCoords(BlitzEngine.Blitz3D.GetSurface(AdventuresCore.LevelCursor, 1), 0, 0.25f, 0f, 1, 0);
                                                    BlitzEngine.Blitz3D.VertexTexCoords(BlitzEngine.Blitz3D.GetSurface(AdventuresCore.LevelCursor, 1), 1, 0.50f, 0f, 1, 0);
                                                    BlitzEngine.Blitz3D.VertexTexCoords(BlitzEngine.Blitz3D.GetSurface(AdventuresCore.LevelCursor, 1), 2, 0.25f, 0.25f, 1, 0);
                                                    BlitzEngine.Blitz3D.VertexTexCoords(BlitzEngine.Blitz3D.GetSurface(AdventuresCore.LevelCursor, 1), 3, 0.50f, 0.25f, 1, 0);

                                                    // A left click stores the object in StinkerObject
                                                    // and moves to GrabbedStinker, which then follows
                                                    // the held button. Type 400 plays sound 74; other
                                                    // types play a random sound from 55 to 58.
                                                    if (Player.Mouse1)
                                                    {
                                                        // Stinker chosen
                                                        AdventuresCore.PlayerControlMode = AdventuresCore.PlayerControlModes.GrabbedStinker;
                                                        AdventuresCore.StinkerObject = i2;
                                                        if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i2].ObjType == 400)
                                                        {
                                                            Sound.PlaySoundFX(74, -1, -1);
                                                        }
                                                        else
                                                        {
                                                            Sound.PlaySoundFX(GameMath.Rand(55, 58), -1, -1);
                                                        }
                                                        MenuIcons.TurnOffIcons();
                                                    }
                                                    // Hovering over such an object sets CursorSet even
                                                    // without a click, so the talk and walk checks do
                                                    // not overwrite the cursor.
                                                    CursorSet = true;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            // Talkables are checked only on bit-4 tiles and only while the player
                            // is not mid-step.
                            if (!CursorSet && (AdventuresCore.ObjectTileLogic[tx, ty] & 4) > 0 && QuaveRia.ObjectsWOITypeDefine.GameObjects[i].MovementTimer == 0)
                            {
                                // Check for immediately talkable objects
                                for (int i2 = 0; i2 < QuaveRia.ObjectsWOITypeDefine.NofObjects; i2++)
                                {
                                    if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i2].Exists)
                                    {
                                        if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i2].ObjType == 110 || QuaveRia.ObjectsWOITypeDefine.GameObjects[i2].ObjType == 180 ||
                                            QuaveRia.ObjectsWOITypeDefine.GameObjects[i2].ObjType == 290 || QuaveRia.ObjectsWOITypeDefine.GameObjects[i2].ObjType == 330 ||
                                            QuaveRia.ObjectsWOITypeDefine.GameObjects[i2].ObjType == 380 || QuaveRia.ObjectsWOITypeDefine.GameObjects[i2].ObjType == 390 ||
                                            QuaveRia.ObjectsWOITypeDefine.GameObjects[i2].ObjType == 433 || QuaveRia.ObjectsWOITypeDefine.GameObjects[i2].ObjType == 472)
                                        {
                                            // Active must be exactly 1001 here, while the
                                            // walk-to-talk check rejects only values below 1001.
                                            if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i2].MovementTimer == 0 && QuaveRia.ObjectsWOITypeDefine.GameObjects[i2].Talkable > 0 && QuaveRia.ObjectsWOITypeDefine.GameObjects[i2].Active == 1001 &&
                                                QuaveRia.ObjectsWOITypeDefine.GameObjects[i2].TileX == tx && QuaveRia.ObjectsWOITypeDefine.GameObjects[i2].TileY == ty)
                                            {
                                                // The talk marker is raised to 0.5, placed at Z -ty
                                                // rather than -ty - 0.5, and coloured yellow.
                                                BlitzEngine.Blitz3D.PositionEntity(AdventuresCore.LevelCursor, tx + 0.5f, 0.5f, -ty, false);
                                                BlitzEngine.Blitz3D.ScaleEntity(AdventuresCore.LevelCursor, 1, 1, 1);
                                                BlitzEngine.Blitz3D.EntityAlpha(AdventuresCore.LevelCursor, 0.6f);
                                                BlitzEngine.Blitz3D.EntityColor(AdventuresCore.LevelCursor, 255, 255, 0);
                                                // A Talkable above 10000 picks the cell at u 0.25 to
                                                // 0.5, v 0.25 to 0.5; lower values pick the cell at
                                                // u 0 to 0.25 in the same band.
                                                if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i2].Talkable > 10000)
                                                {
                                                    BlitzEngine.Blitz3D.VertexTexCoords(BlitzEngine.Blitz3D.GetSurface(AdventuresCore.LevelCursor, 1), 0, 0.25f, 0.25f, 1, 0);
                                                    BlitzEngine.Blitz3D.VertexTexCoords(BlitzEngine.Blitz3D.GetSurface(AdventuresCore.LevelCursor, 1), 1, 0.50f, 0.25f, 1, 0);
                                                    BlitzEngine.Blitz3D.VertexTexCoords(BlitzEngine.Blitz3D.GetSurface(AdventuresCore.LevelCursor, 1), 2, 0.25f, 0.50f, 1, 0);
                                                    BlitzEngine.Blitz3D.VertexTexCoords(BlitzEngine.Blitz3D.GetSurface(AdventuresCore.LevelCursor, 1), 3, 0.50f, 0.50f, 1, 0);
                                                }
                                                else
                                                {
                                                    BlitzEngine.Blitz3D.VertexTexCoords(BlitzEngine.Blitz3D.GetSurface(AdventuresCore.LevelCursor, 1), 0, 0.00f, 0.25f, 1, 0);
                                                    BlitzEngine.Blitz3D.VertexTexCoords(BlitzEngine.Blitz3D.GetSurface(AdventuresCore.LevelCursor, 1), 1, 0.25f, 0.25f, 1, 0);
                                                    BlitzEngine.Blitz3D.VertexTexCoords(BlitzEngine.Blitz3D.GetSurface(AdventuresCore.LevelCursor, 1), 2, 0.00f, 0.50f, 1, 0);
                                                    BlitzEngine.Blitz3D.VertexTexCoords(BlitzEngine.Blitz3D.GetSurface(AdventuresCore.LevelCursor, 1), 3, 0.25f, 0.50f, 1, 0);
                                                }
                                                // Rotation is reset here because MoveInitial and
                                                // StinkerSent leave the cursor spun; the other
                                                // cursor branches do not rotate it.
                                                BlitzEngine.Blitz3D.RotateEntity(AdventuresCore.LevelCursor, 0, 0, 0);
                                                if (Player.Mouse1)
                                                {
                                                    // Talkable chosen
                                                    int i3;
                                                    i3 = i2;
                                                    // If the talker is more than one tile away on either
                                                    // axis, the player walks to the clicked tile and the
                                                    // talk starts on arrival through
                                                    // PlayerTalkToGoalObject; otherwise it starts now.
                                                    if (Math.Abs(QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileX - QuaveRia.ObjectsWOITypeDefine.GameObjects[i3].TileX) > 1 || Math.Abs(QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileY - QuaveRia.ObjectsWOITypeDefine.GameObjects[i3].TileY) > 1)
                                                    {
                                                        AdventuresCore.PlayerTalkToGoalObject = i3;
                                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[i].MoveXGoal = tx;
                                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[i].MoveYGoal = ty;
                                                        AdventuresCore.MoveCursorNewTarget = 36;
                                                        BlitzEngine.Blitz3D.EntityColor(AdventuresCore.LevelCursor, 100, 255, 100);
                                                        AdventuresCore.PlayerControlMode = AdventuresCore.PlayerControlModes.MoveInitial;
                                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[i].MovementTypeData = 0; // No following object
                                                    }
                                                    else
                                                    {
                                                        // Talk now...
                                                        if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i3].Talkable > 0 && QuaveRia.ObjectsWOITypeDefine.GameObjects[i3].Talkable < 10001)
                                                        {
                                                            // ##### OLD SYSTEM TALKABLE ######

                                                            int tsound = 0;
                                                            // Same DefensePower to sound mapping as for talk on
                                                            // arrival; a change to one table needs the same
                                                            // change in the other.
                                                            switch (QuaveRia.ObjectsWOITypeDefine.GameObjects[i3].DefensePower)
                                                            {
                                                                case 0: // Norm
                                                                case 1:
                                                                case 2:
                                                                case 3:
                                                                case 4:
                                                                case 5:
                                                                case 6:
                                                                case 7:
                                                                case 8:
                                                                case 9:
                                                                    tsound = 190 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i3].DefensePower;
                                                                    break;
                                                                case 10: // FF
                                                                case 11:
                                                                case 12:
                                                                case 13:
                                                                case 14:
                                                                case 15:
                                                                case 16:
                                                                case 17:
                                                                case 18:
                                                                    tsound = 40 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i3].DefensePower;
                                                                    break;
                                                                case 19: // II
                                                                case 20:
                                                                case 21:
                                                                    tsound = 55 + QuaveRia.ObjectsWOITypeDefine.GameObjects[i3].DefensePower;
                                                                    break;
                                                                case 22: // Doorman
                                                                    tsound = 141;
                                                                    break;
                                                                case 23: // Shem
                                                                    tsound = 145;
                                                                    break;
                                                                case 24: // Dorf
                                                                    tsound = 149;
                                                                    break;
                                                                case 25: // Cash
                                                                    tsound = 86;
                                                                    break;
                                                                case 26: // Lovely
                                                                    tsound = 107;
                                                                    break;
                                                                case 27: // Jerry
                                                                    tsound = 87;
                                                                    break;
                                                                case 28: // Cra
                                                                    tsound = 113;
                                                                    break;
                                                                case 29: // Fler
                                                                    tsound = 114;
                                                                    break;
                                                                case 30: // Twizzler
                                                                    tsound = 104;
                                                                    break;
                                                                case 31: // Shad
                                                                    tsound = 187;
                                                                    break;
                                                                case 32: // Bla
                                                                    tsound = 188;
                                                                    break;
                                                                case 33: // Dow
                                                                    tsound = 189;
                                                                    break;
                                                            }
                                                            if (GlobalDefines.WAEpisode == Episodes.Episode2 || GlobalDefines.WAEpisode == Episodes.Episode3)
                                                            {
                                                                Sound.PlaySoundFX(169, -1, -1);
                                                            }
                                                            else
                                                            {
                                                                Sound.PlaySoundFX(tsound, -1, -1);
                                                            }
                                                            Menu.MenuDialog.StartDialog(QuaveRia.ObjectsWOITypeDefine.GameObjects[i3].Talkable, -1, false);
                                                            // Same camera offset as on arrival: half the X and Y
                                                            // gap to the partner, plus 7 in Z and -5 in Y.
                                                            Level.CameraAddX = (QuaveRia.ObjectsWOITypeDefine.GameObjects[i3].X - QuaveRia.ObjectsWOITypeDefine.GameObjects[i].X) / 2;
                                                            Level.CameraAddZ = -(QuaveRia.ObjectsWOITypeDefine.GameObjects[i3].Y - QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Y) / 2 + 7;
                                                            Level.CameraAddY = -5;

                                                            Menu.MenuDefine.DialogObject1 = i3;
                                                            Menu.MenuDefine.DialogObject2 = i3;
                                                        }
                                                        else if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i3].Talkable >= 10001)
                                                        {
                                                            // ### NEW SYSTEM TALKABLE ###
                                                            Menu.MenuDialog.StartDialog(QuaveRia.ObjectsWOITypeDefine.GameObjects[i3].Talkable - 10000, -1, false);
                                                            Menu.MenuDefine.DialogObject1 = i3;
                                                            Sound.PlaySoundFX(176, -1, -1);
                                                        }
                                                    }
                                                    // Icons are turned off whether the click led to a
                                                    // walk or a talk.
                                                    MenuIcons.TurnOffIcons();
                                                }
                                                CursorSet = true;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }

                            // With nothing claimed, a walkable tile gets the plain walk cursor. A
                            // left click sets the move goal there and starts the 36-update
                            // countdown.
                            if (!CursorSet)
                            {
                                if (Objects_Tiles.CanObjectMoveToTile(i, tx, ty, false, true))
                                {
                                    BlitzEngine.Blitz3D.PositionEntity(AdventuresCore.LevelCursor, tx + 0.5f, 0.05f, -ty - 0.5f, false);
                                    BlitzEngine.Blitz3D.ScaleEntity(AdventuresCore.LevelCursor, 1, 1, 1);
                                    BlitzEngine.Blitz3D.EntityAlpha(AdventuresCore.LevelCursor, 0.6f);
                                    BlitzEngine.Blitz3D.EntityColor(AdventuresCore.LevelCursor, 255, 255, 255);
                                    BlitzEngine.Blitz3D.VertexTexCoords(BlitzEngine.Blitz3D.GetSurface(AdventuresCore.LevelCursor, 1), 0, 0.00f, 0.0f, 1, 0);
                                    BlitzEngine.Blitz3D.VertexTexCoords(BlitzEngine.Blitz3D.GetSurface(AdventuresCore.LevelCursor, 1), 1, 0.25f, 0.0f, 1, 0);
                                    BlitzEngine.Blitz3D.VertexTexCoords(BlitzEngine.Blitz3D.GetSurface(AdventuresCore.LevelCursor, 1), 2, 0.00f, 0.25f, 1, 0);
                                    BlitzEngine.Blitz3D.VertexTexCoords(BlitzEngine.Blitz3D.GetSurface(AdventuresCore.LevelCursor, 1), 3, 0.25f, 0.25f, 1, 0);
                                    if (Player.Mouse1)
                                    {
                                        AdventuresCore.PlayerTalkToGoalObject = -1;
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[i].MoveXGoal = tx;
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[i].MoveYGoal = ty;
                                        AdventuresCore.MoveCursorNewTarget = 36;
                                        BlitzEngine.Blitz3D.EntityColor(AdventuresCore.LevelCursor, 100, 255, 100);
                                        AdventuresCore.PlayerControlMode = AdventuresCore.PlayerControlModes.MoveInitial;
                                        QuaveRia.ObjectsWOITypeDefine.GameObjects[i].MovementTypeData = 0; // No following object
                                        MenuIcons.TurnOffIcons();
                                    }
                                }
                                else
                                {
                                    // Unwalkable tiles hide the cursor. In episode 2 on level -9,
                                    // the first such click runs command 21 once, guarded by the
                                    // ClickOnUnwalkable flag.
                                    BlitzEngine.Blitz3D.EntityAlpha(AdventuresCore.LevelCursor, 0);
                                    if (Player.Mouse1 && QuaveRia.GlobalDefines.WAEpisode == Episodes.Episode2 && AdventuresCore.AdventureCurrentLevel == -9 && MenuDefine.ClickOnUnwalkable == false) {
                                        MenuDefine.ClickOnUnwalkable = true;
                                        Commands.ActivateCommand(21, 1, 8, 0, 0);
                                    }

                                    MenuIcons.TurnOnIcons(); // Ensure, not switched off in advance of processing
                                }
                            }
                            break;
                        }
                        else
                        {
                            // With the pointer off the level, the cursor is hidden and nothing is
                            // selected.
                            BlitzEngine.Blitz3D.EntityAlpha(AdventuresCore.LevelCursor, 0);
                            break;
                        }

                    // MoveInitial counts MoveCursorNewTarget down once per update while the cursor
                    // spins 10 degrees per count and shrinks. The scale 0.1 + n / 36 gives 1.1 at
                    // 36, 0.6 at 18 and 0.1 at 0.
                    case AdventuresCore.PlayerControlModes.MoveInitial:
                        AdventuresCore.MoveCursorNewTarget--;
                        BlitzEngine.Blitz3D.RotateEntity(AdventuresCore.LevelCursor, 0, AdventuresCore.MoveCursorNewTarget * 10, 0, false);
                        BlitzEngine.Blitz3D.ScaleEntity(AdventuresCore.LevelCursor, 0.1f + AdventuresCore.MoveCursorNewTarget / 36f,
                            0.1f + AdventuresCore.MoveCursorNewTarget / 36f,
                            0.1f + AdventuresCore.MoveCursorNewTarget / 36f, false);
                        // At 0, a button held for more than 35 updates switches to continuous
                        // walking; otherwise Idle resumes. A mouse walk starts the count at 36, so
                        // holding the button through the countdown is enough.
                        if (AdventuresCore.MoveCursorNewTarget == 0)
                        {
                            if (AdventuresCore.MouseHeld > 35)
                            {
                                AdventuresCore.PlayerControlMode = AdventuresCore.PlayerControlModes.MoveContinuous;
                            }
                            else
                            {
                                AdventuresCore.PlayerControlMode = AdventuresCore.PlayerControlModes.Idle;
                            }
                        }
                        break;

                    // While the button is held, the move goal follows the pointed tile each update
                    // and the counter stays at 36. On release, MoveInitial plays its full
                    // shrinking animation before Idle.
                    case AdventuresCore.PlayerControlModes.MoveContinuous:
                        QuaveRia.ObjectsWOITypeDefine.GameObjects[i].MoveXGoal = tx;
                        QuaveRia.ObjectsWOITypeDefine.GameObjects[i].MoveYGoal = ty;
                        AdventuresCore.MoveCursorNewTarget = 36;
                        BlitzEngine.Blitz3D.PositionEntity(AdventuresCore.LevelCursor, tx + 0.5f, 0.05f, -ty - 0.5f, false);
                        BlitzEngine.Blitz3D.ScaleEntity(AdventuresCore.LevelCursor, 1, 1, 1);
                        BlitzEngine.Blitz3D.EntityColor(AdventuresCore.LevelCursor, 100, 255, 100);
                        if (!Player.Mouse1)
                        {
                            AdventuresCore.PlayerControlMode = AdventuresCore.PlayerControlModes.MoveInitial;
                        }
                        break;

                    // While an object is held, the cursor follows the pointed tile in pale yellow
                    // with the walk cell. The action happens on release or, for type 400, by
                    // holding on the object.
                    case AdventuresCore.PlayerControlModes.GrabbedStinker:
                        BlitzEngine.Blitz3D.PositionEntity(AdventuresCore.LevelCursor, tx + 0.5f, 0.05f, -ty - 0.5f, false);
                        BlitzEngine.Blitz3D.ScaleEntity(AdventuresCore.LevelCursor, 1, 1, 1);
                        BlitzEngine.Blitz3D.EntityAlpha(AdventuresCore.LevelCursor, 0.6f);
                        BlitzEngine.Blitz3D.EntityColor(AdventuresCore.LevelCursor, 255, 255, 100);
                        BlitzEngine.Blitz3D.VertexTexCoords(BlitzEngine.Blitz3D.GetSurface(AdventuresCore.LevelCursor, 1), 0, 0.00f, 0.0f, 1, 0);
                        BlitzEngine.Blitz3D.VertexTexCoords(BlitzEngine.Blitz3D.GetSurface(AdventuresCore.LevelCursor, 1), 1, 0.25f, 0.0f, 1, 0);
                        BlitzEngine.Blitz3D.VertexTexCoords(BlitzEngine.Blitz3D.GetSurface(AdventuresCore.LevelCursor, 1), 2, 0.00f, 0.25f, 1, 0);
                        BlitzEngine.Blitz3D.VertexTexCoords(BlitzEngine.Blitz3D.GetSurface(AdventuresCore.LevelCursor, 1), 3, 0.25f, 0.25f, 1, 0);
                        // On release, three cases apply in order: released on the object itself,
                        // released on the standing player, or anywhere else.
                        if (!Player.Mouse1)
                        {
                            // Stinker released
                            if (tx == QuaveRia.ObjectsWOITypeDefine.GameObjects[AdventuresCore.StinkerObject].TileX && ty == QuaveRia.ObjectsWOITypeDefine.GameObjects[AdventuresCore.StinkerObject].TileY)
                            {
                                // Released on the stinker itself: walk there
                                if (QuaveRia.ObjectsWOITypeDefine.GameObjects[AdventuresCore.StinkerObject].ObjType != 400 || QuaveRia.ObjectsWOITypeDefine.GameObjects[AdventuresCore.StinkerObject].ObjData[8] < 50)
                                {
                                    // Released on itself, the player walks to that tile, except
                                    // for a type 400 whose ObjData[8] is 50 or more; then the goal
                                    // is reset to the player's own tile.
                                    QuaveRia.ObjectsWOITypeDefine.GameObjects[i].MoveXGoal = tx;
                                    QuaveRia.ObjectsWOITypeDefine.GameObjects[i].MoveYGoal = ty;
                                }
                                else
                                {
                                    QuaveRia.ObjectsWOITypeDefine.GameObjects[i].MoveXGoal = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileX;
                                    QuaveRia.ObjectsWOITypeDefine.GameObjects[i].MoveYGoal = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileY;
                                }
                                AdventuresCore.MoveCursorNewTarget = 36;
                                BlitzEngine.Blitz3D.EntityColor(AdventuresCore.LevelCursor, 100, 255, 100);
                                AdventuresCore.PlayerControlMode = AdventuresCore.PlayerControlModes.MoveInitial;
                                QuaveRia.ObjectsWOITypeDefine.GameObjects[i].MovementTypeData = 0; // No following object
                            }
                            else if (QuaveRia.ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].MovementTimer == 0 && tx == QuaveRia.ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].TileX && ty == QuaveRia.ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].TileY)
                            {
                                // Released on the player: follow
                                if (QuaveRia.ObjectsWOITypeDefine.GameObjects[AdventuresCore.StinkerObject].ObjType == 400)
                                {
                                    Sound.PlaySoundFX(GameMath.Rand(75, 76), -1, -1);
                                }
                                else
                                {
                                    Sound.PlaySoundFX(GameMath.Rand(60, 64), -1, -1);
                                }
                                QuaveRia.ObjectsWOITypeDefine.GameObjects[AdventuresCore.StinkerObject].SubType = 1;
                                AdventuresCore.PlayerControlMode = AdventuresCore.PlayerControlModes.StinkerSent;
                                AdventuresCore.MoveCursorNewTarget = 18;
                                QuaveRia.ObjectsWOITypeDefine.GameObjects[AdventuresCore.StinkerObject].MoveXGoal = tx;
                                QuaveRia.ObjectsWOITypeDefine.GameObjects[AdventuresCore.StinkerObject].MoveYGoal = ty;
                                QuaveRia.ObjectsWOITypeDefine.GameObjects[AdventuresCore.StinkerObject].MovementType = 14;
                            }
                            else
                            {
                                // Send stinker to target
                                if (QuaveRia.ObjectsWOITypeDefine.GameObjects[AdventuresCore.StinkerObject].ObjType == 400)
                                {
                                    Sound.PlaySoundFX(GameMath.Rand(75, 76), -1, -1);
                                }
                                else
                                {
                                    Sound.PlaySoundFX(GameMath.Rand(60, 64), -1, -1);
                                }
                                // Otherwise the object is sent to the pointed tile with
                                // MovementType 13 and SubType 2. Both sending cases enter
                                // StinkerSent with an 18-update cursor countdown.
                                AdventuresCore.PlayerControlMode = AdventuresCore.PlayerControlModes.StinkerSent;
                                AdventuresCore.MoveCursorNewTarget = 18;
                                QuaveRia.ObjectsWOITypeDefine.GameObjects[AdventuresCore.StinkerObject].MoveXGoal = tx;
                                QuaveRia.ObjectsWOITypeDefine.GameObjects[AdventuresCore.StinkerObject].MoveYGoal = ty;
                                QuaveRia.ObjectsWOITypeDefine.GameObjects[AdventuresCore.StinkerObject].MovementType = 13;
                                QuaveRia.ObjectsWOITypeDefine.GameObjects[AdventuresCore.StinkerObject].SubType = 2;
                            }
                            // On any release, a type 400 with ObjData[8] above 0 has it set back
                            // to 1, losing its charge.
                            if (QuaveRia.ObjectsWOITypeDefine.GameObjects[AdventuresCore.StinkerObject].ObjType == 400 && QuaveRia.ObjectsWOITypeDefine.GameObjects[AdventuresCore.StinkerObject].ObjData[8] > 0)
                            {
                                QuaveRia.ObjectsWOITypeDefine.GameObjects[AdventuresCore.StinkerObject].ObjData[8] = 1;
                            }
                        }
                        else if (QuaveRia.ObjectsWOITypeDefine.GameObjects[AdventuresCore.StinkerObject].ObjType == 400 && QuaveRia.ObjectsWOITypeDefine.GameObjects[AdventuresCore.StinkerObject].ObjData[8] > 0)
                        {
                            // Holding the mouse on a crushable charges it
                            if (tx == QuaveRia.ObjectsWOITypeDefine.GameObjects[AdventuresCore.StinkerObject].TileX && ty == QuaveRia.ObjectsWOITypeDefine.GameObjects[AdventuresCore.StinkerObject].TileY)
                            {
                                // Holding on a type 400 with ObjData[8] above 0 raises it by one
                                // per update; from 1 it takes 119 updates to reach 120.
                                QuaveRia.ObjectsWOITypeDefine.GameObjects[AdventuresCore.StinkerObject].ObjData[8] = QuaveRia.ObjectsWOITypeDefine.GameObjects[AdventuresCore.StinkerObject].ObjData[8] + 1;
                                if (QuaveRia.ObjectsWOITypeDefine.GameObjects[AdventuresCore.StinkerObject].ObjData[8] == 120)
                                {
                                    // At 120 the charge resets to 0. Eight balls of spell 1 leave
                                    // the object at 45 degree steps, 0.7 away and moving 0.02 per
                                    // step, along with 51 particles, sound 78 and a 30-update
                                    // camera shake.
                                    QuaveRia.ObjectsWOITypeDefine.GameObjects[AdventuresCore.StinkerObject].ObjData[8] = 0;
                                    for (int i2 = 0; i2 <= 7; i2++)
                                    {
                                        Objects_WA1.CreateSpellBall(QuaveRia.ObjectsWOITypeDefine.GameObjects[AdventuresCore.StinkerObject].X + 0.7f * GameMath.Sin(i2 * 45),
                                            QuaveRia.ObjectsWOITypeDefine.GameObjects[AdventuresCore.StinkerObject].Y + 0.7f * GameMath.Cos(i2 * 45), 0.7f,
                                            0.02f * GameMath.Sin(i2 * 45), 0.02f * GameMath.Cos(i2 * 45), 1, -1, -1, 0, 50, false, false);
                                    }
                                    for (int i2 = 0; i2 <= 50; i2++)
                                    {
                                        QuaveRia.Particles.AddParticle(GameMath.Rand(16, 18), QuaveRia.ObjectsWOITypeDefine.GameObjects[AdventuresCore.StinkerObject].X, GameMath.Rnd(0.7f, 0.8f), -QuaveRia.ObjectsWOITypeDefine.GameObjects[AdventuresCore.StinkerObject].Y, 0, 0.4f, GameMath.Rnd(-0.05f, 0.05f), GameMath.Rnd(0f, 0.05f), GameMath.Rnd(-0.05f, 0.05f), 0, 0.004f, 0, -0.0001f, 0, 50, 3, 255, 255, 255);
                                    }
                                    Sound.PlaySoundFX(78, -1, -1);
                                    Level.CameraShakeTimer = 30;
                                    // WaitLevelStart then holds control until the button is
                                    // released, so the same hold cannot also grab or walk.
                                    AdventuresCore.PlayerControlMode = AdventuresCore.PlayerControlModes.WaitLevelStart;
                                    AdventuresCore.MoveCursorNewTarget = 18;
                                }
                            }
                            else
                            {
                                // Moving the pointer off the object while still holding resets the
                                // charge to 1.
                                QuaveRia.ObjectsWOITypeDefine.GameObjects[AdventuresCore.StinkerObject].ObjData[8] = 1;
                            }
                        }
                        break;

                    // StinkerSent keeps the cursor on the pointed tile, spinning 20 degrees per
                    // count and shrinking from 1.1 at 18 to 0.1 at 0. Idle returns only after the
                    // count is spent and the button is released.
                    case AdventuresCore.PlayerControlModes.StinkerSent:
                        BlitzEngine.Blitz3D.PositionEntity(AdventuresCore.LevelCursor, tx + 0.5f, 0.05f, -ty - 0.5f, false);
                        AdventuresCore.MoveCursorNewTarget--;
                        BlitzEngine.Blitz3D.RotateEntity(AdventuresCore.LevelCursor, 0, AdventuresCore.MoveCursorNewTarget * 20, 0, false);
                        BlitzEngine.Blitz3D.ScaleEntity(AdventuresCore.LevelCursor, 0.1f + AdventuresCore.MoveCursorNewTarget / 18f,
                            0.1f + AdventuresCore.MoveCursorNewTarget / 18f,
                            0.1f + AdventuresCore.MoveCursorNewTarget / 18f, false);
                        if (AdventuresCore.MoveCursorNewTarget <= 0 && !Player.Mouse1)
                        {
                            AdventuresCore.PlayerControlMode = AdventuresCore.PlayerControlModes.Idle;
                        }
                        break;

                    // After a cast, nothing happens until the button is released; then the player
                    // object plays sequence 7 once and Idle resumes.
                    case AdventuresCore.PlayerControlModes.WaitCastSpell:
                        if (!Player.Mouse1)
                        {
                            AdventuresCore.PlayerControlMode = AdventuresCore.PlayerControlModes.Idle;
                            BlitzEngine.Blitz3D.Animate(BlitzEngine.Blitz3D.GetChild(QuaveRia.ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].Entity, 3), 3, 0.4f, 7, 0);
                            QuaveRia.ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].CurrentAnim = 7;
                        }
                        break;

                    // Waits only for the button to be released before Idle resumes.
                    case AdventuresCore.PlayerControlModes.WaitLevelStart:
                        if (!Player.Mouse1)
                        {
                            AdventuresCore.PlayerControlMode = AdventuresCore.PlayerControlModes.Idle;
                        }
                        break;
                }
            }

            // Animations
            if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i].MovementTimer > 0)
            {
                // ObjData[2] counts updates spent standing still and is reset to 0 while
                // MovementTimer is positive; the idle switches below key on its value 2.
                QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[2] = 0;
            }
            else
            {
                QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[2] = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[2] + 1;
            }

            if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i].MovementTimer > 0)
            {
                // Flying / 10 uses integer division, so Flying 10 to 19 picks the looping sequence
                // 11, 20 to 29 the single-play sequence 13, and other values the walk.
                if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Flying / 10 == 1)
                {
                    if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i].CurrentAnim != 11)
                    {
                        BlitzEngine.Blitz3D.Animate(BlitzEngine.Blitz3D.GetChild(QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Entity, 3), 1, 1f, 11, 0);
                        QuaveRia.ObjectsWOITypeDefine.GameObjects[i].CurrentAnim = 11;
                    }
                }
                else if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Flying / 10 == 2)
                {
                    if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i].CurrentAnim != 13)
                    {
                        BlitzEngine.Blitz3D.Animate(BlitzEngine.Blitz3D.GetChild(QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Entity, 3), 3, 2f, 13, 0);
                        QuaveRia.ObjectsWOITypeDefine.GameObjects[i].CurrentAnim = 13;
                    }
                }
                else if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i].CurrentAnim != 2)
                {
                    // With AdventureGoal 6 the walk uses sequence 3 instead of 2, but CurrentAnim
                    // is still recorded as 2, so the idle switch below treats both alike.
                    if (AdventuresCore.AdventureGoal == 6)
                    {
                        BlitzEngine.Blitz3D.Animate(BlitzEngine.Blitz3D.GetChild(QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Entity, 3), 1, 0.4f, 3, 0);
                    }
                    else
                    {
                        BlitzEngine.Blitz3D.Animate(BlitzEngine.Blitz3D.GetChild(QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Entity, 3), 1, 0.4f, 2, 0);
                    }
                    QuaveRia.ObjectsWOITypeDefine.GameObjects[i].CurrentAnim = 2;
                }
            }

            // The idle sequence starts on the second still update rather than the first, so a
            // one-update pause between steps does not interrupt the walk animation.
            if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i].CurrentAnim == 2 && QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[2] == 2)
            {
                BlitzEngine.Blitz3D.Animate(BlitzEngine.Blitz3D.GetChild(QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Entity, 3), 1, 0.05f, 10, 0);
                QuaveRia.ObjectsWOITypeDefine.GameObjects[i].CurrentAnim = 10;
            }
            // After a sequence 11 movement ends, sequence 14 plays once and a ring of 20 particles
            // at 18 degree steps is emitted. CurrentAnim is set to 10 at once, so this fires only
            // once per landing.
            if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i].CurrentAnim == 11 && QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[2] == 2)
            {
                BlitzEngine.Blitz3D.Animate(BlitzEngine.Blitz3D.GetChild(QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Entity, 3), 3, 1f, 14, 0);
                QuaveRia.ObjectsWOITypeDefine.GameObjects[i].CurrentAnim = 10;
                for (int i2 = 0; i2 <= 19; i2++)
                {
                    QuaveRia.Particles.AddParticle(18, QuaveRia.ObjectsWOITypeDefine.GameObjects[i].X + 0.2f * GameMath.Sin(i2 * 18), QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Z + 0.7f, -QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Y - 0.2f * GameMath.Cos(i2 * 18), 0, 0.3f, 0.02f * GameMath.Sin(i2 * 18), 0, -0.02f * GameMath.Cos(i2 * 18), 10, 0, 0, 0, 0, 50, 3, 255, 255, 255);
                }
            }
            // After sequence 13, sequence 17 plays once backwards (negative speed). When it
            // finishes, Animating turns false and the slow idle sequence 10 begins.
            if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i].CurrentAnim == 13 && QuaveRia.ObjectsWOITypeDefine.GameObjects[i].ObjData[2] == 2)
            {
                BlitzEngine.Blitz3D.Animate(BlitzEngine.Blitz3D.GetChild(QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Entity, 3), 3, -0.4f, 17, 0);
                QuaveRia.ObjectsWOITypeDefine.GameObjects[i].CurrentAnim = 17;
            }
            if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i].CurrentAnim == 17 && !BlitzEngine.Blitz3D.Animating(BlitzEngine.Blitz3D.GetChild(QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Entity, 3)))
            {
                BlitzEngine.Blitz3D.Animate(BlitzEngine.Blitz3D.GetChild(QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Entity, 3), 3, 0.04f, 10, 0);
                QuaveRia.ObjectsWOITypeDefine.GameObjects[i].CurrentAnim = 10;
            }

            // While moving with Flying / 10 equal to 2, the player spins 4 degrees per update and
            // returns before turning. Otherwise it turns toward the step from TileX/TileY to
            // TileX2/TileY2 at rate 11.
            if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i].MovementTimer > 0)
            {
                if (QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Flying / 10 == 2)
                {
                    QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Yaw = QuaveRia.ObjectsWOITypeDefine.GameObjects[i].Yaw + 4;
                    return;
                }
                ObjectsCore.TurnObjectTowardDirection(i, QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileX2 - QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileX,
                    QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileY2 - QuaveRia.ObjectsWOITypeDefine.GameObjects[i].TileY, 11, 0);
            }
        }
    }
}
