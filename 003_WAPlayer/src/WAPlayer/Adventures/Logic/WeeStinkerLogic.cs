/*
 * Runs one update of a small creature object, called with an index, the level and the object
 * record, and changes that record in place. Its state lives on the record between calls: Frozen,
 * Dead, Caged, SubType, CurrentAnim, MovementTimer and the ObjData slots act as modes and counters
 * that each call reads and advances. Each call goes through fixed stages in order: transparency,
 * freeze countdown, hazard counter, one-time setup, death motion, cage handling, texture choice,
 * movement animation, the idle and sleep cycles, and finally the search for a new destination.
 * Several stages return early, so the stages after them are skipped. Two model kinds share the
 * code: one animates child entity 3 with Animate, the other animates the entity itself with
 * AnimateMD2 frame ranges.
 */
using BlitzEngine;
using System;
using System.Windows.Forms;
using QuaveRia;
using static QuaveRia.ObjectsWOITypeDefine;
using WAPlayer.Core;

namespace WAPlayer.Adventures.Logic
{

    /// <summary>
    /// Behaviour hooked in through the BaseLogic Update override; it declares no fields, so all
    /// state that must survive between calls is kept on the object record.
    /// </summary>
    public class WeeStinkerLogic : BaseLogic
    {
        /// <summary>
        /// i is passed unchanged to the ObjectsCore and Objects_Tiles calls, and level is read only
        /// for its width and height during the hazard scan.
        /// </summary>
        public override void Update(int i, Level level, WOI woi)

