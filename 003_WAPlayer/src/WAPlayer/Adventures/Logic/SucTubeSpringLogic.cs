/*
 * Drives two tile-based pushers that run every update: a tube segment that moves objects along one
 * of four directions, and a spring that launches them along one of eight. Both read their
 * direction from ObjData[2] and scan the shared GameObjects array for objects on a neighbouring
 * tile. An object qualifies only if ButtonPush is set, MovementTimer is 0, Frozen is under 10000
 * and it is not the excluded type 250 subtype 1 case. A qualifying object is started moving by
 * writing a direction code into its Flying field. The tube also marks the tiles beside it in the
 * shared LevelTileLogic grid and, while active, emits particles at ends with no matching neighbour
 * segment; the spring plays a short recoil through its own ObjData[4] countdown.
 */
using QuaveRia;
using WAPlayer.Core;

namespace WAPlayer.Adventures.Logic
{
    /// <summary>
    /// Tube segment: ObjData[2] picks a flow direction from 0 to 3, and ObjData[0] and ObjData[1]
    /// feed ID and must match for two segments to count as neighbours.
    /// </summary>
    public class SucTubeLogic : BaseLogic
    {
        public override void Update(int i, Level level, ObjectsWOITypeDefine.WOI woi)
        {
            woi.TileX = (int)GameMath.Floor(woi.X);
            woi.TileY = (int)GameMath.Floor(woi.Y);
            // ID packs the two values as 500 + 5a + b, so a=2 and b=3 give 513; different pairs
            // stay distinct only while b is between 0 and 4.
            woi.ID = 500 + woi.ObjData[0] * 5 + woi.ObjData[1];

            int oX = 0;
            int oY = 0;

            // Unit step toward the downstream tile: 0 is +Y, 1 is -X, 2 is -Y, 3 is +X. Any other
            // value leaves both at zero, so the push loops below then test the tube's own tile on
            // both sides.
            switch (woi.ObjData[2])
            {
                case 0:
                    oY = 1;
                    break;
                case 1:
                    oX = -1;
                    break;
                case 2:
                    oY = -1;
                    break;
                case 3:
                    oX = 1;
                    break;
            }

            int curTileXBlock = (int)GameMath.Floor(woi.X);
            int curTileYBlock = (int)GameMath.Floor(woi.Y);

            //block adjacent moonstones
            if (woi.ZAdjust == 0 && woi.ScaleAdjust == 1)
            {
                // This marking happens on every update and before the Active check, so inactive
                // segments mark tiles too. Directions 0 and 2 fill the tiles to the left and
                // right; directions 1 and 3 fill the tiles above and below, which is always across
                // the flow.
                switch (woi.ObjData[2])
                {
                    case 0:
                    case 2:
                        AdventuresCore.LevelTileLogic[curTileXBlock + 1, curTileYBlock] = 1;
                        AdventuresCore.LevelTileLogic[curTileXBlock - 1, curTileYBlock] = 1;
                        break;
                    case 1:
                    case 3:
                        AdventuresCore.LevelTileLogic[curTileXBlock, curTileYBlock - 1] = 1;
                        AdventuresCore.LevelTileLogic[curTileXBlock, curTileYBlock + 1] = 1;
                        break;
                }
            }

            // Particles and pushing run only when Active is exactly 1001.
            if (woi.Active != 1001) return;

            // m1 stays true when no matching segment sits on the downstream tile (own tile plus
            // oX,oY), and m2 when none sits on the upstream tile, so they flag the open ends of a
            // chain.
            bool m1 = true;
            bool m2 = true;

            for (int i3 = 0; i3 < ObjectsWOITypeDefine.NofObjects; i3++)
            {
                // Only another type 281 object with the same direction and the same ObjData[0] and
                // ObjData[1] counts; skipping index i stops the segment from matching itself.
                if (ObjectsWOITypeDefine.GameObjects[i3].ObjType == 281 && i != i3 &&
                            woi.ObjData[2] == ObjectsWOITypeDefine.GameObjects[i3].ObjData[2] &&
                            woi.ObjData[0] == ObjectsWOITypeDefine.GameObjects[i3].ObjData[0] &&
                            woi.ObjData[1] == ObjectsWOITypeDefine.GameObjects[i3].ObjData[1])
                {
                    if (woi.ObjData[2] == 0)
                    {
                        // For direction 0 the downstream tile is TileY+1, so a segment there
                        // clears m1 and one at TileY-1 clears m2; the other three branches apply
                        // the same rule on their own axis.
                        if (woi.TileX == ObjectsWOITypeDefine.GameObjects[i3].TileX &&
                                    woi.TileY == ObjectsWOITypeDefine.GameObjects[i3].TileY - 1)
                            m1 = false;
                        if (woi.TileX == ObjectsWOITypeDefine.GameObjects[i3].TileX &&
                                    woi.TileY == ObjectsWOITypeDefine.GameObjects[i3].TileY + 1)
                            m2 = false;
                    }
                    else if (woi.ObjData[2] == 1)
                    {
                        if (woi.TileX == ObjectsWOITypeDefine.GameObjects[i3].TileX + 1 &&
                                    woi.TileY == ObjectsWOITypeDefine.GameObjects[i3].TileY)
                            m1 = false;
                        if (woi.TileX == ObjectsWOITypeDefine.GameObjects[i3].TileX - 1 &&
                                    woi.TileY == ObjectsWOITypeDefine.GameObjects[i3].TileY)
                            m2 = false;
                    }
                    else if (woi.ObjData[2] == 2)
                    {
                        if (woi.TileX == ObjectsWOITypeDefine.GameObjects[i3].TileX &&
                                    woi.TileY == ObjectsWOITypeDefine.GameObjects[i3].TileY + 1)
                            m1 = false;
                        if (woi.TileX == ObjectsWOITypeDefine.GameObjects[i3].TileX &&
                                    woi.TileY == ObjectsWOITypeDefine.GameObjects[i3].TileY - 1)
                            m2 = false;
                    }
                    else if (woi.ObjData[2] == 3)
                    {
                        if (woi.TileX == ObjectsWOITypeDefine.GameObjects[i3].TileX - 1 &&
                                    woi.TileY == ObjectsWOITypeDefine.GameObjects[i3].TileY)
                            m1 = false;
                        if (woi.TileX == ObjectsWOITypeDefine.GameObjects[i3].TileX + 1 &&
                                    woi.TileY == ObjectsWOITypeDefine.GameObjects[i3].TileY) m2 = false;
                    }

                }

            }

            // Particles appear only when ObjData[5] is 0 and the random roll is under 30. speed,
            // speedmod and the particle type partt are drawn once, so both ends share them in a
            // given update.
            if ((woi.ObjData[5] == 0) && (GameMath.Rand(0, 100) < 30))
            {
                float speed = GameMath.Rnd(0.1f, 0.2f);
                float speedmod = GameMath.Rnd(1f, 2f);
                int partt = GameMath.Rand(16, 23);

                // Downstream end: the third coordinate argument is built from -woi.Y, so
                // subtracting 1 to 1.9 there places the particle 1 to 1.9 tiles further along +Y,
                // which is downstream for direction 0.
                if (m1)
                {

                    switch (woi.ObjData[2])
                    {
                        case 0:
                            Particles.AddParticle(partt, woi.X + GameMath.Rnd(-1f, 1f), (GameMath.Rnd(0.5f, 1.4f)), -woi.Y - GameMath.Rnd(1f, 1.9f), 0.0f, speed, 0.0f, 0.0f, -GameMath.Rnd(-0.01f, -0.02f) * speedmod, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f, GameMath.Rand(10, 50), 3);
                            break;
                        case 1:
                            Particles.AddParticle(partt, woi.X - GameMath.Rnd(1f, 1.5f), (GameMath.Rnd(0.5f, 1.4f)), -woi.Y + GameMath.Rnd(-1f, 1f), 0.0f, speed, GameMath.Rnd(0.01f, 0.02f) * speedmod, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f, GameMath.Rand(10, 50), 3);
                            break;
                        case 2:
                            Particles.AddParticle(partt, woi.X + GameMath.Rnd(-1f, 1f), (GameMath.Rnd(0.5f, 1.4f)), -woi.Y + GameMath.Rnd(1f, 1.9f), 0.0f, speed, 0.0f, 0.0f, GameMath.Rnd(-0.01f, -0.02f) * speedmod, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f, GameMath.Rand(10, 50), 3);
                            break;
                        case 3:
                            Particles.AddParticle(partt, woi.X + GameMath.Rnd(1f, 1.5f), (GameMath.Rnd(0.5f, 1.4f)), -woi.Y + GameMath.Rnd(-1f, 1f), 0.0f, speed, -GameMath.Rnd(0.01f, 0.02f) * speedmod, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f, GameMath.Rand(10, 50), 3);
                            break;
                    }
                }
                // Upstream end: particles start within 0 to 0.5 of the tile origin instead of 1 to
                // 1.9 beyond it. Each direction reuses the downstream drift expression, so
                // particles move the same way whichever end emits them.
                if (m2)
                {
                    switch (woi.ObjData[2])
                    {
                        case 0:
                            Particles.AddParticle(partt, woi.X + GameMath.Rnd(-1f, 1f), (GameMath.Rnd(0.5f, 1.4f)), -woi.Y + GameMath.Rnd(0f, 0.5f), 0.0f, speed, 0.0f, 0.0f, -GameMath.Rnd(-0.01f, -0.02f) * speedmod, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f, GameMath.Rand(10, 50), 3);
                            break;
                        case 1:
                            Particles.AddParticle(partt, woi.X + GameMath.Rnd(0f, 0.5f), (GameMath.Rnd(0.5f, 1.4f)), -woi.Y + GameMath.Rnd(-1f, 1f), 0.0f, speed, GameMath.Rnd(0.01f, 0.02f) * speedmod, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f, GameMath.Rand(10, 50), 3);
                            break;
                        case 2:
                            Particles.AddParticle(partt, woi.X + GameMath.Rnd(-1f, 1f), (GameMath.Rnd(0.5f, 1.4f)), -woi.Y - GameMath.Rnd(0f, 0.5f), 0.0f, speed, 0.0f, 0.0f, GameMath.Rnd(-0.01f, -0.02f) * speedmod, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f, GameMath.Rand(10, 50), 3);
                            break;
                        case 3:
                            Particles.AddParticle(partt, woi.X - GameMath.Rnd(0f, 0.5f), (GameMath.Rnd(0.5f, 1.4f)), -woi.Y + GameMath.Rnd(-1f, 1f), 0.0f, speed, -GameMath.Rnd(0.01f, 0.02f) * speedmod, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f, GameMath.Rand(10, 50), 3);
                            break;
                    }
                }

            }


            // Pass over every object: one on the downstream tile is (re)launched along the tube,
            // and one on the upstream tile is pulled in when a move check allows it.
            for (int i2 = 0; i2 < ObjectsWOITypeDefine.NofObjects; i2++)
            {
                ObjectsWOITypeDefine.WOI target = ObjectsWOITypeDefine.GameObjects[i2];

                if (target.ButtonPush &&
                            target.MovementTimer == 0 &&
                            target.Frozen < 10000)
                {

                    //do not push moonstones!
                    if ((target.ObjType != 250 || target.SubType != 1 || target.ObjData[5] != 1))
                    {

                        // Downstream tile: sounds play only if the target is not already flying.
                        // ObjData[4] chooses either sound 43 alone or the five-sound set, and the
                        // player gets an extra random voice line only when ObjData[4] is 0.
                        if (target.TileX == curTileXBlock + oX &&
                                    target.TileY == curTileYBlock + oY &&
                                    target.Dead == 0 &&
                                    target.Exists)
                        {
                            if (target.Flying == 0)
                            {
                                if (woi.ObjData[4] == 0)
                                {
                                    Sound.PlaySoundFX(43, target.TileX, target.TileY);
                                }
                                else
                                {
                                    Sound.PlaySoundFX(80, target.TileX, target.TileY);
                                    Sound.PlaySoundFX(81, target.TileX, target.TileY);
                                    Sound.PlaySoundFX(82, target.TileX, target.TileY);
                                    Sound.PlaySoundFX(42, target.TileX, target.TileY);
                                    Sound.PlaySoundFX(43, target.TileX, target.TileY);
                                }
                                if (i2 == AdventuresCore.PlayerObject && woi.ObjData[4] == 0)
                                {
                                    if (GameMath.Rand(1, 100) < 70)
                                        Sound.PlaySoundFX(GameMath.Rand(180, 182), target.TileX, target.TileY);
                                    else
                                        Sound.PlaySoundFX(GameMath.Rand(170, 172), target.TileX, target.TileY);
                                }
                            }
                            // Flying encodes the tube direction as 10 + 2*dir, giving 10, 12, 14
                            // or 16, and is written even when the target was already flying.
                            target.Flying = 10 + woi.ObjData[2] * 2;
                        }

                        // Upstream tile: the neighbour on the opposite side from where the tube
                        // pushes.
                        if (target.TileX == curTileXBlock - oX &&
                                    target.TileY == curTileYBlock - oY &&
                                    target.Dead == 0 &&
                                    target.Exists)
                        {
                            // xB saves the collision mask. Bits 4 and 32 are added only when
                            // clear, because += on a bit that is already set would carry into the
                            // next bit. The saved mask is put back after the check whatever it
                            // returns, so the change never outlasts this step.
                            int xB = target.TileTypeCollision;
                            if ((target.TileTypeCollision & 4) == 0) target.TileTypeCollision += 4;
                            if ((target.TileTypeCollision & 32) == 0) target.TileTypeCollision += 32;

                            // Checks the tile two steps upstream of the tube, one beyond the
                            // target: for direction 3 at tile (5,5) the target is at (4,5) and the
                            // checked tile is (3,5).
                            if (Objects_Tiles.CanObjectMoveToTile(i2, curTileXBlock - 2 * oX, curTileYBlock - 2 * oY, true, true))
                            {
                                // Sound 44 plays only when Flying does not already hold this
                                // tube's code, so a target already moving this way is not
                                // announced again each update.
                                if (target.Flying != 10 + woi.ObjData[2] * 2)
                                {
                                    Sound.PlaySoundFX(44, target.TileX, target.TileY);

                                    if (i2 == AdventuresCore.PlayerObject)
                                    {
                                        if (GameMath.Rand(1, 100) < 70)
                                            Sound.PlaySoundFX(GameMath.Rand(180, 182), target.TileX, target.TileY);
                                        else
                                            Sound.PlaySoundFX(GameMath.Rand(170, 172), target.TileX, target.TileY);
                                    }
                                }
                                target.Flying = 10 + woi.ObjData[2] * 2;
                            }

                            target.TileTypeCollision = xB;
                        }
                    }
                }
            }

            // Second pass over the downstream tile only, with the same filters as above. It plays
            // sound 44 only for a target whose Flying is still 0, then writes the same 10 + 2*dir
            // code.
            for (int i2 = 0; i2 < ObjectsWOITypeDefine.NofObjects; i2++)
            {
                if (ObjectsWOITypeDefine.GameObjects[i2].ButtonPush &&
                            ObjectsWOITypeDefine.GameObjects[i2].MovementTimer == 0 &&
                            ObjectsWOITypeDefine.GameObjects[i2].Frozen < 10000 &&
                            ObjectsWOITypeDefine.GameObjects[i2].TileX == curTileXBlock + oX &&
                            ObjectsWOITypeDefine.GameObjects[i2].TileY == curTileYBlock + oY &&
                            ObjectsWOITypeDefine.GameObjects[i2].Dead == 0 &&
                            ObjectsWOITypeDefine.GameObjects[i2].Exists)
                {

                    //do not push moonstones!
                    if ((ObjectsWOITypeDefine.GameObjects[i2].ObjType != 250 ||
                                ObjectsWOITypeDefine.GameObjects[i2].SubType != 1 ||
                                ObjectsWOITypeDefine.GameObjects[i2].ObjData[5] != 1))
                    {
                        if (ObjectsWOITypeDefine.GameObjects[i2].Flying == 0)
                        {
                            Sound.PlaySoundFX(44, ObjectsWOITypeDefine.GameObjects[i2].TileX, ObjectsWOITypeDefine.GameObjects[i2].TileY);
                        }
                        ObjectsWOITypeDefine.GameObjects[i2].Flying = 10 + woi.ObjData[2] * 2;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Spring: ObjData[2] selects one of eight directions. An object on the adjacent tile in that
    /// direction is launched two tiles on, or destroyed if it cannot move there, and ObjData[4]
    /// drives a recoil offset.
    /// </summary>
    public class SpringLogic : BaseLogic
    {
        public override void Update(int i, Level level, ObjectsWOITypeDefine.WOI woi)
        {
            woi.YawAdjust = 0.0f;
            woi.Z = 0.5f;

            // Normalises the direction to 0..7. Adding 80 keeps C#'s % non-negative for values
            // down to -80: -1 becomes 79 % 8 = 7, and 9 becomes 89 % 8 = 1.
            woi.ObjData[2] = (woi.ObjData[2] + 80) % 8;
            woi.ID = 500 + woi.ObjData[0] * 5 + woi.ObjData[1];

            int oX = 0;
            int oY = 0;

            // Resulting steps: 0 = (0,-1), 1 = (1,-1), 2 = (1,0), 3 = (1,1), 4 = (0,1), 5 =
            // (-1,1), 6 = (-1,0), 7 = (-1,-1).
            if (woi.ObjData[2] >= 1 && woi.ObjData[2] <= 3) oX = 1;
            if (woi.ObjData[2] >= 5 && woi.ObjData[2] <= 7) oX = -1;
            if (woi.ObjData[2] >= 3 && woi.ObjData[2] <= 5) oY = 1;
            if (woi.ObjData[2] <= 1 || woi.ObjData[2] >= 7) oY = -1;

            int curTileXBlock = (int)GameMath.Floor(woi.X);
            int curTileYBlock = (int)GameMath.Floor(woi.Y);
            ObjectsCore.TurnObjectTowardDirection(i, oX, oY, 10, 180);

            // Only the single adjacent tile in the spring's direction is tested.
            for (int i2 = 0; i2 <= ObjectsWOITypeDefine.NofObjects - 1; i2++)
            {
                if (ObjectsWOITypeDefine.GameObjects[i2].ButtonPush &&
                            ObjectsWOITypeDefine.GameObjects[i2].MovementTimer == 0 &&
                            ObjectsWOITypeDefine.GameObjects[i2].Frozen < 10000 &&
                            ObjectsWOITypeDefine.GameObjects[i2].TileX == curTileXBlock + oX &&
                            ObjectsWOITypeDefine.GameObjects[i2].TileY == curTileYBlock + oY &&
                            ObjectsWOITypeDefine.GameObjects[i2].Dead == 0 &&
                            ObjectsWOITypeDefine.GameObjects[i2].Exists)
                {

                    //do not push moonstones!
                    if ((ObjectsWOITypeDefine.GameObjects[i2].ObjType != 250 ||
                                ObjectsWOITypeDefine.GameObjects[i2].SubType != 1 ||
                                ObjectsWOITypeDefine.GameObjects[i2].ObjData[5] != 1))
                    {
                        // As in the tube, bits 4 and 32 are added only when clear, and the saved
                        // mask is restored after the move check.
                        int xB = ObjectsWOITypeDefine.GameObjects[i2].TileTypeCollision;
                        if ((ObjectsWOITypeDefine.GameObjects[i2].TileTypeCollision & 4) == 0) ObjectsWOITypeDefine.GameObjects[i2].TileTypeCollision += 4;
                        if ((ObjectsWOITypeDefine.GameObjects[i2].TileTypeCollision & 32) == 0) ObjectsWOITypeDefine.GameObjects[i2].TileTypeCollision += 32;

                        // The landing tile is two steps from the spring, one beyond the object:
                        // direction 3 at (5,5) checks (7,7).
                        if (Objects_Tiles.CanObjectMoveToTile(i2, curTileXBlock + 2 * oX, curTileYBlock + 2 * oY, true, true))
                        {
                            // Flying receives 10 + direction, a value from 10 to 17.
                            ObjectsWOITypeDefine.GameObjects[i2].Flying = 10 + woi.ObjData[2];
                        }
                        else
                        {
                            // When the landing tile is refused, the object is destroyed instead of
                            // being left in place.
                            ObjectsCore.DestroyObject(ObjectsWOITypeDefine.GameObjects[i2], 0);
                        }
                        ObjectsWOITypeDefine.GameObjects[i2].TileTypeCollision = xB;

                        // Restarts the 30-step recoil and plays sound 10 once for each object
                        // launched or destroyed in this update.
                        woi.ObjData[4] = 30;
                        Sound.PlaySoundFX(10, woi.TileX, woi.TileY);
                    }
                }
            }

            // The recoil offset shrinks linearly with the countdown. The triggering update already
            // decrements to 29, giving XAdjust = oX*29/60, about 0.48. The offset reaches 0 after
            // 30 updates and is not written again until the next trigger.
            if (woi.ObjData[4] > 0)
            {
                woi.ObjData[4] = woi.ObjData[4] - 1;
                woi.XAdjust = (oX * woi.ObjData[4] / 60f);
                woi.YAdjust = (oY * woi.ObjData[4] / 60f);
            }

        }
    }
}
