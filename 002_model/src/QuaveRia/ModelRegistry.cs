/*
 * Keeps one process-wide table that maps name strings to object model instances, and every member
 * reads or changes that same table. The static constructor fills the table with the built-in
 * entries on the first use of the class, so lookups never see an empty table. Callers use a name
 * to check for, fetch, add or remove a model. Adding a name that is already present is logged and
 * refused, so the first instance stored under a name stays until that name is unregistered.
 */
using System;
using System.Collections.Generic;
using Model = QuaveRia.Model;

namespace QuaveRia
{
    public static class ModelRegistry
    {
        /// <summary>
        /// Counts distinct names, not distinct model types, because several names are bound to
        /// instances of the same class.
        /// </summary>
        public static int Count => _models.Count;

        /// <summary>
        /// Uses the default ordinal, case-sensitive string comparer, so keys must match exactly,
        /// including case, spaces and the leading "!". A null key throws ArgumentNullException from
        /// the dictionary in every method that looks a name up.
        /// </summary>
        private static Dictionary<string, Model.ObjectModel> _models = new Dictionary<string, Model.ObjectModel>();

        /// <summary>
        /// Logs every attempt before checking, so a refused duplicate produces both an Info line
        /// and a Warn line. Returns true only when the name was new; a duplicate leaves the stored
        /// instance in place rather than replacing it.
        /// </summary>
        public static bool RegisterModel(string name, Model.ObjectModel model)
        {
            Util.Logger.Info("Registering Model: " + name);
            // Checking first keeps Dictionary.Add from throwing ArgumentException on a duplicate
            // key, and turns that case into a false return.
            if (ContainsModel(name))
            {
                Util.Logger.Warn("Model Already Exists: " + name);
                return false;
            }
            // A null model is accepted and stored, and GetModel then returns null for it just as
            // it does for an unknown name.
            _models.Add(name, model);
            return true;
        }

        /// <summary>
        /// Removing a name that is not present does nothing and reports nothing, so callers cannot
        /// tell whether anything was removed.
        /// </summary>
        public static void UnregisterModel(string name)
        {
            if (ContainsModel(name))
            {
                _models.Remove(name);
            }
        }

        public static bool ContainsModel(string name)
        {
            return _models.ContainsKey(name);
        }

