/*
 * Drives the game's static state in-process through AdventuresCore (A), MenuIcons, Magic,
 * MenuDialog and MenuDefine, rather than running wg.exe. The tests cover how the rucksack fills
 * its cells, what clicks on its cells do, where spells may land, the dialog file round trip and
 * saving over a used slot. Every test changes shared static fields. The "Globals" collection keeps
 * xUnit from running these tests in parallel with the other classes in that collection.
 * EmptyRucksack and NewProfile set up the state a test needs, and Click feeds
 * MenuIcons.ControlIcons one press at a time.
 */
using System;
using System.IO;
using System.Linq;
using BlitzEngine;
using QuaveRia;
using WAPlayer;
using WAPlayer.Adventures;
using WAPlayer.Menu;
using Xunit;
using A = WAPlayer.Adventures.AdventuresCore;

namespace Tests.Game
{
    // The rules under the in-game jobs, run in-process against the game's own classes.
    [Collection("Globals")]
    public class InGameRuleTests
    {
        /// <summary>
        /// Read straight from the shipped bin folder; the tests here only load it and never write
        /// it.
        /// </summary>
        static readonly string DemoLevel = Path.Combine(ProgramRunner.BinDir, "UserData/Custom/Adventures/Demo Adventure/1.wlv");

        static void EmptyRucksack()
        {
            A.InventorySize = 3;
            A.NofInventoryItems = 0;
            // Each of the 100 slots gets item 9091, ID -1, texture 3 and help "Empty", the values
            // the tests read as an empty cell.
            for (int k = 0; k < 100; k++) (A.InventoryItem[k], A.InventoryID[k], A.InventoryTexture[k], A.InventorySubText[k], A.InventoryHelpText[k]) = (9091, -1, 3, "", "Empty");
            // Deletes icons 0 to 79, so an icon left by an earlier test cannot change what a click
            // hits.
            for (int i = 0; i <= 79; i++) MenuIcons.DeleteIcon(i);
            A.GameMode = A.GameStates.InGame;
        }

        // a profile "T" in a fresh folder, playing a custom adventure
        static string NewProfile()
        {
            // Points the game's data root at a fresh work folder, so the saves and dialogs written
            // below stay out of bin.
            GlobalDefines.GlobalDirName = Path.Combine(ProgramRunner.NewWorkDir(), "UserData");
            GlobalDefines.WAEpisode = Episodes.Custom;
            (A.PlayerName, A.PlayerCharacterName, A.AdventureCurrentStatus) = ("T", "Rex", A.AdventureStates.CustomAdventure);
            return Path.Combine(GlobalDefines.GlobalDirName, "Player Profiles/T");
        }

        [Fact]
        public void RucksackFillsTheFirstFreeCellAndAnEmptiedCellStaysEmptyInPlace()
        {
            // Traced: Gloves goes to cell 0, Trinket to 1 and Key to 2; removing cell 1 leaves
            // 9091 there and the count at 2.
            EmptyRucksack();
            MenuIcons.AddItemToInventory(-1, 1001, -1, 23, "Gloves", "Examine");
            Assert.NotNull(MenuDefine.IconEntity[8]); // the rucksack icon comes with the first item
            MenuIcons.AddItemToInventory(-1, 4001, 1, 64, "Trinket", "Examine");
            MenuIcons.AddItemToInventory(-1, 3001, 505, 49, "Key", "Use");
            MenuIcons.RemoveItemFromInventory(1);
            Assert.Equal(new[] { 1001, 9091, 3001 }, A.InventoryItem.Take(3)); // no compaction: the key keeps its cell
            Assert.Equal(("Empty", 2), (A.InventoryHelpText[1], A.NofInventoryItems));
            // Spy-Eye takes the first free cell, 1. The Cup's first argument 6 places it in cell 6
            // directly, so cells 3 to 5 stay 9091 and the count becomes 4.
            MenuIcons.AddItemToInventory(-1, 2021, 2021, 68, "Spy-Eye", "Use");
            MenuIcons.AddItemToInventory(6, 4011, 2, 65, "Cup", "Examine");
            Assert.Equal(new[] { 1001, 2021, 3001, 9091, 9091, 9091, 4011 }, A.InventoryItem.Take(7));
            Assert.Equal(4, A.NofInventoryItems);
        }

