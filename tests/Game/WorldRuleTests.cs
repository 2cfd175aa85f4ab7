/*
 * Tests the game's rules in-process: tile entry from an object's collision masks, stepwise
 * activation, level and player files written and read back, and coin and gem totals over an
 * adventure. NewObject puts one object at index 0 of the static GameObjects list in a fresh 4x2
 * level. InDir points GlobalDirName at a scratch folder and afterwards resets it and WAEpisode.
 * All of this state is static, which is why the class sits in the Globals collection.
 */
using System.IO;
using System.Linq;
using QuaveRia;
using WAPlayer.Adventures;
using WAPlayer.Menu;
using Xunit;
using static QuaveRia.ObjectsWOITypeDefine;
using A = WAPlayer.Adventures.AdventuresCore;

namespace Tests.Game
{
    // The rules under the world's jobs, in-process against the game assembly.
    [Collection("Globals")]
    public class WorldRuleTests
    {
        /// <summary>
        /// The shipped level 1 of the demo adventure; tests load or copy it but never write to it.
        /// </summary>
        static readonly string Shipped = Path.Combine(ProgramRunner.BinDir, "UserData/Custom/Adventures/Demo Adventure/1.wlv");

        // in a scratch UserData folder; the episode back to Custom after
        static void InDir(System.Action<string> test)
        {
            string dir = ProgramRunner.NewWorkDir(), old = GlobalDefines.GlobalDirName;
            try
            {
                GlobalDefines.GlobalDirName = dir;
                test(dir);
            }
            finally
            {
                (GlobalDefines.GlobalDirName, GlobalDefines.WAEpisode) = (old, Episodes.Custom);
            }
        }

        /// <summary>
        /// Resets the object list to a single object at index 0 with the given tile and occupant
        /// masks. It then makes a 4x2 level through the non-public constructor so
        /// CanObjectMoveToTile has bounds to check; the caller fills the tile and occupant grids.
        /// </summary>
        static WOI NewObject(int tileTypes, int occupants)
        {
            var woi = new WOI();
            ObjectsWOIType.FillObjectWithDefaults(woi);
            (woi.Exists, woi.ObjType, woi.TileTypeCollision, woi.ObjectTypeCollision) = (true, 0, tileTypes, occupants);
            GameObjects.Clear();
            GameObjects.Add(woi);
            NofObjects = 1;
            A.Level = (Level)System.Activator.CreateInstance(typeof(Level), true);
            (A.Level.LevelWidth, A.Level.LevelHeight) = (4, 2);
            return woi;
        }

        [Fact]
        public void TileIsEnteredWhenItsKindAndAllItsOccupantsAreInTheMasks()
        {
            // the player's masks (CreatePlayer): floor yes, wall, water, lava no; items yes, NPCs no
            var woi = NewObject(24089, 376);
            int[] kinds = { 0, 1, 2, 5, 0, 0, 0, 0 };
            int[] occupants = { 0, 0, 0, 0, 16, 4, 4 | 16, 0 };
            for (int i = 0; i < 8; i++)
            {
                // Index i maps to column i % 4 and row i / 4, so the eight entries fill the 4x2
                // grid row by row.
                A.LevelTileLogic[i % 4, i / 4] = kinds[i];
                A.ObjectTileLogic[i % 4, i / 4] = occupants[i];
            }
            bool[] Row() => Enumerable.Range(0, 8).Select(i => Objects_Tiles.CanObjectMoveToTile(0, i % 4, i / 4)).ToArray();
            // Kind 0 and occupant 16 pass because 24089 has bit 0 and 376 has bit 4. Kinds 1, 2
            // and 5 and occupant 4 fail, and 4|16 fails because one of its bits is outside the
            // mask.
            Assert.Equal(new[] { true, false, false, false, true, false, false, true }, Row());
            Assert.True(Objects_Tiles.CanObjectMoveToTile(0, 1, 1, false, false)); // occupants not asked
            // Columns 4 and -1 and row 2 lie outside the 4x2 level and are refused.
            Assert.False(Objects_Tiles.CanObjectMoveToTile(0, 4, 0) || Objects_Tiles.CanObjectMoveToTile(0, 0, 2) || Objects_Tiles.CanObjectMoveToTile(0, -1, 0));
            (woi.TileTypeCollision, woi.ObjectTypeCollision) = (1 | 1 << 2 | 1 << 5, 4);
            // Now only kinds 0, 2 and 5 and occupant 4 are allowed, so tile 1 (kind 1), tile 4
            // (occupant 16) and tile 6 (4|16) are refused.
            Assert.Equal(new[] { true, false, true, true, false, true, false, true }, Row());
        }

        [Fact]
        public void ActivationRunsBySpeedOddSwitchingOnEvenSwitchingOff()
        {
            var woi = NewObject(0, 0);
            (woi.Active, woi.ActivationSpeed) = (1001, 20);
            Assert.True(ObjectsCore.DeactivateObject(0));
            Assert.False(ObjectsCore.DeactivateObject(0)); // already switching off
            ObjectsCore.ControlObjects(A.Level);
            // 1001 means fully on; one control step after switching off leaves 980, and each later
            // step takes 20, the ActivationSpeed.
            Assert.Equal(980, woi.Active);
            // From 980, 49 steps reach 0; the extra steps check that the value stops there.
            for (int n = 0; n < 60; n++) ObjectsCore.ControlObjects(A.Level);
            Assert.Equal(0, woi.Active);
            Assert.True(ObjectsCore.ToggleObject(0));
            Assert.Equal(1, woi.Active);
            // From 1, 49 steps of 20 give 981, still odd while switching on; one more step reaches
            // 1001 and the next leaves it there.
            for (int n = 0; n < 49; n++) ObjectsCore.ControlObjects(A.Level);
            Assert.Equal(981, woi.Active);
            ObjectsCore.ControlObjects(A.Level);
            ObjectsCore.ControlObjects(A.Level);
            Assert.Equal(1001, woi.Active);
        }

