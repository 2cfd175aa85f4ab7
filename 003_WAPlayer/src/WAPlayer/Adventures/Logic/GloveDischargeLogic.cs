/*
 * Runs every frame for a spell-draining pad. Like the charging pad, it snaps to its tile and tints
 * its mesh and particles from the spell in ObjData[0], but at half strength, with ambient
 * particles started at height 1.5 and one motion value's sign flipped. When the player stands
 * still on its tile holding the matching spell, or any spell if the pad's spell is 7, and item
 * code 1001 is in the inventory, it spends power in AdventuresCore. SubType 0 clears the spell
 * entirely; other subtypes remove one charge or all of it according to ObjData[2], rebuild menu
 * icon 0 and destroy the pad.
 */
using BlitzEngine;
using Sound = WAPlayer.Core.Sound;
using QuaveRia;
using WAPlayer.Core;

namespace WAPlayer.Adventures.Logic
{
    public class GloveDischargeLogic : BaseLogic
    {
        public override void Update(int i, Level level, ObjectsWOITypeDefine.WOI woi)
        {
            int v;

            woi.Z = 0.04f;

            woi.TileX = (int)GameMath.Floor(woi.X);
            woi.TileY = (int)GameMath.Floor(woi.Y);

            int p = 23;
            float red, green, blue;
            // Halving dims this pad; the floats go straight to VertexColor but are truncated for
            // particles, so a channel of 255 gives 127.5 on the mesh and 127 on particles.
            float fStrength = 0.5f;

            Blitz3D.EntityFX(woi.Entity, 2);

            red = MagicData.GetSpellColor(woi.ObjData[0], 0) * fStrength;
            green = MagicData.GetSpellColor(woi.ObjData[0], 1) * fStrength;
            blue = MagicData.GetSpellColor(woi.ObjData[0], 2) * fStrength;
            int pE, rn;

            // Spell 8 gives each of the four vertices a different permutation of the channels;
            // other spells colour all four alike.
            if (woi.ObjData[0] == 8)
            {
                Blitz3D.VertexColor(Blitz3D.GetSurface(woi.Entity, 1), 0, red, green, blue);
                Blitz3D.VertexColor(Blitz3D.GetSurface(woi.Entity, 1), 1, green, red, blue);
                Blitz3D.VertexColor(Blitz3D.GetSurface(woi.Entity, 1), 2, blue, red, green);
                Blitz3D.VertexColor(Blitz3D.GetSurface(woi.Entity, 1), 3, blue, green, red);
            }
            else
            {
                for (v = 0; v <= 3; v++)
                {
                    Blitz3D.VertexColor(Blitz3D.GetSurface(woi.Entity, 1), v, red, green, blue);
                }
            }

            woi.ObjData[3] = 1;

            // Spell 8 uses particle type 43 for the ambient particles, all others type 23.
            if (woi.ObjData[0] == 8)
            {
                pE = 43;
            }
            else
            {
                pE = p;
            }
            rn = GameMath.Rand(0, 359);

            if (woi.SubType == 1)
            {
                if (GlobalDefines.LevelTimer % 5 == 0)
                {
                    Particles.AddParticle(pE, woi.TileX + 0.5f + 0.1f * GameMath.Sin((rn * 3)), 1.5f, -woi.TileY - 0.5f - 0.1f * GameMath.Cos((rn * 3)), 0, 0.2f, 0, -0.03f, 0, 4, 0, 0, 0, 0, 35, 3, (int)red, (int)green, (int)blue);
                }
            }
            else if (woi.SubType == 0)
            {
                if (GlobalDefines.LevelTimer % 2 == 0)
                {
                    Particles.AddParticle(pE, woi.TileX + 0.5f + 0.3f * GameMath.Sin((rn * 3)), 1.5f, -woi.TileY - 0.5f - 0.3f * GameMath.Cos((rn * 3)), 0, 0.3f, 0, -0.04f, 0, 4, 0, 0, 0, 0, 35, 3, (int)red, (int)green, (int)blue);
                }
            }

            if (ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].TileX == woi.TileX && ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].TileY == woi.TileY)
            {
                // Unlike charging, draining requires the glove to hold this pad's spell, except
                // that a spell 7 pad accepts any spell; ObjData[1] below 2 again marks a pad not
                // yet used up.
                if (ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].MovementTimer == 0 && (woi.ObjData[1] < 2) && ((AdventuresCore.CurrentSpell == woi.ObjData[0]) || (woi.ObjData[0] == 7)))
                {
                    for (v = 0; v <= 99; v++)
                    {
                        if (AdventuresCore.InventoryItem[v] == 1001)
                        {
                            if (woi.ObjData[0] == 9)
                            {
                                p = 23;
                            }

                            // With no power left nothing happens, not even the sound, and a
                            // single-use pad stays unspent.
                            if (AdventuresCore.CurrentSpellPower > 0)
                            {
                                Sound.PlaySoundFX(91);

                                woi.ObjData[9] = 1;

                                Particles.AddParticle(p + 16, woi.TileX + 0.5f, 3, -woi.TileY - 0.5f, 0, 0.9f, 0, -0.04f, 0, 0, 0, 0, 0, 0, 75, 4, (int)red, (int)green, (int)blue);
                                Particles.AddParticle(p + 16, woi.TileX + 0.5f, 2, -woi.TileY - 0.5f, 0, 0.9f, 0, -0.03f, 0, 0, 0, 0, 0, 0, 75, 4, (int)red, (int)green, (int)blue);
                                Particles.AddParticle(p + 16, woi.TileX + 0.5f, 0.8f, -woi.TileY - 0.5f, 0, 0.9f, 0, -0.02f, 0, 0, 0, 0, 0, 0, 75, 4, (int)red, (int)green, (int)blue);

                                // SubType 0 empties the glove completely and recreates no icon, so
                                // icon 0 stays gone and the slot texture returns to 23.
                                if (woi.SubType == 0)
                                {
                                    AdventuresCore.CurrentSpell = -1;
                                    AdventuresCore.SpellActive = false;

                                    if (woi.ObjData[1] == 1)
                                    {
                                        woi.ObjData[1] = 2;
                                    }

                                    AdventuresCore.CurrentSpellPower = 0;

                                    Menu.MenuIcons.DeleteIcon(0);

                                    AdventuresCore.InventoryTexture[v] = 23;
                                }
                                else
                                {
                                    // ObjData[2] equal to 1 drains one charge and anything else
                                    // drains all; e.g. power 4 becomes 3 or 0.
                                    if (woi.ObjData[2] == 1)
                                    {
                                        AdventuresCore.CurrentSpellPower--;
                                    }
                                    else
                                    {
                                        AdventuresCore.CurrentSpellPower = 0;
                                    }

                                    if (woi.ObjData[1] == 1)
                                    {
                                        woi.ObjData[1] = 2;
                                    }

                                    AdventuresCore.SpellActive = false;

                                    Menu.MenuIcons.DeleteIcon(0);

                                    // At zero power the glove is emptied with no icon rebuilt;
                                    // otherwise icon 0 is recreated with the reduced power, such
                                    // as "- 3 -", or "X 3 X" for spell 5 with IndigoActive equal
                                    // to 3.
                                    if (AdventuresCore.CurrentSpellPower == 0)
                                    {
                                        AdventuresCore.CurrentSpell = -1;
                                        AdventuresCore.InventoryTexture[v] = 23;
                                    }
                                    else
                                    {
                                        if (AdventuresCore.CurrentSpell == 5 && AdventuresCore.IndigoActive == 3)
                                        {
                                            Menu.MenuIcons.CreateGloveIcon(0, 0, AdventuresCore.CurrentSpell, 1002 + AdventuresCore.CurrentSpell, "X " + AdventuresCore.CurrentSpellPower + " X", "Activate");

                                        }
                                        else
                                        {
                                            Menu.MenuIcons.CreateGloveIcon(0, 0, AdventuresCore.CurrentSpell, 1002 + AdventuresCore.CurrentSpell, "- " + AdventuresCore.CurrentSpellPower + " -", "Activate");
                                        }
                                    }

                                    // Non-zero subtypes are consumed after one discharge.
                                    ObjectsCore.DestroyObject(woi);
                                }
                            }
                        }
                    }
                    return;
                }
            }
            else
            {
                // The ObjData[9] latch is reset whenever the player is off the tile.
                woi.ObjData[9] = 0;
            }
        }
    }
}
