/*
 * Drives a stepping stone that rises or sinks on its tile as its Active level crosses 1001 - 4 *
 * ActivationSpeed. A spawned stone with ID -1 gets the ID 500 + (8 + ObjData[0]) * 5 + ObjData[1],
 * for example 542 for 0 and 2. ObjData[2] chooses a mode: 1 deactivates the stone after a press
 * ends, and 2 toggles it on a timer. On each crossing it plays the sound picked by ObjData[3] and
 * rewrites the tile logic. When it rises, it also destroys certain objects on its tile.
 */
namespace WAPlayer.Adventures.Logic
{
    using BlitzEngine;
    using Sound = WAPlayer.Core.Sound;
    using QuaveRia;
    using static QuaveRia.ObjectsWOITypeDefine;
    using WAPlayer.Core;

    public class SteppingStoneLogic : BaseLogic
    {
        public override void Update(int i, Level level, WOI woi)
        {
            // If no style defined (ie spawned, so automatically activate it)
            if (woi.ID == -1)
                woi.ID = 500 + (8 + woi.ObjData[0]) * 5 + woi.ObjData[1];

            // Stepping Stone Occupied
            int tileX = (int)GameMath.Floor(woi.X);
            int tileY = (int)GameMath.Floor(woi.Y);
            woi.TileX = tileX;
            woi.TileY = tileY;

            // Check for Conditions
            if (woi.ObjData[2] == 1)
            {
                // A button-pushing object counts if it is on the stone's tile. It is checked by
                // TileX/TileY while its MovementTimer is below 500, and by TileX2/TileY2 from 500
                // on. The stone itself and objects whose Flying / 10 is 1 are ignored.
                bool isButtonPushed = false;
                for (int j = 0; j <= ObjectsWOITypeDefine.NofObjects - 1; j++)
                {
                    if (ObjectsWOITypeDefine.GameObjects[j].Exists && ObjectsWOITypeDefine.GameObjects[j].ButtonPush && i != j)
                    {
                        if (((ObjectsWOITypeDefine.GameObjects[j].TileX == woi.TileX &&
                              ObjectsWOITypeDefine.GameObjects[j].TileY == woi.TileY && ObjectsWOITypeDefine.GameObjects[j].MovementTimer < 500) || (
                              ObjectsWOITypeDefine.GameObjects[j].TileX2 == woi.TileX && ObjectsWOITypeDefine.GameObjects[j].TileY2 == woi.TileY && ObjectsWOITypeDefine.GameObjects[j].MovementTimer >= 500)) && ObjectsWOITypeDefine.GameObjects[j].Flying / 10 != 1)
                        { isButtonPushed = true; }
                    }
                }
                // Status records whether a press is in progress. A press only sets it to 1. The
                // first update after that with nothing on the stone clears it and deactivates the
                // stone.
                if (woi.Status == 1) // Lift
                {
                    if (!isButtonPushed)
                    {
                        woi.Status = 0;
                        ObjectsCore.DeactivateObject(woi);
                    }
                }
                else // Press
                {
                    if (isButtonPushed)
                    {
                        woi.Status = 1;
                    }
                }
            }
            if (woi.ObjData[2] == 2)
            {
                // The stone toggles once every TimerMax1 updates. With TimerMax1 3, the timer goes
                // 3, 2, 1, 0, toggles and reloads to 3. A timer starting at 0 or below is reloaded
                // without toggling.
                woi.Timer--;
                if (woi.Timer < 0)
                {
                    woi.Timer = woi.TimerMax1;
                }
                if (woi.Timer == 0)
                {
                    ObjectsCore.ToggleObject(i);
                    woi.Timer = woi.TimerMax1;
                }
            }

            // Activated
            if (woi.Active < 1001 - 4 * woi.ActivationSpeed && woi.LastActive >= 1001 - 4 * woi.ActivationSpeed)
            {
                // This runs only on the update where Active drops below 1001 - 4 * ActivationSpeed
                // while LastActive was at or above it; for example, the threshold is 961 for
                // ActivationSpeed 10. The tile logic is restored from ObjData[9]. ObjData[3]
                // values other than 0, 1 and 2 change nothing.
                if (woi.ObjData[3] == 0)
                {
                    Sound.PlaySoundFX(34, (int)woi.X, (int)woi.Y); // Sink
                    AdventuresCore.LevelTileLogic[tileX, tileY] = woi.ObjData[9];
                    Particles.AddParticle(4, GameMath.Floor(woi.X) + 0.5f, level.WaterTileHeight[(int)GameMath.Floor(woi.X), (int)GameMath.Floor(woi.Y)] - 0.2f, -GameMath.Floor(woi.Y) - 0.5f, 0, 0.6f, 0, 0, 0, 0, 0.006f, 0, 0, 0, 50, 4, 255, 255, 255);
                }
                else if (woi.ObjData[3] == 1)
                {
                    Sound.PlaySoundFX(35, (int)woi.X, (int)woi.Y); // Hide
                    AdventuresCore.LevelTileLogic[tileX, tileY] = woi.ObjData[9];
                }
                else if (woi.ObjData[3] == 2)
                {
                    // Sound 90's pitch is set to 18000 just before it plays for the disappear
                    // effect.
                    Blitz3D.SoundPitch(SoundDefine.SoundFX[90], 18000);
                    Sound.PlaySoundFX(90, (int)woi.X, (int)woi.Y); // Disappear
                    AdventuresCore.LevelTileLogic[tileX, tileY] = woi.ObjData[9];
                }
            }
            if (woi.Active >= 1001 - 4 * woi.ActivationSpeed && woi.LastActive < 1001 - 4 * woi.ActivationSpeed)
            {
                if (woi.ObjData[3] == 0)
                {
                    // The upward crossing mirrors the one above, but it sets tile logic 4 instead
                    // of the value in ObjData[9].
                    Sound.PlaySoundFX(33, (int)woi.X, (int)woi.Y); // Rise
                    AdventuresCore.LevelTileLogic[tileX, tileY] = 4;
                    Particles.AddParticle(4, GameMath.Floor(woi.X) + 0.5f, level.WaterTileHeight[(int)GameMath.Floor(woi.X), (int)GameMath.Floor(woi.Y)] - 0.2f, -GameMath.Floor(woi.Y) - 0.5f, 0, 1, 0, 0, 0, 0, 0.006f, 0, 0, 0, 100, 4, 255, 255, 255);
                }
                else if (woi.ObjData[3] == 1)
                {
                    Sound.PlaySoundFX(36, (int)woi.X, (int)woi.Y); // Show
                    AdventuresCore.LevelTileLogic[tileX, tileY] = 4;
                }
                else if (woi.ObjData[3] == 2)
                {
                    Sound.PlaySoundFX(91, (int)woi.X, (int)woi.Y); // Appear
                    AdventuresCore.LevelTileLogic[tileX, tileY] = 4;
                }
                // For any ObjData[3], rising destroys objects of types 210, 300, 301, 45 and 46 on
                // either of their tiles, and type 350 objects whose floored position lies on the
                // stone's tile.
                for (int j = 0; j <= ObjectsWOITypeDefine.NofObjects - 1; j++)
                {
                    if (ObjectsWOITypeDefine.GameObjects[j].ObjType == 210 || ObjectsWOITypeDefine.GameObjects[j].ObjType == 300 || ObjectsWOITypeDefine.GameObjects[j].ObjType == 301 || ObjectsWOITypeDefine.GameObjects[j].ObjType == 45 || ObjectsWOITypeDefine.GameObjects[j].ObjType == 46)
                    {
                        if ((ObjectsWOITypeDefine.GameObjects[j].TileX == woi.TileX && ObjectsWOITypeDefine.GameObjects[j].TileY == woi.TileY) || (
                            ObjectsWOITypeDefine.GameObjects[j].TileX2 == woi.TileX && ObjectsWOITypeDefine.GameObjects[j].TileY2 == woi.TileY))
                        {
                            ObjectsCore.DestroyObject(ObjectsWOITypeDefine.GameObjects[j], 0); // If over another object, destroy it
                        }
                    }
                    if (ObjectsWOITypeDefine.GameObjects[j].ObjType == 350 && GameMath.Floor(ObjectsWOITypeDefine.GameObjects[j].X) == woi.TileX && GameMath.Floor(ObjectsWOITypeDefine.GameObjects[j].Y) == woi.TileY)
                    {
                        ObjectsCore.DestroyObject(ObjectsWOITypeDefine.GameObjects[j], 0);
                    }
                }
            }
        }
    }
}
