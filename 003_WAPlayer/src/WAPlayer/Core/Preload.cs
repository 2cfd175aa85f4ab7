/*
 * Loads the player's startup content into shared static slots that later code reads from other
 * classes: two textured cursor quads, particle, icon, logo and level textures, the title star mesh
 * and the sound effects. PreloadModels does the loading in a fixed order, and it reads the current
 * episode from GlobalDefines.WAEpisode to choose file paths and which branches run.
 * GetSoundFXNames supplies the name table that the sound loops index by slot number. MyLoadSound
 * turns each plain path into a stored file name and retries one other folder when the load fails.
 * WhichLevelTexture and WhichWaterTexture map names to the same slot numbers the loader fills.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BlitzEngine;
using WAPlayer.Adventures;
using WAPlayer.Menu;
using QuaveRia;
using QuaveRia.Util;

namespace WAPlayer.Core
{
    /// <summary>
    /// Holds only static methods and keeps no state of its own; everything it loads is stored in
    /// fields of other classes, such as AdventuresCore, Level, MenuDefine and SoundDefine.
    /// </summary>
    public static class Preload
    {
        /// <summary>
        /// Must run after GlobalDefines.LevelCamera, cube2 and WAEpisode are set, because the
        /// cursor and star meshes are parented to the camera and the episode picks paths. Except
        /// for RitualQuest, it renders and presents a frame at four points with cube2 moved along x
        /// (0.2, then 0.7, 0.8 and 0.9), so the screen changes while the loading goes on.
        /// </summary>
        public static void PreloadModels()
        {
            Logger.Info("Preloading Content...");

            //custom mouse/level cursor
			AdventuresCore.LevelCursor = Blitz3D.CreateMesh(null);
			// The level cursor is a 1 by 1 quad lying flat in the XZ plane at y = 0 and centred on
			// its origin, with no parent.
			Surface cursorSurface = Blitz3D.CreateSurface(AdventuresCore.LevelCursor, null);
			// The UVs of this quad run from 0 to 0.25 in u and v, so it shows only the top-left
			// quarter-by-quarter cell of cursors.bmp.
			Blitz3D.AddVertex(cursorSurface, -0.5f, 0f, 0.5f, 0f, 0f, 1f);
			Blitz3D.AddVertex(cursorSurface, 0.5f, 0f, 0.5f, 0.25f, 0f, 1f);
			Blitz3D.AddVertex(cursorSurface, -0.5f, 0f, -0.5f, 0f, 0.25f, 1f);
			Blitz3D.AddVertex(cursorSurface, 0.5f, 0f, -0.5f, 0.25f, 0.25f, 1f);
			// The two triangles (0,1,2) and (2,1,3) share the edge from vertex 1 to vertex 2,
			// which together covers the quad.
			Blitz3D.AddTriangle(cursorSurface, 0, 1, 2);
			Blitz3D.AddTriangle(cursorSurface, 2, 1, 3);
			Blitz3D.UpdateNormals(AdventuresCore.LevelCursor);
			Blitz3D.EntityAlpha(AdventuresCore.LevelCursor, 0.5f);
			// A non-zero order takes the entity out of normal depth-sorted drawing; the mouse
			// cursor uses -51 below, so the two cursors never share an order value.
			Blitz3D.EntityOrder(AdventuresCore.LevelCursor, -50);
			// This one texture is used by both cursors; each mesh's UVs choose a different cell of
			// it.
			Texture texture = Content.MyLoadTexture("Data/Graphics/cursors.bmp", 4);
			Blitz3D.EntityTexture(AdventuresCore.LevelCursor, texture, 0, 0);
			// Both cursors start at (50, 50, 50) and stay there until other code moves them.
			Blitz3D.PositionEntity(AdventuresCore.LevelCursor, 50f, 50f, 50f, false);
            AdventuresCore.MouseCursor = Blitz3D.CreateMesh(GlobalDefines.LevelCamera);
			Surface mouseSurface = Blitz3D.CreateSurface(AdventuresCore.MouseCursor, null);
			// This quad is 2 by 2 in the camera's XY plane, and its u range of 0.75 to 1 takes the
			// top-right cell of cursors.bmp, not the cell the level cursor uses.
			Blitz3D.AddVertex(mouseSurface, -1f, 1f, 0f, 0.75f, 0f, 1f);
			Blitz3D.AddVertex(mouseSurface, 1f, 1f, 0f, 1f, 0f, 1f);
			Blitz3D.AddVertex(mouseSurface, -1f, -1f, 0f, 0.75f, 0.25f, 1f);
			Blitz3D.AddVertex(mouseSurface, 1f, -1f, 0f, 1f, 0.25f, 1f);
			Blitz3D.AddTriangle(mouseSurface, 0, 1, 2);
			Blitz3D.AddTriangle(mouseSurface, 2, 1, 3);
			Blitz3D.UpdateNormals(AdventuresCore.MouseCursor);
			Blitz3D.EntityAlpha(AdventuresCore.MouseCursor, 0.8f);
			Blitz3D.EntityOrder(AdventuresCore.MouseCursor, -51);
			// FX 1 turns on full-bright, so scene lighting does not darken the mouse cursor.
			Blitz3D.EntityFX(AdventuresCore.MouseCursor, 1);
			Blitz3D.EntityTexture(AdventuresCore.MouseCursor, texture, 0, 0);
			Blitz3D.PositionEntity(AdventuresCore.MouseCursor, 50f, 50f, 50f, false);

            //particles
            ParticlesDefine.ParticleTexture = Content.MyLoadTexture("Data/Graphics/particles.bmp", 1);

            // This progress frame, like the later ones, is skipped for RitualQuest, so that
            // episode shows no cube2 movement during loading.
            if (GlobalDefines.WAEpisode != Episodes.RitualQuest)
            {
                Blitz3D.PositionEntity(GlobalDefines.cube2, 0.2f, -1.0f, 4f, false);
                Blitz3D.RenderWorld(1f);
                Blitz3D.Flip(true);
            }

            GlobalGraphics.PopulateGlobalGraphics(1);
            
            if (GlobalDefines.WAEpisode != Episodes.Original)
            {
                GlobalDefines.GateKeyVersion = (int)GlobalDefines.WAEpisode;
            }
            else
            {
                GlobalDefines.GateKeyVersion = 1;
            }
            GlobalGraphics.ReloadColorTextures();

            //icons//trophys
            MenuDefine.IconTextureStandard = Content.MyLoadTexture("Data/Graphics/Icons-standard" + GlobalDefines.GateKeyVersion + ".bmp", 4);
            GlobalDefines.IconTextureCustom = Content.MyLoadTexture("Data/Graphics/Icons-custom.bmp", 4);

            // The switch has no default case, so an episode value not listed leaves
            // AdventureTitleBackgroundTex as it was.
            switch (GlobalDefines.WAEpisode)
            {
                case Episodes.Original:
                    AdventuresCore.AdventureTitleBackgroundTex = Content.MyLoadTexture("Data/Graphics/logos/st2.bmp", 1);
                    break;
                case Episodes.RitualQuest:
                    AdventuresCore.AdventureTitleBackgroundTex = Content.MyLoadTexture("Data/Graphics/logos/starpapera.bmp", 1);
                    break;
                case Episodes.AdventurerQuest:
                    AdventuresCore.AdventureTitleBackgroundTex = Content.MyLoadTexture("Data/Graphics/logos/starpaperb.bmp", 1);
                    break;
                case Episodes.SearchForTheSuperLilly:
                    AdventuresCore.AdventureTitleBackgroundTex = Content.MyLoadTexture("Data/Graphics/logos/starpaper.bmp", 1);
                    break;
            }

            string path = "";
            // The WA1/ subfolder applies only to level textures 0 to 7. For RitualQuest, slot 1 is
            // read from Data/LevelTextures/WA1/leveltex cave.bmp. Slots 8 to 21 and all background
            // textures are always read from Data/LevelTextures itself.
            if (GlobalDefines.WAEpisode == Episodes.RitualQuest)
            {
                path = "WA1/";
            }

            //texture
            Level.LevelTexture[0] = Content.MyLoadTexture("Data/LevelTextures/" + path + "leveltex abstract.bmp", 1025);
            // The slot numbers 0 to 21 must match the values WhichLevelTexture returns. For
            // example, "cave" gives 1, and that selects this texture.
            Level.LevelTexture[1] = Content.MyLoadTexture("Data/LevelTextures/" + path + "leveltex cave.bmp", 1025);
            Level.LevelTexture[2] = Content.MyLoadTexture("Data/LevelTextures/" + path + "leveltex cellar.bmp", 1025);
            Level.LevelTexture[3] = Content.MyLoadTexture("Data/LevelTextures/" + path + "leveltex forest.bmp", 1025);
            Level.LevelTexture[4] = Content.MyLoadTexture("Data/LevelTextures/" + path + "leveltex hills.bmp", 1025);
            Level.LevelTexture[5] = Content.MyLoadTexture("Data/LevelTextures/" + path + "leveltex snow.bmp", 1025);
            Level.LevelTexture[6] = Content.MyLoadTexture("Data/LevelTextures/" + path + "leveltex temple.bmp", 1025);
            Level.LevelTexture[7] = Content.MyLoadTexture("Data/LevelTextures/" + path + "leveltex town.bmp", 1025);
            //from episode 2
            Level.LevelTexture[8] = Content.MyLoadTexture("Data/LevelTextures/leveltex lava.bmp", 1025);
            Level.LevelTexture[9] = Content.MyLoadTexture("Data/LevelTextures/leveltex beach.bmp", 1025);
            Level.LevelTexture[10] = Content.MyLoadTexture("Data/LevelTextures/leveltex jungle.bmp", 1025);
            Level.LevelTexture[11] = Content.MyLoadTexture("Data/LevelTextures/leveltex jtemple.bmp", 1025);
            Level.LevelTexture[12] = Content.MyLoadTexture("Data/LevelTextures/leveltex wonderfalls.bmp", 1025);
            //from episode 3
            Level.LevelTexture[13] = Content.MyLoadTexture("Data/LevelTextures/leveltex cave2.bmp", 1025);
            Level.LevelTexture[14] = Content.MyLoadTexture("Data/LevelTextures/leveltex sundog.bmp", 1025);
            Level.LevelTexture[15] = Content.MyLoadTexture("Data/LevelTextures/leveltex techno.bmp", 1025);
            Level.LevelTexture[16] = Content.MyLoadTexture("Data/LevelTextures/leveltex stars.bmp", 1025);
            Level.LevelTexture[17] = Content.MyLoadTexture("Data/LevelTextures/leveltex desert.bmp", 1025);
            Level.LevelTexture[18] = Content.MyLoadTexture("Data/LevelTextures/leveltex castle.bmp", 1025);
            Level.LevelTexture[19] = Content.MyLoadTexture("Data/LevelTextures/leveltex jaava.bmp", 1025);
            Level.LevelTexture[20] = Content.MyLoadTexture("Data/LevelTextures/leveltex uo.bmp", 1025);
            Level.LevelTexture[21] = Content.MyLoadTexture("Data/LevelTextures/leveltex spooky.bmp", 1025);
            
            //background texture
            Level.BackgroundTexture1[0] = Content.MyLoadTexture("Data/LevelTextures/backgroundtex abstract1.bmp", 1025);
            // Each level style has two background textures, kept at the same index in
            // BackgroundTexture1 and BackgroundTexture2. That index is the level-texture slot, so
            // 21 is spooky in all three arrays.
            Level.BackgroundTexture2[0] = Content.MyLoadTexture("Data/LevelTextures/backgroundtex abstract2.bmp", 1025);
            Level.BackgroundTexture1[1] = Content.MyLoadTexture("Data/LevelTextures/backgroundtex cave1.bmp", 1025);
            Level.BackgroundTexture2[1] = Content.MyLoadTexture("Data/LevelTextures/backgroundtex cave2.bmp", 1025);
            Level.BackgroundTexture1[2] = Content.MyLoadTexture("Data/LevelTextures/backgroundtex cellar1.bmp", 1025);
            Level.BackgroundTexture2[2] = Content.MyLoadTexture("Data/LevelTextures/backgroundtex cellar2.bmp", 1025);
            Level.BackgroundTexture1[3] = Content.MyLoadTexture("Data/LevelTextures/backgroundtex forest1.bmp", 1025);
            Level.BackgroundTexture2[3] = Content.MyLoadTexture("Data/LevelTextures/backgroundtex forest2.bmp", 1025);
            Level.BackgroundTexture1[4] = Content.MyLoadTexture("Data/LevelTextures/backgroundtex hills1.bmp", 1025);
            Level.BackgroundTexture2[4] = Content.MyLoadTexture("Data/LevelTextures/backgroundtex hills2.bmp", 1025);
            Level.BackgroundTexture1[5] = Content.MyLoadTexture("Data/LevelTextures/backgroundtex snow1.bmp", 1025);
            Level.BackgroundTexture2[5] = Content.MyLoadTexture("Data/LevelTextures/backgroundtex snow2.bmp", 1025);
            Level.BackgroundTexture1[6] = Content.MyLoadTexture("Data/LevelTextures/backgroundtex temple1.bmp", 1025);
            Level.BackgroundTexture2[6] = Content.MyLoadTexture("Data/LevelTextures/backgroundtex temple2.bmp", 1025);
            Level.BackgroundTexture1[7] = Content.MyLoadTexture("Data/LevelTextures/backgroundtex town1.bmp", 1025);
            Level.BackgroundTexture2[7] = Content.MyLoadTexture("Data/LevelTextures/backgroundtex town2.bmp", 1025);
            //from episode 2
            Level.BackgroundTexture1[8] = Content.MyLoadTexture("Data/LevelTextures/backgroundtex lava1.bmp", 1025);
            Level.BackgroundTexture2[8] = Content.MyLoadTexture("Data/LevelTextures/backgroundtex lava2.bmp", 1025);
            Level.BackgroundTexture1[9] = Content.MyLoadTexture("Data/LevelTextures/backgroundtex beach1.bmp", 1025);
            Level.BackgroundTexture2[9] = Content.MyLoadTexture("Data/LevelTextures/backgroundtex beach2.bmp", 1025);
            Level.BackgroundTexture1[10] = Content.MyLoadTexture("Data/LevelTextures/backgroundtex jungle1.bmp", 1025);
            Level.BackgroundTexture2[10] = Content.MyLoadTexture("Data/LevelTextures/backgroundtex jungle2.bmp", 1025);
            Level.BackgroundTexture1[11] = Content.MyLoadTexture("Data/LevelTextures/backgroundtex jtemple1.bmp", 1025);
            Level.BackgroundTexture2[11] = Content.MyLoadTexture("Data/LevelTextures/backgroundtex jtemple2.bmp", 1025);
            Level.BackgroundTexture1[12] = Content.MyLoadTexture("Data/LevelTextures/backgroundtex wonderfalls1.bmp", 1025);
            Level.BackgroundTexture2[12] = Content.MyLoadTexture("Data/LevelTextures/backgroundtex wonderfalls2.bmp", 1025);
            //from episode 3
            Level.BackgroundTexture1[13] = Content.MyLoadTexture("Data/LevelTextures/backgroundtex cave21.bmp", 1025);
            Level.BackgroundTexture2[13] = Content.MyLoadTexture("Data/LevelTextures/backgroundtex cave22.bmp", 1025);
            Level.BackgroundTexture1[14] = Content.MyLoadTexture("Data/LevelTextures/backgroundtex sundog1.bmp", 1025);
            Level.BackgroundTexture2[14] = Content.MyLoadTexture("Data/LevelTextures/backgroundtex sundog2.bmp", 1025);
            Level.BackgroundTexture1[15] = Content.MyLoadTexture("Data/LevelTextures/backgroundtex techno1.bmp", 1025);
            Level.BackgroundTexture2[15] = Content.MyLoadTexture("Data/LevelTextures/backgroundtex techno2.bmp", 1025);
            Level.BackgroundTexture1[16] = Content.MyLoadTexture("Data/LevelTextures/backgroundtex stars1.bmp", 1025);
            Level.BackgroundTexture2[16] = Content.MyLoadTexture("Data/LevelTextures/backgroundtex stars2.bmp", 1025);
            Level.BackgroundTexture1[17] = Content.MyLoadTexture("Data/LevelTextures/backgroundtex desert1.bmp", 1025);
            Level.BackgroundTexture2[17] = Content.MyLoadTexture("Data/LevelTextures/backgroundtex desert2.bmp", 1025);
            Level.BackgroundTexture1[18] = Content.MyLoadTexture("Data/LevelTextures/backgroundtex castle1.bmp", 1025);
            Level.BackgroundTexture2[18] = Content.MyLoadTexture("Data/LevelTextures/backgroundtex castle2.bmp", 1025);
            Level.BackgroundTexture1[19] = Content.MyLoadTexture("Data/LevelTextures/backgroundtex jaava1.bmp", 1025);
            Level.BackgroundTexture2[19] = Content.MyLoadTexture("Data/LevelTextures/backgroundtex jaava2.bmp", 1025);
            Level.BackgroundTexture1[20] = Content.MyLoadTexture("Data/LevelTextures/backgroundtex uo1.bmp", 1025);
            Level.BackgroundTexture2[20] = Content.MyLoadTexture("Data/LevelTextures/backgroundtex uo2.bmp", 1025);
            Level.BackgroundTexture1[21] = Content.MyLoadTexture("Data/LevelTextures/backgroundtex spooky1.bmp", 1025);
            Level.BackgroundTexture2[21] = Content.MyLoadTexture("Data/LevelTextures/backgroundtex spooky2.bmp", 1025);


            //water
            Level.WaterTexture[0] = Content.MyLoadTexture("Data/LevelTextures/watertex 1.jpg", 1025);
            // Water slots 0 to 3 hold watertex 1 to 4, which matches WhichWaterTexture: "3" gives
            // index 2, the texture loaded from watertex 3.jpg.
            Level.WaterTexture[1] = Content.MyLoadTexture("Data/LevelTextures/watertex 2.jpg", 1025);
            Level.WaterTexture[2] = Content.MyLoadTexture("Data/LevelTextures/watertex 3.jpg", 1025);
            Level.WaterTexture[3] = Content.MyLoadTexture("Data/LevelTextures/watertex 4.jpg", 1025);

            //map
            //custom map pieces
            if (GlobalDefines.WAEpisode == Episodes.AdventurerQuest)
            {
                // AdventurerQuest loads nine separate pieces, mappiece0 to mappiece8. Original
                // fills the same nine slots with st2.bmp, loaded nine times, and every other
                // episode leaves MapPieceTexture untouched here.
                for (int i = 0; i <= 8; i++)
                {
                    MenuDefine.MapPieceTexture[i] = Content.MyLoadTexture("Data/Graphics/map/mappiece" + i + ".bmp", 48);
                }
            }
            else if (GlobalDefines.WAEpisode == Episodes.Original)
            {
                for (int i = 0; i <= 8; i++)
                {
                    MenuDefine.MapPieceTexture[i] = Content.MyLoadTexture("Data/Graphics/logos/st2.bmp", 1);
                }
            }

            if (GlobalDefines.WAEpisode != Episodes.RitualQuest)
            {
                Blitz3D.PositionEntity(GlobalDefines.cube2, 0.7f, -1.0f, 4f, false);
                Blitz3D.RenderWorld(1f);
                Blitz3D.Flip(true);
            }

            //adventure logo
            AdventuresCore.AdventureStartLogoTex = Content.MyLoadTexture("Data/Graphics/logos/" + Player.LogoPath, 4);
            // Only RitualQuest uses the files ending in 1 for the completed and lost logos. The
            // start logo file name comes from Player.LogoPath, which is read at this point.
            if (GlobalDefines.WAEpisode == Episodes.RitualQuest)
            {
                AdventuresCore.AdventureCompletedLogoTex = Content.MyLoadTexture("Data/Graphics/logos/AdventureCompleted1.bmp", 4);
                AdventuresCore.AdventureLostLogoTex = Content.MyLoadTexture("Data/Graphics/logos/AdventureLost1.bmp", 4);
            }
            else
            {
                AdventuresCore.AdventureCompletedLogoTex = Content.MyLoadTexture("Data/Graphics/logos/AdventureCompleted.bmp", 4);
                AdventuresCore.AdventureLostLogoTex = Content.MyLoadTexture("Data/Graphics/logos/AdventureLost.bmp", 4);
            }

            //'TITLE STAR!
            AdventuresCore.AdventureTitleStar = Content.MyLoadMesh("Data/Models/star/star.3ds", GlobalDefines.LevelCamera);
            // The star is hidden as soon as it is loaded, so it stays out of view until other code
            // shows it; its two textures are loaded separately and are not applied here.
            Blitz3D.HideEntity(AdventuresCore.AdventureTitleStar);
            AdventuresCore.AdventureTitleStarTex1 = Content.MyLoadTexture("Data/Models/star/goldstar.jpg", 1);
            AdventuresCore.AdventureTitleStarTex2 = Content.MyLoadTexture("Data/Models/star/shadowstar.jpg", 1);

            //sound
            string[] soundFXNames = GetSoundFXNames();
            // Slots 0 to 159 are read from Data/sound. Slots 160 to 186 are not loaded by this
            // method, and slots 200 to 209 come from Data/newsounds. Before slot 50 and again
            // before slot 110, a progress frame is drawn, except in RitualQuest.
            for (int i = 0; i <= 159; i++)
            {
                if (i == 50 && GlobalDefines.WAEpisode != Episodes.RitualQuest)
                {
                    Blitz3D.PositionEntity(GlobalDefines.cube2, 0.8f, -1.0f, 4f, false);
                    Blitz3D.RenderWorld(1f);
                    Blitz3D.Flip(true);
                }
                else if (i == 110 && GlobalDefines.WAEpisode != Episodes.RitualQuest)
                {
                    Blitz3D.PositionEntity(GlobalDefines.cube2, 0.9f, -1.0f, 4f, false);
                    Blitz3D.RenderWorld(1f);
                    Blitz3D.Flip(true);
                }
                string text = soundFXNames[i];
                // A "---" entry marks an empty slot, and SoundDefine.SoundFX keeps whatever value
                // it already had at that index.
                if (text != "---")
                {
                    SoundDefine.SoundFX[i] = MyLoadSound("Data/sound/" + text + ".wav");
                }
            }
            // Slots 187 to 199 are names 7 to 9 of the nineteenth block (voices/1/extra1 to
            // extra3) and the whole twentieth block, which is voices/1/hello through
            // voices/3/extra2.
            for (int j = 187; j <= 199; j++)
            {
                string text2 = soundFXNames[j];
                if (text2 != "---")
                {
                    SoundDefine.SoundFX[j] = MyLoadSound("Data/sound/" + text2 + ".wav");
                }
            }
            // The last block, slots 200 to 209, is read from Data/newsounds. Only inflate and
            // prism are real names; the other eight are "---" and are skipped.
            for (int l = 200; l <= 209; l++)
            {
                string text4 = soundFXNames[l];
                if (text4 != "---")
                {
                    SoundDefine.SoundFX[l] = MyLoadSound("Data/newsounds/" + text4 + ".wav");
                }
            }
        }

        /// <summary>
        /// Returns null after logging an error if both attempts fail, so callers must expect null
        /// slots. A failed load does not stop the loading loops.
        /// </summary>
        public static BlitzEngine.Sound MyLoadSound(string source)
        {
            Logger.Debug("Loading Sound: " + source);

            // The whole plain path, such as Data/sound/ice.wav, is passed through
            // Content.EncryptFileName, and ".wdf" is added to the result. That result is the name
            // the engine actually loads.
            string encryptedSource = Content.EncryptFileName(source) + ".wdf";
            BlitzEngine.Sound sound = Blitz3D.LoadSound(encryptedSource);
            if (sound == null)
            {
                // The retry happens only when the encrypted path still starts with data/sound/,
                // and the check ignores case. The retry keeps just the last path part and loads it
                // from data/newsounds/ instead.
                if (encryptedSource.ToLower().StartsWith("data/sound/"))
                {
                    encryptedSource = "data/newsounds/" + Path.GetFileName(encryptedSource);

                    sound = Blitz3D.LoadSound(encryptedSource);
                }
            }

            if (sound == null)
            {
                Logger.Error("Failed to load: " + source + " | " + encryptedSource);
            }

            return sound;
        }

        /// <summary>
        /// Writes the string one byte per character, then a CR LF pair, so an empty string writes
        /// only those two bytes. A null string throws at ex.Length.
        /// </summary>
        public static void MyWriteString(BlitzFile file, string ex)
        {
            // Mid counts from 1, so the loop runs from 1 to Length inclusive. Each character is
            // cast to byte, which keeps only its low 8 bits; a character above 255 is therefore
            // not written as itself.
            for (int i = 1; i <= ex.Length; i++)
            {
                Blitz3D.WriteByte(file, (byte)Blitz3D.Mid(ex, i, 1)[0]);
            }
            Blitz3D.WriteByte(file, (byte)'\r');
            Blitz3D.WriteByte(file, (byte)'\n');
        }

        /// <summary>
        /// Maps a level style name to its slot in Level.LevelTexture and the two background arrays,
        /// ignoring case: "JTemple" gives 11. Any name not listed gives -1, which callers must
        /// check before using it as an index, and a null name throws.
        /// </summary>
        public static int WhichLevelTexture(string ex)
        {
            switch (ex.ToLower())
            {
                case "abstract":
                    return 0;
                case "cave":
                    return 1;
                case "cellar":
                    return 2;
                case "forest":
                    return 3;
                case "hills":
                    return 4;
                case "snow":
                    return 5;
                case "temple":
                    return 6;
                case "town":
                    return 7;
                case "lava":
                    return 8;
                case "beach":
                    return 9;
                case "jungle":
                    return 10;
                case "jtemple":
                    return 11;
                case "wonderfalls":
                    return 12;
                case "cave2":
                    return 13;
                case "sundog":
                    return 14;
                case "techno":
                    return 15;
                case "stars":
                    return 16;
                case "desert":
                    return 17;
                case "castle":
                    return 18;
                case "jaava":
                    return 19;
                case "uo":
                    return 20;
                case "spooky":
                    return 21;
            }
            return -1;
        }

        /// <summary>
        /// Maps "1" to "4" to the water texture slots 0 to 3. Any other text gives -1; for example
        /// "5" and " 1" with a space both give -1.
        /// </summary>
        public static int WhichWaterTexture(string ex)
        {
            switch (ex.ToLower())
            {
                case "1":
                    return 0;
                case "2":
                    return 1;
                case "3":
                    return 2;
                case "4":
                    return 3;
            }
            return -1;
        }

        /// <summary>
        /// Builds the sound name table as 21 blocks of ten names. A sound's slot is its block
        /// number times ten plus its position in the block: slot 187 is block 18, position 7, which
        /// is voices/1/extra1. The loops in PreloadModels read up to slot 209, so they rely on each
        /// block adding exactly ten entries in order.
        /// </summary>
        public static string[] GetSoundFXNames()
        {
            List<string> list = new List<string>();
            list.Add(new[]
			{
				"AdventureWon1",
				"AdventureWon2",
				"---",
				"---",
				"---",
				"---",
				"---",
				"---",
				"---",
				"---"
			});
            list.Add(new[]
			{
				"pinball2",
				"pickupjewel",
				"pickupcoin2",
				"shard",
				"wakka",
				"explosion",
				"electricshock",
				"---",
				"---",
				"---"
			});
            list.Add(new[]
			{
				"ice",
				"buttonoff",
				"buttonturn",
				"buttontimer",
				"colourchange",
				"---",
				"---",
				"---",
				"ghost",
				"wraith"
			});
            list.Add(new[]
			{
				"fireon2",
				"fireduring2",
				"cageclose",
				"bridgeup",
				"bridgedown",
				"gateon1",
				"gateoff1",
				"gatedoor",
				"autodooropen",
				"autodoorclose"
			});
            list.Add(new[]
			{
				"transporter",
				"transporterflip",
				"teleport",
				"suctubein",
				"suctubeout",
				"flystop",
				"---",
				"---",
				"---",
				"---"
			});
            list.Add(new[]
			{
				"weehello1",
				"weehello2",
				"weehello3",
				"weehello4",
				"weehello5",
				"weeyes1",
				"weeyes2",
				"weeyes3",
				"weeyes4",
				"weezee"
			});
            list.Add(new[]
			{
				"weeok1",
				"weeok2",
				"weeok3",
				"weeok4",
				"weeok5",
				"weeouch1",
				"weeouch2",
				"weeouch3",
				"weebored",
				"weetired"
			});
            list.Add(new[]
			{
				"weewoo",
				"weethanks",
				"weebye",
				"weeyeay",
				"kaboom1",
				"kaboom2",
				"kaboom3",
				"kaboom4",
				"kaboom5",
				"kaboom6"
			});
            list.Add(new[]
			{
				"magiccharge",
				"magicblink2",
				"magiccast",
				"freeze",
				"freezebreak",
				"freezestinker",
				"freezechomper",
				"freezethwart",
				"spellballbounce",
				"---"
			});
            list.Add(new[]
			{
				"magicon",
				"magicoff",
				"grow",
				"floingbubble",
				"---",
				"saucerfly",
				"saucerdie",
				"lurker",
				"moobot1",
				"moobot2"
			});
            list.Add(new[]
			{
				"scritterhop",
				"chomper",
				"flowergrow",
				"flowerfire",
				"flowerhit",
				"flowerdie",
				"thwart",
				"thwartpickup",
				"splosh",
				"spikeyball"
			});
            list.Add(new[]
			{
				"brick",
				"tentacleup",
				"tentacledown",
				"trollwalk",
				"trollice",
				"crabwalk",
				"crabup",
				"crabdown",
				"bounce",
				"chomper2"
			});
            list.Add(new[]
			{
				"waterfall",
				"quack",
				"quake",
				"void",
				"bubble",
				"splash",
				"surf1",
				"surf2",
				"seagull1",
				"seagull2"
			});
            list.Add(new[]
			{
				"menuclick",
				"invenopen",
				"invenclose",
				"LoadGame",
				"SaveGame",
				"areyousure",
				"menuclick2",
				"loadinggame",
				"mystery1",
				"mystery2"
			});
            list.Add(new[]
			{
				"zbot10",
				"zbot1",
				"zbot2",
				"zbot3",
				"zbot4",
				"zbot5",
				"zbot6",
				"zbot7",
				"zbot8",
				"zbot9"
			});
            // Some names hold subfolders, such as voices/death1, and they are loaded from
            // Data/sound/voices/death1.wav.
            list.Add(new[]
			{
				"voices/death1",
				"voices/death2",
				"voices/death3",
				"voices/hot1",
				"voices/hot2",
				"lightning1",
				"lightning2",
				"lightning3",
				"zbot11",
				"zbot12"
			});
            list.Add(new[]
			{
				"lost1",
				"lost2",
				"lost3",
				"lost4",
				"start1",
				"start2",
				"start3",
				"start4",
				"start5",
				"hello"
			});
            list.Add(new[]
			{
				"ice1",
				"ice2",
				"ice3",
				"coin",
				"item",
				"item-no",
				"aha",
				"intro",
				"---",
				"---"
			});
            list.Add(new[]
			{
				"suc1",
				"suc2",
				"suc3",
				"---",
				"---",
				"---",
				"---",
				"voices/1/extra1",
				"voices/1/extra2",
				"voices/1/extra3"
			});
            list.Add(new[]
			{
				"voices/1/hello",
				"voices/1/intro",
				"voices/2/hello",
				"voices/2/intro",
				"voices/3/hello",
				"voices/3/intro",
				"voices/4/hello",
				"voices/4/coin",
				"voices/3/extra1",
				"voices/3/extra2"
			});
            // This final block fills slots 200 to 209 and is the only one read from Data/newsounds
            // by PreloadModels.
            list.Add(new[]
			{
				"inflate",
				"prism",
				"---",
				"---",
				"---",
				"---",
				"---",
				"---",
				"---",
				"---"
			});
            return list.ToArray();
        }
    }
}
