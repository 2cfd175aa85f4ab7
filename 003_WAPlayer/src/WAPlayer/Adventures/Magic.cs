/*
 * Decides whether the current spell may be aimed at a tile, and applies a spell object's effect
 * when it reaches its goal tile or hits another object. All state is shared: objects live in the
 * ObjectsWOITypeDefine.GameObjects array, and level and spell state sit in AdventuresCore fields
 * such as CurrentSpell, IndigoActive and the LevelTileLogic and ObjectTileLogic grids. In both
 * handlers the spell object is index i, its SubType selects the effect, and ObjData[0] and
 * ObjData[1] hold the goal tile X and Y. The Indigo spell runs across both handlers through
 * AdventuresCore.IndigoActive: a collision while it is 1 marks one object's Indigo flag and sets
 * it to 2, and reaching the goal while it is 4 teleports the marked object and resets it to 0.
 */
namespace WAPlayer.Adventures
{
  using System;
  using Core;
  using Logic;
  using Menu;
  using QuaveRia;

  /// <summary>
  /// Stateless helpers; every effect is a write to the shared object array, the AdventuresCore
  /// globals, sound or particles, so the caller must have the level and its objects loaded first.
  /// </summary>
  public static class Magic
{
  /// <summary>
  /// Returns true only for id 8; every other value, negative or unknown ones included, gives false.
  /// </summary>
  public static bool IsHomingMagic(int magicID)
  {
    if (magicID == 8) return true;
    return false;
  }

  /// <summary>
  /// Answers whether object i may cast the current spell on tile (tx, ty). Spells 0 to 4 and 8 are
  /// always allowed, spell 5 has its own tile and target rules, and any other spell is allowed only
  /// where CanObjectMoveToTile accepts the tile for object i.
  /// </summary>
  public static bool AllowMagicOnTile(int i, int tx, int ty)
  {
    // Read before any spell check, so tx and ty must lie inside the LevelTileLogic grid even for
    // spells that never use the value, or the array access throws.
    int tileLogic = AdventuresCore.LevelTileLogic[tx, ty];
    // Becomes true when a type 220 or 370 object with Status 2 stands on the tile; only the spell
    // 5 branch reads it.
    bool target = false;
    // Scans every object slot up to NofObjects, with no early exit, so the result does not depend
    // on how many objects match.
    for (int n = 0; n < ObjectsWOITypeDefine.NofObjects; n++)
    {
      if (ObjectsWOITypeDefine.GameObjects[n].ObjType == 220 || ObjectsWOITypeDefine.GameObjects[n].ObjType == 370)
      {
        if (ObjectsWOITypeDefine.GameObjects[n].Status == 2)
        {
          if (ObjectsWOITypeDefine.GameObjects[n].TileX == tx && ObjectsWOITypeDefine.GameObjects[n].TileY == ty)
          {
            target = true;
          }
        }
      }
    }
    // These spell numbers skip every tile test, so they are accepted on walls and occupied tiles
    // alike.
    if (AdventuresCore.CurrentSpell == 0 || AdventuresCore.CurrentSpell == 1 || AdventuresCore.CurrentSpell == 2 || AdventuresCore.CurrentSpell == 3 || AdventuresCore.CurrentSpell == 4 || AdventuresCore.CurrentSpell == 8) return true;
    // For spell 5, a false result from this block falls through to the last test, whose
    // CurrentSpell != 5 condition then makes the method return false.
    if (AdventuresCore.CurrentSpell == 5)
    {
      // With no Indigo step under way the spell may be aimed anywhere.
      if (AdventuresCore.IndigoActive == 0) return true;
      // During an Indigo step the tile must hold no Status 2 object of type 220 or 370, and its
      // level logic must be one of 0, 9, 11 or 12. For example, tile logic 2 with no target still
      // gives false.
      if (target == false)
      {
        if (tileLogic == 0 || tileLogic == 9 || tileLogic == 11 || tileLogic == 12) // Allow for Indigo to be cast on Ice.
        {
          return true;
        }
      }
    }
    // Only place where i is used; its movement rules decide the tile for spells other than 0 to 5
    // and 8.
    if (AdventuresCore.CurrentSpell != 5 && Objects_Tiles.CanObjectMoveToTile(i, tx, ty, false, true)) return true;
    return false;
  }

