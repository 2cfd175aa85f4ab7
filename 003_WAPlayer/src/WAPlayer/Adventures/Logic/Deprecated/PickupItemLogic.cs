/*
 * Handles a spinning, bobbing pickup. When the player's current tile meets it, the pickup clears
 * the pickup bit on its tile, destroys itself, emits a ground ring of particles, and either
 * selects a spell or adds itself to the inventory. It then starts the menu icon effect and a
 * second particle ring near the icon area.
 */
using System;
using QuaveRia;
using WAPlayer.Menu;

namespace WAPlayer.Adventures.Logic.Deprecated
{
    public class PickupItemLogic : BaseLogic
    {
        public override void Update(int i, Level level, ObjectsWOITypeDefine.WOI woi)
        {
            // TileTypeCollision serves as a one-time setup flag, so the tile fields are set only
            // on the first update.
            if (woi.TileTypeCollision == 0)
            {
                woi.TileTypeCollision = 1;
                woi.TileX = (int)GameMath.Floor(woi.X);
                woi.TileY = (int)GameMath.Floor(woi.Y);
                woi.TileX2 = (int)GameMath.Floor(woi.X);
                woi.TileY2 = (int)GameMath.Floor(woi.Y);
            }
            // Spins 2 degrees per update, and the pitch bobs ±10 with LevelTimer.
            woi.Yaw = (woi.Yaw + 2) % 360;
            woi.Pitch2 = 10 * GameMath.Sin(GlobalDefines.LevelTimer % 360);

            if (woi.Active == 1001)
            {
                // The player's TileX/TileY are compared while its MovementTimer is below 500, and
                // its TileX2/TileY2 from 500 on.
                if (woi.TileX == ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].TileX && woi.TileY == ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].TileY && ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].MovementTimer < 500 || woi.TileX == ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].TileX2 && woi.TileY == ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].TileY2 && ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].MovementTimer >= 500)
                {
                    if (0 < Math.Pow(AdventuresCore.InventorySize, 2))
                    {
                        // Subtracting 16 clears the bit only because the test has just shown the
                        // bit is set.
                        if ((AdventuresCore.ObjectTileLogic[woi.TileX, woi.TileY] & 16) > 0) // if has pickup bit, clear it
                            AdventuresCore.ObjectTileLogic[woi.TileX, woi.TileY] = AdventuresCore.ObjectTileLogic[woi.TileX, woi.TileY] - 16;
                        ObjectsCore.DestroyObject(woi, 0);
                        // particles
                        for (int a = 0; a <= 29; a++)
                        {
                            // 30 particles spaced 12 degrees apart cover a full circle.
                            var angle = a * 12;
                            var speed = 0.02f;
                            Particles.AddParticle(GameMath.Rand(16, 23), woi.X + 0.1f * GameMath.Sin(angle), 0, -woi.Y - 0.1f * GameMath.Cos(angle), 0, 0.5f, speed * GameMath.Sin(angle), 0.05f, -speed * GameMath.Cos(angle), 1, 0, 0, 0, 0, 50, 3, 255, 255, 255);
                        }

                        // ObjData[0] from 1001 to 1999 selects spell (ObjData[0]-1001)/10+1 using
                        // integer division. Example: 1021 gives 20/10+1 = 3. The spell is selected
                        // only when no spell is current.
                        if (AdventuresCore.CurrentSpell == 0 && woi.ObjData[0] > 1000 && woi.ObjData[0] < 2000)
                        {
                            Menu.Menu.SelectSpell(((woi.ObjData[0] - 1001) / 10) + 1);
                        }
                        else
                        {
                            MenuIcons.AddItemToInventory(-1, woi.ObjData[0], woi.ObjData[1], woi.ObjData[2], woi.TextData[0], woi.TextData[1]);
                        }

                        // Pickup Effect Anim
                        MenuDefine.IconSize[8] = 601;

                        float x = 0.0f;
                        // The ring is shifted right when widescreen and wide icons are both on.
                        if (GlobalDefines.Widescreen == true && Player.WideIcons == true)
                        {
                            x = 0.82f;
                        }

                        // 36 particles, 10 degrees apart, form a ring of radius 0.5 that drifts
                        // outward.
                        for (int a = 0; a <= 359; a += 10)
                        {
                            Particles.AddParticle2(16, 1.74f + 0.5f * GameMath.Sin(a) + x, 1.63f + 0.5f * GameMath.Cos(a), 5, 0, 0.08f, -0.01f * GameMath.Sin(a), -0.01f * GameMath.Cos(a), 0, 0, -0.001f, 0, 0, 0, 50, 2, 255, 255, 255);
                        }
                    }
                }
            }
        }
    }
}
