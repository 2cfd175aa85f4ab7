/*
 * Runs every frame for a spell-charging pad. It pins the pad just above the floor, snaps its tile
 * coordinates to the floor of its position, and tints its mesh and ambient particles with the
 * colour of the spell in ObjData[0]. When the player stands still on its tile with item code 1001
 * in the inventory, it writes a new spell and power into the shared AdventuresCore state and
 * rebuilds menu icon 0. SubType 0 fills power to 9 and stays; other subtypes add one charge, and
 * SubType 1 then destroys itself. ObjData[1] and ObjData[9] carry per-pad state between frames.
 */
using BlitzEngine;
using Sound = WAPlayer.Core.Sound;
using QuaveRia;
using WAPlayer.Core;

namespace WAPlayer.Adventures.Logic
{
    public class GloveChargeLogic : BaseLogic
    {
        public override void Update(int i, Level level, ObjectsWOITypeDefine.WOI woi)
        {
            int v;

            woi.Z = 0.04f;

            woi.TileX = (int)GameMath.Floor(woi.X);
            woi.TileY = (int)GameMath.Floor(woi.Y);

            int p = 23;
            int green, blue, red;

            // Blitz3D flag 2 makes the entity draw with its vertex colours, so the colours written
            // below actually show on the mesh.
            Blitz3D.EntityFX(woi.Entity, 2);

            // Channels 0, 1 and 2 of the spell colour are reused for the vertices, the ambient
            // particles and the pickup burst.
            red = MagicData.GetSpellColor(woi.ObjData[0], 0);
            green = MagicData.GetSpellColor(woi.ObjData[0],1);
            blue = MagicData.GetSpellColor(woi.ObjData[0], 2);

            if(woi.ObjData[0] == 8)
            {
                Blitz3D.VertexColor(Blitz3D.GetSurface(woi.Entity, 1), 0, red, green, blue);
                Blitz3D.VertexColor(Blitz3D.GetSurface(woi.Entity, 1), 1, red, green, blue);
                Blitz3D.VertexColor(Blitz3D.GetSurface(woi.Entity, 1), 2, red, green, blue);
                Blitz3D.VertexColor(Blitz3D.GetSurface(woi.Entity, 1), 3, red, green, blue);
            }
            else
            {
                // Colours the four vertices 0 to 3 of surface 1.
                for (v = 0; v <= 3; v++)
                {
                    Blitz3D.VertexColor(Blitz3D.GetSurface(woi.Entity, 1), v, red, green, blue);
                }
            }

            woi.ObjData[3] = 1;

            // rn is a random angle from 0 to 359, tripled before sine and cosine, so each ambient
            // particle spawns at a random point on a small circle around the tile centre; world Z
            // is the negated tile Y.
            int rn = GameMath.Rand(0, 359);
            // SubType 1 emits every fifth tick on a 0.1 radius, SubType 0 every second tick on a
            // 0.3 radius with larger motion values, so SubType 0 looks busier.
            if (woi.SubType == 1)
            {
                if (GlobalDefines.LevelTimer % 5 == 0)
                {
                    Particles.AddParticle(p, woi.TileX + 0.5f + 0.1f * GameMath.Sin((rn * 3)), 0, -woi.TileY - 0.5f - 0.1f * GameMath.Cos((rn * 3)), 0, 0.2f, 0, 0.03f, 0, 4, 0, 0, 0, 0, 50, 3, red, green, blue);
                }
            }
            else if (woi.SubType == 0)
            {
                if (GlobalDefines.LevelTimer % 2 == 0)
                {
                    Particles.AddParticle(p, woi.TileX + 0.5f + 0.3f * GameMath.Sin((rn * 3)), 0, -woi.TileY - 0.5f - 0.3f * GameMath.Cos((rn * 3)), 0, 0.3f, 0, 0.04f, 0, 4, 0, 0, 0, 0, 50, 3, red, green, blue);
                }
            }

            // Charging needs the player on this tile; leaving it drops to the else branch, which
            // clears the ObjData[9] latch.
            if (ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].TileX == woi.TileX && ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].TileY == woi.TileY)
            {
                // The player must be standing still, the pad must not be spent (ObjData[1] below
                // 2), and charging must change something: a different spell, or the same spell
                // below full power 9.
                if (ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].MovementTimer == 0 && (woi.ObjData[1] < 2) && ((AdventuresCore.CurrentSpell != woi.ObjData[0]) || ((AdventuresCore.CurrentSpell == woi.ObjData[0]) && (AdventuresCore.CurrentSpellPower < 9))))
                {
                    // Scans all 100 inventory slots for item code 1001; a matching slot's
                    // InventoryTexture becomes 16 plus the spell index, so the slot shows the
                    // charged spell.
                    for (v = 0; v <= 99; v++)
                    {
                        if (AdventuresCore.InventoryItem[v] == 1001)
                        {
                            if (woi.SubType == 0)
                            {
                                // Sound 80 plays on the first charge after the player arrives
                                // (latch still 0) or whenever power was below 8; setting the latch
                                // next stops it repeating while the player stays.
                                if (AdventuresCore.CurrentSpellPower < 8 || woi.ObjData[9] == 0)
                                {
                                    Sound.PlaySoundFX(80);
                                }

                                woi.ObjData[9] = 1;

                                // For spell 8 the three burst particles rotate the colour
                                // channels, giving three different hues; other spells use the
                                // plain colour for all three.
                                if (woi.ObjData[0] == 8)
                                {
                                    Particles.AddParticle(p + 16, woi.TileX + 0.5f, 0, -woi.TileY - 0.5f, 0, 0.9f, 0, 0.04f, 0, 0, 0, 0, 0, 0, 75, 4, red, green, blue);
                                    Particles.AddParticle(p + 16, woi.TileX + 0.5f, 2, -woi.TileY - 0.5f, 0, 0.9f, 0, -0.03f, 0, 0, 0, 0, 0, 0, 75, 4, green, red, blue);
                                    Particles.AddParticle(p + 16, woi.TileX + 0.5f, 0.3f, -woi.TileY - 0.5f, 0, 0.9f, 0, 0.02f, 0, 0, 0, 0, 0, 0, 75, 4, blue, red, green);
                                }
                                else
                                {
                                    Particles.AddParticle(p + 16, woi.TileX + 0.5f, 0, -woi.TileY - 0.5f, 0, 0.9f, 0, 0.04f, 0, 0, 0, 0, 0, 0, 75, 4, red, green, blue);
                                    Particles.AddParticle(p + 16, woi.TileX + 0.5f, 2, -woi.TileY - 0.5f, 0, 0.9f, 0, -0.03f, 0, 0, 0, 0, 0, 0, 75, 4, red, green, blue);
                                    Particles.AddParticle(p + 16, woi.TileX + 0.5f, 0.3f, -woi.TileY - 0.5f, 0, 0.9f, 0, 0.02f, 0, 0, 0, 0, 0, 0, 75, 4, red, green, blue);
                                }

                                AdventuresCore.InventoryTexture[v] = 16 + woi.ObjData[0];
                                // SubType 0 fills the glove outright: whatever the previous spell
                                // and power, it becomes this pad's spell at power 9.
                                AdventuresCore.CurrentSpell = woi.ObjData[0];
                                AdventuresCore.CurrentSpellPower = 9;

                                // A pad with ObjData[1] equal to 1 is single-use: marking it 2
                                // makes the entry check fail from then on, while pads with 0 stay
                                // reusable.
                                if (woi.ObjData[1] == 1)
                                {
                                    woi.ObjData[1] = 2;
                                }

                                // Icon slot 0 is deleted before it is recreated as icon 1002 plus
                                // the spell, with the power in its label, for example "- 9 -";
                                // spell 5 with IndigoActive equal to 3 uses "X 9 X" instead.
                                Menu.MenuIcons.DeleteIcon(0);

                                if (AdventuresCore.CurrentSpell == 5 && AdventuresCore.IndigoActive == 3)
                                {
                                    Menu.MenuIcons.CreateGloveIcon(0, 0, AdventuresCore.CurrentSpell, 1002 + AdventuresCore.CurrentSpell, "X 9 X", "Activate");
                                }
                                else
                                {
                                    Menu.MenuIcons.CreateGloveIcon(0, 0, AdventuresCore.CurrentSpell, 1002 + AdventuresCore.CurrentSpell, "- 9 -", "Activate");
                                }

                                // Homing is switched on by ObjData[4] equal to 1 or by spell 8 and
                                // off otherwise, so charging from a pad without it clears a homing
                                // flag left by an earlier pad.
                                if (woi.ObjData[4] == 1 || woi.ObjData[0] == 8)
                                {
                                    AdventuresCore.HomingActive = true;
                                }
                                else
                                {
                                    AdventuresCore.HomingActive = false;
                                }
                            }
                            else
                            {
                                if (AdventuresCore.CurrentSpellPower < 8 || woi.ObjData[9] == 0)
                                {
                                    Sound.PlaySoundFX(80);
                                }

                                woi.ObjData[9] = 1;

                                if (woi.ObjData[0] == 8)
                                {
                                    Particles.AddParticle(p + 16, woi.TileX + 0.5f, 0, -woi.TileY - 0.5f, 0, 0.9f, 0, 0.04f, 0, 0, 0, 0, 0, 0, 75, 4, red, green, blue);
                                    Particles.AddParticle(p + 16, woi.TileX + 0.5f, 2, -woi.TileY - 0.5f, 0, 0.9f, 0, -0.03f, 0, 0, 0, 0, 0, 0, 75, 4, green, red, blue);
                                    Particles.AddParticle(p + 16, woi.TileX + 0.5f, 0.3f, -woi.TileY - 0.5f, 0, 0.9f, 0, 0.02f, 0, 0, 0, 0, 0, 0, 75, 4, blue, red, green);
                                }
                                else
                                {
                                    Particles.AddParticle(p + 16, woi.TileX + 0.5f, 0, -woi.TileY - 0.5f, 0, 0.9f, 0, 0.04f, 0, 0, 0, 0, 0, 0, 75, 4, red, green, blue);
                                    Particles.AddParticle(p + 16, woi.TileX + 0.5f, 2, -woi.TileY - 0.5f, 0, 0.9f, 0, -0.03f, 0, 0, 0, 0, 0, 0, 75, 4, red, green, blue);
                                    Particles.AddParticle(p + 16, woi.TileX + 0.5f, 0.3f, -woi.TileY - 0.5f, 0, 0.9f, 0, 0.02f, 0, 0, 0, 0, 0, 0, 75, 4, red, green, blue);
                                }

                                AdventuresCore.InventoryTexture[v] = 16 + woi.ObjData[0];

                                // A matching spell gains a single charge, otherwise the spell is
                                // replaced at power 1; e.g. spell 3 at power 4 on a spell 3 pad
                                // gives power 5, while on a spell 6 pad it gives spell 6 at power
                                // 1.
                                if (AdventuresCore.CurrentSpellPower < 9 && AdventuresCore.CurrentSpell == woi.ObjData[0])
                                {
                                    AdventuresCore.CurrentSpellPower += 1;
                                }
                                else
                                {
                                    AdventuresCore.CurrentSpellPower = 1;
                                }

                                AdventuresCore.CurrentSpell = woi.ObjData[0];

                                if (woi.ObjData[1] == 1)
                                {
                                    woi.ObjData[1] = 2;
                                }

                                // Only SubType 1 pads are removed after giving their charge; other
                                // non-zero subtypes also reach this branch but stay.
                                if (woi.SubType == 1)
                                {
                                    ObjectsCore.DestroyObject(woi);
                                }

                                Menu.MenuIcons.DeleteIcon(0);

                                if (AdventuresCore.CurrentSpell == 5 && AdventuresCore.IndigoActive == 3)
                                {
                                    // The label shows the updated power, e.g. "- 5 -" after the
                                    // increment traced above.
                                    Menu.MenuIcons.CreateGloveIcon(0, 0, AdventuresCore.CurrentSpell, 1002 + AdventuresCore.CurrentSpell, "X " + AdventuresCore.CurrentSpellPower + " X", "Activate");
                                }
                                else
                                {
                                    Menu.MenuIcons.CreateGloveIcon(0, 0, AdventuresCore.CurrentSpell, 1002 + AdventuresCore.CurrentSpell, "- " + AdventuresCore.CurrentSpellPower + " -", "Activate");
                                }

                                if (woi.ObjData[4] == 1 || woi.ObjData[0] == 8)
                                {
                                    AdventuresCore.HomingActive = true;
                                }
                                else
                                {
                                    AdventuresCore.HomingActive = false;
                                }
                            }
                        }
                    }

                    return;
                }
            }
            else
            {
                // Clearing the latch while the player is off the tile lets sound 80 play again on
                // the next visit.
                woi.ObjData[9] = 0;
            }
        }
    }
}