        static void Click(int x, int y)
        {
            // One call is one whole click: move, press in the Responsive mouse mode, a single
            // ControlIcons pass, then release.
            Blitz3D.MoveMouse(x, y);
            (Player.Mouse1, Player.MouseGameMode) = (true, Player.MouseGameModes.Responsive);
            MenuIcons.ControlIcons();
            Player.Mouse1 = false;
        }

        [Fact]
        public void RucksackCellPutsItsSpellOnOrIsPickedUpAndPutDownOnAnother()
        {
            (GlobalDefines.CameraZoomLevel, GlobalDefines.Widescreen, Player.GfxWidth, Player.GfxHeight) = (2, false, 800, 600);
            // Screen size and zoom are fixed first to match the coordinates the clicks below use.
            EmptyRucksack();
            MenuIcons.TurnOnIcons();
            MenuIcons.AddItemToInventory(-1, 1001, -1, 23, "Gloves", "Examine");
            MenuIcons.AddItemToInventory(-1, 1021, -1, 18, "Grow", "Put On");
            A.CurrentSpell = 2;
            Click(680, 39); // icon 8: the cells of row 1 at x 520, 600, 680, y 119; row 2 at y 199
            Assert.Equal(A.GameStates.RucksackOpen, A.GameMode);
            // With spell 2 worn, clicking the Grow cell (1021) makes spell 3 current and puts 1011
            // with "Put On" into cell 1.
            Click(600, 119);
            Assert.Equal((3, 1011, "Put On"), (A.CurrentSpell, A.InventoryItem[1], A.InventoryHelpText[1])); // the spell worn before takes the cell
            Assert.NotNull(MenuDefine.IconEntity[0]);
            // Clicking cell 0 picks up the gloves (RucksackSwap); clicking row 2's third cell then
            // puts them down in cell 5 and leaves 9091 in cell 0.
            Click(520, 119);
            Assert.Equal(A.GameStates.RucksackSwap, A.GameMode);
            Click(680, 199);
            Assert.Equal((9091, 1001, A.GameStates.RucksackOpen), (A.InventoryItem[0], A.InventoryItem[5], A.GameMode));
            Click(680, 39);
            Assert.Equal((A.GameStates.InGame, null), (A.GameMode, MenuDefine.IconEntity[16]));
        }

        [Fact]
        public void SpellsGoAnywhereButTeleportNeedsAFreeFloorAndIndigoAnUnguardedFloorOrIce()
        {
            GlobalDefines.WAEpisode = Episodes.Custom;
            A.Level = Level.LoadLevel(DemoLevel, false, false);
            // All tile logic is cleared to 0, so only tile (2,2), set to 16 below, differs from
            // plain floor.
            Array.Clear(A.ObjectTileLogic, 0, A.ObjectTileLogic.Length);
            var caster = ObjectsWOITypeDefine.GameObjects[0];
            (caster.TileTypeCollision, caster.ObjectTypeCollision) = (1, 0); // floor (logic 0) only
            A.ObjectTileLogic[2, 2] = 16;
            A.CurrentSpell = 2;
            Assert.True(Magic.AllowMagicOnTile(0, 0, 0)); // a wall
            A.CurrentSpell = 6;
            // Spell 6: (1,1) is allowed; (0,0), (4,6) and the logic-16 tile (2,2) are refused.
            Assert.Equal(new[] { true, false, false, false }, new[] { (1, 1), (0, 0), (4, 6), (2, 2) }.Select(t => Magic.AllowMagicOnTile(0, t.Item1, t.Item2)));
            (A.CurrentSpell, A.IndigoActive) = (5, 0);
            Assert.True(Magic.AllowMagicOnTile(0, 0, 0));
            A.IndigoActive = 1;
            var turtle = ObjectsWOITypeDefine.GameObjects[1];
            (turtle.ObjType, turtle.Status, turtle.TileX, turtle.TileY) = (220, 2, 3, 1);
            // With Indigo active, (2,2) is allowed as well. (3,1) is refused because the type 220
            // object with status 2 stands there.
            Assert.Equal(new[] { true, true, false, false, false }, new[] { (1, 1), (2, 2), (0, 0), (4, 6), (3, 1) }.Select(t => Magic.AllowMagicOnTile(0, t.Item1, t.Item2)));

            // the second Indigo spell lands on a free floor: the marked turtle goes there and is unmarked
            var spell = ObjectsWOITypeDefine.GameObjects[2];
            (spell.SubType, spell.ObjData[0], spell.ObjData[1], turtle.Indigo, A.IndigoActive) = (5, 2, 3, 1, 4);
            // Spell object 2 (subtype 5) aims at (2,3) through ObjData 0 and 1. The turtle marked
            // Indigo 1 moves there, and both the mark and IndigoActive drop to 0.
            Magic.OnMagicReachGoal(2, -1);
            Assert.Equal((2, 3, 0, 0), (turtle.TileX, turtle.TileY, turtle.Indigo, A.IndigoActive));
        }

