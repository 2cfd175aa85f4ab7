/*
 * Maps integer logic ids to shared BaseLogic instances through one static dictionary. The static
 * constructor creates the dictionary and then fills it from InitLogics, so every lookup sees the
 * built-in table. Callers can then add, replace, remove or query entries by id. Because one
 * instance can be registered under several ids, those ids share the same object.
 */
using System.Collections.Generic;

using WAPlayer.Adventures.Logic;
using WAPlayer.Adventures.Logic.Decorative;
using WAPlayer.Adventures.Logic.Deprecated;
using WAPlayer.Adventures.Logic.Retro;

namespace WAPlayer.Adventures
{
  public static class LogicRegistry
  {
    /// <summary>
    /// Keyed by logic id. Several keys may point at the same BaseLogic object, as with the eight
    /// key-block ids.
    /// </summary>
    private static Dictionary<int, BaseLogic> _logics;

    /// <summary>
    /// Adds the same logic instance under each id in order. On the first id that is already
    /// registered it returns at once: earlier ids in the call stay added and later ones are
    /// skipped. For example, with 6 already taken, RegisterLogic(x, 5, 6, 7) adds 5 and leaves 7
    /// unregistered.
    /// </summary>
    public static void RegisterLogic(BaseLogic logic, params int[] ids)
    {
      foreach (int id in ids)
      {
        if (ContainsLogic(id))
          return;
        _logics.Add(id, logic);
      }
    }

    /// <summary>
    /// Only overwrites an existing entry; an unknown id is ignored rather than added, so new ids
    /// must go through RegisterLogic.
    /// </summary>
    public static void ReplaceLogic(int id, BaseLogic logic)
    {
      if (!ContainsLogic(id))
        return;
      _logics[id] = logic;
    }

    /// <summary>
    /// Does nothing for an id that is not registered. Other ids sharing the same instance keep it.
    /// </summary>
    public static void RemoveLogic(int id)
    {
      if (!ContainsLogic(id))
        return;
      _logics.Remove(id);
    }

    /// <summary>
    /// Returns null for an unknown id, so callers must check the result before using it.
    /// </summary>
    public static BaseLogic GetLogic(int id)
    {
      if (!ContainsLogic(id))
        return null;
      return _logics[id];
    }

    public static bool ContainsLogic(int id)
    {
      return _logics.ContainsKey(id);
    }

#region Logic Init

