/*
 * Each frame, one cage object gets a one-time ID, updates its tile, and then either catches
 * objects on its tile or releases them, depending on whether Active is odd or even. Last, it
 * writes its tile's LevelTileLogic entry. Catching is blocked while any object of type 90, subtype
 * 1 and status 1 names this cage's ID in its ObjData slots. So the ID formula and the
 * slot-matching formula must stay in step. The effect on other objects is only their Caged flag.
 * ScritterLogic turns changes of that flag into count and score changes.
 */
using BlitzEngine;
using static BlitzEngine.Blitz3D;
using QuaveRia;
using static QuaveRia.GlobalDefines;
using static QuaveRia.GameMath;
using static QuaveRia.ObjectsWOITypeDefine;
using Particles = QuaveRia.Particles;
using Sound = WAPlayer.Core.Sound;
using static WAPlayer.Core.SoundDefine;
using static WAPlayer.Adventures.AdventuresCore;
using static WAPlayer.Adventures.ObjectsCore;

namespace WAPlayer.Adventures.Logic
{
    public class CageLogic : BaseLogic
    {
        public override void Update(int i, Level level, WOI woi)
        {
            // An ID of -1 means not yet assigned. The ID is built once from ObjData[0] and
            // ObjData[1]. For example, ObjData {2, 3} gives 500 + 10 + 3 = 513.
            if (woi.ID == -1)
            {
                woi.ID = 500 + (woi.ObjData[0] * 5) + woi.ObjData[1];
            }
            // The tile is recomputed from the float position every frame, so the tile comparisons
            // below follow the cage if it moves.
            woi.TileX = (int)Floor(woi.X);
            woi.TileY = (int)Floor(woi.Y);
            // Lock Scritters if this cage is unlocked
            if ((woi.Active % 2 == 1) || (woi.Active == 0))
            {
                // But not if any scritter fence is locked
                bool locking = true;
                // Locking stays true unless some object of type 90 with subtype 1 and status 1
                // refers to this cage in one of its four slots.
                for (int j = 0; j <= NofObjects - 1; j++)
                {
                    if ((GameObjects[j].ObjType == 90) && (GameObjects[j].SubType == 1) && (GameObjects[j].Status == 1))
                    {
                        for (int k = 0; k <= 3; k++)
                        {
                            // Slot k pairs ObjData[k] - 16 with ObjData[k + 4], mirroring the ID
                            // formula above. For example, ObjData[0] = 18 and ObjData[4] = 3 gives
                            // 500 + 10 + 3 = 513. A single match is enough to stop caging.
                            if (GameObjects[j].Exists && woi.ID == 500 + (GameObjects[j].ObjData[k] - 16) * 5 + GameObjects[j].ObjData[k + 4])
                            {
                                locking = false;
                            }
                        }
                    }
                }
                if (locking)
                {
                    for (int l = 0; l <= NofObjects - 1; l++) //Check loose scritters that are unlocked
                    {
                        // A candidate must be another object that is not moving, exists and is not
                        // already caged. It must also not be of type 50, 360 or 60, have Frozen
                        // below 10000, stand on the cage's tile, and not have Flying / 10 equal to
                        // 1.
                        if ((i != l) && (GameObjects[l].MovementTimer == 0) && GameObjects[l].Exists && !GameObjects[l].Caged && GameObjects[l].ObjType != 50 && GameObjects[l].ObjType != 360 && GameObjects[l].ObjType != 60 && GameObjects[l].Frozen < 10000 &&
                            GameObjects[l].TileX == woi.TileX && GameObjects[l].TileY == woi.TileY && GameObjects[l].Flying / 10 != 1)
                        {
                            // Type 151 is removed instead of being flagged as caged.
                            if (GameObjects[l].ObjType == 151)
                            {
                                DestroyObject(GameObjects[l], 0);
                            }
                            else
                            {
                                GameObjects[l].Caged = true;
                            }
                            // The flash and sound fire once per object caught, so two objects
                            // caught in the same frame trigger them twice.
                            ActivateObject(woi); //Flash cage if a scritter was just caged!
                            Sound.PlaySoundFX(32, woi.TileX, woi.TileY);
                        }
                    }
                }
            }
            // Unlock Scritters if cage is locked
            if (woi.Active % 2 == 0)
            {
                // Because && binds tighter than ||, this reads as (Active <= 100 and LastActive >
                // 100) or LastActive odd. Release therefore happens on the frame Active becomes
                // even, or drops from above 100.
                if ((woi.Active <= 100) && (woi.LastActive > 100) || (woi.LastActive % 2 == 1))
                {
                    for (int m = 0; m <= NofObjects - 1; m++)
                    {
                        // Release has no type filter: every caged object on the cage tile is
                        // freed.
                        if ((i != m) && GameObjects[m].Exists && GameObjects[m].Caged && GameObjects[m].TileX == woi.TileX && GameObjects[m].TileY == woi.TileY)
                        {
                            GameObjects[m].Caged = false;
                        }
                    }
                }
            }
            // Unmark Floor Tile as Clear Block if Shrubbery Entrace below it
            bool shrubEntranceBelow = false;
            // The loop looks for any object of type 350 whose floored position is the cage tile.
            for (int o = 0; o <= NofObjects - 1; o++)
            {
                if ((GameObjects[o].ObjType == 350) && (woi.TileX == Floor(GameObjects[o].X))
                    && (woi.TileY == Floor(GameObjects[o].Y)))
                {
                    shrubEntranceBelow = true;
                }
            }
            // When such an object is present, the tile's logic value is left as it is.
            if (shrubEntranceBelow == false) // Unmark if not shrub entrance below
            {
                if (woi.Active == 0)
                {
                    // Active 0 writes 0. Any other Active value marks the tile with 8.
                    LevelTileLogic[woi.TileX, woi.TileY] = 0;
                }
                else
                {
                    LevelTileLogic[woi.TileX, woi.TileY] = 8;
                }
            }
        }
    }
}