        /// <summary>
        /// Strings go out as Blitz strings and every other value is unboxed as int, so passing any
        /// other boxed type throws InvalidCastException.
        /// </summary>
        static byte[] Bytes(params object[] values)
        {
            var ms = new MemoryStream();
            using (var bw = new BinaryWriter(ms))
                foreach (object v in values)
                    if (v is string text) bw.WriteBlitzString(text); else bw.Write((int)v);
            return ms.ToArray();
        }

        [Fact]
        public void DialogFileIsReadAndWrittenBackByteForByte()
        {
            string file = Path.Combine(NewProfile(), "Current/Adventure/7.dia");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            // interchange: text lines, text commands (code, position), replies (text, function, data, command, 4 command data)
            object[] interchange = { 2, "Hello there", "The star is near.", 1, "CRED", 4, 2, "Go on", 2, 1, 0, 0, 0, 0, 0, "Open it", 1, -1, 2, 1, 0, 0, 0 };
            // Header -999, then 2, the same interchange twice, then a closing block. The assertion
            // reads reply 1 of interchange 1, "Open it", whose command is 2 and first command data
            // 1.
            byte[] dia = Bytes(new object[] { -999, 2 }.Concat(interchange).Concat(interchange).Concat(new object[] { 1, "Ask me about", "Stars", -2, 1, -1, 1 }).ToArray());
            File.WriteAllBytes(file, dia);
            MenuDialog.LoadDialog(7);
            Assert.Equal((2, 1, "Open it", 2, 1), (MenuDefine.NofInterchanges, MenuDefine.StartingInterchange, MenuDefine.InterchangeReplyText[1, 1],
                MenuDefine.InterchangeReplyCommand[1, 1], MenuDefine.InterchangeReplyCommandData[1, 1, 0]));
            // Deleting the file first means the byte comparison can only pass if SaveDialog wrote
            // it again.
            File.Delete(file);
            MenuDialog.SaveDialog(7);
            Assert.Equal(dia, File.ReadAllBytes(file));
        }

        [Fact]
        public void SavingOnAUsedSlotMovesItToSlotZeroAndAFreeSlotLeavesSlotZeroAlone()
        {
            string saves = Path.Combine(NewProfile(), "SaveFiles/");
            foreach (int n in new[] { 0, 3 })
            {
                Directory.CreateDirectory(saves + n);
                File.WriteAllText(saves + n + "/mark", "" + n);
            }
            A.Level = Level.LoadLevel(DemoLevel, false, false);
            (MenuDefine.SaveSlotImage, MenuDefine.SaveSlotImage2) = (Blitz3D.CreateImage(256, 256), Blitz3D.CreateImage(2048, 2048));
            // Slot 3 is used, so its old contents move to slot 0: slot 0's mark now reads "3", and
            // slot 3 holds the new save but no mark.
            A.SaveGame(3, "01 Jan", "Demo");
            Assert.Equal(("3", false, true), (File.ReadAllText(saves + "0/mark"), File.Exists(saves + "3/mark"), File.Exists(saves + "3/savelevel.wlv")));
            // Slot 5 is free, so slot 0 keeps the "3" mark and slot 5 gets its own wla.
            A.SaveGame(5, "02 Jan", "Demo");
            Assert.Equal(("3", true), (File.ReadAllText(saves + "0/mark"), File.Exists(saves + "5/wla")));
        }
    }
}