        {
            // Chooses between the two animation and texture paths used throughout. The model names
            // "!NPC" and "!Stinker" animate child 3 of the entity and use StinkerTexture; any
            // other model animates the entity itself with AnimateMD2 and uses the StinkerWee
            // texture tables.
            bool isStinker = false;
            if (woi!.ModelName == "!NPC" || woi!.ModelName == "!Stinker")
                isStinker = true;
            //Handle transparency
            if (woi!.Active == 1001)
            {
                // Alpha is set only when Active is exactly 1001: fully opaque if Indigo is 0,
                // otherwise 0.2. Any other Active value leaves alpha as it was.
                if (woi!.Indigo == 0)
                {
                    Blitz3D.EntityAlpha(woi!.Entity, 1);
                }
                else
                {
                    Blitz3D.EntityAlpha(woi!.Entity, 0.2f);
                }
            }
            // Frozen values 1, 10001 and -1 start a freeze and are scaled into a countdown: 1
            // becomes 1000, 10001 becomes 11000 (plus 999) and -1 becomes -1000. The early return
            // further down runs the countdown itself.
            if (woi!.Frozen == 1 || woi!.Frozen == 10001 || woi!.Frozen == -1)
            {
                if (woi!.Frozen == 10001)
                    woi!.Frozen += 999;
                else
                    woi!.Frozen = 1000 * woi!.Frozen;

                
                // Starts the freeze pose. The random tilt and the lift set below are undone when
                // Frozen reaches 2.
                if (isStinker)
                {
                    Blitz3D.Animate(Blitz3D.GetChild(woi!.Entity, 3), 3, 1, 19);
                }
                else
                {
                    Blitz3D.AnimateMD2(woi!.Entity, 3, 1, 161, 178);
                }
                    

                woi!.Pitch = GameMath.Rand(-30, 30);
                woi!.Roll = GameMath.Rand(-30, 30);
                woi!.Z = 0.3f;

                // The sound is placed at the world position truncated to int.
                WAPlayer.Core.Sound.PlaySoundFX(85, (int)woi!.X, (int)woi!.Y);
            }

            // End of a freeze. The countdown from 1000 reaches 2 after 998 decrements, and the one
            // from 11000 reaches 10002 after the same number; either value lands here. Frozen is
            // cleared to 0, the pose is set upright, and the standing animation restarts as
            // CurrentAnim 3.
            if (woi!.Frozen == 2 || woi!.Frozen == 10002)
            {
                woi!.Frozen = 0;
                if (isStinker)
                {
                    Blitz3D.Animate(Blitz3D.GetChild(woi!.Entity, 3), 1, GameMath.Rnd(0.01f, 0.08f), 10);
                }
                else
                {
                    Blitz3D.AnimateMD2(woi!.Entity, 1, GameMath.Rnd(0.01f, 0.08f), 141, 160);
                }
                woi!.CurrentAnim = 3;
                woi!.Pitch = 0;
                woi!.Roll = 0;
                woi!.Z = 0;
            }

            // Any Frozen above 2 or below 0 goes down by one per call and skips everything else,
            // so a frozen object takes no hazard damage, does not move and does not react.
            // Example: Frozen 3 becomes 2 here, and the next call releases it at the check above.
            if (woi!.Frozen > 2 || woi!.Frozen < 0)
            {
                --woi!.Frozen;
                return;
            }

            //Danger system
            int x = (int)GameMath.Floor(woi!.X);
            // The hazard scan uses the floored world position rather than TileX/TileY, so it also
            // works on the first call, before the setup block below has filled the tile fields.
            int y = (int)GameMath.Floor(woi!.Y);
            bool danger = false;
            // Scans the 3x3 block around the object. Neighbours outside the level's width or
            // height are skipped so the LevelTileLogic lookup stays in range, and a single tile
            // with logic value 5 is enough to set danger.
            for (int x2 = -1; x2 <= 1; x2++)
                for (int y2 = -1; y2 <= 1; y2++)
                {
                    if (x + x2 >= 0 && x + x2 < level!.LevelWidth && y + y2 >= 0 && y + y2 < level!.LevelHeight)
                        if (AdventuresCore.LevelTileLogic[x + x2, y + y2] == 5)
                            danger = true;
                }
            if (danger)
            {
                // ObjData[6] counts exposure. It rises by one per call while a value-5 tile is
                // adjacent, plays one sound at 200 and another at 400, and at 600 destroys the
                // object. The tests are exact equalities, so each one fires once per climb through
                // its value.
                ++woi!.ObjData[6];
                if (woi!.ObjData[6] == 200)
                    WAPlayer.Core.Sound.PlaySoundFX(153, -1, -1);
                if (woi!.ObjData[6] == 400)
                    WAPlayer.Core.Sound.PlaySoundFX(154, -1, -1);
                if (woi!.ObjData[6] == 600)
                {
                    // Returns at once because the object has just been passed to DestroyObject,
                    // and no later stage should touch it.
                    ObjectsCore.DestroyObject(woi!, 1);
                    return;
                }
            }
            else
            {
                // Away from the hazard the counter drains by one per call and stops at 0, so
                // exposure that reached 350 takes 350 calls to clear.
                if (woi!.ObjData[6] > 0)
                    --woi!.ObjData[6];
            }
            // Emits up to four particles per call as exposure grows. Slot j becomes eligible once
            // ObjData[6] exceeds j*120, and each eligible slot also has to pass a random test. The
            // particle kind is j/2 with integer division, so slots 1 to 4 give kinds 0, 1, 1 and
            // 2; at ObjData[6] = 250 only slots 1 and 2 are eligible. The third coordinate is the
            // negated world Y, as in the sleep particle further down.
            for (int j = 1; j <= 4; j++)
                if (woi!.ObjData[6] > j * 120 && GameMath.Rand(1, 9) < 4)
                    Particles.AddParticle(
                        0 + (int)(GameMath.Floor(j / 2)),
                        woi!.X + GameMath.Rnd(-0.1f, 0.1f),
                        0.5f,
                        -woi!.Y + GameMath.Rnd(-0.1f, 0.1f),
                        0.0f,
                        0.2f,
                        GameMath.Rnd(-0.012f, 0.012f),
                        GameMath.Rnd(0.0f, 0.12f),
                        GameMath.Rnd(-0.012f, 0.012f),
                        5.0f,
                        0.01f,
                        0.0f,
                        0.0f,
                        0.0f,
                        35,
                        3,
                        255,
                        255,
                        255);

            // One-time setup, keyed on TileTypeCollision still being 0. This block sets it to a
            // nonzero value, so it runs only on the first call. It snaps both tile pairs to the
            // floored world position, starts the object asleep (SubType 0) with the slow sleep
            // animation as CurrentAnim 1, and applies a 0.025 scale.
            if (woi!.TileTypeCollision == 0)
            {
                woi!.TileTypeCollision = 24089;
                woi!.ObjectTypeCollision = 320;
                woi!.TileX = (int)GameMath.Floor(woi!.X);
                woi!.TileY = (int)GameMath.Floor(woi!.Y);
                woi!.TileX2 = (int)GameMath.Floor(woi!.X);
                woi!.TileY2 = (int)GameMath.Floor(woi!.Y);
                woi!.MovementType = 0;
                woi!.MovementTimer = 0;
                woi!.MovementSpeed = 35;
                woi!.SubType = 0;
                if (isStinker)
                {
                    Blitz3D.Animate(Blitz3D.GetChild(woi!.Entity, 3), 2, GameMath.Rnd(0.002f, 0.008f), 18);
                }
                else
                {
                    Blitz3D.AnimateMD2(woi!.Entity, 1, GameMath.Rnd(0.002f, 0.008f), 217, 219);
                }
                woi!.CurrentAnim = 1;
                woi!.XScale = 0.025f;
                woi!.YScale = 0.025f;
                woi!.ZScale = 0.025f;
                // For the child-animated model, the object at index Child gets the same 0.025
                // scale, but only when Child is non-negative.
                if (isStinker && woi!.Child >= 0)
                {
                    GameObjects[woi!.Child].XScale = 0.025f;
                    GameObjects[woi!.Child].YScale = 0.025f;
                    GameObjects[woi!.Child].ZScale = 0.025f;
                }
            }
            // Dead 1 spins the object 10 degrees per call, wrapping at 360, and raises it. Dead 3
            // sets it to face 90 and lowers it. Both set SubType -2 and return, so no later stage
            // runs for a dead object.
            if (woi!.Dead == 1)
            {
                woi!.Yaw = (woi!.Yaw + 10) % 360;
                woi!.Z += 0.01f;
                woi!.SubType = -2;
                return;
            }
            if (woi!.Dead == 3)
            {
                woi!.Yaw = 90;
                woi!.Z -= 0.005f;
                woi!.SubType = -2;
                return;
            }
            // SubType -1 only turns the object toward direction (0, 1) and skips all other
            // behaviour.
            if (woi!.SubType == -1)
            {
                ObjectsCore.TurnObjectTowardDirection(i, 0, 1, 4);
                return;
            }
            //Cage
            if (woi!.Caged && woi!.SubType != 4 && woi!.SubType != 5)
            {
                // Entering the cage happens once. SubType 4 and 5 mark an object that is already
                // caged, so this block is skipped on later calls. It applies the sad texture
                // (column 1 of StinkerTexture, skipped for ObjData[8] 5 and 6), plays the cage
                // sound and starts a short animation.
                if (isStinker)
                {
                    if (woi!.ObjData[8] != 5 && woi!.ObjData[8] != 6)
                    {
                        Blitz3D.EntityTexture(Blitz3D.GetChild(woi!.Entity, 3), GlobalGraphicsDefine.StinkerTexture[woi!.ObjData[8] - 1, 1], 0, 0);
                    }
                }
                else
                {
                    Blitz3D.EntityTexture(woi!.Entity, GlobalGraphicsDefine.StinkerWeeTextureSad[woi!.ObjData[8]], 0, 0);
                }
                WAPlayer.Core.Sound.PlaySoundFX(66, woi!.TileX, woi!.TileY);
                // The previous mode is folded into the caged mode: SubType 2 becomes 5 and any
                // other becomes 4, so leaving the cage can tell the two apart.
                if (woi!.SubType == 2)
                    woi!.SubType = 5;
                else
                    woi!.SubType = 4;
                if (isStinker)
                {
                    Blitz3D.Animate(Blitz3D.GetChild(woi!.Entity, 3), 1, 0.2f, 1);
                }
                else
                {
                    Blitz3D.AnimateMD2(woi!.Entity, 1, 0.2f, 108, 114);
                }
            }

            //Uncage
            if (!woi!.Caged)
            {
                // Restores the normal texture for an object leaving the cage. The short animation
                // it starts is recorded as CurrentAnim 4, which the idle cycle ends once
                // ObjData[0] passes 100.
                if (woi!.SubType == 4 || woi!.SubType == 5)
                {
                    if (isStinker)
                    {
                        if (woi!.ObjData[8] != 5 && woi!.ObjData[8] != 6)
                        {
                            Blitz3D.EntityTexture(Blitz3D.GetChild(woi!.Entity, 3), GlobalGraphicsDefine.StinkerTexture[woi!.ObjData[8] - 1, 0], 0, 0);
                        }
                    }
                    else
                    {
                        Blitz3D.EntityTexture(woi!.Entity, GlobalGraphicsDefine.StinkerWeeTexture[woi!.ObjData[8]], 0, 0);
                    }
                    // Reverses the cage mapping by subtracting 3: 5 returns to 2 and 4 returns to
                    // 1. An object caged while asleep (0) therefore comes out following (1).
                    woi!.SubType -= 3;
                    if (isStinker)
                    {
                        Blitz3D.Animate(Blitz3D.GetChild(woi!.Entity, 3), 1, 0.4f, 1);
                    }
                    else
                    {
                        Blitz3D.AnimateMD2(woi!.Entity, 1, 0.4f, 1, 20);
                    }
                    woi!.CurrentAnim = 4;
                    woi!.MovementTypeData = 0;
                    //Puzzle part
                    if (woi!.SubType == 2 && woi!.TileX == woi!.MoveXGoal && woi!.TileY == woi!.MoveYGoal)
                    {
                        // A returning SubType 2 object that still stands on its goal tile steps
                        // off it, taking the first free tile in the 3x3 scan and making that tile
                        // its new goal. k and l randomly flip the scan direction on each axis;
                        // with k = -1 the x offsets are tried +1, 0, -1, so no corner is always
                        // preferred.
                        int k = 1;
                        int l = 1;
                        if (GameMath.Rand(0, 100) < 50)
                            k = -1;
                        if (GameMath.Rand(0, 100) < 50)
                            l = -1;
                        for (int x2 = -1; x2 <= 1; x2++)
                            for (int y2 = -1; y2 <= 1; y2++)
                            {
                                if (Objects_Tiles.CanObjectMoveToTile(i, woi!.TileX + x2 * k, woi!.TileY + y2 * l))
                                {
                                    Objects_Tiles.MoveObjectToTile(i, woi!.TileX + x2 * k, woi!.TileY + y2 * l);
                                    woi!.MoveXGoal = woi!.TileX + x2 * k;
                                    woi!.MoveYGoal = woi!.TileY + y2 * l;
                                    // Setting both loop variables to 2 ends the inner and the
                                    // outer loop after the first move that succeeds.
                                    x2 = 2;
                                    y2 = 2;
                                }
                            }
                    }
                }
            }

            //Caged - Look at the player
            if (woi!.Caged)
            {
                // While caged, the object only faces the player's tile and then returns. Texture,
                // movement, idle and destination logic are all suspended, and a caged object is
                // never added to the follower count below.
                ObjectsCore.TurnObjectTowardDirection(i, GameObjects[AdventuresCore.PlayerObject].TileX - woi!.TileX, GameObjects[AdventuresCore.PlayerObject].TileY - woi!.TileY, 3);
                return;
            }

            //Following the player
            if (woi!.SubType == 1)
                ++AdventuresCore.NofWeeStinkersFollowing;


            // Textures are reapplied on every call, not only when the mode changes. For the
            // child-animated model, ObjData[8] 5 and 6 always get waterfall textures. Other values
            // index StinkerTexture at row ObjData[8] - 1 (so 1 selects row 0), using column 5 when
            // asleep and column 0 otherwise. The other model indexes its tables by ObjData[8]
            // directly and uses the sleep table for SubType 0.
            if (isStinker)
            {
                //STINKER LOOK
                if (woi!.SubType == 0)
                {
                    //Calm look
                    if (woi!.ObjData[8] == 5)
                        Blitz3D.EntityTexture(Blitz3D.GetChild(woi!.Entity, 3), GlobalGraphicsDefine.WaterFallTexture[0], 0, 0);
                    else if (woi!.ObjData[8] == 6)
                        Blitz3D.EntityTexture(Blitz3D.GetChild(woi!.Entity, 3), GlobalGraphicsDefine.WaterFallTexture[1], 0, 0);
                    else
                        Blitz3D.EntityTexture(Blitz3D.GetChild(woi!.Entity, 3), GlobalGraphicsDefine.StinkerTexture[woi!.ObjData[8] - 1, 5], 0, 0);
                }
                else
                {
                    //Suspicious look
                    if (woi!.ObjData[8] == 5)
                        Blitz3D.EntityTexture(Blitz3D.GetChild(woi!.Entity, 3), GlobalGraphicsDefine.WaterFallTexture[0], 0, 0);
                    else if (woi!.ObjData[8] == 6)
                        Blitz3D.EntityTexture(Blitz3D.GetChild(woi!.Entity, 3), GlobalGraphicsDefine.WaterFallTexture[1], 0, 0);
                    else
                        Blitz3D.EntityTexture(Blitz3D.GetChild(woi!.Entity, 3), GlobalGraphicsDefine.StinkerTexture[woi!.ObjData[8] - 1, 0], 0, 0);
                }
            }
            else
            {
                //STINKER WEE FACIAL EXPRESSIONS
                if (woi!.SubType == 0)
                    Blitz3D.EntityTexture(woi!.Entity, GlobalGraphicsDefine.StinkerWeeTextureSleep[woi!.ObjData[8]], 0, 0);
                else
                    Blitz3D.EntityTexture(woi!.Entity, GlobalGraphicsDefine.StinkerWeeTexture[woi!.ObjData[8]], 0, 0);
            }

            //Moving
            if (woi!.MovementTimer > 0)
            {
                // While a move is in progress, clearing ObjData[1] and ObjData[2] restarts the
                // idle waits and the four-call warm-up once the move ends. The animation is chosen
                // from Flying / 10 with integer division: 10 to 19 gives animation 8, 20 to 29
                // gives animation 9, and anything else gives the walk animation 6.
                woi!.ObjData[1] = 0;
                woi!.ObjData[2] = 0;
                if (woi!.Flying / 10 == 1)
                {
                    // The CurrentAnim guard starts each animation once instead of restarting it on
                    // every call.
                    if (woi!.CurrentAnim != 8)
                    {
                        if (isStinker)
                        {
                            Blitz3D.Animate(Blitz3D.GetChild(woi!.Entity, 3), 1, 0.4f, 11);
                        }
                        else
                        {
                            Blitz3D.AnimateMD2(woi!.Entity, 1, 0.4f, 161, 180);
                        }
                        woi!.CurrentAnim = 8;
                    }
                    // Faces the step from the current tile toward TileX2/TileY2.
                    ObjectsCore.TurnObjectTowardDirection(i, woi!.TileX2 - woi!.TileX, woi!.TileY2 - woi!.TileY, 4);
                }
                else if (woi!.Flying / 10 == 2)
                {
                    if (woi!.CurrentAnim != 9)
                    {
                        if (isStinker)
                        {
                            Blitz3D.Animate(Blitz3D.GetChild(woi!.Entity, 3), 3, 2, 21);
                        }
                        else
                        {
                            Blitz3D.AnimateMD2(woi!.Entity, 3, 2, 201, 219);
                        }
                        woi!.CurrentAnim = 9;
                    }
                    // Instead of facing the step, animation 9 spins the object 4 degrees per call.
                    woi!.Yaw += 4;
                }
                else
                {
                    if (woi!.CurrentAnim != 6)
                    {
                        if (isStinker)
                        {
                            Blitz3D.Animate(Blitz3D.GetChild(woi!.Entity, 3), 1, 0.4f, 2);
                        }
                        else
                        {
                            Blitz3D.AnimateMD2(woi!.Entity, 1, 0.4f, 21, 40);
                        }
                        woi!.CurrentAnim = 6;
                    }
                    ObjectsCore.TurnObjectTowardDirection(i, woi!.TileX2 - woi!.TileX, woi!.TileY2 - woi!.TileY, 4);
                }
                woi!.ObjData[1] = 0;
                // Returning here keeps the idle cycle and the destination search from running in
                // the middle of a move.
                return;
            }

            //Idle
            if (woi!.SubType == 3)
            {
                // SubType 3 is a one-call transition. It starts animation 7, turns the object into
                // SubType 2 with its current tile as goal, and sets ObjData[2] to 4 so the warm-up
                // below is skipped.
                if (isStinker)
                {
                    Blitz3D.Animate(Blitz3D.GetChild(woi!.Entity, 3), 3, 0.2f, 22);
                }
                else
                {
                    Blitz3D.AnimateMD2(woi!.Entity, 3, 0.2f, 201, 217);
                }
                woi!.CurrentAnim = 7;
                woi!.ObjData[0] = 0;
                woi!.ObjData[1] = 0;
                woi!.ObjData[2] = 4;
                woi!.SubType = 2;
                woi!.MoveXGoal = woi!.TileX;
                woi!.MoveYGoal = woi!.TileY;
            }
            else
            {
                // While ObjData[2] is below 4, calls only count up. This delays the sleep effects
                // and idle changes for four calls after the counter is cleared.
                if (woi!.ObjData[2] < 4)
                {
                    ++woi!.ObjData[2];
                }
                else
                {
                    // Asleep, ObjData[2] keeps counting past 4. Once it is above 200, each call
                    // has a small random chance to emit a particle above the tile, play a sound
                    // and reset the counter to 0, which also reruns the warm-up. The sleep
                    // animation is restarted if something else is playing, and the object turns
                    // toward (0, 1) until Yaw is 180.
                    if (woi!.SubType == 0) //Sleeping, enable sleep effects and floating
                    {
                        ++woi!.ObjData[2];
                        if (woi!.ObjData[2] > 200 && GameMath.Rand(0, 100) < 3)
                        {
                            QuaveRia.Particles.AddParticle(9, woi!.TileX + 0.5f, 0.9f, -woi!.TileY - 0.5f, 0, 0.5f, 0, 0.01f, 0, 0, 0.001f, 0, 0, 0, 200, 3, 255, 255, 255);
                            woi!.ObjData[2] = 0;
                            WAPlayer.Core.Sound.PlaySoundFX(59, woi!.TileX, woi!.TileY);
                        }
                        if (woi!.CurrentAnim != 1)
                        {
                            if (isStinker)
                            {
                                Blitz3D.Animate(Blitz3D.GetChild(woi!.Entity, 3), 2, GameMath.Rnd(0.002f, 0.008f), 18);
                            }
                            else
                            {
                                Blitz3D.AnimateMD2(woi!.Entity, 1, GameMath.Rnd(0.002f, 0.008f), 217, 219);
                            }
                            woi!.CurrentAnim = 1;
                        }
                        if (woi!.Yaw != 180)
                            ObjectsCore.TurnObjectTowardDirection(i, 0, 1, 5);
                    }
                    else //Normal walking anim
                    {
                        // Awake objects face the player, except during animation 7, which turns
                        // toward (0, 1) instead.
                        if (woi!.CurrentAnim != 7)
                            ObjectsCore.TurnObjectTowardDirection(i, GameObjects[AdventuresCore.PlayerObject].TileX - woi!.TileX, GameObjects[AdventuresCore.PlayerObject].TileY - woi!.TileY, 3);

                        // Animations 3, 4, 5 and 7 make up the idle cycle. Any other current
                        // animation, such as 6 left over from walking, is replaced with the
                        // standing animation 3, and ObjData[0] restarts.
                        if (woi!.CurrentAnim != 3 && woi!.CurrentAnim != 4 && woi!.CurrentAnim != 5 && woi!.CurrentAnim != 7)
                        {
                            if (isStinker)
                            {
                                Blitz3D.Animate(Blitz3D.GetChild(woi!.Entity, 3), 1, GameMath.Rnd(0.01f, 0.08f), 10);
                            }
                            else
                            {
                                Blitz3D.AnimateMD2(woi!.Entity, 1, GameMath.Rnd(0.01f, 0.08f), 141, 160);
                            }
                            woi!.CurrentAnim = 3;
                            woi!.ObjData[0] = 0;
                        }
                        else
                        {
                            if (woi!.CurrentAnim == 3)
                            {
                                // From animation 3 a change is rare. It needs a Rand(0, 1000)
                                // result below 2 and ObjData[1] above 100, and only SubType 1 and
                                // 2 count ObjData[1] up. Half of those cases play a random sound
                                // and start animation 4; the rest start animation 5, but only for
                                // SubType 2.
                                if (GameMath.Rand(0, 1000) < 2 && woi!.ObjData[1] > 100)
                                {
                                    if (GameMath.Rand(0, 100) < 50)
                                    {
                                        WAPlayer.Core.Sound.PlaySoundFX(GameMath.Rand(50, 54), woi!.TileX, woi!.TileY);
                                        if (isStinker)
                                        {
                                            Blitz3D.Animate(Blitz3D.GetChild(woi!.Entity, 3), 3, 0.2f, 8);
                                        }
                                        else
                                        {
                                            Blitz3D.AnimateMD2(woi!.Entity, 3, 0.2f, 101, 120);
                                        }
                                        woi!.CurrentAnim = 4;
                                    }
                                    else
                                    {
                                        if (woi!.SubType == 2)
                                        {
                                            if (isStinker)
                                            {
                                                Blitz3D.Animate(Blitz3D.GetChild(woi!.Entity, 3), 1, 0.2f, 9);
                                            }
                                            else
                                            {
                                                Blitz3D.AnimateMD2(woi!.Entity, 1, 0.2f, 121, 140);
                                            }
                                            woi!.CurrentAnim = 5;
                                        }
                                    }
                                }
                            }
                            else if (woi!.CurrentAnim == 4)
                            {
                                // Animation 4 runs until ObjData[0] passes 100 calls and animation
                                // 5 until it passes 1500. Each then falls back to animation 3 at a
                                // new random speed.
                                ++woi!.ObjData[0];
                                if (woi!.ObjData[0] > 100)
                                {
                                    woi!.ObjData[0] = 0;
                                    if (isStinker)
                                    {
                                        Blitz3D.Animate(Blitz3D.GetChild(woi!.Entity, 3), 1, GameMath.Rnd(0.01f, 0.03f), 10);
                                    }
                                    else
                                    {
                                        Blitz3D.AnimateMD2(woi!.Entity, 1, GameMath.Rnd(0.01f, 0.03f), 141, 160);
                                    }
                                    woi!.CurrentAnim = 3;
                                }
                            }
                            else if (woi!.CurrentAnim == 5)
                            {
                                ++woi!.ObjData[0];
                                if (woi!.ObjData[0] > 1500)
                                {
                                    woi!.ObjData[0] = 0;
                                    if (isStinker)
                                    {
                                        Blitz3D.Animate(Blitz3D.GetChild(woi!.Entity, 3), 1, GameMath.Rnd(0.01f, 0.03f), 10);
                                    }
                                    else
                                    {
                                        Blitz3D.AnimateMD2(woi!.Entity, 1, GameMath.Rnd(0.01f, 0.03f), 141, 160);
                                    }
                                    woi!.CurrentAnim = 3;
                                }
                            }
                            else if (woi!.CurrentAnim == 7)
                            {
                                // Animation 7 leads into sleep. It turns the object toward (0, 1),
                                // and after more than 100 calls switches to the sleep animation
                                // and sets SubType 0.
                                ++woi!.ObjData[0];
                                if (woi!.Yaw != 180)
                                    ObjectsCore.TurnObjectTowardDirection(i, 0, 1, 1);
                                if (woi!.ObjData[0] > 100)
                                {
                                    if (isStinker)
                                    {
                                        Blitz3D.Animate(Blitz3D.GetChild(woi!.Entity, 3), 2, GameMath.Rnd(0.002f, 0.008f), 18);
                                    }
                                    else
                                    {
                                        Blitz3D.AnimateMD2(woi!.Entity, 1, GameMath.Rnd(0.002f, 0.008f), 217, 219);
                                    }
                                    woi!.CurrentAnim = 1;
                                    woi!.SubType = 0;
                                }
                            }
                        }
                    }

                    //Setup the don't sleep pattern
                    if (woi!.SubType == 1)
                    {
                        // A follower (SubType 1) counts calls in ObjData[1]. Past 5000 it plays a
                        // sound, but only on a call where LevelTimer is a multiple of 5000, and
                        // then the count restarts.
                        ++woi!.ObjData[1];
                        if (woi!.ObjData[1] > 5000 && GlobalDefines.LevelTimer % 5000 == 0)
                        {
                            WAPlayer.Core.Sound.PlaySoundFX(68, woi!.TileX, woi!.TileY);
                            woi!.ObjData[1] = 0;
                        }
                    }
                    //Friends follow
                    if (woi!.SubType == 2)
                    {
                        // A SubType 2 object that stands still for more than 4800 counted calls
                        // plays a sound and starts animation 7. With ObjData[0] cleared, the
                        // animation 7 branch above puts it to sleep 101 calls later. Any move in
                        // between clears ObjData[1] and restarts this wait.
                        ++woi!.ObjData[1];
                        if (woi!.ObjData[1] > 4800)
                        {
                            WAPlayer.Core.Sound.PlaySoundFX(69, woi!.TileX, woi!.TileY);
                            if (isStinker)
                            {
                                Blitz3D.Animate(Blitz3D.GetChild(woi!.Entity, 3), 3, 0.2f, 22);
                            }
                            else
                            {
                                Blitz3D.AnimateMD2(woi!.Entity, 3, 0.2f, 201, 217);
                            }
                            woi!.CurrentAnim = 7;
                            woi!.ObjData[0] = 0;
                            woi!.ObjData[1] = 0;
                        }
                    }
                }
            }

            //If stinker is not moving and not working, find next move/action
            if (woi!.MovementTimer == 0)
            {
                //Find new destination point
                if (woi!.SubType == 1)
                {
                    // Reached only when MovementTimer is 0, since positive values returned
                    // earlier. Followers take the player's current tile as their goal on each such
                    // call.
                    woi!.MoveXGoal = GameObjects[AdventuresCore.PlayerObject].TileX;
                    woi!.MoveYGoal = GameObjects[AdventuresCore.PlayerObject].TileY;
                }

                //If stinker is on a button, move it to a close (empty) tile
                if ((AdventuresCore.ObjectTileLogic[woi!.TileX, woi!.TileY] & 2) > 0)
                {
                    // Bit 2 of ObjectTileLogic on the object's own tile forces the object off. A
                    // sleeping object plays a sound picked by Rand(50, 54), and a SubType 2 object
                    // plays its own sound. Both then become followers (SubType 1) with
                    // MovementType 14.
                    if (woi!.SubType == 0)
                        WAPlayer.Core.Sound.PlaySoundFX(GameMath.Rand(50, 54), woi!.TileX, woi!.TileY);
                    if (woi!.SubType == 2)
                        WAPlayer.Core.Sound.PlaySoundFX(64, woi!.TileX, woi!.TileY);
                    woi!.SubType = 1;
                    woi!.MovementType = 14;
                    // Uses the same randomized 3x3 search as when leaving the cage, but the goal
                    // is left unchanged. moved records whether any neighbour accepted the object.
                    bool moved = false;
                    int k = 1;
                    int l = 1;
                    if (GameMath.Rand(0, 100) < 50)
                        k = -1;
                    if (GameMath.Rand(0, 100) < 50)
                        l = -1;
                    for (int x2 = -1; x2 <= 1; x2++)
                        for (int y2 = -1; y2 <= 1; y2++)
                        {
                            if (Objects_Tiles.CanObjectMoveToTile(i, woi!.TileX + x2 * k, woi!.TileY + y2 * l))
                            {
                                Objects_Tiles.MoveObjectToTile(i, woi!.TileX + x2 * k, woi!.TileY + y2 * l);
                                x2 = 2;
                                y2 = 2;
                                moved = true;
                            }
                        }
                    // Fallback when no neighbour is free. The player's tile is tried only if it
                    // differs from the object's own tile, lies within one tile on both axes, and
                    // also has bit 2 set.
                    if (!moved)
                    {
                        //No luck so try to move to the player tile
                        int newx = GameObjects[AdventuresCore.PlayerObject].TileX;
                        int newy = GameObjects[AdventuresCore.PlayerObject].TileY;
                        if (newx != woi!.TileX || newy != woi!.TileY)
                            if (Math.Abs(newx - woi!.TileX) <= 1 && Math.Abs(newy - woi!.TileY) <= 1)
                                if ((AdventuresCore.ObjectTileLogic[newx, newy] & 2) > 0)
                                {
                                    // Bit 2 is taken off the player's tile around the check and
                                    // the move and added back afterwards. The tile's stored value
                                    // is therefore the same after the attempt, whether or not the
                                    // move succeeded.
                                    AdventuresCore.ObjectTileLogic[newx, newy] -= 2;
                                    if (Objects_Tiles.CanObjectMoveToTile(i, newx, newy))
                                    {
                                        Objects_Tiles.MoveObjectToTile(i, newx, newy);
                                        moved = true;
                                    }
                                    AdventuresCore.ObjectTileLogic[newx, newy] += 2;
                                }
                    }
                }
            }
        }
    }
}