        /// <summary>
        /// Never throws for an unknown non-null name. It returns null instead, so callers must
        /// null-check the result or call ContainsModel first.
        /// </summary>
        public static Model.ObjectModel GetModel(string name)
        {
            if (ContainsModel(name))
            {
                return _models[name];
            }
            return null;
        }
        /// <summary>
        /// Public, so it can be called again after the static constructor has run. A second call
        /// adds nothing and logs a warning for every built-in name, but it does re-add any built-in
        /// name that was unregistered in between.
        /// </summary>
        public static void InitModels()
        {
            Util.Logger.Info("Initializing Models...");
            RegisterModel("!None", new Model.ObjectModelNone());
            RegisterModel("!Player", new Model.ObjectModelPlayer());
            // Each call builds its own instance, so "!Hat" and "!Shadow" share a class but hold
            // separate objects. The same holds for every other pair of names that reuse a class.
            RegisterModel("!Hat", new Model.ObjectModelNull());
            RegisterModel("!Shadow", new Model.ObjectModelNull());
            RegisterModel("!Stinker", new Model.ObjectModelStinker());
            // "!NPC" reuses the Stinker model class instead of a class of its own.
            RegisterModel("!NPC", new Model.ObjectModelStinker());
            RegisterModel("!StinkerWee", new Model.ObjectModelStinkerWee());
            RegisterModel("!Cage", new Model.ObjectModelCage());
            RegisterModel("!Scritter", new Model.ObjectModelScritter());
            RegisterModel("!Button", new Model.ObjectModelButton());
            RegisterModel("!Teleport", new Model.ObjectModelTeleport());
            RegisterModel("!Item", new Model.ObjectModelItem());
            RegisterModel("!Chomper", new Model.ObjectModelChomper());
            RegisterModel("!Bowler", new Model.ObjectModelBowler());
            RegisterModel("!Turtle", new Model.ObjectModelTurtle());
            RegisterModel("!Thwart", new Model.ObjectModelThwart());
            RegisterModel("!FireFlower", new Model.ObjectModelFireFlower());
            RegisterModel("!Busterfly", new Model.ObjectModelBusterfly());
            RegisterModel("!Rubberducky", new Model.ObjectModelRubberducky());
            RegisterModel("!Void", new Model.ObjectModelVoid());
            RegisterModel("!Spring", new Model.ObjectModelSpring());
            RegisterModel("!Obstacle10", new Model.ObjectModelObstacle10());
            RegisterModel("!Obstacle51", new Model.ObjectModelObstacle51());
            RegisterModel("!WaterFall", new Model.ObjectModelWaterFall());
            RegisterModel("!Star", new Model.ObjectModelStar());
            RegisterModel("!Wisp", new Model.ObjectModelWisp());
            RegisterModel("!GlowWorm", new Model.ObjectModelGlowWorm());
            RegisterModel("!Coin", new Model.ObjectModelCoin());
            RegisterModel("!Token", new Model.ObjectModelToken());
            RegisterModel("!Gem", new Model.ObjectModelGem());
            RegisterModel("!CustomItem", new Model.ObjectModelCustomItem());
            RegisterModel("!Sign", new Model.ObjectModelSign());
            RegisterModel("!Barrel1", new Model.ObjectModelBarrel1());
            RegisterModel("!Barrel2", new Model.ObjectModelBarrel2());
            RegisterModel("!Cuboid", new Model.ObjectModelCuboid());
            RegisterModel("!Cylinder", new Model.ObjectModelCylinder());
            RegisterModel("!Square", new Model.ObjectModelSquare());
            RegisterModel("!ColourGate", new Model.ObjectModelColourGate());
            RegisterModel("!Transporter", new Model.ObjectModelTransporter());
            RegisterModel("!Key", new Model.ObjectModelKey());
            RegisterModel("!SteppingStone", new Model.ObjectModelSteppingStone());
            RegisterModel("!Door", new Model.ObjectModelDoor());
            RegisterModel("!Fence1", new Model.ObjectModelFence1());
            RegisterModel("!Fence2", new Model.ObjectModelFence2());
            RegisterModel("!FencePost", new Model.ObjectModelFencePost());
            RegisterModel("!Fountain", new Model.ObjectModelFountain());
            RegisterModel("!SpellBall", new Model.ObjectModelSpellBall());
            RegisterModel("!IceFloat", new Model.ObjectModelIceFloat());
            RegisterModel("!IceBlock", new Model.ObjectModelIceBlock());
            // "!Obstacle55" and "!Obstacle59" both reuse the Obstacle51 class. A lookup of either
            // name returns an ObjectModelObstacle51 instance that is separate from the one stored
            // under "!Obstacle51".
            RegisterModel("!Obstacle55", new Model.ObjectModelObstacle51());
            RegisterModel("!Obstacle59", new Model.ObjectModelObstacle51());
            // "!Zipper" is backed by the GlowWorm model class.
            RegisterModel("!Zipper", new Model.ObjectModelGlowWorm());
            // Differs from "!FencePost" only by case, so the case-sensitive comparer treats it as
            // a separate key. Both names are stored, each with its own FencePost instance.
            RegisterModel("!Fencepost", new Model.ObjectModelFencePost());
            RegisterModel("!Tentacle", new Model.ObjectModelTentacle());
            RegisterModel("!Crab", new Model.ObjectModelCrab());
            RegisterModel("!Troll", new Model.ObjectModelTroll());
            RegisterModel("!Kaboom", new Model.ObjectModelKaboom());
            RegisterModel("!BabyBoomer", new Model.ObjectModelBabyBoomer());
            RegisterModel("!FlipBridge", new Model.ObjectModelFlipBridge());
            RegisterModel("!GrowFlower", new Model.ObjectModelGrowFlower());
            RegisterModel("!FloingBubble", new Model.ObjectModelFloingBubble());
            RegisterModel("!FloingOrb", new Model.ObjectModelFloingOrb());
            RegisterModel("!MagicMirror", new Model.ObjectModelMagicMirror());
            RegisterModel("!Retrobox", new Model.ObjectModelRetrobox());
            RegisterModel("!Retrocoily", new Model.ObjectModelRetrocoily());
            RegisterModel("!Retroscouge", new Model.ObjectModelRetroscouge());
            RegisterModel("!Retrozbot", new Model.ObjectModelRetrozbot());
            RegisterModel("!Retroufo", new Model.ObjectModelRetroufo());
            RegisterModel("!Retrolasergate", new Model.ObjectModelRetrolasergate());
            RegisterModel("!SkyMachineMap", new Model.ObjectModelSkyMachineMap());
            RegisterModel("!BurstFlower", new Model.ObjectModelBurstFlower());
            RegisterModel("!StarGate", new Model.ObjectModelStarGate());
            RegisterModel("!Autodoor", new Model.ObjectModelAutodoor());
            RegisterModel("!RainbowBubble", new Model.ObjectModelRainbowBubble());
            RegisterModel("!PlantFloat", new Model.ObjectModelPlantFloat());
            RegisterModel("!Lurker", new Model.ObjectModelLurker());
            RegisterModel("!Ghost", new Model.ObjectModelGhost());
            RegisterModel("!Wraith", new Model.ObjectModelWraith());
            RegisterModel("!Suctube", new Model.ObjectModelSuctube());
            RegisterModel("!SuctubeX", new Model.ObjectModelSuctubeX());
            // This key and the two that follow contain a space, which lookups must match exactly.
            RegisterModel("!Portal Warp", new Model.ObjectModelPortalWarp());
            RegisterModel("!Sun Sphere1", new Model.ObjectModelSunSphere1());
            RegisterModel("!Sun Sphere2", new Model.ObjectModelSunSphere2());
            RegisterModel("!Crystal", new Model.ObjectModelCrystal());
            RegisterModel("!Conveyor", new Model.ObjectModelConveyor());
            RegisterModel("!KeyCard", new Model.ObjectModelKeyCard());
            RegisterModel("!Weebot", new Model.ObjectModelWeebot());
            RegisterModel("!Zapbot", new Model.ObjectModelZapbot());
            RegisterModel("!Pushbot", new Model.ObjectModelPushbot());
            RegisterModel("!ZbotNPC", new Model.ObjectModelZbotNPC());
            RegisterModel("!Mothership", new Model.ObjectModelMothership());
            RegisterModel("!CustomModel", new Model.ObjectModelCustomModel());
            RegisterModel("!Barrel3", new Model.ObjectModelBarrel3());
            RegisterModel("!MagicTurret", new Model.ObjectModelMagicTurret());
            RegisterModel("!Prism", new Model.ObjectModelPrism());
        }

        /// <summary>
        /// Runs once, before the first access to any member, so even the first Count or GetModel
        /// call sees the built-in entries.
        /// </summary>
        static ModelRegistry()
        {
            InitModels();
        }
    }
}
