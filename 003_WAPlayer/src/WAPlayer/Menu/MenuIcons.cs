/*
 * Builds the icon quads parented to the level camera, lays them out, and dispatches clicks on
 * them. CreateIcon makes a textured square for a slot and records it in the MenuDefine arrays, and
 * DeleteIcon frees it. ControlIcons runs every frame: it repositions, scales, dims and hit-tests
 * all 80 slots, then hands the hovered one to ClickIcon. The rucksack cells mirror the inventory
 * arrays of AdventuresCore: SetCell writes a cell, and ShowCell draws it only while the rucksack
 * is open. The slot-to-index formulas in ShowCell and ClickIcon must stay inverse to each other,
 * and ClickIcon both reads and changes GameMode, so the branch taken depends on the mode at the
 * moment of the click.
 */
using System;
using BlitzEngine;
using QuaveRia;
using WAPlayer.Menu.Gui;
using static WAPlayer.Adventures.AdventuresCore;
using static WAPlayer.Core.Sound;

namespace WAPlayer.Menu
{
    // the icon bar along the top (0 glove, 1 charm, 7 map, 8 rucksack, 9 menu) and the rucksack cells 10..79
    // (row = slot / 10 under the bar, column = slot % 10), quads on the camera at z = 5
    public static class MenuIcons
    {
        /// <summary>
        /// Per-slot flag saying whether an icon may be hovered and clicked. CreateIcon sets it and
        /// DeactivateIcon clears it, while DeleteIcon leaves it as it was, so a slot stays inactive
        /// only until it is created again.
        /// </summary>
        private static readonly bool[] Active = new bool[80];
        /// <summary>
        /// Switch for the whole bar. While it is false and the game is InGame, every icon is drawn
        /// at half alpha and ignores the mouse. ControlIcons sets it back to true on any frame with
        /// both mouse buttons up.
        /// </summary>
        private static bool _iconsOn = true;

        // texIndex: cell of the 8x8 icon texture, 64 and on the custom icon texture
        public static void CreateIcon(int slot, int set, int texIndex, int command, string subText, string helpText)
        {
            // Freeing any previous quad first keeps one entity per slot, so calling CreateIcon on
            // an occupied slot replaces the old icon.
            DeleteIcon(slot);
            // Each set adds 64 cells: set 0 with index 23 is cell 23 on the standard texture, and
            // set 1 with index 23 is cell 87 on the custom one.
            int cell = texIndex + 64 * set;
            // The texture is an 8x8 grid of cells 1/8 wide. Cell 23 gives u = 7/8 and v = 2/8, and
            // cell 87 gives the same u and v because the row is taken modulo 8.
            float u = cell % 8 / 8f, v = cell / 8 % 8 / 8f;
            Entity icon = Blitz3D.CreateMesh(GlobalDefines.LevelCamera);
            Surface surf = Blitz3D.CreateSurface(icon);
            // A square 0.44 units across, centred on the entity, matching the 0.22 half-size used
            // for hit-testing in ControlIcons; each corner takes the matching corner of the chosen
            // cell.
            Blitz3D.AddVertex(surf, -0.22f, 0.22f, 0, u, v, 1);
            Blitz3D.AddVertex(surf, 0.22f, 0.22f, 0, u + 0.125f, v, 1);
            Blitz3D.AddVertex(surf, -0.22f, -0.22f, 0, u, v + 0.125f, 1);
            Blitz3D.AddVertex(surf, 0.22f, -0.22f, 0, u + 0.125f, v + 0.125f, 1);
            Blitz3D.AddTriangle(surf, 0, 1, 2);
            Blitz3D.AddTriangle(surf, 2, 1, 3);
            // Cells 0..63 come from the standard icon texture and higher ones from the custom
            // texture.
            Blitz3D.EntityTexture(icon, cell < 64 ? MenuDefine.IconTextureStandard : GlobalDefines.IconTextureCustom);
            // FX 1 is Blitz3D full-bright, so scene lighting does not darken icons. Order -11
            // draws them over the world, and pick mode 2 makes the quad polygon-pickable.
            Blitz3D.EntityFX(icon, 1);
            Blitz3D.EntityOrder(icon, -11);
            Blitz3D.EntityPickMode(icon, 2);
            Blitz3D.PositionEntity(icon, IconX(slot), IconY(slot), 5);
            MenuDefine.IconEntity[slot] = icon;
            // A size of 1 means no pulse; ControlIcons only animates values above 1.
            MenuDefine.IconSize[slot] = 1;
            MenuDefine.IconSubText[slot] = subText;
            MenuDefine.IconHelpText[slot] = helpText;
            Active[slot] = true;
        }