    /// <summary>
    /// Each id here appears once, so no call hits the early return in RegisterLogic. Adding an id
    /// that is already listed would silently drop it and any ids after it in that call. Calls with
    /// several ids give all of them one shared instance, so any state that object keeps is common
    /// to those ids.
    /// </summary>
    private static void InitLogics()
    {
      RegisterLogic(new EmptyLogic(), 0);
      RegisterLogic(new PlayerLogic(), 1);
      RegisterLogic(new GateLogic(), 10);
      RegisterLogic(new StarGateLogic(), 11, 426);
      RegisterLogic(new TrapLogic(), 20);
      RegisterLogic(new TeleporterLogic(), 30);
      RegisterLogic(new SteppingStoneLogic(), 40);
      RegisterLogic(new ConveyorLogic(), 45);
      RegisterLogic(new ConveyorTailLogic(), 46);
      RegisterLogic(new SpellBallLogic(), 50);
      RegisterLogic(new MeteoriteLogic(), 53);
      RegisterLogic(new MirrorLogic(), 54);
      RegisterLogic(new IceBlockLogic(), 60, 805);
      RegisterLogic(new PickupItemLogic(), 70);
      RegisterLogic(new UsedItemLogic(), 71);
      RegisterLogic(new KeyBlockLogic(), 80, 81, 82, 83, 84, 85, 86, 87);
      RegisterLogic(new ButtonLogic(), 90);
      RegisterLogic(new AccessoryLogic(), 100);
      RegisterLogic(new ShadowLogic(), 101);
      RegisterLogic(new NPCLogic(), 110, 111, 112, 113, 114, 115, 116, 117, 118, 119);
      RegisterLogic(new WeeStinkerLogic(), 120);
      RegisterLogic(new WeeStinkerExitLogic(), 130);
      RegisterLogic(new CageLogic(), 140);
      RegisterLogic(new ScritterLogic(), 150);
      RegisterLogic(new RainbowBubbleLogic(), 151);
      RegisterLogic(new ObstacleLogic(), 160);
      RegisterLogic(new WaterfallSprinklesLogic(), 161);
      RegisterLogic(new HouseLogic(), 162);
      RegisterLogic(new WindmillRotorLogic(), 163);
      RegisterLogic(new FountainLogic(), 164);
      RegisterLogic(new ArcadeMachineLogic(), 165);
      RegisterLogic(new SkyMachineMapLogic(), 166);
      RegisterLogic(new GoldStarLogic(), 170);
      RegisterLogic(new GoldCoinLogic(), 171, 174);
      RegisterLogic(new KeyLogic(), 172);
      RegisterLogic(new GemLogic(), 173);
      RegisterLogic(new CustomItemLogic(), 179);
      RegisterLogic(new SignLogic(), 180);
      RegisterLogic(new ParticleEmitterLogic(), 190);
      RegisterLogic(new GloveChargeLogic(), 200);
      RegisterLogic(new GloveDischargeLogic(), 201);
      RegisterLogic(new TransporterLogic(), 210);
      RegisterLogic(new TurtleLogic(), 220);
      RegisterLogic(new FireFlowerLogic(), 230);
      RegisterLogic(new BoxLogic(), 240, 241, 245);
      RegisterLogic(new CuboidLogic(), 242);
      RegisterLogic(new BlinkBarrelLogic(), 243);
      RegisterLogic(new ChomperLogic(), 250);
      RegisterLogic(new BowlerLogic(), 260);
      RegisterLogic(new ButterflyLogic(), 270);
      RegisterLogic(new ZipperLogic(), 271);
      RegisterLogic(new SpringLogic(), 280);
      RegisterLogic(new SucTubeLogic(), 281);
      RegisterLogic(new SucTubeXLogic(), 282);
      RegisterLogic(new ThwartLogic(), 290);
      RegisterLogic(new IceFloatLogic(), 300);
      RegisterLogic(new PlantFloatLogic(), 301);
      RegisterLogic(new RubberDuckyLogic(), 310);
      RegisterLogic(new VoidLogic(), 320);
      RegisterLogic(new WispLogic(), 330);
      RegisterLogic(new TentacleLogic(), 340);
      RegisterLogic(new GrowFlowerLogic(), 350);
      RegisterLogic(new FloingBubbleLogic(), 360);
      RegisterLogic(new CrabLogic(), 370);
      RegisterLogic(new TrollLogic(), 380);
      RegisterLogic(new KaboomLogic(), 390);
      RegisterLogic(new BabyBoomerLogic(), 400);
      RegisterLogic(new FlipBridgeLogic(), 410);
      RegisterLogic(new RetroCoilyLogic(), 420);
      RegisterLogic(new RetroScougeLogic(), 421);
      RegisterLogic(new RetroZBotUFOLogic(), 422, 423, 430, 431);
      RegisterLogic(new RetroLaserGateLogic(), 424);
      RegisterLogic(new RetroRainbowCoinLogic(), 425);
      RegisterLogic(new PushBotLogic(), 432);
      RegisterLogic(new ZBotNPCLogic(), 433);
      RegisterLogic(new MothershipLogic(), 434);
      RegisterLogic(new SunSphere1Logic(), 441);
      RegisterLogic(new SunSphere2Logic(), 442);
      RegisterLogic(new LurkerLogic(), 450);
      RegisterLogic(new BurstFlowerLogic(), 460);
      RegisterLogic(new GhostLogic(), 470);
      RegisterLogic(new WraithLogic(), 471);
      RegisterLogic(new TalkingObjectLogic(), 472);
      RegisterLogic(new TurretLogic(), 473);
    }

#endregion

    /// <summary>
    /// The dictionary must be created before InitLogics runs. Otherwise the first RegisterLogic
    /// call, through ContainsLogic, would dereference a null field.
    /// </summary>
    static LogicRegistry()
    {
      _logics = new Dictionary<int, BaseLogic>();

      InitLogics();
    }
  }
}
