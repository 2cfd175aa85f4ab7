/*
 * Animates a teleporter pad from its ID and Active level, and tracks Active edges through
 * LastActive. Turning on plays a pitched sound. Reaching Active 1001 sets its tile to 3. Dropping
 * below 1001 clears the tile to 0 and plays a second sound.
 */
using BlitzEngine;
using Sound = WAPlayer.Core.Sound;
using QuaveRia;
using WAPlayer.Core;

namespace WAPlayer.Adventures.Logic
{
    public class TeleporterLogic : BaseLogic
    {
        public override void Update(int i, Level level, ObjectsWOITypeDefine.WOI woi)
        {
            woi.TileX = (int)GameMath.Floor(woi.X);
            woi.TileY = (int)GameMath.Floor(woi.Y);

            if (woi.ID == -1)
            {
                woi.ID = 500 + woi.ObjData[0] * 5 + woi.ObjData[1];
            }
            // While active, a random particle appears at a random point 0.5 from the centre on
            // roughly 5% of updates.
            if (GameMath.Rand(0, 100) < 5 && woi.Active > 0)
            {
                int a = GameMath.Rand(0, 360);
                float s = GameMath.Rnd(0.002f, 0.006f);
                Particles.AddParticle(23, woi.X + 0.5f * GameMath.Sin(a), 0, -woi.Y - 0.5f * GameMath.Cos(a), 0, 0.2f, s * GameMath.Sin(a), 0.015f, -s * GameMath.Cos(a), 1, 0, 0, 0, 0, 150, 3, 255, 255, 255);
            }
            woi.Yaw += 0.5f;
            // ID % 5 picks the animation. Below 3, only the Y scale follows Active/1001, so Active
            // 1001 gives full height. 3 and 4 spin faster and pulse X and Y, with Z following
            // Active.
            if (woi.ID % 5 < 3)
                Blitz3D.ScaleEntity(woi.Entity, 1.0f, woi.Active / 1001.0f, 1.0f, false);
            else if (woi.ID % 5 == 3)
            {
                woi.Yaw += 4.5f;
                woi.XScale = 0.6f + 0.4f * GameMath.Sin((GlobalDefines.LevelTimer / 7) % 360);
                woi.ZScale = woi.Active / 1001.0f;
                woi.YScale = 0.6f + 0.4f * GameMath.Cos((GlobalDefines.LevelTimer / 2) % 360);
            }
            else
            {
                woi.Yaw += 9.5f;
                woi.XScale = 0.6f + 0.4f * GameMath.Sin(GlobalDefines.LevelTimer % 360);
                woi.ZScale = woi.Active / 1001.0f;
                woi.YScale = 0.6f + 0.4f * GameMath.Sin(GlobalDefines.LevelTimer % 360);
            }

            // Edge tests against LastActive make each sound and tile change happen once per
            // transition instead of every update.
            if (woi.Active > 0 && woi.LastActive == 0)
            {
                Blitz3D.SoundPitch(Core.SoundDefine.SoundFX[90], 18000);
                Sound.PlaySoundFX(90, woi.TileX, woi.TileY);
            }
            if (woi.Active == 1001 && woi.LastActive < 1001)
            {
                AdventuresCore.LevelTileLogic[woi.TileX, woi.TileY] = 3;
            }
            if (woi.Active < 1001 && woi.LastActive == 1001)
            {
                AdventuresCore.LevelTileLogic[woi.TileX, woi.TileY] = 0;
                Sound.PlaySoundFX(91, woi.TileX, woi.TileY);
            }
        }
    }
}