        // the glove, tinted by its spell
        public static void CreateGloveIcon(int slot, int set, int spell, int command, string subText, string helpText)
        {
            CreateIcon(slot, set, 23, command, subText, helpText);
            // The glove is always cell 23 of the chosen set, tinted with the spell's three colour
            // channels.
            Blitz3D.EntityColor(MenuDefine.IconEntity[slot], MagicData.GetSpellColor(spell, 0), MagicData.GetSpellColor(spell, 1), MagicData.GetSpellColor(spell, 2));
        }

        public static void DeleteIcon(int slot)
        {
            // An empty slot skips the free, so DeleteIcon can be called on any slot. The texts are
            // blanked either way, so hovering shows nothing stale.
            if (MenuDefine.IconEntity[slot] != null)
            {
                Blitz3D.FreeEntity(MenuDefine.IconEntity[slot]);
                MenuDefine.IconEntity[slot] = null;
            }
            MenuDefine.IconSize[slot] = 0;
            MenuDefine.IconSubText[slot] = "";
            MenuDefine.IconHelpText[slot] = "";
        }

        // stays visible, no longer reacts
        public static void DeactivateIcon(int slot)
        {
            // ControlIcons then draws the icon at half alpha and skips it for hover and clicks
            // until CreateIcon sets the flag again.
            Active[slot] = false;
        }

        // the bar dims and ignores clicks from the click that starts a walk until the button is released
        public static void TurnOnIcons()
        {
            _iconsOn = true;
        }

        public static void TurnOffIcons()
        {
            _iconsOn = false;
        }

        /// <summary>
        /// Slots 10..79 are the whole rucksack grid whatever InventorySize is. The given slot, the
        /// rucksack icon, gets "Open" as its hover help.
        /// </summary>
        public static void CloseRucksack(int slot = 8)
        {
            for (int i = 10; i <= 79; i++)
            {
                DeleteIcon(i);
            }
            MenuDefine.IconHelpText[slot] = "Open";
        }

        // pos -1: the first empty cell (9091)
        public static void AddItemToInventory(int pos, int item, int id, int texIndex, string subText, string helpText)
        {
            // A negative pos scans from index 0 for the first cell holding 9091. For example, with
            // cells holding 1011, 9091, ..., the item goes to index 1.
            if (pos < 0)
            {
                pos = 0;
                while (InventoryItem[pos] != 9091) pos++;
            }
            SetCell(pos, item, id, texIndex, subText, helpText);
            // Counts items; RemoveItemFromInventory is the matching decrement.
            NofInventoryItems++;
            MenuDefine.UsedInventoryOnce = true;
            // The first item added creates the rucksack icon in slot 8, with "Open" as hover help,
            // if it is not there yet.
            if (MenuDefine.IconEntity[8] == null) CreateIcon(8, 0, 0, 1, "Items", "Open");
        }

        // the cell becomes empty; the others stay where they are
        public static void RemoveItemFromInventory(int index)
        {
            // An emptied cell keeps its place with the empty marker 9091, id -1 and texture cell
            // 3. AddItemToInventory with pos -1 can refill it, and the other cells keep their
            // order.
            SetCell(index, 9091, -1, 3, "", "Empty");
            NofInventoryItems--;
        }