  /// <summary>
  /// Applies spell i's effect at its goal (ObjData[0], ObjData[1]) or, for SubTypes 9 and 10, at
  /// its own tile, then destroys the spell. The incoming j is not read: SubTypes 2 and 5 overwrite
  /// it as a loop index, and SubTypes with no case only get the destroy and ring effect.
  /// </summary>
  public static void OnMagicReachGoal(int i, int j)
  {
    switch (ObjectsWOITypeDefine.GameObjects[i].SubType)
    {
      // Bubble is created at the goal tile stored in the spell.
      case 0:
        Objects_WA2.CreateFloingBubble(ObjectsWOITypeDefine.GameObjects[i].ObjData[0], ObjectsWOITypeDefine.GameObjects[i].ObjData[1]);
        break;
      case 2:
        // Checks every object against the goal tile, so one spell can trigger several buttons,
        // transporters and barriers on the same tile in one pass.
        for (j = 0; j < ObjectsWOITypeDefine.NofObjects; j++)
        {
          // Buttons react only when Active is 1001 and ObjData[8] is 0, and they must be on the
          // goal tile by TileX and TileY.
          if (ObjectsWOITypeDefine.GameObjects[j].ObjType == 90 && ObjectsWOITypeDefine.GameObjects[j].Active == 1001 && ObjectsWOITypeDefine.GameObjects[j].ObjData[8] == 0 && ObjectsWOITypeDefine.GameObjects[j].TileX == ObjectsWOITypeDefine.GameObjects[i].ObjData[0] && ObjectsWOITypeDefine.GameObjects[j].TileY == ObjectsWOITypeDefine.GameObjects[i].ObjData[1])
          {
            Objects_EngineBase.ActivateButton(j);
          }
          // For types 45 and 46, ObjData[5] picks one of two paths. With 1, ConveyorLogic runs,
          // but only for an object that has Active 1001 and MovementTimer 0.
          if (ObjectsWOITypeDefine.GameObjects[j].ObjType == 45 || ObjectsWOITypeDefine.GameObjects[j].ObjType == 46)
          {
            if (ObjectsWOITypeDefine.GameObjects[j].ObjData[5] == 1 && ObjectsWOITypeDefine.GameObjects[j].Active == 1001 && ObjectsWOITypeDefine.GameObjects[j].MovementTimer == 0 && ObjectsWOITypeDefine.GameObjects[j].TileX == ObjectsWOITypeDefine.GameObjects[i].ObjData[0] && ObjectsWOITypeDefine.GameObjects[j].TileY == ObjectsWOITypeDefine.GameObjects[i].ObjData[1])
            {
              // A type 45 object on the goal is activated directly; type 46 instead drives the
              // type 45 objects linked to it.
              if (ObjectsWOITypeDefine.GameObjects[j].ObjType == 45)
              {
                ConveyorLogic.ActivateConveyor(j);
                // This break leaves the j loop, not just the if, so objects after this slot are
                // not checked for buttons, transporters or barrels on this cast.
                break;
              }
              // Linked conveyors are found by equal ObjData[0] and ObjData[1] with the type 46
              // object, and each must also be idle (MovementTimer 0). Every match is activated.
              for (int q = 0; q < ObjectsWOITypeDefine.NofObjects; q++)
              {
                if (ObjectsWOITypeDefine.GameObjects[q].ObjType == 45 && ObjectsWOITypeDefine.GameObjects[q].ObjData[0] == ObjectsWOITypeDefine.GameObjects[j].ObjData[0] && ObjectsWOITypeDefine.GameObjects[q].ObjData[1] == ObjectsWOITypeDefine.GameObjects[j].ObjData[1] && ObjectsWOITypeDefine.GameObjects[q].MovementTimer == 0)
                {
                  ConveyorLogic.ActivateConveyor(q);
                }
              }
            }
          }
          // With ObjData[5] equal to 0, ObjectsCore.ActivateObject is used instead, and neither
          // Active nor MovementTimer is checked.
          if (ObjectsWOITypeDefine.GameObjects[j].ObjType == 45 || ObjectsWOITypeDefine.GameObjects[j].ObjType == 46)
          {
            if (ObjectsWOITypeDefine.GameObjects[j].ObjData[5] == 0 && ObjectsWOITypeDefine.GameObjects[j].TileX == ObjectsWOITypeDefine.GameObjects[i].ObjData[0] && ObjectsWOITypeDefine.GameObjects[j].TileY == ObjectsWOITypeDefine.GameObjects[i].ObjData[1])
            {
              if (ObjectsWOITypeDefine.GameObjects[j].ObjType == 45)
              {
                ObjectsCore.ActivateObject(j);
                // As above, this break ends the whole j scan after one type 45 object is
                // activated.
                break;
              }
              // Every type 45 object sharing ObjData[0..1] with the type 46 object is activated,
              // with no idle check.
              for (int q = 0; q < ObjectsWOITypeDefine.NofObjects; q++)
              {
                if (ObjectsWOITypeDefine.GameObjects[q].ObjType == 45 && ObjectsWOITypeDefine.GameObjects[q].ObjData[0] == ObjectsWOITypeDefine.GameObjects[j].ObjData[0] && ObjectsWOITypeDefine.GameObjects[q].ObjData[1] == ObjectsWOITypeDefine.GameObjects[j].ObjData[1])
                {
                  ObjectsCore.ActivateObject(q);
                }
              }
            }
          }
          // Type 210 objects with Active 1001 on the goal tile are activated as transporters.
          if (ObjectsWOITypeDefine.GameObjects[j].ObjType == 210 && ObjectsWOITypeDefine.GameObjects[j].Active == 1001 && ObjectsWOITypeDefine.GameObjects[j].TileX == ObjectsWOITypeDefine.GameObjects[i].ObjData[0] && ObjectsWOITypeDefine.GameObjects[j].TileY == ObjectsWOITypeDefine.GameObjects[i].ObjData[1])
          {
            Objects_WA1.ActivateTransporter(j);
          }
          // Type 40 objects with Active 1001 on the goal tile are switched off rather than on.
          if (ObjectsWOITypeDefine.GameObjects[j].ObjType == 40 && ObjectsWOITypeDefine.GameObjects[j].Active == 1001 && ObjectsWOITypeDefine.GameObjects[j].TileX == ObjectsWOITypeDefine.GameObjects[i].ObjData[0] && ObjectsWOITypeDefine.GameObjects[j].TileY == ObjectsWOITypeDefine.GameObjects[i].ObjData[1])
          {
            ObjectsCore.DeactivateObject(j);
          }
          // Type 450 objects react only while ObjData[0] is 0; setting it to 1 below stops a
          // second spell from triggering them again.
          if (ObjectsWOITypeDefine.GameObjects[j].ObjType == 450 && ObjectsWOITypeDefine.GameObjects[j].ObjData[0] == 0)
          {
            // Matched by floored X and Y rather than TileX and TileY, so an object part way
            // between tiles counts on the tile its position rounds down into. For example, X 3.7
            // matches goal X 3.
            if (GameMath.Floor(ObjectsWOITypeDefine.GameObjects[j].X) == ObjectsWOITypeDefine.GameObjects[i].ObjData[0] && GameMath.Floor(ObjectsWOITypeDefine.GameObjects[j].Y) == ObjectsWOITypeDefine.GameObjects[i].ObjData[1])
            {
              ObjectsWOITypeDefine.GameObjects[j].ObjData[0] = 1;
              ObjectsWOITypeDefine.GameObjects[j].ObjData[1] = 0;
              Sound.PlaySoundFX(97, ObjectsWOITypeDefine.GameObjects[j].TileX, ObjectsWOITypeDefine.GameObjects[j].TileY);
            }
          }
        }
        break;
      // Flower is created at the goal tile.
      case 3:
        Objects_WA2.CreateGrowFlower(ObjectsWOITypeDefine.GameObjects[i].ObjData[0], ObjectsWOITypeDefine.GameObjects[i].ObjData[1]);
        break;
      case 4:
        // Only when the goal's level logic is 2 and its object logic is 0 is an ice float made;
        // any other tile leaves the spell to be destroyed with no effect.
        if (AdventuresCore.LevelTileLogic[ObjectsWOITypeDefine.GameObjects[i].ObjData[0], ObjectsWOITypeDefine.GameObjects[i].ObjData[1]] == 2)
        {
          if (AdventuresCore.ObjectTileLogic[ObjectsWOITypeDefine.GameObjects[i].ObjData[0], ObjectsWOITypeDefine.GameObjects[i].ObjData[1]] == 0)
          {
            Objects_EngineBase.CreateIceFloat(ObjectsWOITypeDefine.GameObjects[i].ObjData[0], ObjectsWOITypeDefine.GameObjects[i].ObjData[1]);
          }
        }
        break;
      case 5:
        // Acts only when IndigoActive is 4; in any other state this SubType does nothing but get
        // destroyed.
        if (AdventuresCore.IndigoActive == 4)
        {
          // j is reset to -1 so that "no marked object" can be told apart. The loop keeps the last
          // slot whose Indigo is 1, so if several are marked the highest index is used.
          j = -1;
          for (int q = 0; q < ObjectsWOITypeDefine.NofObjects; q++)
          {
            if (ObjectsWOITypeDefine.GameObjects[q].Indigo == 1)
            {
              j = q;
            }
          }
          if (j >= 0)
          {
            // The teleport happens only onto a goal with object logic 0. If the goal is occupied,
            // the marked object keeps Indigo 1 while IndigoActive is still reset below.
            if (AdventuresCore.ObjectTileLogic[ObjectsWOITypeDefine.GameObjects[i].ObjData[0], ObjectsWOITypeDefine.GameObjects[i].ObjData[1]] == 0)
            {
              ObjectsCore.TeleportObject(j, ObjectsWOITypeDefine.GameObjects[i].ObjData[0], ObjectsWOITypeDefine.GameObjects[i].ObjData[1]);
              ObjectsWOITypeDefine.GameObjects[j].Indigo = 0;
              // Thirty particles at the spell's X and negated Y, with heights 0.1 + n * 0.2. For
              // example, n = 1 gives 0.3 and n = 30 gives 6.1, which stacks a column.
              for (int n = 1; n <= 30; n++)
              {
                Particles.AddParticle(GameMath.Rand(32, 39), ObjectsWOITypeDefine.GameObjects[i].X, 0.1f + n * 0.2f, -ObjectsWOITypeDefine.GameObjects[i].Y, 0, 2 + n * 0.20f, 0, -n * 0.002f, 0, 0, -n * 0.002f, 0, 0, 0, 70, 4, 255, 255, 255);
              }
            }
            // The Indigo step ends whether or not the teleport happened.
            AdventuresCore.IndigoActive = 0;
          }
          else
          {
            // With no marked object found, the state is reset as well, so IndigoActive 4 never
            // outlives this call.
            AdventuresCore.IndigoActive = 0;
          }
        }
        break;
      case 6:
        // Skipped if the player is dead or the goal X is 0, so a goal in column 0 does nothing for
        // this SubType.
        if (ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].Dead == 0 && ObjectsWOITypeDefine.GameObjects[i].ObjData[0] != 0)
        {
          // The rucksack is closed first, with argument 8, so the game mode is not left in
          // RucksackOpen after the player moves.
          if (AdventuresCore.GameMode == AdventuresCore.GameStates.RucksackOpen)
          {
            MenuIcons.CloseRucksack(8);
          }
          ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].Caged = false;
          Core.Sound.PlaySoundFX(81);
          ObjectsCore.TeleportObject(AdventuresCore.PlayerObject, ObjectsWOITypeDefine.GameObjects[i].ObjData[0], ObjectsWOITypeDefine.GameObjects[i].ObjData[1]);
          // Spell Status 1 puts player control into WaitCastSpell after the teleport; other Status
          // values leave the control mode unchanged.
          if (ObjectsWOITypeDefine.GameObjects[i].Status == 1)
          {
            AdventuresCore.PlayerControlMode = AdventuresCore.PlayerControlModes.WaitCastSpell;
          }
          // Plays animation 10 on child entity 3 of the player's entity and records it in
          // CurrentAnim, so the two stay in step.
          BlitzEngine.Blitz3D.Animate(BlitzEngine.Blitz3D.GetChild(ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].Entity, 3), 1, 0.05f, 10);
          ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].CurrentAnim = 10;
        }
        break;
      // Sets the spell's ObjData[6] to 100 before creating the barrel at the spell's own TileX and
      // TileY, not at the goal.
      case 9:
        {
          ObjectsWOITypeDefine.GameObjects[i].ObjData[6] = 100;
          Objects_Custom.CreateOMGBarrel(ObjectsWOITypeDefine.GameObjects[i].TileX, ObjectsWOITypeDefine.GameObjects[i].TileY);
          break;
        }
      // The turret is placed at the spell's own tile, like the barrel above.
      case 10:
        Objects_Custom.CreateMagicTurret(ObjectsWOITypeDefine.GameObjects[i].TileX, ObjectsWOITypeDefine.GameObjects[i].TileY);
        break;
    }
    // Every SubType, including those with no case, ends by destroying the spell object.
    ObjectsCore.DestroyObject(i);
    // The ring below reads the spell's Timer and goal fields after DestroyObject, and is drawn
    // only when Timer is negative.
    if (ObjectsWOITypeDefine.GameObjects[i].Timer < 0)
    {
      // n runs 1, 5, ..., 357, which gives 90 particles. Angle n * 3 spaces them around a 0.2
      // radius ring centred on the goal tile (+0.5, -0.5), with outward velocity along the same
      // angle.
      for (int n = 1; n <= 360; n += 4) // Cool-looking effect.
      {
        Particles.AddParticle(-8, ObjectsWOITypeDefine.GameObjects[i].ObjData[0] + 0.5f + 0.2f * GameMath.Sin(n * 3), GameMath.Rnd(0f, 1f), -ObjectsWOITypeDefine.GameObjects[i].ObjData[1] - 0.5f - 0.2f * GameMath.Cos(n * 3), 0f, 0.5f, 0.01f * GameMath.Sin(n * 3), GameMath.Rnd(0.01f, 0.02f), -0.01f * GameMath.Cos(n * 3), 1f, 0, 0, 0, 0, GameMath.Rand(30, 75), 3, 255, 255, 255);
      }
    }
  }

  /// <summary>
  /// Handles spell i touching object j and returns CancelSpell. Every listed collider type returns
  /// true except where an early return gives false, and collider types not named here return false
  /// with no effect. Effects depend on the spell SubType: 1 and 8 mostly destroy, 4 mostly encases
  /// in ice, 5 marks for Indigo, 7 removes magic, and 2 acts on a few types.
  /// </summary>
  public static bool OnMagicCollision(int i, int j)
  {
    // QuaveRia.ObjectsWOITypeDefine.GameObjects[i] = Spell.
    // QuaveRia.ObjectsWOITypeDefine.GameObjects[j] = Collider.
    bool CancelSpell = false;
    // SubTypes 1 and 8 return false at once against colliders whose Frozen is above 2 or below 0,
    // before any type is examined; 0, 1 and 2 go on to the switch.
    if ((ObjectsWOITypeDefine.GameObjects[j].Frozen > 2 || ObjectsWOITypeDefine.GameObjects[j].Frozen < 0) && (ObjectsWOITypeDefine.GameObjects[i].SubType == 1 || ObjectsWOITypeDefine.GameObjects[i].SubType == 8)) return false;
    {
      // The switch and the two if blocks after it test disjoint type numbers, so at most one of
      // them acts on a given collider.
      switch (ObjectsWOITypeDefine.GameObjects[j].ObjType)
      {
        // - - - - -

        case 1: // Cannot be confused..
          // SubTypes 1 and 8 destroy the collider with DestroyObject(j, 1); SubType 4 builds an
          // ice block at the collider's X and Y, passing the spell's Status.
          if (ObjectsWOITypeDefine.GameObjects[i].SubType == 1 || ObjectsWOITypeDefine.GameObjects[i].SubType == 8)
          {
            ObjectsCore.DestroyObject(j, 1);
          }
          if (ObjectsWOITypeDefine.GameObjects[i].SubType == 4)
          {
            Objects_EngineBase.CreateIceBlock(ObjectsWOITypeDefine.GameObjects[j].X, ObjectsWOITypeDefine.GameObjects[j].Y, j, 0, ObjectsWOITypeDefine.GameObjects[i].Status);
          }
          if (ObjectsWOITypeDefine.GameObjects[i].SubType == 7)
          {
            ObjectsCore.RemoveMagic();
          }
          CancelSpell = true;
          break;
        // - - - - -

        case 60: // Dandelion.
        // For SubTypes 1 and 8 with the collider's ObjData[3] equal to 0, the object at its Child
        // index is set to Frozen 2. Child must therefore be a valid slot whenever ObjData[3] is 0.
        case 805:
          if (ObjectsWOITypeDefine.GameObjects[i].SubType == 1 || ObjectsWOITypeDefine.GameObjects[i].SubType == 8)
          {
            if (ObjectsWOITypeDefine.GameObjects[j].ObjData[3] == 0)
            {
              ObjectsWOITypeDefine.GameObjects[ObjectsWOITypeDefine.GameObjects[j].Child].Frozen = 2;
            }
          }
          CancelSpell = true;
          break;

        // - - - - -

        case 110: // Ice platform on water (only Dry magic)
        // Destroy, ice and Indigo behave here as in most cases below. The Indigo mark needs
        // IndigoActive 1 and a collider with Frozen 0.
        case 390:
        case 400: // Ice platform (neutral magic + Dry magic)
          if (ObjectsWOITypeDefine.GameObjects[i].SubType == 1 || ObjectsWOITypeDefine.GameObjects[i].SubType == 8)
          {
            ObjectsCore.DestroyObject(j, 1);
          }
          if (ObjectsWOITypeDefine.GameObjects[i].SubType == 4)
          {
            Objects_EngineBase.CreateIceBlock(ObjectsWOITypeDefine.GameObjects[j].X, ObjectsWOITypeDefine.GameObjects[j].Y, j, 0, ObjectsWOITypeDefine.GameObjects[i].Status);
          }
          // Indigo mark: plays sound 42 at the collider's tile, sets its Indigo flag and moves
          // IndigoActive from 1 to 2, so a second collision in the same step finds 2 and marks
          // nothing.
          if (ObjectsWOITypeDefine.GameObjects[i].SubType == 5)
          {
            if (AdventuresCore.IndigoActive == 1 && ObjectsWOITypeDefine.GameObjects[j].Frozen == 0)
            {
              Core.Sound.PlaySoundFX(42, ObjectsWOITypeDefine.GameObjects[j].TileX, ObjectsWOITypeDefine.GameObjects[j].TileY);
              ObjectsWOITypeDefine.GameObjects[j].Indigo = 1;
              AdventuresCore.IndigoActive = 2;
              // 150 particles of type 21 rise from the collider with random sideways speed between
              // -0.03 and 0.03.
              for (int n = 1; n <= 150; n++)
              {
                Particles.AddParticle(21, ObjectsWOITypeDefine.GameObjects[j].X, 0, -ObjectsWOITypeDefine.GameObjects[j].Y, 0, 0.25f, GameMath.Rnd(-0.03f, 0.03f), GameMath.Rnd(0.001f, 0.01f), GameMath.Rnd(-0.03f, 0.03f), 1, 0.002f, 0, GameMath.Rnd(0.001f, 0.004f), 0, 100, 2, 255, 255, 255);
              }
              // Particle type 34 - 3 + n runs 32 to 38 for n = 1 to 7, with size 2 + n * 0.1
              // growing from 2.1 to 2.7.
              for (int n = 1; n <= 7; n++)
              {
                Particles.AddParticle(34 - 3 + n, ObjectsWOITypeDefine.GameObjects[j].X, 0, -ObjectsWOITypeDefine.GameObjects[j].Y, 0, 2 + (n * 0.1f), 0, n * 0.01f, 0, 0, 0.002f, 0, n * 0.0001f, 0.00f, 150, 4, 255, 255, 255);
              }
            }
          }
          CancelSpell = true;
          break;

        // - - - - -

        case 433:
          // For SubTypes 1 and 8 the object is not destroyed. It plays one of sounds 144 to 146
          // and sets ObjData[0] to 1, which happens only once because the check needs 0.
          if (ObjectsWOITypeDefine.GameObjects[i].SubType == 1 || ObjectsWOITypeDefine.GameObjects[i].SubType == 8)
          {
            if (ObjectsWOITypeDefine.GameObjects[j].ObjData[0] == 0)
            {
              Core.Sound.PlaySoundFX(GameMath.Rand(144, 146), (int)ObjectsWOITypeDefine.GameObjects[j].X, (int)ObjectsWOITypeDefine.GameObjects[j].Y);
              ObjectsWOITypeDefine.GameObjects[j].ObjData[0] = 1;
            }
          }
          // Ice is built only while ObjData[0] is still 0, so after a SubType 1 or 8 hit this
          // object can no longer be frozen.
          if (ObjectsWOITypeDefine.GameObjects[i].SubType == 4)
          {
            if (ObjectsWOITypeDefine.GameObjects[j].ObjData[0] == 0)
            {
              Objects_EngineBase.CreateIceBlock(ObjectsWOITypeDefine.GameObjects[j].X, ObjectsWOITypeDefine.GameObjects[j].Y, j, 0, ObjectsWOITypeDefine.GameObjects[i].Status);
            }
          }
          // Indigo mark as in case 110, independent of ObjData[0].
          if (ObjectsWOITypeDefine.GameObjects[i].SubType == 5)
          {
            if (AdventuresCore.IndigoActive == 1 && ObjectsWOITypeDefine.GameObjects[j].Frozen == 0)
            {
              Core.Sound.PlaySoundFX(42, ObjectsWOITypeDefine.GameObjects[j].TileX, ObjectsWOITypeDefine.GameObjects[j].TileY);
              ObjectsWOITypeDefine.GameObjects[j].Indigo = 1;
              AdventuresCore.IndigoActive = 2;
              for (int n = 1; n <= 150; n++)
              {
                Particles.AddParticle(21, ObjectsWOITypeDefine.GameObjects[j].X, 0, -ObjectsWOITypeDefine.GameObjects[j].Y, 0, 0.25f, GameMath.Rnd(-0.03f, 0.03f), GameMath.Rnd(0.001f, 0.01f), GameMath.Rnd(-0.03f, 0.03f), 1, 0.002f, 0, GameMath.Rnd(0.001f, 0.004f), 0, 100, 2, 255, 255, 255);
              }
              for (int n = 1; n <= 7; n++)
              {
                Particles.AddParticle(34 - 3 + n, ObjectsWOITypeDefine.GameObjects[j].X, 0, -ObjectsWOITypeDefine.GameObjects[j].Y, 0, 2 + n * 0.1f, 0, n * 0.01f, 0, 0, 0.002f, 0, n * 0.0001f, 0.00f, 150, 4, 255, 255, 255);
              }
            }
          }
          CancelSpell = true;
          break;

        // - - - - -

        case 120: // Lightning box.
          // Same destroy, ice and Indigo handling as case 110.
          if (ObjectsWOITypeDefine.GameObjects[i].SubType == 1 || ObjectsWOITypeDefine.GameObjects[i].SubType == 8)
          {
            ObjectsCore.DestroyObject(j, 1);
          }
          if (ObjectsWOITypeDefine.GameObjects[i].SubType == 4)
          {
            Objects_EngineBase.CreateIceBlock(ObjectsWOITypeDefine.GameObjects[j].X, ObjectsWOITypeDefine.GameObjects[j].Y, j, 0, ObjectsWOITypeDefine.GameObjects[i].Status);
          }
          if (ObjectsWOITypeDefine.GameObjects[i].SubType == 5)
          {
            if (AdventuresCore.IndigoActive == 1 && ObjectsWOITypeDefine.GameObjects[j].Frozen == 0)
            {
              Core.Sound.PlaySoundFX(42, ObjectsWOITypeDefine.GameObjects[j].TileX, ObjectsWOITypeDefine.GameObjects[j].TileY);
              ObjectsWOITypeDefine.GameObjects[j].Indigo = 1;
              AdventuresCore.IndigoActive = 2;
              for (int n = 1; n <= 150; n++)
              {
                Particles.AddParticle(21, ObjectsWOITypeDefine.GameObjects[j].X, 0, -ObjectsWOITypeDefine.GameObjects[j].Y, 0, 0.25f, GameMath.Rnd(-0.03f, 0.03f), GameMath.Rnd(0.001f, 0.01f), GameMath.Rnd(-0.03f, 0.03f), 1, 0.002f, 0, GameMath.Rnd(0.001f, 0.004f), 0, 100, 2, 255, 255, 255);
              }
              for (int n = 1; n <= 7; n++)
              {
                Particles.AddParticle(34 - 3 + n, ObjectsWOITypeDefine.GameObjects[j].X, 0, -ObjectsWOITypeDefine.GameObjects[j].Y, 0, 2 + n * 0.1f, 0, n * 0.01f, 0, 0, 0.002f, 0, n * 0.0001f, 0.00f, 150, 4, 255, 255, 255);
              }
            }
          }
          CancelSpell = true;
          break;

        // - - - - -

        case 150: // Fireball.
          // Same destroy, ice and Indigo handling as case 110.
          if (ObjectsWOITypeDefine.GameObjects[i].SubType == 1 || ObjectsWOITypeDefine.GameObjects[i].SubType == 8)
          {
            ObjectsCore.DestroyObject(j, 1);
          }
          if (ObjectsWOITypeDefine.GameObjects[i].SubType == 4)
          {
            Objects_EngineBase.CreateIceBlock(ObjectsWOITypeDefine.GameObjects[j].X, ObjectsWOITypeDefine.GameObjects[j].Y, j, 0, ObjectsWOITypeDefine.GameObjects[i].Status);
          }
          if (ObjectsWOITypeDefine.GameObjects[i].SubType == 5)
          {
            if (AdventuresCore.IndigoActive == 1 && ObjectsWOITypeDefine.GameObjects[j].Frozen == 0)
            {
              Core.Sound.PlaySoundFX(42, ObjectsWOITypeDefine.GameObjects[j].TileX, ObjectsWOITypeDefine.GameObjects[j].TileY);
              ObjectsWOITypeDefine.GameObjects[j].Indigo = 1;
              AdventuresCore.IndigoActive = 2;
              for (int n = 1; n <= 150; n++)
              {
                Particles.AddParticle(21, ObjectsWOITypeDefine.GameObjects[j].X, 0, -ObjectsWOITypeDefine.GameObjects[j].Y, 0, 0.25f, GameMath.Rnd(-0.03f, 0.03f), GameMath.Rnd(0.001f, 0.01f), GameMath.Rnd(-0.03f, 0.03f), 1, 0.002f, 0, GameMath.Rnd(0.001f, 0.004f), 0, 100, 2, 255, 255, 255);
              }
              for (int n = 1; n <= 7; n++)
              {
                Particles.AddParticle(34 - 3 + n, ObjectsWOITypeDefine.GameObjects[j].X, 0, -ObjectsWOITypeDefine.GameObjects[j].Y, 0, 2 + n * 0.1f, 0, n * 0.01f, 0, 0, 0.002f, 0, n * 0.0001f, 0.00f, 150, 4, 255, 255, 255);
              }
            }
          }
          CancelSpell = true;
          break;

        // - - - - -

        case 151: // Egg.
          // Unlike most types, SubTypes 2 and 4 also destroy this object, so ice never encases it.
          if (ObjectsWOITypeDefine.GameObjects[i].SubType == 1 || ObjectsWOITypeDefine.GameObjects[i].SubType == 2 || ObjectsWOITypeDefine.GameObjects[i].SubType == 4 || ObjectsWOITypeDefine.GameObjects[i].SubType == 8)
          {
            ObjectsCore.DestroyObject(j, 1);
          }
          // Indigo mark as in case 110.
          if (ObjectsWOITypeDefine.GameObjects[i].SubType == 5)
          {
            if (AdventuresCore.IndigoActive == 1 && ObjectsWOITypeDefine.GameObjects[j].Frozen == 0)
            {
              Core.Sound.PlaySoundFX(42, ObjectsWOITypeDefine.GameObjects[j].TileX, ObjectsWOITypeDefine.GameObjects[j].TileY);
              ObjectsWOITypeDefine.GameObjects[j].Indigo = 1;
              AdventuresCore.IndigoActive = 2;
              for (int n = 1; n <= 150; n++)
              {
                Particles.AddParticle(21, ObjectsWOITypeDefine.GameObjects[j].X, 0, -ObjectsWOITypeDefine.GameObjects[j].Y, 0, 0.25f, GameMath.Rnd(-0.03f, 0.03f), GameMath.Rnd(0.001f, 0.01f), GameMath.Rnd(-0.03f, 0.03f), 1, 0.002f, 0, GameMath.Rnd(0.001f, 0.004f), 0, 100, 2, 255, 255, 255);
              }
              for (int n = 1; n <= 7; n++)
              {
                Particles.AddParticle(34 - 3 + n, ObjectsWOITypeDefine.GameObjects[j].X, 0, -ObjectsWOITypeDefine.GameObjects[j].Y, 0, 2 + n * 0.1f, 0, n * 0.01f, 0, 0, 0.002f, 0, n * 0.0001f, 0.00f, 150, 4, 255, 255, 255);
              }
            }
          }
          CancelSpell = true;
          break;

        // - - - - -

        case 170: // Pumpkin.
        // These types are never destroyed or iced; only the Indigo mark applies, and the spell is
        // always cancelled.
        case 171: // Peach
        case 172: // Apple
        case 173: // Lemon
        case 174: // Bunbun
        case 175: // Leek
        case 176: // Beet
        case 177: // Carrot
        case 178: // Cabbage
        case 179: // Onion
        case 425: // Fruit Softener.
          CancelSpell = true;
          if (ObjectsWOITypeDefine.GameObjects[i].SubType == 5)
          {
            if (AdventuresCore.IndigoActive == 1 && ObjectsWOITypeDefine.GameObjects[j].Frozen == 0)
            {
              Core.Sound.PlaySoundFX(42, ObjectsWOITypeDefine.GameObjects[j].TileX, ObjectsWOITypeDefine.GameObjects[j].TileY);
              ObjectsWOITypeDefine.GameObjects[j].Indigo = 1;
              AdventuresCore.IndigoActive = 2;
              for (int n = 1; n <= 150; n++)
              {
                Particles.AddParticle(21, ObjectsWOITypeDefine.GameObjects[j].X, 0, -ObjectsWOITypeDefine.GameObjects[j].Y, 0, 0.25f, GameMath.Rnd(-0.03f, 0.03f), GameMath.Rnd(0.001f, 0.01f), GameMath.Rnd(-0.03f, 0.03f), 1, 0.002f, 0, GameMath.Rnd(0.001f, 0.004f), 0, 100, 2, 255, 255, 255);
              }
              for (int n = 1; n <= 7; n++)
              {
                Particles.AddParticle(34 - 3 + n, ObjectsWOITypeDefine.GameObjects[j].X, 0, -ObjectsWOITypeDefine.GameObjects[j].Y, 0, 2 + n * 0.1f, 0, n * 0.01f, 0, 0, 0.002f, 0, n * 0.0001f, 0.00f, 150, 4, 255, 255, 255);
              }
            }
          }
          break;

        // - - - - -

        case 220: // Platform on grass.
          // Any Status other than 0 returns false at once, so the spell passes on.
          if (ObjectsWOITypeDefine.GameObjects[j].Status != 0)
          {
            return CancelSpell = false;
          }
          // Ice only for SubType 4; SubTypes 1 and 8 have no effect here but still cancel.
          if (ObjectsWOITypeDefine.GameObjects[i].SubType == 4)
          {
            Objects_EngineBase.CreateIceBlock(ObjectsWOITypeDefine.GameObjects[j].X, ObjectsWOITypeDefine.GameObjects[j].Y, j, 0, ObjectsWOITypeDefine.GameObjects[i].Status);
            CancelSpell = true;
          }
          if (ObjectsWOITypeDefine.GameObjects[i].SubType == 5)
          {
            if (AdventuresCore.IndigoActive == 1 && ObjectsWOITypeDefine.GameObjects[j].Frozen == 0)
            {
              Core.Sound.PlaySoundFX(42, ObjectsWOITypeDefine.GameObjects[j].TileX, ObjectsWOITypeDefine.GameObjects[j].TileY);
              ObjectsWOITypeDefine.GameObjects[j].Indigo = 1;
              AdventuresCore.IndigoActive = 2;
              for (int n = 1; n <= 150; n++)
              {
                Particles.AddParticle(21, ObjectsWOITypeDefine.GameObjects[j].X, 0, -ObjectsWOITypeDefine.GameObjects[j].Y, 0, 0.25f, GameMath.Rnd(-0.03f, 0.03f), GameMath.Rnd(0.001f, 0.01f), GameMath.Rnd(-0.03f, 0.03f), 1, 0.002f, 0, GameMath.Rnd(0.001f, 0.004f), 0, 100, 2, 255, 255, 255);
              }
              for (int n = 1; n <= 7; n++)
              {
                Particles.AddParticle(34 - 3 + n, ObjectsWOITypeDefine.GameObjects[j].X, 0, -ObjectsWOITypeDefine.GameObjects[j].Y, 0, 2 + n * 0.1f, 0, n * 0.01f, 0, 0, 0.002f, 0, n * 0.0001f, 0.00f, 150, 4, 255, 255, 255);
              }
            }
          }
          CancelSpell = true;
          break;

        // - - - - -

        case 230: // Trap door.
          // Same destroy, ice and Indigo handling as case 110.
          if (ObjectsWOITypeDefine.GameObjects[i].SubType == 1 || ObjectsWOITypeDefine.GameObjects[i].SubType == 8)
          {
            ObjectsCore.DestroyObject(j, 1);
          }
          if (ObjectsWOITypeDefine.GameObjects[i].SubType == 4)
          {
            Objects_EngineBase.CreateIceBlock(ObjectsWOITypeDefine.GameObjects[j].X, ObjectsWOITypeDefine.GameObjects[j].Y, j, 0, ObjectsWOITypeDefine.GameObjects[i].Status);
          }
          if (ObjectsWOITypeDefine.GameObjects[i].SubType == 5)
          {
            if (AdventuresCore.IndigoActive == 1 && ObjectsWOITypeDefine.GameObjects[j].Frozen == 0)
            {
              Core.Sound.PlaySoundFX(42, ObjectsWOITypeDefine.GameObjects[j].TileX, ObjectsWOITypeDefine.GameObjects[j].TileY);
              ObjectsWOITypeDefine.GameObjects[j].Indigo = 1;
              AdventuresCore.IndigoActive = 2;
              for (int n = 1; n <= 150; n++)
              {
                Particles.AddParticle(21, ObjectsWOITypeDefine.GameObjects[j].X, 0, -ObjectsWOITypeDefine.GameObjects[j].Y, 0, 0.25f, GameMath.Rnd(-0.03f, 0.03f), GameMath.Rnd(0.001f, 0.01f), GameMath.Rnd(-0.03f, 0.03f), 1, 0.002f, 0, GameMath.Rnd(0.001f, 0.004f), 0, 100, 2, 255, 255, 255);
              }
              for (int n = 1; n <= 7; n++)
              {
                Particles.AddParticle(34 - 3 + n, ObjectsWOITypeDefine.GameObjects[j].X, 0, -ObjectsWOITypeDefine.GameObjects[j].Y, 0, 2 + n * 0.1f, 0, n * 0.01f, 0, 0, 0.002f, 0, n * 0.0001f, 0.00f, 150, 4, 255, 255, 255);
              }
            }
          }
          CancelSpell = true;
          break;

        // - - - - -

        case 460: // Pressure plate
          // Same destroy, ice and Indigo handling as case 110.
          if (ObjectsWOITypeDefine.GameObjects[i].SubType == 1 || ObjectsWOITypeDefine.GameObjects[i].SubType == 8)
          {
            ObjectsCore.DestroyObject(j, 1);
          }
          if (ObjectsWOITypeDefine.GameObjects[i].SubType == 4)
          {
            Objects_EngineBase.CreateIceBlock(ObjectsWOITypeDefine.GameObjects[j].X, ObjectsWOITypeDefine.GameObjects[j].Y, j, 0, ObjectsWOITypeDefine.GameObjects[i].Status);
          }
          if (ObjectsWOITypeDefine.GameObjects[i].SubType == 5)
          {
            if (AdventuresCore.IndigoActive == 1 && ObjectsWOITypeDefine.GameObjects[j].Frozen == 0)
            {
              Core.Sound.PlaySoundFX(42, ObjectsWOITypeDefine.GameObjects[j].TileX, ObjectsWOITypeDefine.GameObjects[j].TileY);
              ObjectsWOITypeDefine.GameObjects[j].Indigo = 1;
              AdventuresCore.IndigoActive = 2;
              for (int n = 1; n <= 150; n++)
              {
                Particles.AddParticle(21, ObjectsWOITypeDefine.GameObjects[j].X, 0, -ObjectsWOITypeDefine.GameObjects[j].Y, 0, 0.25f, GameMath.Rnd(-0.03f, 0.03f), GameMath.Rnd(0.001f, 0.01f), GameMath.Rnd(-0.03f, 0.03f), 1, 0.002f, 0, GameMath.Rnd(0.001f, 0.004f), 0, 100, 2, 255, 255, 255);
              }
              for (int n = 1; n <= 7; n++)
              {
                Particles.AddParticle(34 - 3 + n, ObjectsWOITypeDefine.GameObjects[j].X, 0, -ObjectsWOITypeDefine.GameObjects[j].Y, 0, 2 + n * 0.1f, 0, n * 0.01f, 0, 0, 0.002f, 0, n * 0.0001f, 0.00f, 150, 4, 255, 255, 255);
              }
            }
          }
          CancelSpell = true;
          break;

        // - - - - -

        case 240: // Moveable crate.
        // SubTypes 1 and 8 destroy these objects. SubType 4 does nothing to them but still
        // cancels.
        case 241: // Ice on Liquid moveable crate.
        case 242: // Liquid moveable crate.
        case 243: // Platform on mud moveable crate (colorful).
        case 472:
          if (ObjectsWOITypeDefine.GameObjects[i].SubType == 1 || ObjectsWOITypeDefine.GameObjects[i].SubType == 8)
          {
            ObjectsCore.DestroyObject(j, 1);
          }
          // Type 242 cannot be marked for Indigo; the other four types follow the usual
          // IndigoActive 1 and Frozen 0 rule.
          if (ObjectsWOITypeDefine.GameObjects[j].ObjType != 242 && ObjectsWOITypeDefine.GameObjects[i].SubType == 5)
          {
            if (AdventuresCore.IndigoActive == 1 && ObjectsWOITypeDefine.GameObjects[j].Frozen == 0)
            {
              Core.Sound.PlaySoundFX(42, ObjectsWOITypeDefine.GameObjects[j].TileX, ObjectsWOITypeDefine.GameObjects[j].TileY);
              ObjectsWOITypeDefine.GameObjects[j].Indigo = 1;
              AdventuresCore.IndigoActive = 2;
              for (int n = 1; n <= 150; n++)
              {
                Particles.AddParticle(21, ObjectsWOITypeDefine.GameObjects[j].X, 0, -ObjectsWOITypeDefine.GameObjects[j].Y, 0, 0.25f, GameMath.Rnd(-0.03f, 0.03f), GameMath.Rnd(0.001f, 0.01f), GameMath.Rnd(-0.03f, 0.03f), 1, 0.002f, 0, GameMath.Rnd(0.001f, 0.004f), 0, 100, 2, 255, 255, 255);
              }
              for (int n = 1; n <= 7; n++)
              {
                Particles.AddParticle(34 - 3 + n, ObjectsWOITypeDefine.GameObjects[j].X, 0, -ObjectsWOITypeDefine.GameObjects[j].Y, 0, 2 + n * 0.1f, 0, n * 0.01f, 0, 0, 0.002f, 0, n * 0.0001f, 0.00f, 150, 4, 255, 255, 255);
              }
            }
          }
          CancelSpell = true;
          break;

        // - - - - -

        case 245: // Dynamite
          // The spell's ObjData[7] is cleared on any dynamite hit, before the SubType is known.
          ObjectsWOITypeDefine.GameObjects[i].ObjData[7] = 0;
          if (ObjectsWOITypeDefine.GameObjects[j].ObjType != 242 && ObjectsWOITypeDefine.GameObjects[i].SubType == 5)
          {
            if (AdventuresCore.IndigoActive == 1 && ObjectsWOITypeDefine.GameObjects[j].Frozen == 0)
            {
              Core.Sound.PlaySoundFX(42, ObjectsWOITypeDefine.GameObjects[j].TileX, ObjectsWOITypeDefine.GameObjects[j].TileY);
              ObjectsWOITypeDefine.GameObjects[j].Indigo = 1;
              AdventuresCore.IndigoActive = 2;
              for (int n = 1; n <= 150; n++)
              {
                Particles.AddParticle(21, ObjectsWOITypeDefine.GameObjects[j].X, 0, -ObjectsWOITypeDefine.GameObjects[j].Y, 0, 0.25f, GameMath.Rnd(-0.03f, 0.03f), GameMath.Rnd(0.001f, 0.01f), GameMath.Rnd(-0.03f, 0.03f), 1, 0.002f, 0, GameMath.Rnd(0.001f, 0.004f), 0, 100, 2, 255, 255, 255);
              }
              for (int n = 1; n <= 7; n++)
              {
                Particles.AddParticle(34 - 3 + n, ObjectsWOITypeDefine.GameObjects[j].X, 0, -ObjectsWOITypeDefine.GameObjects[j].Y, 0, 2 + n * 0.1f, 0, n * 0.01f, 0, 0, 0.002f, 0, n * 0.0001f, 0.00f, 150, 4, 255, 255, 255);
              }
            }
          }
          // Any SubType except 5 explodes the dynamite into three new spell balls of the same
          // SubType, then destroys the dynamite.
          if (ObjectsWOITypeDefine.GameObjects[i].SubType != 5)
          {
            float Angle = 0;
            // Floor(DX * 100) / 100 is DX rounded down to hundredths. For example, DX 0.004 gives
            // 0 and takes the vertical branch, while DX -0.004 gives -0.01 and uses ATan.
            if (GameMath.Floor(ObjectsWOITypeDefine.GameObjects[i].DX * 100) / 100 != 0)
            {
              Angle = GameMath.ATan(-ObjectsWOITypeDefine.GameObjects[i].DY / -ObjectsWOITypeDefine.GameObjects[i].DX);
            }
            else if (ObjectsWOITypeDefine.GameObjects[i].DY > 0)
            { Angle = 270; }
            else
            { Angle = 90; }
            // Speed is the length of the velocity scaled by 100. For example, DX 0.03 and DY 0.04
            // give 5, and the ball velocities divide by 100 again, so each ball moves at 0.05.
            float Speed = GameMath.CalculateDistance(ObjectsWOITypeDefine.GameObjects[i].DX * 100, ObjectsWOITypeDefine.GameObjects[i].DY * 100, 0, 0);
            // ATan of DY over DX gives the same angle for a velocity and its reverse. XDir is the
            // only term here that depends on the sign of DX: it is -1 when DX is at least 0.01
            // after the hundredths floor.
            int XDir = 1;
            if (ObjectsWOITypeDefine.GameObjects[i].DX == Math.Abs(ObjectsWOITypeDefine.GameObjects[i].DX) && GameMath.Floor(ObjectsWOITypeDefine.GameObjects[i].DX * 100) / 100 != 0)
            {
              XDir = -1;
            }
            Core.Sound.PlaySoundFX(201, ObjectsWOITypeDefine.GameObjects[j].TileX, ObjectsWOITypeDefine.GameObjects[j].TileY);
            // Three balls start at height 0.7, at angle + 90, angle + 180 (scaled by XDir) and
            // angle + 270, so they spread sideways and back from the line of travel. The trailing
            // arguments are the same for all three.
            Objects_WA1.CreateSpellBall(ObjectsWOITypeDefine.GameObjects[j].X, ObjectsWOITypeDefine.GameObjects[j].Y, 0.7f, (Speed * GameMath.Cos(Angle + 90)) / 100, (Speed * GameMath.Sin(Angle + 90)) / 100, ObjectsWOITypeDefine.GameObjects[i].SubType, -1, -1, 0, 300, true, false);
            Objects_WA1.CreateSpellBall(ObjectsWOITypeDefine.GameObjects[j].X, ObjectsWOITypeDefine.GameObjects[j].Y, 0.7f, XDir * (Speed * GameMath.Cos(Angle + 180)) / 100, XDir * (Speed * GameMath.Sin(Angle + 180)) / 100, ObjectsWOITypeDefine.GameObjects[i].SubType, -1, -1, 0, 300, true, false);
            Objects_WA1.CreateSpellBall(ObjectsWOITypeDefine.GameObjects[j].X, ObjectsWOITypeDefine.GameObjects[j].Y, 0.7f, (Speed * GameMath.Cos(Angle + 270)) / 100, (Speed * GameMath.Sin(Angle + 270)) / 100, ObjectsWOITypeDefine.GameObjects[i].SubType, -1, -1, 0, 300, true, false);

            // The spell's ObjData[6] is set to 100 before the dynamite is destroyed.
            ObjectsWOITypeDefine.GameObjects[i].ObjData[6] = 100;
            ObjectsCore.DestroyObject(j, 1);
          }
          CancelSpell = true;
          break;

        // - - - - -

        case 370: // Transporter Floor.
          // Only Status 0 interacts; any other Status returns false.
          if (ObjectsWOITypeDefine.GameObjects[j].Status != 0)
          {
            return CancelSpell = false;
          }
          // For SubTypes 1 and 8 the object's own SubType picks the direction: SubType 0 is set to
          // ObjData[1] 1 with MovementType 14, and any other SubType is set to ObjData[1] 3 when
          // it was 0 or 1.
          if (ObjectsWOITypeDefine.GameObjects[i].SubType == 1 || ObjectsWOITypeDefine.GameObjects[i].SubType == 8)
          {
            if (ObjectsWOITypeDefine.GameObjects[j].SubType == 0)
            {
              // Only if transporter object is forwards. Then allow this.
              if (ObjectsWOITypeDefine.GameObjects[j].ObjData[1] > 1)
              {
                // First vacate tile...
                Objects_Tiles.VacateObjectTile(j);
                // VacateObjectTile runs while ObjData[1] still has the old value and
                // OccupyObjectTile runs after the change, so tile occupancy is released under the
                // old state and taken again at TileX2 and TileY2 under the new one.
                ObjectsWOITypeDefine.GameObjects[j].ObjData[1] = 1;
                Objects_Tiles.OccupyObjectTile(j, ObjectsWOITypeDefine.GameObjects[j].TileX2, ObjectsWOITypeDefine.GameObjects[j].TileY2);
              }
              else
              {
                ObjectsWOITypeDefine.GameObjects[j].ObjData[1] = 1;
              }
              // MovementType 14 is set whether or not the tile was swapped.
              ObjectsWOITypeDefine.GameObjects[j].MovementType = 14;

              if (ObjectsWOITypeDefine.GameObjects[j].ObjData[1] == 2 || ObjectsWOITypeDefine.GameObjects[j].ObjData[1] == 3)
              {
                BlitzEngine.Blitz3D.AnimateMD2(ObjectsWOITypeDefine.GameObjects[j].Entity, 3, -0.5f, 49, 31);
                ObjectsWOITypeDefine.GameObjects[j].CurrentAnim = 5;
                Core.Sound.PlaySoundFX(116, (int)ObjectsWOITypeDefine.GameObjects[i].X, (int)ObjectsWOITypeDefine.GameObjects[i].Y);
              }
            }
            else
            {
              if (ObjectsWOITypeDefine.GameObjects[j].ObjData[1] == 0 || ObjectsWOITypeDefine.GameObjects[j].ObjData[1] == 1)
              {
                // First vacate tile...
                Objects_Tiles.VacateObjectTile(j);
                // Going from 0 or 1 to 3 swaps occupancy to TileX2 and TileY2, plays sound 117 at
                // the spell's position and sets MovementType 0. Values 2 and 3 are left unchanged.
                ObjectsWOITypeDefine.GameObjects[j].ObjData[1] = 3;
                Objects_Tiles.OccupyObjectTile(j, ObjectsWOITypeDefine.GameObjects[j].TileX2, ObjectsWOITypeDefine.GameObjects[j].TileY2);
                Core.Sound.PlaySoundFX(117, (int)ObjectsWOITypeDefine.GameObjects[i].X, (int)ObjectsWOITypeDefine.GameObjects[i].Y);
                ObjectsWOITypeDefine.GameObjects[j].MovementType = 0;

                BlitzEngine.Blitz3D.AnimateMD2(ObjectsWOITypeDefine.GameObjects[j].Entity, 3, 0.5f, 31, 49);
                ObjectsWOITypeDefine.GameObjects[j].CurrentAnim = 4;
              }
            }
          }
          // Ice and Indigo still apply after the branch above; they check SubTypes 4 and 5, so
          // they never combine with it.
          if (ObjectsWOITypeDefine.GameObjects[i].SubType == 4)
          {
            Objects_EngineBase.CreateIceBlock(ObjectsWOITypeDefine.GameObjects[j].X, ObjectsWOITypeDefine.GameObjects[j].Y, j, 0, ObjectsWOITypeDefine.GameObjects[i].Status);
          }

          if (ObjectsWOITypeDefine.GameObjects[i].SubType == 5)
          {
            if (AdventuresCore.IndigoActive == 1 && ObjectsWOITypeDefine.GameObjects[j].Frozen == 0)
            {
              Core.Sound.PlaySoundFX(42, ObjectsWOITypeDefine.GameObjects[j].TileX, ObjectsWOITypeDefine.GameObjects[j].TileY);
              ObjectsWOITypeDefine.GameObjects[j].Indigo = 1;
              AdventuresCore.IndigoActive = 2;
              for (int n = 1; n <= 150; n++)
              {
                Particles.AddParticle(21, ObjectsWOITypeDefine.GameObjects[j].X, 0, -ObjectsWOITypeDefine.GameObjects[j].Y, 0, 0.25f, GameMath.Rnd(-0.03f, 0.03f), GameMath.Rnd(0.001f, 0.01f), GameMath.Rnd(-0.03f, 0.03f), 1, 0.002f, 0, GameMath.Rnd(0.001f, 0.004f), 0, 100, 2, 255, 255, 255);
              }
              for (int n = 1; n <= 7; n++)
              {
                Particles.AddParticle(34 - 3 + n, ObjectsWOITypeDefine.GameObjects[j].X, 0, -ObjectsWOITypeDefine.GameObjects[j].Y, 0, 2 + n * 0.1f, 0, n * 0.01f, 0, 0, 0.002f, 0, n * 0.0001f, 0.00f, 150, 4, 255, 255, 255);
              }
            }
          }
          CancelSpell = true;
          break;

        // - - - - -

        case 330: // Barrel
          // SubTypes 1 and 8 destroy it; SubType 4 has no effect but the spell is still cancelled.
          if (ObjectsWOITypeDefine.GameObjects[i].SubType == 1 || ObjectsWOITypeDefine.GameObjects[i].SubType == 8)
          {
            ObjectsCore.DestroyObject(j, 1);
          }
          if (ObjectsWOITypeDefine.GameObjects[i].SubType == 5)
          {
            if (AdventuresCore.IndigoActive == 1 && ObjectsWOITypeDefine.GameObjects[j].Frozen == 0)
            {
              Core.Sound.PlaySoundFX(42, ObjectsWOITypeDefine.GameObjects[j].TileX, ObjectsWOITypeDefine.GameObjects[j].TileY);
              ObjectsWOITypeDefine.GameObjects[j].Indigo = 1;
              AdventuresCore.IndigoActive = 2;
              for (int n = 1; n <= 150; n++)
              {
                Particles.AddParticle(21, ObjectsWOITypeDefine.GameObjects[j].X, 0, -ObjectsWOITypeDefine.GameObjects[j].Y, 0, 0.25f, GameMath.Rnd(-0.03f, 0.03f), GameMath.Rnd(0.001f, 0.01f), GameMath.Rnd(-0.03f, 0.03f), 1, 0.002f, 0, GameMath.Rnd(0.001f, 0.004f), 0, 100, 2, 255, 255, 255);
              }
              for (int n = 1; n <= 7; n++)
              {
                Particles.AddParticle(34 - 3 + n, ObjectsWOITypeDefine.GameObjects[j].X, 0, -ObjectsWOITypeDefine.GameObjects[j].Y, 0, 2 + n * 0.1f, 0, n * 0.01f, 0, 0, 0.002f, 0, n * 0.0001f, 0.00f, 150, 4, 255, 255, 255);
              }
            }
          }
          CancelSpell = true;
          break;

        // - - - - -

        case 350: // Skull
          // Uses floored X and Y to index LevelTileLogic. Tile logic 13 or Active of 1 or less
          // lets the spell pass with false; otherwise it cancels with no effect.
          if (AdventuresCore.LevelTileLogic[(int)GameMath.Floor(ObjectsWOITypeDefine.GameObjects[j].X), (int)GameMath.Floor(ObjectsWOITypeDefine.GameObjects[j].Y)] == 13 || ObjectsWOITypeDefine.GameObjects[j].Active <= 1)
          {
            return CancelSpell = false;
          }
          CancelSpell = true;
          break;

        // - - - - -

        case 340:
        case 421: // Double Skull.

          // The Indigo mark also needs Active of at least 2.
          if (ObjectsWOITypeDefine.GameObjects[i].SubType == 5)
          {
            if (AdventuresCore.IndigoActive == 1 && ObjectsWOITypeDefine.GameObjects[j].Active >= 2 && ObjectsWOITypeDefine.GameObjects[j].Frozen == 0)
            {
              // && binds tighter than ||, so this reads (type 340 and SubType not 1) or type 421.
              // Type 421 is marked whatever its SubType.
              if (ObjectsWOITypeDefine.GameObjects[j].ObjType == 340 && ObjectsWOITypeDefine.GameObjects[j].SubType != 1 || ObjectsWOITypeDefine.GameObjects[j].ObjType == 421)
              {
                Core.Sound.PlaySoundFX(42, ObjectsWOITypeDefine.GameObjects[j].TileX, ObjectsWOITypeDefine.GameObjects[j].TileY);
                ObjectsWOITypeDefine.GameObjects[j].Indigo = 1;
                AdventuresCore.IndigoActive = 2;
                for (int n = 1; n <= 150; n++)
                {
                  Particles.AddParticle(21, ObjectsWOITypeDefine.GameObjects[j].X, 0, -ObjectsWOITypeDefine.GameObjects[j].Y, 0, 0.25f, GameMath.Rnd(-0.03f, 0.03f), GameMath.Rnd(0.001f, 0.01f), GameMath.Rnd(-0.03f, 0.03f), 1, 0.002f, 0, GameMath.Rnd(0.001f, 0.004f), 0, 100, 2, 255, 255, 255);
                }
                for (int n = 1; n <= 7; n++)
                {
                  Particles.AddParticle(34 - 3 + n, ObjectsWOITypeDefine.GameObjects[j].X, 0, -ObjectsWOITypeDefine.GameObjects[j].Y, 0, 2 + n * 0.1f, 0, n * 0.01f, 0, 0, 0.002f, 0, n * 0.0001f, 0.00f, 150, 4, 255, 255, 255);
                }
              }
            }
          }
          // Runs after any Indigo mark. Since marking needs Active of 2 or more, only tile logic
          // 13 can make a marked skull return false.
          if (AdventuresCore.LevelTileLogic[(int)GameMath.Floor(ObjectsWOITypeDefine.GameObjects[j].X), (int)GameMath.Floor(ObjectsWOITypeDefine.GameObjects[j].Y)] == 13 || ObjectsWOITypeDefine.GameObjects[j].Active <= 1)
          {
            return CancelSpell = false;
          }
          CancelSpell = true;
          break;

        // - - - - -

        case 432: // Skull Scrambler Robot!
          // SubType 2 sets a random pitch from 19000 to 25000 on sound 98 before playing it at the
          // spell's tile.
          if (ObjectsWOITypeDefine.GameObjects[i].SubType == 2)
          {
            BlitzEngine.Blitz3D.SoundPitch(WAPlayer.Core.SoundDefine.SoundFX[98], GameMath.Rand(19000, 25000));
            Core.Sound.PlaySoundFX(98, ObjectsWOITypeDefine.GameObjects[i].TileX, ObjectsWOITypeDefine.GameObjects[i].TileY);
            // MovementType = 81 + 2 * ObjData[2] + ObjData[3] % 2. For example, ObjData[2] 1 and
            // ObjData[3] 3 give 84. In C#, % keeps the sign, so ObjData[3] -1 adds -1.
            ObjectsWOITypeDefine.GameObjects[j].MovementType = 81 + (2 * ObjectsWOITypeDefine.GameObjects[j].ObjData[2]) + (ObjectsWOITypeDefine.GameObjects[j].ObjData[3] % 2);
          }
          // Ice and Indigo handling as in case 110; SubTypes 1 and 8 leave this object intact.
          if (ObjectsWOITypeDefine.GameObjects[i].SubType == 4)
          {
            Objects_EngineBase.CreateIceBlock(ObjectsWOITypeDefine.GameObjects[j].X, ObjectsWOITypeDefine.GameObjects[j].Y, j, 0, ObjectsWOITypeDefine.GameObjects[i].Status);
          }
          if (ObjectsWOITypeDefine.GameObjects[i].SubType == 5)
          {
            if (AdventuresCore.IndigoActive == 1 && ObjectsWOITypeDefine.GameObjects[j].Frozen == 0)
            {
              Core.Sound.PlaySoundFX(42, ObjectsWOITypeDefine.GameObjects[j].TileX, ObjectsWOITypeDefine.GameObjects[j].TileY);
              ObjectsWOITypeDefine.GameObjects[j].Indigo = 1;
              AdventuresCore.IndigoActive = 2;
              for (int n = 1; n <= 150; n++)
              {
                Particles.AddParticle(21, ObjectsWOITypeDefine.GameObjects[j].X, 0, -ObjectsWOITypeDefine.GameObjects[j].Y, 0, 0.25f, GameMath.Rnd(-0.03f, 0.03f), GameMath.Rnd(0.001f, 0.01f), GameMath.Rnd(-0.03f, 0.03f), 1, 0.002f, 0, GameMath.Rnd(0.001f, 0.004f), 0, 100, 2, 255, 255, 255);
              }
              for (int n = 1; n <= 7; n++)
              {
                Particles.AddParticle(34 - 3 + n, ObjectsWOITypeDefine.GameObjects[j].X, 0, -ObjectsWOITypeDefine.GameObjects[j].Y, 0, 2 + n * 0.1f, 0, n * 0.01f, 0, 0, 0.002f, 0, n * 0.0001f, 0.00f, 150, 4, 255, 255, 255);
              }
            }
          }
          CancelSpell = true;
          break;
      }

      // - - - - -

      // These can be confused.
      if (ObjectsWOITypeDefine.GameObjects[j].ObjType == 250 || ObjectsWOITypeDefine.GameObjects[j].ObjType == 260 || ObjectsWOITypeDefine.GameObjects[j].ObjType == 290 || ObjectsWOITypeDefine.GameObjects[j].ObjType == 380 || ObjectsWOITypeDefine.GameObjects[j].ObjType == 420 || (ObjectsWOITypeDefine.GameObjects[j].ObjType == 422 || ObjectsWOITypeDefine.GameObjects[j].ObjType == 423) || ObjectsWOITypeDefine.GameObjects[j].ObjType == 430 || ObjectsWOITypeDefine.GameObjects[j].ObjType == 431)
      {
        // Type 380 returns false before any effect when the episode is WA3; in other episodes it
        // falls through like the rest of this list.
        if (ObjectsWOITypeDefine.GameObjects[j].ObjType == 380)
        {
          if (QuaveRia.GlobalDefines.WAEpisode == QuaveRia.Episodes.WA3)
          {
            return false; // Can't be confused.
          }
        }
        // Same destroy, ice and Indigo rules as case 110, applied to the listed types.
        if (ObjectsWOITypeDefine.GameObjects[i].SubType == 1 || ObjectsWOITypeDefine.GameObjects[i].SubType == 8)
        {
          ObjectsCore.DestroyObject(j, 1);
        }
        if (ObjectsWOITypeDefine.GameObjects[i].SubType == 4)
        {
          Objects_EngineBase.CreateIceBlock(ObjectsWOITypeDefine.GameObjects[j].X, ObjectsWOITypeDefine.GameObjects[j].Y, j, 0, ObjectsWOITypeDefine.GameObjects[i].Status);
        }
        if (ObjectsWOITypeDefine.GameObjects[i].SubType == 5)
        {
          if (AdventuresCore.IndigoActive == 1 && ObjectsWOITypeDefine.GameObjects[j].Frozen == 0)
          {
            Core.Sound.PlaySoundFX(42, ObjectsWOITypeDefine.GameObjects[j].TileX, ObjectsWOITypeDefine.GameObjects[j].TileY);
            ObjectsWOITypeDefine.GameObjects[j].Indigo = 1;
            AdventuresCore.IndigoActive = 2;
            for (int n = 1; n <= 150; n++)
            {
              Particles.AddParticle(21, ObjectsWOITypeDefine.GameObjects[j].X, 0, -ObjectsWOITypeDefine.GameObjects[j].Y, 0, 0.25f, GameMath.Rnd(-0.03f, 0.03f), GameMath.Rnd(0.001f, 0.01f), GameMath.Rnd(-0.03f, 0.03f), 1, 0.002f, 0, GameMath.Rnd(0.001f, 0.004f), 0, 100, 2, 255, 255, 255);
            }
            for (int n = 1; n <= 7; n++)
            {
              Particles.AddParticle(34 - 3 + n, ObjectsWOITypeDefine.GameObjects[j].X, 0, -ObjectsWOITypeDefine.GameObjects[j].Y, 0, 2 + n * 0.1f, 0, n * 0.01f, 0, 0, 0.002f, 0, n * 0.0001f, 0.00f, 150, 4, 255, 255, 255);
            }
          }
        }
        CancelSpell = true;
      }

      // Types 470 and 471 interact only with Status 1; any other Status returns false.
      if (ObjectsWOITypeDefine.GameObjects[j].ObjType == 470 || ObjectsWOITypeDefine.GameObjects[j].ObjType == 471) // Blocks
      {
        // CancelSpell is still false here, so the assignment returns false.
        if (ObjectsWOITypeDefine.GameObjects[j].Status != 1)
        {
          return CancelSpell = false;
        }
        // Same destroy, ice and Indigo rules as case 110.
        if (ObjectsWOITypeDefine.GameObjects[i].SubType == 1 || ObjectsWOITypeDefine.GameObjects[i].SubType == 8)
        {
          ObjectsCore.DestroyObject(j, 1);
        }
        if (ObjectsWOITypeDefine.GameObjects[i].SubType == 4)
        {
          Objects_EngineBase.CreateIceBlock(ObjectsWOITypeDefine.GameObjects[j].X, ObjectsWOITypeDefine.GameObjects[j].Y, j, 0, ObjectsWOITypeDefine.GameObjects[i].Status);
        }
        if (ObjectsWOITypeDefine.GameObjects[i].SubType == 5)
        {
          if (AdventuresCore.IndigoActive == 1 && ObjectsWOITypeDefine.GameObjects[j].Frozen == 0)
          {
            Core.Sound.PlaySoundFX(42, ObjectsWOITypeDefine.GameObjects[j].TileX, ObjectsWOITypeDefine.GameObjects[j].TileY);
            ObjectsWOITypeDefine.GameObjects[j].Indigo = 1;
            AdventuresCore.IndigoActive = 2;
            for (int n = 1; n <= 150; n++)
            {
              Particles.AddParticle(21, ObjectsWOITypeDefine.GameObjects[j].X, 0, -ObjectsWOITypeDefine.GameObjects[j].Y, 0, 0.25f, GameMath.Rnd(-0.03f, 0.03f), GameMath.Rnd(0.001f, 0.01f), GameMath.Rnd(-0.03f, 0.03f), 1, 0.002f, 0, GameMath.Rnd(0.001f, 0.004f), 0, 100, 2, 255, 255, 255);
            }
            for (int n = 1; n <= 7; n++)
            {
              Particles.AddParticle(34 - 3 + n, ObjectsWOITypeDefine.GameObjects[j].X, 0, -ObjectsWOITypeDefine.GameObjects[j].Y, 0, 2 + n * 0.1f, 0, n * 0.01f, 0, 0, 0.002f, 0, n * 0.0001f, 0.00f, 150, 4, 255, 255, 255);
            }
          }
        }
        CancelSpell = true;
      }
    }
    // True when a listed type handled the hit; false when no branch matched.
    return CancelSpell;
  }
}
}
