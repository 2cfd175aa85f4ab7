/*
 * Plays three scripted story cutscenes as frame-by-frame timelines keyed on MenuDefine.MenuTimer.
 * Each call reads the current timer value, finds the stage it falls in through chains of range and
 * equality checks, and sets the camera, ambient light, captions, music and sound effects for that
 * one tick. None of the methods advance the timer except the jump to 99 in UpdateCutscene1, so the
 * caller must step it between calls, and one-shot events tied to exact values fire only if the
 * timer lands on that value. Scene objects live in shared statics: Player.WaterPlane,
 * Player.CloudPlane and their textures, and slots 31 to 77 of MenuDefine.TitleMenuEntity. Each
 * method creates these at one tick and hides or frees them at a later one. Each cutscene ends by
 * calling Menu.EndMenu and then starting a hub level or showing the main menu.
 */
using BlitzEngine;
using Sound = WAPlayer.Core.Sound;
using QuaveRia;
using WAPlayer.Core;
using WAPlayer.Adventures;
using WAPlayer.Menu.Gui;

namespace WAPlayer.Menu
{
    /// <summary>
    /// The class keeps no fields of its own; every value it reads or changes lives in MenuDefine,
    /// Player, SoundDefine, GlobalDefines or the level globals.
    /// </summary>
    public static class MenuWA2Cutscenes
    {
        /// <summary>
        /// Sea-voyage cutscene. It loads hub map 9 and shows the expedition captions, then cuts to
        /// a storm on hub map 10 with two white flashes. It ends at tick 3300 by starting a hub
        /// level.
        /// </summary>
        public static void UpdateCutscene1()
        {
            // Both level lights are set to black on every tick, so the AmbientLight calls below
            // are what decide how bright the scene is.
            Blitz3D.LightColor(Level.SpotLight, 0, 0, 0);
            Blitz3D.LightColor(Level.LevelLight, 0, 0, 0);
            // The null-conditional call skips the water update while AdventuresCore.Level is still
            // null.
            AdventuresCore.Level?.UpdateWater(48, 83, 20);
            // Particles and level objects are stepped on every tick here. UpdateCutscene2 steps
            // neither, and UpdateCutscene3 steps only particles.
            Particles.ControlParticles();
            ObjectsCore.ControlObjects(AdventuresCore.Level);
            GlobalDefines.LevelTimer++;
            if (MenuDefine.MenuTimer < 2000)
            {
                // Slow camera drift over the first 2000 ticks. At tick 1000, for example, the
                // camera sits at (25, 12, about -33.3) with pitch 40 and yaw about 13.3.
                Blitz3D.PositionEntity(GlobalDefines.LevelCamera, 30f - (float)MenuDefine.MenuTimer / 200f, 2f + (float)MenuDefine.MenuTimer / 100f, -50f + (float)MenuDefine.MenuTimer / 60f, false);
                Blitz3D.RotateEntity(GlobalDefines.LevelCamera, 20f + (float)MenuDefine.MenuTimer / 50f, (float)MenuDefine.MenuTimer / 75f, 0f, false);
            }
            // Any timer below 98 jumps straight to 99, just before the level load at 100. On that
            // call no other branch of this chain runs, and the caption block below needs at least
            // 300.
            if (MenuDefine.MenuTimer < 98)
            {
                MenuDefine.MenuTimer = 99;
            }
            else if (MenuDefine.MenuTimer == 100)
            {
                // Tick 100 loads the first hub map and builds a blue, 0.6-alpha water plane at y
                // -0.2. It starts from black ambient and switches to music track 7, stopping any
                // music already playing first.
                AdventuresCore.Level = (Level)Level.LoadLevel(Player.AdvDirPath + "/Hub/9.wlv", false, true);
                AdventuresCore.Level.Create();
                Player.WaterPlane = Blitz3D.CreatePlane(1, null);
                Blitz3D.EntityColor(Player.WaterPlane, 0, 0, 255);
                Blitz3D.EntityAlpha(Player.WaterPlane, 0.6f);
                Blitz3D.PositionEntity(Player.WaterPlane, 0, -0.2f, 0, false);
                Blitz3D.AmbientLight(0, 0, 0);
                if (Blitz3D.ChannelPlaying(SoundDefine.MusicChannel))
                {
                    Blitz3D.StopChannel(SoundDefine.MusicChannel);
                }
                SoundDefine.MusicChannel = Blitz3D.PlayMusic("Data/music/7.ogg", 1f);
                Blitz3D.ChannelVolume(SoundDefine.MusicChannel, SoundDefine.GlobalMusicVolume);
                SoundDefine.CurrentMusic = 7;
            }
            else if (MenuDefine.MenuTimer < 612)
            {
                // Fade-in after the load: the integer division halves the elapsed ticks, so tick
                // 300 gives ambient 100 and tick 611 gives 255.
                Blitz3D.AmbientLight((float)((MenuDefine.MenuTimer - 100) / 2), (float)((MenuDefine.MenuTimer - 100) / 2), (float)((MenuDefine.MenuTimer - 100) / 2));
            }
            else if (MenuDefine.MenuTimer >= 1500 && MenuDefine.MenuTimer < 1500 + 256)
            {
                // Fade-out from 1500: ambient falls by one per tick and reaches 0 at 1755.
                Blitz3D.AmbientLight((float)(255 - (MenuDefine.MenuTimer - 1500)), (float)(255 - (MenuDefine.MenuTimer - 1500)), (float)(255 - (MenuDefine.MenuTimer - 1500)));
            }
            if (MenuDefine.MenuTimer >= 300)
            {
                if (MenuDefine.MenuTimer < 1500 + 100)
                {
                    // These lines stay up until tick 1599. The fourth call redraws only the padded
                    // last word over the third line, so that word can take different colour
                    // arguments, one of them re-randomised between 240 and 250 on every tick.
                    Particles.DisplayText("And so it came to pass", 14, 20, 1, 1, 255, 255, 255);
                    Particles.DisplayText("that the Stinkers mounted an expedition", 5.5f, 21, 1, 1, 255, 255, 255);
                    Particles.DisplayText("to cross the waters and reach            .", 4, 22, 1, 1, 255, 255, 255);
                    Particles.DisplayText("                              FIRE ISLAND", 4, 22, 1, 1, 255, GameMath.Rand(240, 250), 0);
                }
                else if (MenuDefine.MenuTimer < 1758)
                {
                    // Tick 1756 frees the water plane, one tick after the fade-out reached black.
                    // Setting the field to null lets the later cutscenes' null checks skip freeing
                    // it again.
                    if (MenuDefine.MenuTimer == 1756)
                    {
                        Blitz3D.FreeEntity(Player.WaterPlane);
                        Player.WaterPlane = null;
                    }
                }
                else if (MenuDefine.MenuTimer < 2000)
                {
                    // From 1758 to 1999 the colour is 255 minus (timer - 1750), so 247 at 1758 and
                    // 6 at 1999. The padded second call draws the missing word at half that rate:
                    // 251 at 1758 and 131 at 1999.
                    Particles.DisplayText("Surely, nothing could go       on this voyage?", 2, 20, 1, 1, 255 - (MenuDefine.MenuTimer - (1500 + 250)), 255 - (MenuDefine.MenuTimer - (1500 + 250)), 255 - (MenuDefine.MenuTimer - (1500 + 250)));
                    Particles.DisplayText("                         wrong ", 2, 20, 1, 1, 255 - (MenuDefine.MenuTimer - (1500 + 250)) / 2, 255 - (MenuDefine.MenuTimer - (1500 + 250)) / 2, 255 - (MenuDefine.MenuTimer - (1500 + 250)) / 2);
                    if (MenuDefine.MenuTimer > 1500 + 400)
                    {
                        // Music volume drops linearly over the last 100 ticks, reaching half of
                        // GlobalMusicVolume at 1950 and zero at 2000.
                        Blitz3D.ChannelVolume(SoundDefine.MusicChannel, SoundDefine.GlobalMusicVolume * ((1500 + 500) - MenuDefine.MenuTimer) / 100f);
                    }
                }
                else if (MenuDefine.MenuTimer == 2000)
                {
                    // Tick 2000 cuts the music, sets CurrentMusic to -99 and plays effect 156. It
                    // moves the camera, ends the current level and loads hub map 10 in its place.
                    if (Blitz3D.ChannelPlaying(SoundDefine.MusicChannel))
                    {
                        Blitz3D.StopChannel(SoundDefine.MusicChannel);
                    }
                    SoundDefine.CurrentMusic = -99;
                    Sound.PlaySoundFXNow(156);
                    Blitz3D.PositionEntity(GlobalDefines.LevelCamera, 60, 5, -20, false);
                    Blitz3D.RotateEntity(GlobalDefines.LevelCamera, 20, 135, 0, false);
                    AdventuresCore.EndLevel();
                    AdventuresCore.Level = (Level)Level.LoadLevel(Player.AdvDirPath + "/Hub/10.wlv", false, true);
                    AdventuresCore.Level.Create();
                }
                else if (MenuDefine.MenuTimer >= 2150)
                {
                    // Ticks 2001 to 2149 change nothing. From 2150, two white flashes follow, each
                    // fading down afterwards.
                    if (MenuDefine.MenuTimer == 2150)
                    {
                        // First flash: full white ambient, a dark blue clear colour, white fog
                        // from 0.1 to 40, and effect 155.
                        Sound.PlaySoundFXNow(155);
                        Blitz3D.AmbientLight(255, 255, 255);
                        Blitz3D.CameraClsColor(GlobalDefines.LevelCamera, 0, 0, 30);
                        Blitz3D.CameraFogMode(GlobalDefines.LevelCamera, 1);
                        Blitz3D.CameraFogRange(GlobalDefines.LevelCamera, 0.1f, 40);
                        Blitz3D.CameraFogColor(GlobalDefines.LevelCamera, 255, 255, 255);
                        Blitz3D.PositionEntity(GlobalDefines.LevelCamera, 55, 1, -72, false);
                        Blitz3D.RotateEntity(GlobalDefines.LevelCamera, -10, 135, 0, false);
                    }
                    else if (MenuDefine.MenuTimer < 2250)
                    {
                        // For 99 ticks, ambient and fog colour both drop 2.5 per tick, down to 7.5
                        // at 2249. Meanwhile the camera slides so that x = 65 - elapsed/10 and z =
                        // -7 - elapsed/10.
                        Blitz3D.AmbientLight(255 - (MenuDefine.MenuTimer - 2150) * 2.5f, 255 - (MenuDefine.MenuTimer - 2150) * 2.5f, 255 - (MenuDefine.MenuTimer - 2150) * 2.5f);
                        Blitz3D.CameraFogColor(GlobalDefines.LevelCamera, 255 - (MenuDefine.MenuTimer - 2150) * 2.5f, 255 - (MenuDefine.MenuTimer - 2150) * 2.5f, 255 - (MenuDefine.MenuTimer - 2150) * 2.5f);
                        Blitz3D.PositionEntity(GlobalDefines.LevelCamera, 65 - (float)(MenuDefine.MenuTimer - 2150) / 10, 1, -62 - (float)(MenuDefine.MenuTimer - 2150) / 10 + 55, false);
                    }
                    else if (MenuDefine.MenuTimer == 2250)
                    {
                        // Second flash: it repeats the white fog setup with a shorter range of 20
                        // and plays effects 155 and 156 together.
                        Sound.PlaySoundFXNow(155);
                        Sound.PlaySoundFXNow(156);
                        Blitz3D.AmbientLight(255, 255, 255);
                        Blitz3D.CameraClsColor(GlobalDefines.LevelCamera, 0, 0, 30);
                        Blitz3D.CameraFogMode(GlobalDefines.LevelCamera, 1);
                        Blitz3D.CameraFogRange(GlobalDefines.LevelCamera, 0.1f, 20);
                        Blitz3D.CameraFogColor(GlobalDefines.LevelCamera, 255, 255, 255);
                    }
                    else if (MenuDefine.MenuTimer < 2450)
                    {
                        // Ambient fades at half the earlier rate, 1.25 per tick, reaching 6.25 at
                        // 2449. Fog colour keeps the 2.5 rate only until 2349 and then holds. The
                        // camera backs away while its yaw swings from 135 down to 35.5 at 2449.
                        Blitz3D.AmbientLight(255 - (MenuDefine.MenuTimer - 2250) * 1.25f, 255 - (MenuDefine.MenuTimer - 2250) * 1.25f, 255 - (MenuDefine.MenuTimer - 2250) * 1.25f);
                        if (MenuDefine.MenuTimer < 2350)
                        {
                            Blitz3D.CameraFogColor(GlobalDefines.LevelCamera, 255 - (MenuDefine.MenuTimer - 2250) * 2.5f, 255 - (MenuDefine.MenuTimer - 2250) * 2.5f, 255 - (MenuDefine.MenuTimer - 2250) * 2.5f);
                        }
                        Blitz3D.PositionEntity(GlobalDefines.LevelCamera, 60 - (float)(MenuDefine.MenuTimer - 2250) / 20, 5, -75 - (float)(MenuDefine.MenuTimer - 2250) / 10 + 55, false);
                        Blitz3D.RotateEntity(GlobalDefines.LevelCamera, 20, 135 - (float)(MenuDefine.MenuTimer - 2250) / 2, 0, false);
                    }
                    else if (MenuDefine.MenuTimer == 2450)
                    {
                        // Tick 2450 forces both ambient and fog colour to black before the closing
                        // captions.
                        Blitz3D.AmbientLight(0, 0, 0);
                        Blitz3D.CameraFogColor(GlobalDefines.LevelCamera, 0, 0, 0);
                    }
                    else if (MenuDefine.MenuTimer >= 2650)
                    {
                        // From 2650 the captions build up by one line every 150 ticks, and each
                        // later branch repeats the earlier lines alongside the new one. Nothing is
                        // drawn from 3100.
                        if (MenuDefine.MenuTimer < 2800)
                        {
                            Particles.DisplayText("After the tempest...", 5, 20, 1, 1, 255, 255, 255);
                        }
                        else if (MenuDefine.MenuTimer < 2950)
                        {
                            Particles.DisplayText("After the tempest...", 5, 20, 1, 1, 255, 255, 255);
                            Particles.DisplayText("silence...", 20, 21, 1, 1, 255, 255, 255);
                        }
                        else if (MenuDefine.MenuTimer < 3100)
                        {
                            Particles.DisplayText("After the tempest...", 5, 20, 1, 1, 255, 255, 255);
                            Particles.DisplayText("silence...", 20, 21, 1, 1, 255, 255, 255);
                            Particles.DisplayText("and darkness.", 32, 22, 1, 1, 255, 255, 255);
                        }
                        else if (MenuDefine.MenuTimer == 3150)
                        {
                            // Tick 3150 plays effect 126 once.
                            Sound.PlaySoundFXNow(126);
                        }
                        else if (MenuDefine.MenuTimer == 3300)
                        {
                            // Tick 3300 ends the level and the menu, turns off the fog enabled at
                            // 2150, and starts a hub level with arguments -21, 26, 26.
                            AdventuresCore.EndLevel();
                            Menu.EndMenu();
                            Blitz3D.CameraFogMode(GlobalDefines.LevelCamera, 0);
                            AdventuresCore.StartHubLevel(-21, 26, 26, false);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Map-zoom cutscene. A textured cube cycles through three map images while the camera
        /// pulls back. Stars and obstacle-mesh copies fill TitleMenuEntity slots, a caption scene
        /// follows, and at tick 4000 everything is freed and a hub level starts. This method never
        /// moves the timer itself, so ticks below 10 only set ambient.
        /// </summary>
        public static void UpdateCutscene2()
        {
            Blitz3D.LightColor(Level.SpotLight, 0, 0, 0);
            Blitz3D.LightColor(Level.LevelLight, 0, 0, 0);

            // Ambient fades in by 8 per tick from tick 10: tick 20 gives 80 and tick 39 gives 232.
            // Ticks below 10 give negative values.
            if (MenuDefine.MenuTimer < 40)
            {
                Blitz3D.AmbientLight((float)(MenuDefine.MenuTimer - 10) * 8, (float)(MenuDefine.MenuTimer - 10) * 8, (float)(MenuDefine.MenuTimer - 10) * 8);
            }

            if (MenuDefine.MenuTimer >= 10)
            {
                if (MenuDefine.MenuTimer == 10)
                {
                    // Any water plane left behind is freed first so the field can hold the map
                    // cube. Its old texture is freed the same way before endmap1 replaces it.
                    Sound.PlaySoundFXNow(155);
                    if (Player.WaterPlane != null)
                    {
                        Blitz3D.FreeEntity(Player.WaterPlane);
                        Player.WaterPlane = null;
                    }
                    // The map cube is scaled 1.3 wide and 1 high and placed at z 2. The camera
                    // sits at the origin with no rotation, looking at it.
                    Player.WaterPlane = Blitz3D.CreateCube(null);
                    Blitz3D.ScaleEntity(Player.WaterPlane, 1.3f, 1, 1, false);
                    Blitz3D.PositionEntity(Player.WaterPlane, 0, 0, 2, false);
                    if (Player.WaterPlaneTexture != null)
                    {
                        Blitz3D.FreeTexture(Player.WaterPlaneTexture);
                    }
                    Player.WaterPlaneTexture = Content.MyLoadTexture("Data/Graphics/map/endmap1.jpg");
                    Blitz3D.EntityTexture(Player.WaterPlane, Player.WaterPlaneTexture);

                    Blitz3D.PositionEntity(GlobalDefines.LevelCamera, 000, 000, 000, false);
                    Blitz3D.RotateEntity(GlobalDefines.LevelCamera, 0, 0, 0, false);
                    // The cloud plane is pitched -90 so it stands upright between the camera and
                    // the map at z 0.5. It starts fully transparent.
                    Player.CloudPlaneTexture = Content.MyLoadTexture("Data/Graphics/map/cloud.jpg");
                    Player.CloudPlane = Blitz3D.CreatePlane();
                    Blitz3D.EntityTexture(Player.CloudPlane, Player.CloudPlaneTexture);
                    Blitz3D.RotateEntity(Player.CloudPlane, -90, 0, 0, false);
                    Blitz3D.EntityAlpha(Player.CloudPlane, 0);
                    Blitz3D.PositionEntity(Player.CloudPlane, 0, 0, 0.5f, false);
                    Blitz3D.ScaleTexture(Player.CloudPlaneTexture, 1f, 1f);
                }
                else if (MenuDefine.MenuTimer < 350)
                {
                    // Ticks 11 to 349: the camera backs off 0.0035 per tick while the clouds
                    // drift. Cloud alpha rises as 0.4 + timer/580: about 0.74 at tick 200 and just
                    // over 1 at 349.
                    Blitz3D.TranslateEntity(GlobalDefines.LevelCamera, 0, 0, -0.0015f - 0.0020f, false);
                    Blitz3D.EntityAlpha(Player.CloudPlane, 0.4f + ((float)MenuDefine.MenuTimer) / 580);
                    Blitz3D.TranslateEntity(Player.CloudPlane, 0.0025f, 0.001f, 0);
                    if (MenuDefine.MenuTimer == 200)
                    {
                        Sound.PlaySoundFXNow(123);
                    }
                }
                else if (MenuDefine.MenuTimer == 350)
                {
                    // Tick 350 widens the cube to 81/19.5 by 60/19.5, about 4.15 by 3.08, and
                    // swaps in the second map image.
                    Blitz3D.ScaleEntity(Player.WaterPlane, 81f / 19.5f, 60f / 19.5f, 1, false);
                    Blitz3D.FreeTexture(Player.WaterPlaneTexture);
                    Player.WaterPlaneTexture = Content.MyLoadTexture("Data/Graphics/map/endmap2.jpg");
                    Blitz3D.EntityTexture(Player.WaterPlane, Player.WaterPlaneTexture);
                    Sound.PlaySoundFX(156, -1, -1);
                }
                else if (MenuDefine.MenuTimer < 1000)
                {
                    if (MenuDefine.MenuTimer == 400 || MenuDefine.MenuTimer == 700 || MenuDefine.MenuTimer == 850)
                    {
                        Sound.PlaySoundFXNow(123);
                    }
                    // The camera pull-back speeds up: the per-tick step is 0.005 plus (ticks since
                    // 350)/85000, about 0.0126 at tick 999.
                    Blitz3D.TranslateEntity(GlobalDefines.LevelCamera, 0, 0, -0.0030f - 0.0020f - ((float)(MenuDefine.MenuTimer - 350) / 85000), false);
                    // Cloud alpha oscillates around 0.88/0.9, about 0.978, by 0.3 times the sine
                    // of elapsed/3.61.
                    Blitz3D.EntityAlpha(Player.CloudPlane, (0.88f / 0.9f) - (0.3f * GameMath.Sin(((float)(MenuDefine.MenuTimer - 350)) / 3.61f)));
                    Blitz3D.TranslateEntity(Player.CloudPlane, 0.0025f + ((float)(MenuDefine.MenuTimer - 350) / 130000), 0.001f, 0);
                    // The cloud texture scale grows from 1 to about 1.72 by tick 999. Music volume
                    // falls linearly and reaches zero at tick 1000.
                    Blitz3D.ScaleTexture(Player.CloudPlaneTexture, 1f + (float)(MenuDefine.MenuTimer - 350) / 900, 1f + (float)(MenuDefine.MenuTimer - 350) / 900);
                    Blitz3D.ChannelVolume(SoundDefine.MusicChannel, SoundDefine.GlobalMusicVolume * (1f - (MenuDefine.MenuTimer - 350f) / 650));
                }
                else if (MenuDefine.MenuTimer == 1000)
                {
                    // Tick 1000 turns the cube into a 20 by 20 backdrop showing the third map
                    // image, loaded with flag 4. It starts at alpha 0, and the next stage's alpha
                    // ramp fades it in.
                    Blitz3D.ScaleEntity(Player.WaterPlane, 20, 20, 1, false);
                    Blitz3D.FreeTexture(Player.WaterPlaneTexture);
                    Player.WaterPlaneTexture = Content.MyLoadTexture("Data/Graphics/map/endmap3.jpg", 4);
                    Blitz3D.EntityTexture(Player.WaterPlane, Player.WaterPlaneTexture);
                    Blitz3D.EntityAlpha(Player.WaterPlane, 0);
                }
                else if (MenuDefine.MenuTimer < 3000)
                {
                    // Tick 1300 fills slots 31 to 69, skipping 60, with 38 star copies, and slots
                    // 71 to 77 with seven obstacle-mesh copies. Slot 70 stays empty until tick
                    // 3400.
                    if (MenuDefine.MenuTimer == 1000 + 300)
                    {
                        for (int i = 31; i <= 69; i++)
                        {
                            if (i != 60)
                            {
                                MenuDefine.TitleMenuEntity[i] = Blitz3D.CopyEntity(GlobalGraphicsDefine.StarMesh);
                                Blitz3D.RotateEntity(MenuDefine.TitleMenuEntity[i], -90, 0, 0, false);
                                float scalefac = GameMath.Rnd(1.1f, 2.1f);
                                Blitz3D.ScaleEntity(MenuDefine.TitleMenuEntity[i], scalefac, scalefac, scalefac, false);
                                float x, y;
                                // Rejection sampling: a position is redrawn while it lies inside
                                // the square from -40 to 40 on both axes, so each star lands in
                                // the outer band of the 180 by 140 area. For example, (20, 50) is
                                // kept but (20, 30) is redrawn.
                                do
                                {
                                    x = GameMath.Rnd(-90, 90);
                                    y = GameMath.Rnd(-70, 70);
                                } while (x >= -40 && y >= -40 && x <= 40 && y <= 40);
                                Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[i], x, y, 50, false);
                            }
                        }
                        // j starts at 31 + 40 = 71, right after the star block and the gap at 70.
                        for (int j = 31 + 40; j <= 77; j++)
                        {
                            MenuDefine.TitleMenuEntity[j] = Blitz3D.CopyEntity(GlobalGraphicsDefine.ObstacleMesh[48]);
                            // The obstacles sit on an ellipse with half-widths 16 and 8 at angles
                            // j*50 + j*j*5. Their depth is -(j*10 mod 70 + 90): for j = 71 that is
                            // 710 mod 70 = 10, giving z -100.
                            Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[j], 16 * GameMath.Sin(j * 50 + j * j * 5), 8 * GameMath.Cos(j * 50 + j * j * 5), -(j * 10 % 70 + 90), false);
                            Blitz3D.RotateEntity(MenuDefine.TitleMenuEntity[j], 0, 90, 0, false);
                        }
                    }
                    // On every tick of this stage the map rolls 0.04. After tick 1300, each star
                    // also spins at a rate set by its slot number, and each obstacle turns 0.4 per
                    // tick.
                    Blitz3D.TurnEntity(Player.WaterPlane, 0, 0, 0.04f, false);
                    if (MenuDefine.MenuTimer > 1000 + 300)
                    {
                        for (int i = 31; i <= 69; i++)
                        {
                            if (i != 60)
                            {
                                Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[i], 0, (float)i / 20, (float)i / 100);
                            }
                        }
                        for (int j = 31 + 40; j <= 77; j++)
                        {
                            Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[j], 0, 0.4f, 0);
                        }
                    }
                    // Tick 2050 switches the music to track 6 at the full global volume.
                    if (MenuDefine.MenuTimer == 1000 + 1050)
                    {
                        if (Blitz3D.ChannelPlaying(SoundDefine.MusicChannel))
                        {
                            Blitz3D.StopChannel(SoundDefine.MusicChannel);
                        }
                        SoundDefine.MusicChannel = Blitz3D.PlayMusic("Data/music/6.ogg", 1);
                        Blitz3D.ChannelVolume(SoundDefine.MusicChannel, SoundDefine.GlobalMusicVolume);
                        SoundDefine.CurrentMusic = 6;
                    }
                    // The pull-back keeps accelerating until 1500, with a step of about 0.132 at
                    // 1499. From 1500 the step shrinks linearly from 0.132, to about 0.053 at tick
                    // 2999.
                    if (MenuDefine.MenuTimer < 1500)
                    {
                        Blitz3D.TranslateEntity(GlobalDefines.LevelCamera, 0, 0, -0.007f - ((float)(MenuDefine.MenuTimer - 1000) / 4000), false);
                    }
                    else
                    {
                        Blitz3D.TranslateEntity(GlobalDefines.LevelCamera, 0, 0, -0.132f + ((float)(MenuDefine.MenuTimer - 1500) / 2500) * 0.132f, false);
                    }
                    // Cloud alpha falls 0.005 per tick from 0.88 and reaches zero at tick 1176.
                    // The backdrop's alpha reaches 1 at tick 1050. The cloud drift still measures
                    // its speed from tick 350.
                    Blitz3D.EntityAlpha(Player.CloudPlane, 0.88f - (float)(MenuDefine.MenuTimer - 1000) / 200);
                    Blitz3D.EntityAlpha(Player.WaterPlane, (float)(MenuDefine.MenuTimer - 1000) / 50);
                    Blitz3D.TranslateEntity(Player.CloudPlane, 0.0025f + ((float)(MenuDefine.MenuTimer - 350) / 130000), 0.001f, 0);
                    // From 2901, ambient drops 2.5 per tick from 250, down to 2.5 at tick 2999.
                    if (MenuDefine.MenuTimer > 1000 + 1900)
                    {
                        Blitz3D.AmbientLight(250 - (float)(MenuDefine.MenuTimer - 2900) * 2.5f, 250 - (float)(MenuDefine.MenuTimer - 2900) * 2.5f, 250 - (float)(MenuDefine.MenuTimer - 2900) * 2.5f);
                    }
                }
                else if (MenuDefine.MenuTimer == 1000 + 2000)
                {
                    // Tick 3000 hides the stars, obstacles, clouds and map. Slot 70 is skipped
                    // because this cutscene has not filled it yet, and the creation loops never
                    // fill slot 60.
                    for (int i = 31; i <= 77; i++)
                    {
                        if (i != 70 && i != 60)
                        {
                            Blitz3D.HideEntity(MenuDefine.TitleMenuEntity[i]);
                        }
                    }
                    Blitz3D.HideEntity(Player.CloudPlane);
                    Blitz3D.HideEntity(Player.WaterPlane);
                }
                else if (MenuDefine.MenuTimer == 3001)
                {
                    // Tick 3001 restores full ambient. Ticks 3002 to 3039 draw nothing.
                    Blitz3D.AmbientLight(255, 255, 255);
                }
                else if (MenuDefine.MenuTimer >= 1000 + 2040)
                {
                    if (MenuDefine.MenuTimer < 1000 + 2400)
                    {
                        // The red caption's brightness follows the sine of (timer - 3040)/2,
                        // computed in integer division, so the argument steps from 0 to 179 across
                        // the 360 ticks. Music fades linearly to zero at tick 3400.
                        Particles.DisplayText("IS THIS THE END OF WONDERLAND?", 10, 20, 1, 1, (int)(255f * GameMath.Sin((-3040 + MenuDefine.MenuTimer) / 2)), 0, 0);
                        Blitz3D.ChannelVolume(SoundDefine.MusicChannel, SoundDefine.GlobalMusicVolume * (1 - ((MenuDefine.MenuTimer - 3040f) / 360)));
                    }
                    else if (MenuDefine.MenuTimer == 1000 + 2400)
                    {
                        // Tick 3400 shows the hidden stars again, all gathered at the origin. Slot
                        // 70 gets a new star-mesh copy with the first wisp texture at z -173, and
                        // track 7 restarts.
                        for (int i = 31; i <= 69; i++)
                        {
                            if (i != 60)
                            {
                                Blitz3D.ShowEntity(MenuDefine.TitleMenuEntity[i]);
                                Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[i], 0, 0, 0, false);
                            }
                        }
                        MenuDefine.TitleMenuEntity[70] = Blitz3D.CopyMesh(GlobalGraphicsDefine.StarMesh);
                        Blitz3D.RotateEntity(MenuDefine.TitleMenuEntity[70], -90, 0, 0, false);
                        Blitz3D.EntityTexture(MenuDefine.TitleMenuEntity[70], GlobalGraphicsDefine.WispTexture[0], 0, 0);
                        Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[70], 0, 0, -173, false);
                        if (Blitz3D.ChannelPlaying(SoundDefine.MusicChannel))
                        {
                            Blitz3D.StopChannel(SoundDefine.MusicChannel);
                        }
                        SoundDefine.MusicChannel = Blitz3D.PlayMusic("Data/music/7.ogg", 1f);
                        Blitz3D.ChannelVolume(SoundDefine.MusicChannel, SoundDefine.GlobalMusicVolume);
                        SoundDefine.CurrentMusic = 7;
                    }
                    else if (MenuDefine.MenuTimer < 1000 + 2900)
                    {
                        for (int i = 31; i <= 69; i++)
                        {
                            if (i != 60)
                            {
                                // The stars burst outward in a ring at depth -120. Each slot gets
                                // angle (i - 31) * 9.47, running from 0 to about 350, and radius
                                // 0.2 per tick since 3400, so at tick 3500 every star is 20 units
                                // from the centre.
                                Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[i], 0.200f * (MenuDefine.MenuTimer - 3400) * GameMath.Sin((i - 31) * 9.47f), 0.200f * (MenuDefine.MenuTimer - 3400) * GameMath.Cos((i - 31) * 9.47f), -120, false);
                            }
                        }
                        Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[70], 0, 0.050f * GameMath.Sin((MenuDefine.MenuTimer - 3400)), 0);

                        // The quote bobs vertically by up to 0.2, following the sine of timer *
                        // 10.
                        Particles.DisplayText("'Not if I have anything to do with it!!'", 5, 20 + 0.2f * GameMath.Sin(MenuDefine.MenuTimer * 10), 1, 1, 255, 255, 255);
                    }
                    else if (MenuDefine.MenuTimer == 1000 + 2900)
                    {
                        // Tick 3900 hides the wisp star, shows the map backdrop again, and plays
                        // effect 80 with its pitch lowered to 11025. Tick 4000 sets that pitch
                        // back to 22050.
                        Blitz3D.HideEntity(MenuDefine.TitleMenuEntity[70]);
                        Blitz3D.ShowEntity(Player.WaterPlane);
                        Blitz3D.SoundPitch(SoundDefine.SoundFX[80], 11025);
                        Sound.PlaySoundFXNow(80);
                    }
                    else if (MenuDefine.MenuTimer < 1000 + 3000)
                    {
                        // The camera is placed directly on the z axis and moves forward 1.79 per
                        // tick from -180, reaching about -2.8 at tick 3999.
                        Blitz3D.PositionEntity(GlobalDefines.LevelCamera, 0, 0, -180 + 1.79f * (MenuDefine.MenuTimer - 3900), false);
                    }
                    else if (MenuDefine.MenuTimer == 1000 + 3000)
                    {
                        // Tick 4000 frees the map, the clouds and every slot from 31 to 77 except
                        // 60, including the wisp star in 70 and the obstacles in 71 to 77. It
                        // nulls the two Player fields, then leaves for a hub level with arguments
                        // -75, 12, 45.
                        Blitz3D.FreeEntity(Player.WaterPlane);
                        Player.WaterPlane = null;
                        Blitz3D.FreeEntity(Player.CloudPlane);
                        Player.CloudPlane = null;
                        for (int i = 31; i <= 77; i++)
                        {
                            if (i != 60)
                            {
                                Blitz3D.FreeEntity(MenuDefine.TitleMenuEntity[i]);
                            }
                        }
                        Blitz3D.SoundPitch(SoundDefine.SoundFX[80], 22050);
                        Menu.EndMenu();
                        AdventuresCore.StartHubLevel(-75, 12, 45, false);
                    }
                }
            }
        }
        /// <summary>
        /// Ending cutscene; its tick values are written as 2 times a number, so 2 * 500 means tick
        /// 1000. An obstacle-mesh copy in slot 70 weaves over a map cube and shoots away trailing
        /// particles, then the scene fades to black. Closing captions and a congratulations screen
        /// follow, and at tick 3500 the main menu returns.
        /// </summary>
        public static void UpdateCutscene3()
        {
            Blitz3D.LightColor(Level.SpotLight, 0, 0, 0);
            Blitz3D.LightColor(Level.LevelLight, 0, 0, 0);
            // Particles are stepped on every tick so the trail and burst added below move.
            Particles.ControlParticles();

            // Same fade-in as UpdateCutscene2: ambient is (timer - 10) * 8, reaching 232 by tick
            // 39.
            if (MenuDefine.MenuTimer < 2 * 20)
            {
                Blitz3D.AmbientLight((float)(MenuDefine.MenuTimer - 10) * 8, (float)(MenuDefine.MenuTimer - 10) * 8, (float)(MenuDefine.MenuTimer - 10) * 8);
            }

            if (MenuDefine.MenuTimer >= 2 * 5)
            {
                if (MenuDefine.MenuTimer == 2 * 5)
                {
                    // Tick 10 frees any leftover water plane and texture, then reuses the field
                    // for a cube 4 wide and 2 high at (0, -2, 5) with the third map image.
                    if (Player.WaterPlane != null)
                    {
                        Blitz3D.FreeEntity(Player.WaterPlane);
                        Player.WaterPlane = null;
                    }
                    Player.WaterPlane = Blitz3D.CreateCube();
                    Blitz3D.ScaleEntity(Player.WaterPlane, 4, 2, 1, false);
                    Blitz3D.PositionEntity(Player.WaterPlane, 0, -2, 5, false);
                    if (Player.WaterPlaneTexture != null)
                    {
                        Blitz3D.FreeTexture(Player.WaterPlaneTexture);
                    }
                    Player.WaterPlaneTexture = Content.MyLoadTexture("Data/Graphics/map/endmap3.jpg", 4);
                    Blitz3D.EntityTexture(Player.WaterPlane, Player.WaterPlaneTexture);

                    Blitz3D.PositionEntity(GlobalDefines.LevelCamera, 000, 000, 000, false);
                    // The camera sits at the origin with a roll of 10. The 38 stars are scattered
                    // at x -80 to 80, y 0 to 60 and depth 150.
                    Blitz3D.RotateEntity(GlobalDefines.LevelCamera, 0, 0, 10, false);
                    for (int i = 31; i <= 69; i++)
                    {
                        if (i != 60)
                        {
                            MenuDefine.TitleMenuEntity[i] = Blitz3D.CopyEntity(GlobalGraphicsDefine.StarMesh);
                            Blitz3D.RotateEntity(MenuDefine.TitleMenuEntity[i], -90, 0, 0, false);
                            float scalefac = GameMath.Rnd(1.1f, 2.1f);
                            Blitz3D.ScaleEntity(MenuDefine.TitleMenuEntity[i], scalefac, scalefac, scalefac, false);
                            float x, y;
                            x = GameMath.Rnd(-80, 80);
                            y = GameMath.Rnd(0, 60);
                            Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[i], x, y, 150, false);
                        }
                    }
                    // Slot 70 holds the obstacle-mesh copy that later flies away. It starts at
                    // scale 0.1, just above the map cube.
                    MenuDefine.TitleMenuEntity[70] = Blitz3D.CopyEntity(GlobalGraphicsDefine.ObstacleMesh[48]);
                    Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[70], 0, -1, 5, false);
                    Blitz3D.RotateEntity(MenuDefine.TitleMenuEntity[70], 0, 90, 0, false);
                    Blitz3D.ScaleEntity(MenuDefine.TitleMenuEntity[70], 0.1f, 0.1f, 0.1f, false);
                }
                else if (MenuDefine.MenuTimer < 2 * 500)
                {
                    // On every tick from 11 to 999, one particle is emitted at slot 70's current
                    // position with small random velocities, which leaves a trail behind it.
                    Particles.AddParticle(GameMath.Rand(16, 23), Blitz3D.EntityX(MenuDefine.TitleMenuEntity[70], false), Blitz3D.EntityY(MenuDefine.TitleMenuEntity[70], false), Blitz3D.EntityZ(MenuDefine.TitleMenuEntity[70], false), 0, 0.0005f, GameMath.Rnd(-0.002f, 0.002f), GameMath.Rnd(-0.002f, 0.002f), GameMath.Rnd(-0.001f, 0.001f), 0.1f, 0.0005f, 0, 0, 0, 100, 3, 255, 255, 255);
                    if (MenuDefine.MenuTimer < 500)
                    {
                        // Until tick 499 the scale is replaced by timer/5000. This first drops it
                        // from 0.1 to about 0.002 at tick 11, then grows it back to about 0.1.
                        Blitz3D.ScaleEntity(MenuDefine.TitleMenuEntity[70], MenuDefine.MenuTimer / 5000f, MenuDefine.MenuTimer / 5000f, MenuDefine.MenuTimer / 5000f, false);
                    }
                    if (MenuDefine.MenuTimer == 2 * 145)
                    {
                        Sound.PlaySoundFXNow(80);
                    }
                    if (MenuDefine.MenuTimer == 2 * 180)
                    {
                        Sound.PlaySoundFXNow(15);
                    }
                    if (MenuDefine.MenuTimer < 2 * 180)
                    {
                        // Before tick 360 the object weaves on sines of timer/6, /12 and /4. From
                        // 360, x keeps weaving while y and z grow with the square of the ticks
                        // since 360. Thirty ticks later, for example, y = 900/50 = 18 and z = 2 +
                        // 90 = 92.
                        Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[70], -1 + 2 * GameMath.Sin(MenuDefine.MenuTimer / 6f), -1 + 2 * GameMath.Sin(MenuDefine.MenuTimer / 12f), 5 - 3 * GameMath.Sin(MenuDefine.MenuTimer / 4f), false);
                    }
                    else
                    {
                        Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[70], -1 + 2 * GameMath.Sin(MenuDefine.MenuTimer / 6f), (MenuDefine.MenuTimer - 2 * 180) * (MenuDefine.MenuTimer - 2 * 180) / 50f, 2 + (MenuDefine.MenuTimer - 2 * 180) * (MenuDefine.MenuTimer - 2 * 180) / 10f, false);
                    }
                    // At tick 390, a burst of 100 faster particles is emitted from wherever slot
                    // 70 has reached.
                    if (MenuDefine.MenuTimer == 2 * 195)
                    {
                        for (int i = 1; i <= 100; i++)
                        {
                            Particles.AddParticle(GameMath.Rand(16, 23), Blitz3D.EntityX(MenuDefine.TitleMenuEntity[70], false), Blitz3D.EntityY(MenuDefine.TitleMenuEntity[70], false), Blitz3D.EntityZ(MenuDefine.TitleMenuEntity[70], false), 0, 0.010f, GameMath.Rnd(-0.1f, 0.1f), GameMath.Rnd(-0.1f, 0.1f), GameMath.Rnd(-0.001f, 0.001f), 0.1f, 0.010f, 0, 0, 0, 100, 3, 255, 255, 255);
                        }
                    }
                    // The camera creeps back 0.0027 per tick and keeps rolling by 0.02. Each star
                    // turns by (slot mod 4) - 1 per tick, that is -1, 0, 1 or 2.
                    Blitz3D.TranslateEntity(GlobalDefines.LevelCamera, 0, 0, -0.0030f + 0.0003f, false);
                    Blitz3D.TurnEntity(GlobalDefines.LevelCamera, 0, 0, 0.02f);
                    Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[70], 0, 1, 0);
                    for (int i = 31; i <= 69; i++)
                    {
                        if (i != 60)
                        {
                            Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[i], 0, (float)(i % 4 - 1), 0, false);
                        }
                    }
                    // From tick 901, ambient falls 2.5 per tick from 250, down to 2.5 at tick 999.
                    if (MenuDefine.MenuTimer > 2 * 450)
                    {
                        Blitz3D.AmbientLight(250 - 2.5f * (MenuDefine.MenuTimer - 2 * 450), 250 - 2.5f * (MenuDefine.MenuTimer - 2 * 450), 250 - 2.5f * (MenuDefine.MenuTimer - 2 * 450));
                    }
                }
                else if (MenuDefine.MenuTimer == 2 * 500)
                {
                    // Tick 1000 frees the map cube and slots 31 to 70 except 60, so the flying
                    // obstacle copy is freed along with the stars.
                    Blitz3D.FreeEntity(Player.WaterPlane);
                    Player.WaterPlane = null;
                    for (int i = 31; i <= 70; i++)
                    {
                        if (i != 60)
                        {
                            Blitz3D.FreeEntity(MenuDefine.TitleMenuEntity[i]);
                        }
                    }
                }
                else if (MenuDefine.MenuTimer < 2 * 680)
                {
                    // Each caption block brightens and dims with the sine of (timer - block
                    // start)/2 in integer division. Across this 360-tick block the argument runs
                    // from 0 to 179, the same span as the next block starting at 1360.
                    Particles.DisplayText("&& so, the Stinkers embarked on", 9, 20, 1, 1, (int)(255 * GameMath.Sin((-1000 + MenuDefine.MenuTimer) / 2)), (int)(255 * GameMath.Sin((-1000 + MenuDefine.MenuTimer) / 2)), (int)(255 * GameMath.Sin((-1000 + MenuDefine.MenuTimer) / 2)));
                    Particles.DisplayText("another adventure to save Wonderland.", 6.5f, 21, 1, 1, (int)(255 * GameMath.Sin((-1000 + MenuDefine.MenuTimer) / 2)), (int)(255 * GameMath.Sin((-1000 + MenuDefine.MenuTimer) / 2)), (int)(255 * GameMath.Sin((-1000 + MenuDefine.MenuTimer) / 2)));
                }
                else if (MenuDefine.MenuTimer < 2 * 860)
                {
                    Particles.DisplayText("An adventure that would take them", 8.5f, 20, 1, 1, (int)(255 * GameMath.Sin((-1360 + MenuDefine.MenuTimer) / 2)), (int)(255 * GameMath.Sin((-1360 + MenuDefine.MenuTimer) / 2)), (int)(255 * GameMath.Sin((-1360 + MenuDefine.MenuTimer) / 2)));
                    Particles.DisplayText("to strange worlds far beyond the stars,", 5.5f, 21, 1, 1, (int)(255 * GameMath.Sin((-1360 + MenuDefine.MenuTimer) / 2)), (int)(255 * GameMath.Sin((-1360 + MenuDefine.MenuTimer) / 2)), (int)(255 * GameMath.Sin((-1360 + MenuDefine.MenuTimer) / 2)));
                    Particles.DisplayText("and all the way to the PLANET OF THE Z-BOTS.", 2, 22, 1, 1, (int)(255 * GameMath.Sin((-1360 + MenuDefine.MenuTimer) / 2)), (int)(255 * GameMath.Sin((-1360 + MenuDefine.MenuTimer) / 2)), (int)(255 * GameMath.Sin((-1360 + MenuDefine.MenuTimer) / 2)));
                }
                else if (MenuDefine.MenuTimer < 1090 * 2)
                {
                    // This block lasts 460 ticks from 1720, so its sine argument runs up to 229.
                    // The 'THE END' block from 2180 returns to a 360-tick span and passes zero as
                    // its last colour argument.
                    Particles.DisplayText("But that is another story", 12.5f, 20, 1, 1, (int)(255 * GameMath.Sin((-1720 + MenuDefine.MenuTimer) / 2)), (int)(255 * GameMath.Sin((-1720 + MenuDefine.MenuTimer) / 2)), (int)(255 * GameMath.Sin((-1720 + MenuDefine.MenuTimer) / 2)));
                    Particles.DisplayText("for another day.", 17, 21, 1, 1, (int)(255 * GameMath.Sin((-1720 + MenuDefine.MenuTimer) / 2)), (int)(255 * GameMath.Sin((-1720 + MenuDefine.MenuTimer) / 2)), (int)(255 * GameMath.Sin((-1720 + MenuDefine.MenuTimer) / 2)));
                }
                else if (MenuDefine.MenuTimer < 2 * 1270)
                {
                    Particles.DisplayText("THE END", 21.5f, 20, 1, 1, (int)(255 * GameMath.Sin((-2180 + MenuDefine.MenuTimer) / 2)), (int)(255 * GameMath.Sin((-2180 + MenuDefine.MenuTimer) / 2)), 0);
                }
                else if (MenuDefine.MenuTimer >= 2 * 1400)
                {
                    // After a blank pause from tick 2540, the congratulations screen shows from
                    // 2800 to 3499. The music fades linearly over its last 100 ticks.
                    if (MenuDefine.MenuTimer < 2 * 1750)
                    {
                        Particles.DisplayText("Congratulations!", 17, 12, 1, 1, 255, 255, 0);
                        Particles.DisplayText("You have completed", 16, 16, 1, 1, 255, 255, 255);
                        Particles.DisplayText("WONDERLAND ADVENTURES", 14.5f, 17, 1, 1, 255, 255, 0);
                        Particles.DisplayText("MYSTERIES OF FIRE ISLAND", 13, 18, 1, 1, 255, 255, 0);
                        Particles.DisplayText("Thank you for playing!", 14, 22, 1, 1, 255, 255, 255);
                        if (MenuDefine.MenuTimer > 2 * 1700)
                            Blitz3D.ChannelVolume(SoundDefine.MusicChannel, SoundDefine.GlobalMusicVolume * (1 - (float)(MenuDefine.MenuTimer - 3400) / 100));
                    }
                    else if (MenuDefine.MenuTimer == 2 * 1750)
                    {
                        // Tick 3500 closes the cutscene menu and hands the menu manager a new main
                        // menu.
                        Menu.EndMenu();
                        MenuManager.SetContent(new GuiMainMenu());
                    }
                }
            }
        }
    }
}