        // every frame, in the game and in the menus: lay out, animate, hover text, clicks
        public static void ControlIcons()
        {
            float zoom = GlobalDefines.CameraZoomLevel;
            // Converts the mouse position to the icons' plane at z = 5. x runs from -5 to 5 across
            // the window width (divided by zoom), and y is scaled by height/width. For example, on
            // an 800x600 window at zoom 1, mouse (400, 0) gives mx 0 and my 3.75.
            float mx = (2f * Blitz3D.MouseX() / Player.GfxWidth - 1) * 5 / zoom;
            float my = (1 - 2f * Blitz3D.MouseY() / Player.GfxHeight) * 5 / zoom * Player.GfxHeight / Player.GfxWidth;
            // Index of the icon under the mouse, or -1 for none. Where quads overlap, the highest
            // slot wins because later slots overwrite it.
            int over = -1;
            // Releasing both buttons re-enables the bar that TurnOffIcons switched off.
            if (!Player.Mouse1 && !Player.Mouse2) _iconsOn = true;
            for (int i = 0; i <= 79; i++)
            {
                Entity icon = MenuDefine.IconEntity[i];
                if (icon == null) continue;
                // Outside InGame (menus and the rucksack modes) the bar switch is ignored and only
                // the per-slot flag counts.
                bool on = Active[i] && (_iconsOn || GameMode != GameStates.InGame);
                float size = 1;
                if (MenuDefine.IconSize[i] > 1)
                {
                    // Counts down by 2 per frame to a floor of 1 and turns into a sine pulse of up
                    // to 30%. For example, IconSize 16 becomes 14, giving 1 + 0.3·sin(84°) ≈ 1.30.
                    MenuDefine.IconSize[i] = Math.Max(1, MenuDefine.IconSize[i] - 2);
                    size = 1 + 0.3f * GameMath.Sin(MenuDefine.IconSize[i] * 6 % 360);
                }
                // Hit test against the quad's half-size of 0.22 at the slot's current position;
                // the hovered icon grows by 20%.
                if (on && Math.Abs(mx - IconX(i)) < 0.22f && Math.Abs(my - IconY(i)) < 0.22f)
                {
                    over = i;
                    size *= 1.2f;
                }
                // The cell picked for swapping pulses between 1.0 and 1.2 times its size, driven
                // by LevelTimer at 10 degrees per frame.
                if (GameMode == GameStates.RucksackSwap && i == InventorySwapIcon)
                {
                    size *= 1.1f + 0.1f * GameMath.Sin(GlobalDefines.LevelTimer * 10 % 360);
                }
                // Positions are reapplied every frame, so a change of the widescreen or WideIcons
                // settings moves icons without recreating them.
                Blitz3D.PositionEntity(icon, IconX(i), IconY(i), 5);
                Blitz3D.ScaleEntity(icon, size, size, size);
                Blitz3D.EntityAlpha(icon, on ? 1 : 0.5f);
            }
            // With no hovered icon, no text is drawn and no click is handled.
            if (over < 0) return;

            // the texts under the icon (text grid: x = (x5 * 0.4 + 0.97) / 0.0396, y = (0.7 - y5 * 0.4) / 0.0623)
            float tx = (IconX(over) * 0.4f + 0.97f) / 0.0396f, ty = (0.7f - (IconY(over) - 0.35f) * 0.4f) / 0.0623f;
            // Both texts are centred on the icon by shifting left half their length. For example,
            // slot 9 on a 4:3 screen gives tx ≈ 47.2 and ty ≈ 3.0, so a 5-letter subtext starts at
            // column 45.2, and the help text sits one row lower.
            string sub = MenuDefine.IconSubText[over], help = MenuDefine.IconHelpText[over];
            Particles.DisplayText(sub, tx - 0.5f * (sub.Length - 1), ty, 1, 1, 255, 255, 255);
            Particles.DisplayText(help, tx - 0.5f * (help.Length - 1), ty + 1, 1, 1, 255, 255, 0);

            // MouseGameMode works as a one-shot latch. The click is handled once, and further
            // presses are ignored until UpdateGame sees both buttons up and sets Responsive again.
            if (Player.Mouse1 && Player.MouseGameMode == Player.MouseGameModes.Responsive)
            {
                Player.MouseGameMode = Player.MouseGameModes.NonResponsive;
                ClickIcon(over);
            }
        }