        [Fact]
        public void LevelFileReadAndSavedBackIsEqualAndTheObjectStringsFollowTheEpisode() => InDir(dir =>
        {
            var level = Level.LoadLevel(Shipped, false, false);
            // An 8x8 level whose tiles (1,6) and (4,6) hold kinds 5 and 2, the lava and water that
            // the player's masks refuse.
            Assert.Equal((8, 8, 5, 2), (level.LevelWidth, level.LevelHeight, A.LevelTileLogic[1, 6], A.LevelTileLogic[4, 6]));
            int[] types = GameObjects.Take(NofObjects).Select(o => o.ObjType).ToArray();
            Assert.Equal(new[] { 170, 171, 173, 90, 10 }, types.Take(5));
            (Level.LightRedGoal2, Level.LightGreenGoal2, Level.LightBlueGoal2) = (Level.LightRedGoal, Level.LightGreenGoal, Level.LightBlueGoal); // as a level left saves itself
            (Level.AmbientRedGoal2, Level.AmbientGreenGoal2, Level.AmbientBlueGoal2) = (Level.AmbientRedGoal, Level.AmbientGreenGoal, Level.AmbientBlueGoal);
            MenuDefine.AdventureTitle4Saving = "Demo Adventure";
            level.Save(Path.Combine(dir, "a.wlv"));
            // Saving the loaded level in the Custom episode reproduces the shipped file byte for
            // byte.
            Assert.Equal(File.ReadAllBytes(Shipped), File.ReadAllBytes(Path.Combine(dir, "a.wlv")));
            GlobalDefines.WAEpisode = Episodes.Episode1; // written and read without the 31 strings a record
            level.Save(Path.Combine(dir, "b.wlv"));
            Level.LoadLevel(Path.Combine(dir, "b.wlv"), false, false);
            // The Episode1 save loads back with the same object types in the same order.
            Assert.Equal(types, GameObjects.Take(NofObjects).Select(o => o.ObjType));
            Assert.Equal(255, Level.LightRedGoal);
        });

        [Fact]
        public void AnalyzeAdventureCountsCoinsAndGemsOfEveryLevel() => InDir(dir =>
        {
            A.PlayerName = "Pat";
            A.AdventureCurrentNumber = 0;
            string adventure = Path.Combine(dir, "Player Profiles/Pat/Current/Adventure");
            Directory.CreateDirectory(adventure);
            File.Copy(Shipped, Path.Combine(adventure, "1.wlv")); // saved with the +1000 width marker
            A.AnalyzeAdventure();
            // One level with one coin and one gem gives totals of one each for adventure 0.
            Assert.Equal((1, 1, 1), (A.AdventureCompletedCoinsTotal[0], A.AdventureCompletedGemsTotal[0], A.NofGemsInAdventure));
            var level = Level.LoadLevel(Shipped, false, false);
            GlobalDefines.WAEpisode = Episodes.Episode1; // levels saved without the 31 strings a record are read by the same rule
            File.Delete(Path.Combine(adventure, "1.wlv"));
            // Two copies of the level in place of the first double every total, so the counts are
            // summed over all level files present.
            level.Save(Path.Combine(adventure, "2.wlv"));
            level.Save(Path.Combine(adventure, "3.wlv"));
            A.AnalyzeAdventure();
            Assert.Equal((2, 2, 2), (A.AdventureCompletedCoinsTotal[0], A.AdventureCompletedGemsTotal[0], A.NofGemsInAdventure));
        });

        [Fact]
        public void PlayerFileSavedIsLoadedBackEqual() => InDir(dir =>
        {
            A.PlayerName = "Pat";
            // Sets up a fresh player before the fields below are filled for saving.
            A.CreateNewPlayer();
            (A.PlayerCoins, A.PlayerGems, A.PlayerStars, A.NofInventoryItems, A.InventoryItem[1], A.InventorySubText[1]) = (12, 3, 2, 2, 4001, "Trinket");
            (A.CurrentAdventureCoins, A.AdventureCompleted[5], A.AdventureCompletedCoins[5], A.AdventureCurrentLevel) = (1, true, 4, 3);
            A.SavePlayer(Path.Combine(dir, "p.wpf"));
            (A.PlayerCoins, A.PlayerGems, A.PlayerStars, A.NofInventoryItems, A.InventoryItem[1], A.InventorySubText[1]) = (0, 0, 0, 0, 0, "");
            (A.CurrentAdventureCoins, A.AdventureCompleted[5], A.AdventureCompletedCoins[5], A.AdventureCurrentLevel, A.PlayerName) = (0, false, 0, 0, "");
            // Every field, PlayerName included, was cleared first, so the asserts show the values
            // come from the file.
            A.LoadPlayer(Path.Combine(dir, "p.wpf"));
            Assert.Equal((12, 3, 2, 2, 4001, "Trinket"), (A.PlayerCoins, A.PlayerGems, A.PlayerStars, A.NofInventoryItems, A.InventoryItem[1], A.InventorySubText[1]));
            Assert.Equal((1, true, 4, 3, "Pat"), (A.CurrentAdventureCoins, A.AdventureCompleted[5], A.AdventureCompletedCoins[5], A.AdventureCurrentLevel, A.PlayerName));
        });
    }
}