        private static void ClickIcon(int i)
        {
            // Both rucksack modes count as open, for closing and for cell clicks.
            bool rucksack = GameMode == GameStates.RucksackOpen || GameMode == GameStates.RucksackSwap;
            // Slot 9 toggles the menu: inside the in-game menus it acts like Escape, otherwise it
            // opens the game menu.
            if (i == 9)
            {
                PlaySoundFXNow(130);
                if (GameMode == GameStates.InGameMenus) MenuManager.OnEscape();
                else MenuManager.SetContent(new GuiGameMenu());
            }
            else if (i == 8 && GameMode == GameStates.InGame)
            {
                PlaySoundFXNow(131);
                GameMode = GameStates.RucksackOpen;
                // Draws every inventory cell. With InventorySize 4 that is 16 icons in columns 5
                // to 8 of rows 1 to 4.
                for (int k = 0; k < InventorySize * InventorySize; k++) ShowCell(k);
                MenuDefine.IconHelpText[8] = "Close";
            }
            else if (i == 8 && rucksack)
            {
                PlaySoundFXNow(132);
                GameMode = GameStates.InGame;
                // Closing deletes slots 10..79 and restores "Open" on slot 8.
                CloseRucksack(8);
            }
            else if (i == 0 && GameMode == GameStates.InGame && CurrentSpellPower > 0)
            {
                // The glove only reacts while spell power is left.
                Menu.ToggleSpell();
            }
            else if (i == 1 && GameMode == GameStates.InGame && MenuDefine.IconHelpText[1] == "Remove")
            {
                Menu.SelectCharm(0, -1); // charm 0 is none: the worn one goes back into the rucksack as "Wear"
                // The charm icon is removed after the worn charm has been handed back.
                DeleteIcon(1);
            }
            else if (i >= 10 && rucksack)
            {
                // The inverse of ShowCell. With InventorySize 4, slot 26 gives k = (2-1)·4 + 6 - 5
                // = 5, and ShowCell(5) gives back (1+1)·10 + 1 + 5 = 26.
                int k = (i / 10 - 1) * InventorySize + i % 10 - (9 - InventorySize);
                PlaySoundFXNow(136);
                // Second click of a swap. The five parallel inventory arrays are swapped together
                // so each cell's item, id, texture and texts stay matched. Clicking the same cell
                // again swaps it with itself and just ends the swap.
                if (GameMode == GameStates.RucksackSwap)
                {
                    int a = InventorySwapItem;
                    Swap(InventoryItem, a, k);
                    Swap(InventoryID, a, k);
                    Swap(InventoryTexture, a, k);
                    Swap(InventorySubText, a, k);
                    Swap(InventoryHelpText, a, k);
                    GameMode = GameStates.RucksackOpen;
                    ShowCell(a);
                    ShowCell(k);
                }
                else if (InventoryHelpText[k] == "Put On")
                {
                    // Spell items are numbered in tens from 1001: item 1011 gives spell
                    // (1011-1001)/10 + 1 = 2. The clicked slot is passed along.
                    Menu.SelectSpell((InventoryItem[k] - 1001) / 10 + 1, i);
                }
                else if (InventoryHelpText[k] == "Wear")
                {
                    // Charms are numbered the same way from 2001, so item 2021 gives charm 3. This
                    // test comes before the 2021/2051 branch, so a cell whose help text is "Wear"
                    // never reaches that branch.
                    Menu.SelectCharm((InventoryItem[k] - 2001) / 10 + 1, i);
                }
                else if (InventoryItem[k] == 2021 || InventoryItem[k] == 2051)
                {
                    // the Spy-Eye (CurrentCharm 3) and the Map (4): PlayerLogic runs them and ends them on a click
                    GameMode = GameStates.InGame;
                    // Closes the rucksack and hides the level cursor. TurnOffIcons then dims the
                    // bar until the button that made this click is released.
                    CloseRucksack(8);
                    Blitz3D.HideEntity(LevelCursor);
                    TurnOffIcons();
                    // The item appears in charm slot 1 with its own texture and texts; its command
                    // value is the item number plus one.
                    CreateIcon(1, 0, InventoryTexture[k], InventoryItem[k] + 1, InventorySubText[k], InventoryHelpText[k]);
                    CurrentCharm = InventoryItem[k] == 2021 ? 3 : 4;
                    // The loop runs only for the Map (charm 4). Each of the 8 map pieces is made
                    // opaque if found and invisible otherwise.
                    for (int p = 0; p <= 7 && CurrentCharm == 4; p++) Blitz3D.EntityAlpha(MenuDefine.MapPieceEntity[p], MapPieceFound[p] ? 1 : 0);
                }
                else if (InventoryItem[k] != 9091)
                {
                    // Any other non-empty cell starts a swap: the remembered index is the one
                    // swapped with, and the remembered slot is the one that pulses. Clicking an
                    // empty cell outside swap mode does nothing beyond the sound.
                    GameMode = GameStates.RucksackSwap;
                    InventorySwapItem = k;
                    InventorySwapIcon = i;
                }
            }
        }

        private static void SetCell(int k, int item, int id, int texIndex, string subText, string helpText)
        {
            InventoryItem[k] = item;
            InventoryID[k] = id;
            InventoryTexture[k] = texIndex;
            InventorySubText[k] = subText;
            InventoryHelpText[k] = helpText;
            // The icon is drawn only while the rucksack is shown. With it closed, only the arrays
            // change, and ShowCell picks up the new values when the rucksack opens.
            if (GameMode == GameStates.RucksackOpen || GameMode == GameStates.RucksackSwap) ShowCell(k);
        }

        // inventory index k -> its rucksack icon
        private static void ShowCell(int k)
        {
            // Rows start at 10 and are aligned so the last column is 8. For example, with
            // InventorySize 4, k 0 maps to slot 15 and k 15 to slot 48.
            CreateIcon((k / InventorySize + 1) * 10 + k % InventorySize + 9 - InventorySize, 0, InventoryTexture[k], InventoryItem[k], InventorySubText[k], InventoryHelpText[k]);
        }

        private static void Swap<T>(T[] list, int a, int b)
        {
            T t = list[a];
            list[a] = list[b];
            list[b] = t;
        }

        private static float IconX(int slot)
        {
            // Columns are 0.5 apart starting at -2.25, so slot 0 is at x -2.25 and slot 9 at 2.25.
            // In widescreen with WideIcons, slots 0..4 move 0.82 left, and every slot from 5 up,
            // rucksack rows included, moves 0.82 right.
            float x = -2.25f + 0.5f * (slot % 10);
            if (GlobalDefines.Widescreen && Player.WideIcons) x += slot >= 5 ? 0.82f : -0.82f;
            return x;
        }

        private static float IconY(int slot)
        {
            // Rows drop 0.5 per ten slots from 1.63 at the bar, so slot 79 sits at y -1.87.
            return 1.63f - 0.5f * (slot / 10);
        }
    }
}
