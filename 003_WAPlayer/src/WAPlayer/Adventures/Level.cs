/*
 * Reads a tile-grid level from a binary stream into fixed 100×100 per-tile arrays, builds ground
 * and water meshes from it, animates its water, and writes it back in the same layout. LoadLevel
 * runs Load, which fills the tile arrays, the global object list and the goal lighting, and
 * resolves built-in or custom textures. Create must run next: it cuts the grid into 12-tile
 * chunks, copies each chunk with a one-tile border into the shared Chunk* scratch arrays, and
 * calls CreateChunk, which stores that chunk's meshes at index CurrentLevelChunk. UpdateWater
 * later recomputes those chunk indices to move water vertices, so it depends on the order in which
 * Create builds chunks. The static camera and light members hold current and goal values that
 * ControlCamera and ControlLight step toward on each call.
 */
namespace WAPlayer.Adventures
{
	/// <summary>
	/// Handles level creation, logic, naming, and updating.
	/// </summary>
	public class Level
    {
        #region Fields

        /// <summary>
        /// Goal camera x position.
        /// </summary>
        public static float CameraAddX;

        /// <summary>
        /// Goal camera y position.
        /// </summary>
        public static float CameraAddY;

        /// <summary>
        /// Goal camera z position.
        /// </summary>
        public static float CameraAddZ;

        /// <summary>
        /// Current camera x position.
        /// </summary>
        public static float CameraAddXCurrent;

        /// <summary>
        /// Current camera y position.
        /// </summary>
        public static float CameraAddYCurrent;

        /// <summary>
        /// Current camera z position.
        /// </summary>
        public static float CameraAddZCurrent;

        /// <summary>
        /// Goal camera zoom.
        /// </summary>
        public static float CameraAddZoom;

        /// <summary>
        /// Current camera zoom.
        /// </summary>
        public static float CameraAddZoomCurrent;

        /// <summary>
        /// Timer for the current camera shake.
        /// </summary>
        public static int CameraShakeTimer;

        /// <summary>
        /// Level lighting.
        /// </summary>
        public static BlitzEngine.Entity LevelLight;

        /// <summary>
        /// Level spotlight.
        /// </summary>
        public static BlitzEngine.Entity SpotLight;

        /// <summary>
        /// Current light power.
        /// </summary>
        public static int LightRed;

        /// <summary>
        /// Current light presence.
        /// </summary>
        public static int LightGreen;

        /// <summary>
        /// Current light brightness.
        /// </summary>
        public static int LightBlue;

        /// <summary>
        /// Goal light power.
        /// </summary>
        public static int LightRedGoal;

        /// <summary>
        /// Goal light presence.
        /// </summary>
        public static int LightGreenGoal;

        /// <summary>
        /// Goal light brightness.
        /// </summary>
        public static int LightBlueGoal;

        /// <summary>
        /// The speed of light change.
        /// </summary>
        public static int LightChangeSpeed;

        /// <summary>
        /// Second goal light presence.
        /// </summary>
        public static int LightGreenGoal2;
        
        /// <summary>
        /// Second goal light brightness.
        /// </summary>
        public static int LightBlueGoal2;

        /// <summary>
        /// Current ambies darkness level.
        /// </summary>
        public static int AmbientRed;

        /// <summary>
        /// Current ambies depth.
        /// </summary>
        public static int AmbientGreen;

        /// <summary>
        /// Current ambies brightness.
        /// </summary>
        public static int AmbientBlue;

        /// <summary>
        /// Goal ambies darkness level.
        /// </summary>
        public static int AmbientRedGoal;

        /// <summary>
        /// Goal ambies depth.
        /// </summary>
        public static int AmbientGreenGoal;

        /// <summary>
        /// Goal ambies brightness.
        /// </summary>
        public static int AmbientBlueGoal;

        /// <summary>
        /// The speed of ambies change.
        /// </summary>
        public static int AmbientChangeSpeed;

        /// <summary>
        /// Second goal ambies darkness level.
        /// </summary>
        public static int AmbientRedGoal2;

        /// <summary>
        /// Second goal ambies depth.
        /// </summary>
        public static int AmbientGreenGoal2;

        /// <summary>
        /// Second goal ambies brightness.
        /// </summary>
        public static int AmbientBlueGoal2;
        
        /// <summary>
        /// The level texture name.
        /// </summary>
        public string LevelTextureName;

        /// <summary>
        /// The water texture name.
        /// </summary>
        public string WaterTextureName;

        /// <summary>
        /// The level detail.
        /// </summary>
        public int LevelDetail;

        /// <summary>
        /// The level textures.
        /// </summary>
        public static BlitzEngine.Texture[] LevelTexture = new BlitzEngine.Texture[30];

        /// <summary>
        /// The water textures.
        /// </summary>
        public static BlitzEngine.Texture[] WaterTexture = new BlitzEngine.Texture[10];

        /// <summary>
        /// The custom level textures.
        /// </summary>
        public BlitzEngine.Texture CustomLevelTexture;

        /// <summary>
        /// The custom BG1 textures.
        /// </summary>
        public BlitzEngine.Texture CustomBGTexture1;

        /// <summary>
        /// The custom BG2 textures.
        /// </summary>
        public BlitzEngine.Texture CustomBGTexture2;

        /// <summary>
        /// The background 1 textures.
        /// </summary>
        public static BlitzEngine.Texture[] BackgroundTexture1 = new BlitzEngine.Texture[30];

        /// <summary>
        /// The background 2 textures.
        /// </summary>
        public static BlitzEngine.Texture[] BackgroundTexture2 = new BlitzEngine.Texture[30];

        /// <summary>
        /// The custom level texture being used?
        /// </summary>
        public bool UseCustomLevelTexture;

        /// <summary>
        /// The custom water texture.
        /// </summary>
        public BlitzEngine.Texture CustomWaterTexture;

        /// <summary>
        /// Custom watertexture being used?
        /// </summary>
        public bool UseCustomWaterTexture;

        /// <summary>
        /// The width.
        /// </summary>
        public int LevelWidth;

        /// <summary>
        /// The height.
        /// </summary>
        public int LevelHeight;

        /// <summary>
        /// The style of the edge.
        /// </summary>
        public int LevelEdgeStyle;

        /// <summary>
        /// Level entity.
        /// </summary>
        public BlitzEngine.Entity[] LevelEntity = new BlitzEngine.Entity[200];

        /// <summary>
        /// The surface of the blitz3d mesh.
        /// </summary>
        public BlitzEngine.Surface[] LevelSurface = new BlitzEngine.Surface[200];

        /// <summary>
        /// The background entity 1 BG.
        /// </summary>
        public BlitzEngine.Entity BackgroundEntity1;

        /// <summary>
        /// The background entity 2 sky.
        /// </summary>
        public BlitzEngine.Entity BackgroundEntity2;

        /// <summary>
        /// Mesh of water.
        /// </summary>
        public BlitzEngine.Entity[] WaterEntity = new BlitzEngine.Entity[200];

        /// <summary>
        /// The surface of water.
        /// </summary>
        public BlitzEngine.Surface[] WaterSurface = new BlitzEngine.Surface[200];

        /// <summary>
        /// The direction of the water flow.
        /// </summary>
        public int WaterFlow;

        /// <summary>
        /// The water transparency.
        /// </summary>
        public bool WaterTransparent;

        /// <summary>
        /// The water glow.
        /// </summary>
        public bool WaterGlow;

        /// <summary>
        /// Level texture of the tile.
        /// </summary>
        public int[,] LevelTileTexture = new int[100, 100];

        /// <summary>
        /// Texture rotation of the tile.
        /// </summary>
        public int[,] LevelTileRotation = new int[100, 100];

        /// <summary>
        /// Level texture on the sides of the tile.
        /// </summary>
        public int[,] LevelTileSideTexture = new int[100, 100];
        
        /// <summary>
        /// Texture rotation on the sides.
        /// </summary>
        public int[,] LevelTileSideRotation = new int[100, 100];

        /// <summary>
        /// Random value of the tile.
        /// </summary>
        public float[,] LevelTileRandom = new float[100, 100];

        /// <summary>
        /// Height of the tile.
        /// </summary>
        public float[,] LevelTileHeight = new float[100, 100];

        /// <summary>
        /// Extrusion level of the tile.
        /// </summary>
        public float[,] LevelTileExtrusion = new float[100, 100];

        /// <summary>
        /// Rounding of the tile.
        /// </summary>
        public int[,] LevelTileRounding = new int[100, 100];

        /// <summary>
        /// Edge randomness of the tile.
        /// </summary>
        public int[,] LevelTileEdgeRandom = new int[100, 100];

        /// <summary>
        /// Texture of the water.
        /// </summary>
        public int[,] WaterTileTexture = new int[100, 100];

        /// <summary>
        /// Rotation of the water texture.
        /// </summary>
        public int[,] WaterTileRotation = new int[100, 100];

        /// <summary>
        /// Height of the water.
        /// </summary>
        public float[,] WaterTileHeight = new float[100, 100];

        /// <summary>
        /// Turbulence of the water.
        /// </summary>
        public float[,] WaterTileTurbulence = new float[100, 100];

        /// <summary>
        /// Turbulence of the water.
        /// </summary>
        public bool  WaterTurbulenceGlobal;

        /// <summary>
        /// Current level chunk.
        /// </summary>
        public int CurrentLevelChunk;

        /// <summary>
        /// Chunk size for multi-mesh level.
        /// </summary>
        public int ChunkSize;

        /// <summary>
        /// Chunk width for sub mesh.
        /// </summary>
        public int ChunkWidth;

        /// <summary>
        /// Chunk height for sub mesh.
        /// </summary>
        public int ChunkHeight;

        /// <summary>
        /// Chunk U for mesh.
        /// </summary>
        public float ChunkTileU;

        /// <summary>
        /// Chunk V for mesh.
        /// </summary>
        public float ChunkTileV;

        /// <summary>
        /// Chunk level texture of the tile.
        /// </summary>
        public int[,] ChunkTileTexture = new int[100, 100];

        /// <summary>
        /// Chunk texture rotation of the tile.
        /// </summary>
        public int[,] ChunkTileRotation = new int[100, 100];

        /// <summary>
        /// Chunk level texture on the sides of the tile.
        /// </summary>
        public int[,] ChunkTileSideTexture = new int[100, 100];

        /// <summary>
        /// Chunk texture rotation on the sides.
        /// </summary>
        public int[,] ChunkTileSideRotation = new int[100, 100];

        /// <summary>
        /// Chunk random value of the tile.
        /// </summary>
        public float[,] ChunkTileRandom = new float[100, 100];

        /// <summary>
        /// Chunk height of the tile.
        /// </summary>
        public float[,] ChunkTileHeight = new float[100, 100];

        /// <summary>
        /// Chunk height of the tile.
        /// </summary>
        public float[] ChunkStoredVHeight = new float[0];

        /// <summary>
        /// Chunk extrusion level of the tile.
        /// </summary>
        public float[,] ChunkTileExtrusion = new float[100, 100];

        /// <summary>
        /// Chunk rounding of the tile.
        /// </summary>
        public int[,] ChunkTileRounding = new int[100, 100];

        /// <summary>
        /// Chunk edge randomness of the tile.
        /// </summary>
        public int[,] ChunkTileEdgeRandom = new int[100, 100];

        /// <summary>
        /// Chunk texture of the water.
        /// </summary>
        public int[,] ChunkWaterTileTexture = new int[100, 100];

        /// <summary>
        /// Chunk rotation of the water texture.
        /// </summary>
        public int[,] ChunkWaterTileRotation = new int[100, 100];

        /// <summary>
        /// Chunk height of the water.
        /// </summary>
        public float[,] ChunkWaterTileHeight = new float[100, 100];

        #endregion

        #region Methods

        /// <summary>
        /// The constructor is private, so callers get a Level only through LoadLevel, which means
        /// every instance has already run Load before Create, Save or UpdateWater can touch it.
        /// </summary>
        private Level()
        {
        }

        /// <summary>
        /// Loads the level.
        /// </summary>
        /// <param name="name">Level name.</param>
        /// <param name="complete">Complete mode.</param>
        /// <param name="create">Create?</param>
        public static Level LoadLevel(string name, bool complete = false, bool create = true)
        {
            // Builds a fresh instance and parses the file into it at once. Any exception from
            // opening or reading the file reaches the caller, and by then shared static state such
            // as the camera goals and format flags may already have been reset.
            Level level = new Level();
            level.Load(name, complete, create);
            return level;
        }
        
        private void Load(string name, bool complete, bool create)
        {
	        // Load consumes the file strictly in sequence: header, tile layer, water layer,
	        // texture names, objects, lighting and music, then optional trailing blocks. Every
	        // read depends on the bytes before it, so the order of reads here must match the order
	        // of writes in Save exactly.
	        QuaveRia.Util.Logger.Info("Loading Level: " + name);
	        
			// Only the camera goal offsets are zeroed, not the current ones, so ControlCamera
			// eases the view back from whatever offset the previous level left behind.
			CameraAddZoom=0;
			CameraAddX=0;
			CameraAddY=0;
			CameraAddZ=0;

			// Both flags start false for every load and are set again only when the file shows the
			// matching marker, so nothing carries over from the previous level.
			Player.LevelFormat104 = false;
			QuaveRia.GlobalDefines.IsThereAFlipBridge = false;

			// The using block disposes the reader and the stream on every exit path, including the
			// early returns after the widescreen flag near the end.
			using (System.IO.BinaryReader file = new System.IO.BinaryReader(System.IO.File.OpenRead(name)))
			{
				// Leading values of -999 are skipped one by one, and the first other value is
				// taken as the width; a file made only of -999 values would end in an
				// EndOfStreamException.
				do {
				    LevelWidth = file.ReadInt32();
				} while (LevelWidth == -999);
				
				LevelHeight = file.ReadInt32();
				// The detail level is fixed at 4 rather than read from the file, so each tile
				// becomes a 5×5 vertex grid in CreateChunk.
				LevelDetail = 4;

				// A width of 1000 or more marks the newer layout that Save writes. For example, a
				// stored 1012 becomes width 12 with LevelFormat104 set.
				if (LevelWidth >= 1000) {
				    Player.LevelFormat104 = true;
				    LevelWidth -= 1000;
				}

				// After the marker is removed, a width still above 121 is reduced by 121, so 133
				// becomes 12; widths of 121 or less are kept.
				if (LevelWidth > 121) {
					LevelWidth -= 121;
				}

				// Tile records are stored row by row, with y outer and x inner, and each record is
				// ten 4-byte values. The arrays are fixed at 100×100, so a width or height above
				// 100 throws IndexOutOfRangeException here.
				for (int y = 0; y <= LevelHeight - 1; y++)
				{
					for (int x = 0; x <= LevelWidth - 1; x++)
					{
						LevelTileTexture[x, y] = file.ReadInt32();
						LevelTileRotation[x, y] = file.ReadInt32();
						LevelTileSideTexture[x, y] = file.ReadInt32();
						LevelTileSideRotation[x, y] = file.ReadInt32();
						LevelTileRandom[x, y] = file.ReadSingle();
						LevelTileHeight[x, y] = file.ReadSingle();
						LevelTileExtrusion[x, y] = file.ReadSingle();
						LevelTileRounding[x, y] = file.ReadInt32();
						LevelTileEdgeRandom[x, y] = file.ReadInt32();
						// Object logic is cleared for every tile now. The optional block near the
						// end of the file may fill it in later.
						AdventuresCore.LevelTileLogic[x, y] = file.ReadInt32();
						AdventuresCore.ObjectTileLogic[x, y] = 0;
					}
				}

				// The water layer comes second, in the same row order, with four 4-byte values per
				// tile. UpdateLevelFile depends on this when it skips 56 bytes per tile.
				for (int y = 0; y <= LevelHeight - 1; y++)
				{
					for (int x = 0; x <= LevelWidth - 1; x++)
					{
						WaterTileTexture[x, y] = file.ReadInt32();
						WaterTileRotation[x, y] = file.ReadInt32();
						WaterTileHeight[x, y] = file.ReadSingle();
						WaterTileTurbulence[x, y] = file.ReadSingle();
					}
				}

				WaterFlow = file.ReadInt32();
				// Both flags are stored as ints, and any nonzero value counts as true.
				WaterTransparent = (file.ReadInt32()!=0);
				WaterGlow = (file.ReadInt32()!=0);
				// Backslashes become forward slashes so the Path calls below and the texture paths
				// built from this name all use one separator.
				LevelTextureName = QuaveRia.IOExtension.ReadBlitzString (file).Replace('\\', '/');

				// Releases any custom textures this instance still holds before new ones are
				// loaded, and nulls each field so a failed load below leaves null rather than a
				// freed handle.
				if (CustomLevelTexture != null)
				{
					BlitzEngine.Blitz3D.FreeTexture (CustomLevelTexture);
					CustomLevelTexture = null;
				}

				if (CustomBGTexture1 != null)
				{
					BlitzEngine.Blitz3D.FreeTexture (CustomBGTexture1);
					CustomBGTexture1 = null;
				}

				if (CustomBGTexture2 != null)
				{
					BlitzEngine.Blitz3D.FreeTexture (CustomBGTexture2);
					CustomBGTexture2 = null;
				}

				string levelTextureName;
				UseCustomLevelTexture = false;

				// Names shorter than 14 characters are looked up as "custom". Longer ones keep
				// Length−13 characters after a 9-character prefix, dropping a 4-character suffix.
				// For the fallback name "leveltex hills.bmp" (18 characters) that gives the 5
				// characters "hills".
				if (LevelTextureName.Length < 14) {
				    levelTextureName = "custom";
				} else {
				    levelTextureName = BlitzEngine.Blitz3D.Mid (LevelTextureName, 10, LevelTextureName.Length - 9 - 4);
				}

				// A result of -1 means the preload table does not know this name. In that case a
				// custom set is loaded from Custom/LevelTextures, under the global directory or
				// under UserData when a complete custom hub is active.
				if (Core.Preload.WhichLevelTexture (levelTextureName) == -1)
				{
					string directoryName = QuaveRia.GlobalDefines.GlobalDirName;

					if (QuaveRia.GlobalDefines.CompleteCustomHub) {
					    directoryName = "UserData";
					}

					// The extension is lowercased, so ".PNG" also matches. For a recognised image
					// extension the base name is taken apart and the extension appended again to
					// each of the three file names below.
					string extension = System.IO.Path.GetExtension (LevelTextureName).ToLower();
					
					if (extension == ".dds" || extension == ".png" || extension == ".tga" || extension == ".bmp" || extension == ".jpg")
					{
						LevelTextureName = System.IO.Path.GetFileNameWithoutExtension (LevelTextureName);
						// Three files make up a custom set: "leveltex <name><ext>" for the ground,
						// and "backgroundtex <name>1<ext>" and "backgroundtex <name>2<ext>" for
						// the two background meshes Create builds when the edge style is 1.
						CustomLevelTexture = BlitzEngine.Blitz3D.LoadTexture (directoryName + "/Custom/" + "LevelTextures/leveltex " + LevelTextureName + extension, 1 + 1024);
						CustomBGTexture1 = BlitzEngine.Blitz3D.LoadTexture (directoryName + "/Custom/" + "LevelTextures/backgroundtex " + LevelTextureName + "1" + extension, 1 + 1024);
						CustomBGTexture2 = BlitzEngine.Blitz3D.LoadTexture (directoryName + "/Custom/" + "LevelTextures/backgroundtex " + LevelTextureName + "2" + extension, 1 + 1024);
					}
					else
					{
						// Without a recognised extension, the whole stored name is used and ".bmp"
						// is appended to each of the three file names.
						CustomLevelTexture = BlitzEngine.Blitz3D.LoadTexture (directoryName + "/Custom/" + "LevelTextures/leveltex " + LevelTextureName + ".bmp", 1 + 1024);
						CustomBGTexture1 = BlitzEngine.Blitz3D.LoadTexture (directoryName + "/Custom/" + "LevelTextures/backgroundtex " + LevelTextureName + "1.bmp", 1 + 1024);
						CustomBGTexture2 = BlitzEngine.Blitz3D.LoadTexture (directoryName + "/Custom/" + "LevelTextures/backgroundtex " + LevelTextureName + "2.bmp", 1 + 1024);
					}

					// The custom set is used only if all three textures loaded. Otherwise the name
					// falls back to a built-in one, and UseCustomLevelTexture stays false, so
					// Create and CreateChunk look the texture up in the preloaded arrays.
					if (CustomLevelTexture == null || CustomBGTexture1 == null || CustomBGTexture2 == null)
					{
						LevelTextureName = "leveltex hills.bmp";
					}
					else
					{
						UseCustomLevelTexture = true;
					}
				}

				// The water texture name follows the level texture name in the file. It goes
				// through the same separator change, release of the old custom texture and preload
				// lookup.
				WaterTextureName = QuaveRia.IOExtension.ReadBlitzString(file).Replace('\\', '/');

				if (CustomWaterTexture != null)
				{
					BlitzEngine.Blitz3D.FreeTexture (CustomWaterTexture);
					CustomWaterTexture = null;
				}

				string watermeshTextureName;
				UseCustomWaterTexture = false;

				if (WaterTextureName.Length < 14) {
				    watermeshTextureName = "custom";
				} else {
				    // The same substring rule as for the level texture applies: 14 or more
				    // characters keep Length−13 characters after the 9-character prefix.
				    watermeshTextureName = BlitzEngine.Blitz3D.Mid(WaterTextureName, 10, WaterTextureName.Length - 9 - 4);
				}

				// Custom water is a single "watertex <name>" file. The stored name is used as it
				// is when it ends in one of the listed extensions; otherwise ".jpg" is appended.
				if (Core.Preload.WhichWaterTexture (watermeshTextureName) == -1)
				{
					string directoryName = QuaveRia.GlobalDefines.GlobalDirName;

					if (QuaveRia.GlobalDefines.CompleteCustomHub) {
					    directoryName = "UserData";
					}

					string extension = System.IO.Path.GetExtension (WaterTextureName);
					if (extension == ".dds" || extension == ".png" || extension == ".tga" || extension == ".bmp" || extension == ".jpg") {
					    CustomWaterTexture = BlitzEngine.Blitz3D.LoadTexture (directoryName + "/Custom/" + "LevelTextures/watertex " + WaterTextureName, 1 + 1024);
					} else {
					    CustomWaterTexture = BlitzEngine.Blitz3D.LoadTexture (directoryName + "/Custom/" + "LevelTextures/watertex " + WaterTextureName + ".jpg", 1 + 1024);
					}

					// If the custom water texture did not load, the name becomes "1" and
					// UseCustomWaterTexture stays false, so CreateChunk uses a preloaded water
					// texture.
					if (CustomWaterTexture == null) {
					    WaterTextureName = "1";
					} else {
					    UseCustomWaterTexture = true;
					}
				}
				
				// The global object count is zeroed before reading. The count stored in the file
				// drives the loop, and each LoadObject call reads one object's bytes from the same
				// reader, passing complete and create through.
				QuaveRia.ObjectsWOITypeDefine.NofObjects = 0;
				int nofObjects = file.ReadInt32();
				for (int i = 0; i <= nofObjects - 1; i++) {
				    ObjectsCore.LoadObject (file, complete, create);
				}

				// These goal values are what ControlLight fades toward. The current light values
				// are not touched here, so a new level's lighting arrives gradually at the
				// configured speeds.
				LevelEdgeStyle = file.ReadInt32();
				LightRedGoal = file.ReadInt32();
				LightGreenGoal = file.ReadInt32();
				LightBlueGoal = file.ReadInt32();
				AmbientRedGoal = file.ReadInt32();
				AmbientGreenGoal = file.ReadInt32();
				AmbientBlueGoal = file.ReadInt32();
				AdventuresCore.LevelMusic = file.ReadInt32();
				AdventuresCore.LevelWeather = file.ReadInt32();

				// Files for any episode other than Episode1 carry an adventure title string. It is
				// kept only while a complete custom hub is loading the hub; otherwise it is read
				// and discarded so the reader stays aligned.
				if (QuaveRia.GlobalDefines.WAEpisode != QuaveRia.Episodes.Episode1)
				{
					if (QuaveRia.GlobalDefines.CompleteCustomHub && AdventuresCore.AdventureCurrentStatus == AdventuresCore.AdventureStates.Hub)
					{
						Menu.MenuDefine.AdventureTitle4Saving = QuaveRia.IOExtension.ReadBlitzString(file);
					}
					else
					{
						QuaveRia.IOExtension.ReadBlitzString(file);
					}
				}

				// The timer is optional. A file that ends here leaves it at 0 and skips every
				// later block, because each one checks for end of file or the timer value.
				QuaveRia.GlobalDefines.LevelTimer = 0;
				if (!QuaveRia.IOExtension.EndOfFile(file))
				{
					QuaveRia.GlobalDefines.LevelTimer = file.ReadInt32();
				}

				Player.FitForWidescreen = false;
				// A timer of -2 works as a marker. The next int is the widescreen flag: 0 or 1 is
				// used directly, and any other value falls back to the global setting. Both paths
				// return at once, so the object-logic block is not read.
				if (QuaveRia.GlobalDefines.LevelTimer == -2)
				{
					int newff = file.ReadInt32();
					
					if (newff > -1 && newff < 2)
					{
						Player.FitForWidescreen = (newff != 0);
						return;
					}
					else
					{
						Player.FitForWidescreen = Player.FitForWidescreenGlobal;
						return;
					}
				}
				else 
				{
					// Any further data is the per-tile object-logic block, in the same row order
					// as the tiles; its presence marks the newer format. Bit 2 is cleared unless
					// complete is true, so a stored 3 becomes 1 in normal play.
					if (!QuaveRia.IOExtension.EndOfFile(file))
					{
						Player.LevelFormat104 = true;
						for (int y = 0; y <= LevelHeight - 1; y++)
						{
							for (int x = 0; x <= LevelWidth - 1; x++)
							{
								AdventuresCore.ObjectTileLogic[x, y] = file.ReadInt32();
								if ((AdventuresCore.ObjectTileLogic[x, y] & 2) > 0 && !complete)
								{
									AdventuresCore.ObjectTileLogic[x, y] -= 2;
								}
							}
						}
					}
				}

				// From here on, a flag from the file applies only to newer-format Episode0 levels;
				// every other level uses the global widescreen setting.
				if (!Player.LevelFormat104 || QuaveRia.GlobalDefines.WAEpisode != QuaveRia.Episodes.Episode0)
				{
					Player.FitForWidescreen = Player.FitForWidescreenGlobal;
				}

				// After the logic block, Save may have written a -2 marker followed by the flag.
				// An int that is not -2 is consumed and ignored, and the current flag stays.
				if (!QuaveRia.IOExtension.EndOfFile(file))
				{
					if (file.ReadInt32() == -2)
					{
						int newff = file.ReadInt32();

						if (newff > -1 && newff < 2)
						{
							Player.FitForWidescreen = (newff != 0);
							return;
						}
						else
						{
							Player.FitForWidescreen = Player.FitForWidescreenGlobal;
							return;
						}
					}
				}
			}
        }

        /// <summary>
        /// Saves the level.
        /// </summary>
        /// <param name="name">File name.</param>
        public void Save(string name)
        {
	        // Writes the same sequence Load reads, with the width offset by 1000 and the
	        // object-logic block always included, so a reloaded file takes Load's newer-format
	        // path.
	        QuaveRia.Util.Logger.Info("Saving Level: " + name);
	        
			// File.Create truncates an existing file of that name, so a failure partway through
			// leaves a shortened file behind.
			using (System.IO.BinaryWriter file = new System.IO.BinaryWriter(System.IO.File.Create(name)))
			{
				// Adding 1000 to the width is the marker Load checks. A width of 12 is written as
				// 1012 and read back as 12 with LevelFormat104 set.
				file.Write(LevelWidth + 1000);
				file.Write(LevelHeight);

				// The field order and types mirror Load exactly: four ints, three floats, three
				// ints per tile. The int and float fields are 4 bytes each through
				// BinaryWriter.Write.
				for (int y = 0; y <= LevelHeight - 1; y++)
				{
					for (int x = 0; x <= LevelWidth - 1; x++)
					{
						file.Write(LevelTileTexture[x, y]);
						file.Write(LevelTileRotation[x, y]);
						file.Write(LevelTileSideTexture[x, y]);
						file.Write(LevelTileSideRotation[x, y]);
						file.Write(LevelTileRandom[x, y]);
						file.Write(LevelTileHeight[x, y]);
						file.Write(LevelTileExtrusion[x, y]);
						file.Write(LevelTileRounding[x, y]);
						file.Write(LevelTileEdgeRandom[x, y]);
						file.Write(AdventuresCore.LevelTileLogic[x, y]);
					}
				}

				for (int y = 0; y <= LevelHeight - 1; y++)
				{
					for (int x = 0; x <= LevelWidth - 1; x++)
					{
						file.Write(WaterTileTexture[x, y]);
						file.Write(WaterTileRotation[x, y]);
						file.Write(WaterTileHeight[x, y]);
						file.Write(WaterTileTurbulence[x, y]);
					}
				}

				// The two flags are written as 1 or 0 ints, matching Load's nonzero test.
				file.Write(WaterFlow);
				file.Write(WaterTransparent ? 1 : 0);
				file.Write(WaterGlow ? 1 : 0);
				QuaveRia.IOExtension.WriteBlitzString(file, LevelTextureName);
				QuaveRia.IOExtension.WriteBlitzString(file, WaterTextureName);
				// Objects come from the global GameObjects list, and the count written is
				// NofObjects, so only the first NofObjects entries are saved.
				file.Write(QuaveRia.ObjectsWOITypeDefine.NofObjects);

				for (int i = 0; i <= QuaveRia.ObjectsWOITypeDefine.NofObjects - 1; i++)
				{
					QuaveRia.ObjectsWOIType.WriteObject(file, QuaveRia.ObjectsWOITypeDefine.GameObjects[i], true);
					
					// When LevelObjectExtraStrings is set, each object is followed by 31
					// placeholder strings (j runs from 0 to 30 inclusive). UpdateLevelFile skips
					// the same 31 strings under the same setting.
					if (ObjectsCore.LevelObjectExtraStrings)
					{
						for (int j = 0; j <= 30; j++)
						{
							QuaveRia.IOExtension.WriteBlitzString(file, "BLA");
						}
					}
				}
				
				file.Write(LevelEdgeStyle);
				// The second-goal fields are written into the slots that Load reads into the
				// primary light and ambient goals, so these become the goals of the reloaded
				// level.
				file.Write(LightRedGoal2);
				file.Write(LightGreenGoal2);
				file.Write(LightBlueGoal2);
				file.Write(AmbientRedGoal2);
				file.Write(AmbientGreenGoal2);
				file.Write(AmbientBlueGoal2);
				file.Write(AdventuresCore.LevelMusic);
				file.Write(AdventuresCore.LevelWeather);

				// As in Load, only files for episodes other than Episode1 carry the title string.
				// An empty string is written when no title is set, which keeps the layout fixed.
				if (QuaveRia.GlobalDefines.WAEpisode != QuaveRia.Episodes.Episode1)
				{
					if (!string.IsNullOrEmpty(Menu.MenuDefine.AdventureTitle4Saving))
					{
						QuaveRia.IOExtension.WriteBlitzString(file, Menu.MenuDefine.AdventureTitle4Saving);
					}
					else
					{
						QuaveRia.IOExtension.WriteBlitzString(file, "");
					}
				}

				// Timers of 1,000,000,000 or more are saved as 0. The same threshold gates water
				// turbulence in UpdateWater and the spot light in ControlLight.
				if (QuaveRia.GlobalDefines.LevelTimer < 1000000000)
				{
					file.Write(QuaveRia.GlobalDefines.LevelTimer);
				}
				else
				{
					file.Write(0);
				}

				for (int y = 0; y <= LevelHeight - 1; y++)
				{
					for (int x = 0; x <= LevelWidth - 1; x++)
					{
						file.Write(AdventuresCore.ObjectTileLogic[x, y]);
					}
				}

				// Only Episode0 files end with the -2 marker and the widescreen flag, which Load's
				// final block reads back.
				if (QuaveRia.GlobalDefines.WAEpisode == QuaveRia.Episodes.Episode0)
				{
					file.Write(-2);
					file.Write(Player.FitForWidescreen ? 1 : 0);
				}
			}
        }

        /// <summary>
        /// Creates the level meshes in chunks.
        /// </summary>
        public void Create()
        {
	        // Chunks are built row by row: j over chunk rows outer, i over chunk columns inner.
	        // Chunk index k = i + j·columns, which UpdateWater recomputes as floor(x/12) +
	        // floor(y/12)·columns. For a 30-wide level, (30−1)/12 = 2, so there are three chunk
	        // columns.
	        QuaveRia.Util.Logger.Debug("Creating Level");
	        
			CurrentLevelChunk = 0;
			ChunkSize = 12;
			// The turbulence flag is cleared here and set by the copy loops if any tile has
			// positive turbulence. UpdateWater skips its vertex animation when no tile does.
			WaterTurbulenceGlobal = false;

			for (int j = 0; j <= (LevelHeight - 1) / ChunkSize; j++)
			{
				for (int i = 0; i <= (LevelWidth - 1) / ChunkSize; i++)
				{
					// Only the last chunk column can be partial. For a width of 30, 30 % 12 = 6
					// gives ChunkWidth 8: six real tiles plus one border tile on each side. Full
					// chunks are 14 wide.
					if (i == (LevelWidth - 1) / ChunkSize && LevelWidth % ChunkSize > 0)
					{
						ChunkWidth = LevelWidth % ChunkSize + 2;
					}
					else
					{
						ChunkWidth = ChunkSize + 2;
					}

					if (j == (LevelHeight - 1) / ChunkSize && LevelHeight % ChunkSize > 0)
					{
						ChunkHeight = LevelHeight % ChunkSize + 2;
					}
					else
					{
						ChunkHeight = ChunkSize + 2;
					}

					// Chunk-local index 1 is the chunk's first real tile, and indexes 0 and
					// ChunkWidth−1 are borders. At the level's outer edges the border repeats the
					// edge tile. For width 30 and i = 2, x2 = 7 maps to 24 + 8 − 3 = 29, the last
					// tile, and x2 = 1 maps to 24.
					for (int x2 = 0; x2 <= ChunkWidth - 1; x2++)
					{
						for (int y2 = 0; y2 <= ChunkHeight - 1; y2++)
						{
							int x3;
							int y3;
							if (x2 == 0 && i == 0)
							{
								x3 = i * ChunkSize;
							}
							else
							{
								if (x2 == ChunkWidth - 1 && i == (LevelWidth - 1) / ChunkSize)
								{
									x3 = i * ChunkSize + ChunkWidth - 3;
								}
								else
								{
									x3 = i * ChunkSize + x2 - 1;
								}
							}

							if (y2 == 0 && j == 0)
							{
								y3 = j * ChunkSize;
							}
							else
							{
								if (y2 == ChunkHeight - 1 && j == (LevelHeight - 1) / ChunkSize)
								{
									y3 = j * ChunkSize + ChunkHeight - 3;
								}
								else
								{
									y3 = j * ChunkSize + y2 - 1;
								}
							}

							// Every per-tile value is copied, including the neighbours, because
							// CreateChunk reads the tiles on either side when it blends heights,
							// rounds corners and builds side walls.
							ChunkTileTexture[x2, y2] = LevelTileTexture[x3, y3];
							ChunkTileRotation[x2, y2] = LevelTileRotation[x3, y3];
							ChunkTileSideTexture[x2, y2] = LevelTileSideTexture[x3, y3];
							ChunkTileSideRotation[x2, y2] = LevelTileSideRotation[x3, y3];
							ChunkTileRandom[x2, y2] = LevelTileRandom[x3, y3];
							ChunkTileExtrusion[x2, y2] = LevelTileExtrusion[x3, y3];
							ChunkTileRounding[x2, y2] = LevelTileRounding[x3, y3];
							ChunkTileEdgeRandom[x2, y2] = LevelTileEdgeRandom[x3, y3];
							ChunkTileHeight[x2, y2] = LevelTileHeight[x3, y3];
							ChunkWaterTileTexture[x2, y2] = WaterTileTexture[x3, y3];
							ChunkWaterTileRotation[x2, y2] = WaterTileRotation[x3, y3];
							ChunkWaterTileHeight[x2, y2] = WaterTileHeight[x3, y3];

							if (WaterTileTurbulence[x3, y3] > 0)
							{
								WaterTurbulenceGlobal = true;
							}

							// A negative water texture means the tile has no water. Its water
							// height is set to −10, so the quad CreateChunk still builds sits far
							// below the ground.
							if (ChunkWaterTileTexture[x2, y2] < 0)
							{
								ChunkWaterTileHeight[x2, y2] = -10;
							}
						}
					}

					// The origin passed is one less than the chunk's first tile, because
					// CreateChunk adds the local index, which starts at 1 for real tiles.
					CreateChunk(i * ChunkSize - 1, j * ChunkSize - 1);
					CurrentLevelChunk++;
				}
			}
	        
			int addXEdge;
			int addYEdge;
			// Edge style 1 adds two background meshes around the level. Styles 2 and 3 add a ring
			// of border chunks built from clamped edge tiles. Any other style adds no extra
			// geometry.
			switch (LevelEdgeStyle)
			{
				case 1:
					addXEdge = 0;
					addYEdge = 0;
					// In widescreen the side strips extend 2 units further out, and their U range
					// grows by 4.
					if (QuaveRia.GlobalDefines.Widescreen)
					{
						addXEdge = 2;
						addYEdge = addXEdge * 2;
					}

					//CREATING BACKGROUND (BACKGROUND 1)
					BackgroundEntity1 = BlitzEngine.Blitz3D.CreateMesh (null);
					BlitzEngine.Surface surface3 = BlitzEngine.Blitz3D.CreateSurface (BackgroundEntity1, null);

					//VERTEX1
					BlitzEngine.Blitz3D.AddVertex (surface3, -10 - addXEdge, 1, 10, 0, 0, 1);
					BlitzEngine.Blitz3D.AddVertex (surface3, LevelWidth + 10 + addXEdge, 1, 10, LevelWidth + 20 + addYEdge, 0, 1);
					BlitzEngine.Blitz3D.AddVertex (surface3, -10 - addXEdge, 1, 0, 0, 10, 1);

					BlitzEngine.Blitz3D.AddVertex (surface3, LevelWidth + 10 + addXEdge, 1, 0, LevelWidth + 20 + addYEdge, 10, 1);
					BlitzEngine.Blitz3D.AddTriangle (surface3, 0, 1, 2);
					BlitzEngine.Blitz3D.AddTriangle (surface3, 2, 1, 3);

					//VERTEX2
					BlitzEngine.Blitz3D.AddVertex (surface3, -10 - addXEdge, 1, -LevelHeight, 0, 0, 1);
					BlitzEngine.Blitz3D.AddVertex (surface3, LevelWidth + 10 + addXEdge, 1, -LevelHeight, LevelWidth + 20 + addYEdge, 0, 1);
					BlitzEngine.Blitz3D.AddVertex (surface3, -10 - addXEdge, 1, -LevelHeight - 10, 0, 10, 1);
					BlitzEngine.Blitz3D.AddVertex (surface3, LevelWidth + 10 + addXEdge, 1, -LevelHeight - 10, LevelWidth + 20 + addYEdge, 10, 1);
					BlitzEngine.Blitz3D.AddTriangle (surface3, 4, 5, 6);
					BlitzEngine.Blitz3D.AddTriangle (surface3, 6, 5, 7);

					//VERTEX3
					BlitzEngine.Blitz3D.AddVertex (surface3, -10 - addXEdge, 1, 0, 0, 0, 1);
					BlitzEngine.Blitz3D.AddVertex (surface3, 0, 1, 0, 10 + addXEdge, 0, 1);
					BlitzEngine.Blitz3D.AddVertex (surface3, -10 - addXEdge, 1, -LevelHeight, 0, LevelHeight, 1);
					BlitzEngine.Blitz3D.AddVertex (surface3, 0, 1, -LevelHeight, 10 + addXEdge, LevelHeight, 1);
					BlitzEngine.Blitz3D.AddTriangle (surface3, 8, 9, 10);
					BlitzEngine.Blitz3D.AddTriangle (surface3, 10, 9, 11);

					//VERTEX4
					BlitzEngine.Blitz3D.AddVertex (surface3, LevelWidth, 1, 0, 0, 0, 1);
					BlitzEngine.Blitz3D.AddVertex (surface3, LevelWidth + 10 + addXEdge, 1, 0, 10 + addXEdge, 0, 1);
					BlitzEngine.Blitz3D.AddVertex (surface3, LevelWidth, 1, -LevelHeight, 0, LevelHeight, 1);
					BlitzEngine.Blitz3D.AddVertex (surface3, LevelWidth + 10 + addXEdge, 1, -LevelHeight, 10 + addXEdge, LevelHeight, 1);
					BlitzEngine.Blitz3D.AddTriangle (surface3, 12, 13, 14);
					BlitzEngine.Blitz3D.AddTriangle (surface3, 14, 13, 15);

					BlitzEngine.Blitz3D.UpdateNormals (BackgroundEntity1);

					// This is the same substring rule as in Load, used to index the preloaded
					// background arrays when no custom set is in use.
					string levelTextureName2 = BlitzEngine.Blitz3D.Mid (LevelTextureName, 10, LevelTextureName.Length - 9 - 4);
					if (UseCustomLevelTexture)
					{
						BlitzEngine.Blitz3D.EntityTexture (BackgroundEntity1, CustomBGTexture1, 0, 0);
					}
					else
					{
						BlitzEngine.Blitz3D.EntityTexture (BackgroundEntity1, BackgroundTexture1[Core.Preload.WhichLevelTexture(levelTextureName2)], 0, 0);
					}

					//CREATING BACKGROUND (BACKGROUND 2)
					BackgroundEntity2 = BlitzEngine.Blitz3D.CreateMesh(null);
					BlitzEngine.Surface surface4 = BlitzEngine.Blitz3D.CreateSurface(BackgroundEntity2, null);

					//VERTEX1
					BlitzEngine.Blitz3D.AddVertex (surface4, 0, 1, 0, 0, 0, 1);
					BlitzEngine.Blitz3D.AddVertex (surface4, LevelWidth, 1, 0, LevelWidth, 0, 1);
					BlitzEngine.Blitz3D.AddVertex (surface4, 0, 0, 0, 0, 1, 1);
					BlitzEngine.Blitz3D.AddVertex (surface4, LevelWidth, 0, 0, LevelWidth, 1, 1);
					BlitzEngine.Blitz3D.AddTriangle (surface4, 0, 1, 2);
					BlitzEngine.Blitz3D.AddTriangle (surface4, 2, 1, 3);

					//VERTEX2
					BlitzEngine.Blitz3D.AddVertex (surface4, LevelWidth, 1, 0, 0, 0, 1);
					BlitzEngine.Blitz3D.AddVertex (surface4, LevelWidth, 1, -LevelHeight, LevelHeight, 0, 1);
					BlitzEngine.Blitz3D.AddVertex (surface4, LevelWidth, 0, 0, 0, 1, 1);
					BlitzEngine.Blitz3D.AddVertex (surface4, LevelWidth, 0, -LevelHeight, LevelHeight, 1, 1);
					BlitzEngine.Blitz3D.AddTriangle (surface4, 4, 5, 6);
					BlitzEngine.Blitz3D.AddTriangle (surface4, 6, 5, 7);

					//VERTEX3
					BlitzEngine.Blitz3D.AddVertex (surface4, LevelWidth, 1, -LevelHeight, 0, 0, 1);
					BlitzEngine.Blitz3D.AddVertex (surface4, 0, 1, -LevelHeight, LevelWidth, 0, 1);
					BlitzEngine.Blitz3D.AddVertex (surface4, LevelWidth, 0, -LevelHeight, 0, 1, 1);
					BlitzEngine.Blitz3D.AddVertex (surface4, 0, 0, -LevelHeight, LevelWidth, 1, 1);
					BlitzEngine.Blitz3D.AddTriangle (surface4, 8, 9, 10);
					BlitzEngine.Blitz3D.AddTriangle (surface4, 10, 9, 11);

					//VERTEX4
					BlitzEngine.Blitz3D.AddVertex (surface4, 0, 1, -LevelHeight, 0, 0, 1);
					BlitzEngine.Blitz3D.AddVertex (surface4, 0, 1, 0, LevelHeight, 0, 1);
					BlitzEngine.Blitz3D.AddVertex (surface4, 0, 0, -LevelHeight, 0, 1, 1);
					BlitzEngine.Blitz3D.AddVertex (surface4, 0, 0, 0, LevelHeight, 1, 1);
					BlitzEngine.Blitz3D.AddTriangle (surface4, 12, 13, 14);
					BlitzEngine.Blitz3D.AddTriangle (surface4, 14, 13, 15);

					BlitzEngine.Blitz3D.UpdateNormals (BackgroundEntity2);
					if (UseCustomLevelTexture)
					{
						BlitzEngine.Blitz3D.EntityTexture (BackgroundEntity2, CustomBGTexture2, 0, 0);
					}
					else
					{
						BlitzEngine.Blitz3D.EntityTexture (BackgroundEntity2, BackgroundTexture2[Core.Preload.WhichLevelTexture(levelTextureName2)], 0, 0);
					}

					break;
				case 2:
				case 3:
				
					// Style 3, or widescreen with style 2, adds a second ring column on each side.
					// UpdateWater's edgeColumns of 1 or 2 must match this count.
					addXEdge = 0;
					if (QuaveRia.GlobalDefines.Widescreen || LevelEdgeStyle == 3)
					{
						addXEdge = 1;
					}

					// This loop walks the chunk grid enlarged by one ring and builds only the ring
					// positions, because the interior chunks already exist. The resulting order
					// is: top row, then for each chunk row its left ring chunks followed by its
					// right ones, then the bottom row. UpdateWater's MeshNumber formula assumes
					// this order.
					for (int y = -1; y <= (LevelHeight - 1) / ChunkSize + 1; y++)
					{
						for (int x = -1 - addXEdge; x <= (LevelWidth - 1) / ChunkSize + 1 + addXEdge; x++)
						{
							if (y == -1 || x <= -1 || y == (LevelHeight - 1) / ChunkSize + 1 || x >= (LevelWidth - 1) / ChunkSize + 1)
							{
								int addX = 0;
								int addY = 0;

								// Bottom and right ring chunks are pulled back so they start right
								// after the last row or column. With a height of 30 and three
								// chunk rows, addY = 30 − 36 = −6, which gives an origin of 29 so
								// local row 1 lands on row 30.
								if (y == (LevelHeight - 1) / ChunkSize + 1)
								{
									addY = LevelHeight - ChunkSize * y;
								}

								if (x >= (LevelWidth - 1) / ChunkSize + 1)
								{
									addX = LevelWidth - ChunkSize * ((LevelWidth - 1) / ChunkSize + 1);
								}

								// A ring chunk above or below the last partial column takes that
								// column's partial width. Side ring chunks are full 12-tile
								// chunks.
								if (x == (LevelWidth - 1) / ChunkSize && LevelWidth % ChunkSize > 0)
								{
									ChunkWidth = LevelWidth % ChunkSize + 2;
								}
								else
								{
									ChunkWidth = ChunkSize + 2;
								}

								if (y == (LevelHeight - 1) / ChunkSize && LevelHeight % ChunkSize > 0)
								{
									ChunkHeight = LevelHeight % ChunkSize + 2;
								}
								else
								{
									ChunkHeight = ChunkSize + 2;
								}

								for (int x2 = 0; x2 < ChunkWidth; x2++)
								{
									for (int y2 = 0; y2 < ChunkHeight; y2++)
									{
										int x3;
										int y3;

										if (x2 == 0 && x == 0)
										{
											x3 = x * ChunkSize;
										}
										else if (x2 == ChunkWidth - 1 && x == (LevelWidth - 1) / ChunkSize)
										{
											x3 = x * ChunkSize + ChunkWidth - 3;
										}
										else
										{
											x3 = x * ChunkSize + (x2) - 1;
										}

										if (y2 == 0 && y == 0)
										{
											y3 = y * ChunkSize;
										}
										else if (y2 == ChunkHeight - 1 && y == (LevelHeight - 1) / ChunkSize)
										{
											y3 = y * ChunkSize + ChunkHeight - 3;
										}
										else
										{
											y3 = y * ChunkSize + (y2) - 1;
										}

										// Indices outside the level are clamped to the nearest
										// edge tile, so ring chunks repeat the outermost row or
										// column. For example, −5 becomes 0.
										if (x3 < 0)
										{
											x3 = 0;
										}
										else if (x3 > LevelWidth - 1)
										{
											x3 = LevelWidth - 1;
										}

										if (y3 < 0)
										{
											y3 = 0;
										}
										else if (y3 > LevelHeight - 1)
										{
											y3 = LevelHeight - 1;
										}
										
										ChunkTileTexture[x2, y2] = LevelTileTexture[x3, y3];
										ChunkTileRotation[x2, y2] = LevelTileRotation[x3, y3];
										ChunkTileSideTexture[x2, y2] = LevelTileSideTexture[x3, y3];
										ChunkTileSideRotation[x2, y2] = LevelTileSideRotation[x3, y3];
										ChunkTileRandom[x2, y2] = LevelTileRandom[x3, y3];
										ChunkTileExtrusion[x2, y2] = LevelTileExtrusion[x3, y3];
										ChunkTileRounding[x2, y2] = LevelTileRounding[x3, y3];
										ChunkTileEdgeRandom[x2, y2] = LevelTileEdgeRandom[x3, y3];
										ChunkTileHeight[x2, y2] = LevelTileHeight[x3, y3];
										ChunkWaterTileTexture[x2, y2] = WaterTileTexture[x3, y3];
										ChunkWaterTileRotation[x2, y2] = WaterTileRotation[x3, y3];
										ChunkWaterTileHeight[x2, y2] = WaterTileHeight[x3, y3];

										if (WaterTileTurbulence[x3, y3] > 0)
										{
											WaterTurbulenceGlobal = true;
										}

										if (ChunkWaterTileTexture[x2, y2] < 0)
										{
											ChunkWaterTileHeight[x2, y2] = -10;
										}
									}
								}

								// CurrentLevelChunk keeps counting after the interior chunks, so
								// ring chunks occupy indices columns·rows upward. All of them
								// share the 200-entry entity and surface arrays.
								CreateChunk(x * ChunkSize + addX - 1, y * ChunkSize + addY - 1);
								CurrentLevelChunk++;
							}
						}
					}
				
					break;
			}
        }

        private void CreateChunk(int ChunkX, int ChunkZ)
        {
	        // The ground mesh is built in passes over the same vertices: a flat grid per tile,
	        // random bumps, smoothed tile heights, extrusion, corner rounding and edge jitter,
	        // then side walls appended after all grid vertices, and finally the water quads on a
	        // separate mesh.
	        QuaveRia.Util.Logger.Debug("Creating Level Chunk: " + ChunkX + ", " + ChunkZ);
	        
			// CREATES THE ORIGINAL TILE
			LevelEntity[CurrentLevelChunk] = BlitzEngine.Blitz3D.CreateMesh (null);
			LevelSurface[CurrentLevelChunk] = BlitzEngine.Blitz3D.CreateSurface (LevelEntity[CurrentLevelChunk], null);
			BlitzEngine.Surface surface = LevelSurface[CurrentLevelChunk];

			// Only real tiles (local 1 to size−2) get geometry. Each tile adds (LevelDetail+1)²
			// vertices, row y2 outer and column x2 inner, which is the layout GetVertex assumes.
			for (int y=1; y<=ChunkHeight-2; y++){
				for (int x=1; x<=ChunkWidth-2; x++){
					for (int y2=0; y2<=LevelDetail; y2++){
						for (int x2=0; x2<=LevelDetail; x2++){
                            float addX = 0;
                            float addY = 0;
                            float addZ = 0;
                            float scaleX = 0;

                            // The left (x2 = 0) and top (y2 = 0) edges of each tile are nudged
                            // 0.005 outward, so adjacent tile grids overlap slightly. scaleX and
                            // addZ remain 0, which puts every vertex at height 0 before the later
                            // passes.
                            if (y2 == 0 || y2 == LevelDetail || x2 == 0 || x2 == LevelDetail)
							{
								if (x2 == 0){
									addX = -0.005f;
								}

								if (y2 == 0){
									addY = 0.005f;
								}

								scaleX = 0;
							}
							
							CalculateUV(ChunkTileTexture[x, y], x2, y2, ChunkTileRotation[x, y], 8);
							// World x is ChunkX + x + x2/LevelDetail, and z is the negated row
							// position, so level rows run toward negative z. With LevelDetail 4,
							// x2 = 2 adds 0.5.
							BlitzEngine.Blitz3D.AddVertex(surface, ChunkX+x+((float)(x2)/LevelDetail)+addX, scaleX+addZ, -(ChunkZ+y+((float)(y2)/LevelDetail))+addY, ChunkTileU, ChunkTileV, 1);
						}
					}

					// Two triangles per sub-square, 32 per tile at detail 4. Here x2 is passed as
					// GetVertex's row and y2 as its column.
					for (int x2=0; x2<=LevelDetail-1; x2++){
						for (int y2=0; y2<=LevelDetail-1; y2++){
							BlitzEngine.Blitz3D.AddTriangle(surface, GetVertex(x, y, y2, x2), GetVertex(x, y, y2+1, x2), GetVertex(x, y, y2, x2+1));
							BlitzEngine.Blitz3D.AddTriangle(surface, GetVertex(x, y, y2+1, x2), GetVertex(x, y, y2+1, x2+1), GetVertex(x, y, y2, x2+1));
						}
					}
				}
			}

			//MORPHING THE MESH
			for (int y=1; y<=ChunkHeight-2; y++){
				for (int x=1; x<=ChunkWidth-2; x++){
					for (int y2=0; y2<=LevelDetail; y2++){
						for (int x2=0; x2<=LevelDetail; x2++){
							float newY;
							// In these calls y2 is the column and x2 the row (see GetVertex). So
							// x2 == 0 is the top edge and reads the tile above (y−1), and y2 == 0
							// is the left edge and reads x−1. A corner reads the four tiles that
							// meet there, so the duplicated vertex of each neighbouring tile gets
							// the same inputs.
							if (y2 == 0 && x2 == 0){
								newY = AdventuresCore.Minimum4(ChunkTileRandom[x - 1, y - 1], ChunkTileRandom[x, y - 1], ChunkTileRandom[x - 1, y], ChunkTileRandom[x, y]);
							} else if (x2 == 0 && y2 == LevelDetail){
								newY = AdventuresCore.Minimum4(ChunkTileRandom[x + 1, y - 1], ChunkTileRandom[x, y - 1], ChunkTileRandom[x + 1, y], ChunkTileRandom[x, y]);
							} else if (x2 == LevelDetail && y2 == 0){
								newY = AdventuresCore.Minimum4(ChunkTileRandom[x - 1, y + 1], ChunkTileRandom[x - 1, y], ChunkTileRandom[x, y + 1], ChunkTileRandom[x, y]);
							} else if (y2 == LevelDetail && x2 == LevelDetail){
								newY = AdventuresCore.Minimum4(ChunkTileRandom[x + 1, y + 1], ChunkTileRandom[x, y + 1], ChunkTileRandom[x + 1, y], ChunkTileRandom[x, y]);
							} else if (x2 == 0){
								newY = AdventuresCore.Minimum2(ChunkTileRandom[x, y - 1], ChunkTileRandom[x, y]);
							} else if (x2 == LevelDetail){
								newY = AdventuresCore.Minimum2(ChunkTileRandom[x, y + 1], ChunkTileRandom[x, y]);
							} else if (y2 == 0){
								newY = AdventuresCore.Minimum2(ChunkTileRandom[x - 1, y], ChunkTileRandom[x, y]);
							} else if (y2 == LevelDetail){
								newY = AdventuresCore.Minimum2(ChunkTileRandom[x + 1, y], ChunkTileRandom[x, y]);
							} else {
								newY = ChunkTileRandom[x, y];
							}

							int newVertex = GetVertex(x,y,y2,x2);
							// On tile edges LevelVertexRandom depends only on the distance from
							// the centre column and row, so mirrored edge points on adjacent tiles
							// get the same factor and seams stay closed. Interior points get a
							// fresh random factor.
							float calculatedValue = newY * LevelVertexRandom(y2, x2);
							BlitzEngine.Blitz3D.VertexCoords(surface, newVertex, BlitzEngine.Blitz3D.VertexX(surface, newVertex), BlitzEngine.Blitz3D.VertexY(surface, newVertex) + calculatedValue, BlitzEngine.Blitz3D.VertexZ(surface, newVertex));
						}
					}
				}
			}

			//BEFORE EXTRUSION : HEIGHT EXTENSION
			if (LevelDetail >= 2 && QuaveRia.GameMath.Floor(LevelDetail / 2f) * 2f == LevelDetail){
				// One row of stored middle-row heights, indexed x·(LevelDetail+1)+column, is
				// carried from each tile row to the next to interpolate vertically.
				float[] storedVValues = new float[ChunkWidth * (LevelDetail+1) + 1];

				for (int y=0; y<=ChunkHeight-1; y++){
					for (int x=0; x<=ChunkWidth-1; x++){
						for (int y2=0; y2<=LevelDetail; y2++){
							float newTileHeight;

							// Heights are blended horizontally along each tile's middle row. With
							// a left neighbour at 0, this tile at 2 and detail 4, columns 0, 1 and
							// 2 get 1, 1.5 and 2, so tile edges sit at the midpoint between
							// neighbours. Missing neighbours at chunk borders count as 0.
							if (y2<LevelDetail/2){
								float tileAddYOld;

								if (x != 0){
									tileAddYOld = ChunkTileHeight[x - 1, y];
								} else {
									tileAddYOld = 0;
								}

								newTileHeight = tileAddYOld + (ChunkTileHeight[x, y] - tileAddYOld) * (y2 + (float)LevelDetail / 2) / LevelDetail;
							} else {
								float tileAddYOld2;

								if (x != ChunkWidth - 1){
									tileAddYOld2 = ChunkTileHeight[x + 1, y];
								} else {
									tileAddYOld2 = 0;
								}

								newTileHeight = ChunkTileHeight[x, y] + (tileAddYOld2 - ChunkTileHeight[x, y]) * (y2 - (LevelDetail / 2)) / LevelDetail;
							}
							
							// Border tiles only feed neighbouring values. Vertices are moved only
							// on real tiles, and heights are added to the Y the bump pass already
							// set.
							if (x > 0 && y > 0 && x < ChunkWidth - 1 && y < ChunkHeight - 1){
								int newVertex2 = GetVertex(x, y, y2, LevelDetail / 2);
								BlitzEngine.Blitz3D.VertexCoords(surface, newVertex2, BlitzEngine.Blitz3D.VertexX(surface, newVertex2), BlitzEngine.Blitz3D.VertexY(surface, newVertex2) + newTileHeight, BlitzEngine.Blitz3D.VertexZ(surface, newVertex2));
							}
							
							// From the second row onward, the lower half of the tile above (rows
							// above the middle up to LevelDetail) and the upper half of this tile
							// (rows 0 to LevelDetail/2−1) are filled by blending between the
							// stored middle-row value above and this row's value; the shared edge
							// lands at their midpoint.
							if (y > 0){
								for (int x2=LevelDetail / 2 + 1; x2<=LevelDetail; x2++){
									float oldY = storedVValues[x * (LevelDetail + 1) + y2];

									float newTileHeight2 = oldY + (newTileHeight - oldY) * (x2 - LevelDetail / 2) / LevelDetail;
									if (x > 0 && y > 1 && x < ChunkWidth - 1){
										int newVertex3 = GetVertex(x, y - 1, y2, x2);
										BlitzEngine.Blitz3D.VertexCoords(surface, newVertex3, BlitzEngine.Blitz3D.VertexX(surface, newVertex3), BlitzEngine.Blitz3D.VertexY(surface, newVertex3) + newTileHeight2, BlitzEngine.Blitz3D.VertexZ(surface, newVertex3));
									}
								}

								for (int y3=0; y3<=LevelDetail / 2 - 1; y3++){
									float oldY2 = storedVValues[x * (LevelDetail + 1) + y2];

									float newHeight3 = oldY2 + (newTileHeight - oldY2) * (y3 + (LevelDetail / 2)) / LevelDetail;
									if (x > 0 && y > 0 && x < ChunkWidth - 1 && y < ChunkHeight - 1){
										int newVertex4 = GetVertex(x, y, y2, y3);
										BlitzEngine.Blitz3D.VertexCoords(surface, newVertex4, BlitzEngine.Blitz3D.VertexX(surface, newVertex4), BlitzEngine.Blitz3D.VertexY(surface, newVertex4) + newHeight3, BlitzEngine.Blitz3D.VertexZ(surface, newVertex4));
									}
								}
							}

							// This value is stored only after both vertical blends, so the blends
							// read the previous row's value for this column.
							storedVValues[x * (LevelDetail + 1) + y2] = newTileHeight;
						}
					}
				}
			}

			//EXTRUSION
			for (int y=1; y<=ChunkHeight-2; y++){
				for (int x=1; x<=ChunkWidth-2; x++){
					for (int y2=0; y2<=LevelDetail; y2++){
						for (int x2=0; x2<=LevelDetail; x2++){
							int newVertex5 = GetVertex(x, y, x2, y2);
							BlitzEngine.Blitz3D.VertexCoords(surface, newVertex5, BlitzEngine.Blitz3D.VertexX(surface, newVertex5), BlitzEngine.Blitz3D.VertexY(surface, newVertex5) + ChunkTileExtrusion[x, y], BlitzEngine.Blitz3D.VertexZ(surface, newVertex5));
						}
					}
				}
			}

			//EXTRUSION : BORDER ROUNDING
			for (int y=1; y<=ChunkHeight-2; y++){
				for (int x=1; x<=ChunkWidth-2; x++){
					// Rounding applies only to an outer corner, where this tile is higher than
					// both neighbours on that side and those two neighbours are level with each
					// other. Each of the four blocks handles one corner quadrant and moves only x
					// and z.
					if (ChunkTileRounding[x, y] == 1){
						if (((ChunkTileExtrusion[x ,y] > ChunkTileExtrusion[x+1, y]) && 
							(ChunkTileExtrusion[x ,y] > ChunkTileExtrusion[x, y-1]) && 
							(ChunkTileExtrusion[x+1 ,y] == ChunkTileExtrusion[x, y-1]))){

							for (int y2=LevelDetail / 2 + 1; y2<=LevelDetail; y2++){
								for (int x2=LevelDetail / 2 + 1; x2<=LevelDetail; x2++){

									// The offsets in the corner quadrant, scaled to 0–1, give a
									// direction, and Maximum2 of the two indices gives a ring
									// radius value2. value2x and value2z put the point on a circle
									// of that radius along the same direction. At the corner
									// (4,4), radius 1 puts the vertex about 0.354 from the tile
									// centre on each axis instead of 0.5.
									int vertexValue = GetVertex(x, y, y2, LevelDetail - x2);
									float value1x = ((float)(y2 - LevelDetail / 2) / (float)(LevelDetail / 2));
									float value1y = ((float)(x2 - LevelDetail / 2) / (float)(LevelDetail / 2));
									float value1z = ((AdventuresCore.Maximum2(y2, x2) - LevelDetail / 2) / (LevelDetail / 2));
									
									float value2x = value1z / (float)System.Math.Sqrt(1 + (System.Math.Pow(value1y, 2) / System.Math.Pow(value1x, 2)));
									float value2z = (float)System.Math.Sqrt(System.Math.Pow(value1z, 2) - System.Math.Pow(value2x, 2));
									
									BlitzEngine.Blitz3D.VertexCoords(surface, vertexValue, ChunkX + x + 0.5f + (value2x / 2f), BlitzEngine.Blitz3D.VertexY(surface, vertexValue), -(ChunkZ + y + 0.5f - (value2z / 2)));
								}
							}
						}

						if (((ChunkTileExtrusion[x ,y] > ChunkTileExtrusion[x+1, y]) && 
							(ChunkTileExtrusion[x ,y] > ChunkTileExtrusion[x, y+1]) && 
							(ChunkTileExtrusion[x+1 ,y] == ChunkTileExtrusion[x, y+1]))){

							for (int y2=LevelDetail / 2 + 1; y2<=LevelDetail; y2++){
								for (int x2=LevelDetail / 2 + 1; x2<=LevelDetail; x2++){

									int vertexValue2 = GetVertex(x, y, y2, x2);
									float value1x2 = ((float)(y2 - LevelDetail / 2) / (float)(LevelDetail / 2));
									float value1y2 = ((float)(x2 - LevelDetail / 2) / (float)(LevelDetail / 2));
									float value1z2 = ((AdventuresCore.Maximum2(y2, x2) - LevelDetail / 2) / (LevelDetail / 2));

									float value2x2 = value1z2 / (float)System.Math.Sqrt(1 + (System.Math.Pow(value1y2, 2) / System.Math.Pow(value1x2, 2)));
									float value2z2 = (float)System.Math.Sqrt(System.Math.Pow(value1z2, 2) - System.Math.Pow(value2x2, 2));

									BlitzEngine.Blitz3D.VertexCoords(surface, vertexValue2, ChunkX + x + 0.5f + (value2x2 / 2f), BlitzEngine.Blitz3D.VertexY(surface, vertexValue2), -(ChunkZ + y + 0.5f + (value2z2 / 2)));
								}
							}
						}

						if (((ChunkTileExtrusion[x ,y] > ChunkTileExtrusion[x-1, y]) && 
							(ChunkTileExtrusion[x ,y] > ChunkTileExtrusion[x, y+1]) && 
							(ChunkTileExtrusion[x-1 ,y] == ChunkTileExtrusion[x, y+1]))){

							for (int y2=LevelDetail / 2 + 1; y2<=LevelDetail; y2++){
								for (int x2=LevelDetail / 2 + 1; x2<=LevelDetail; x2++){

									int vertexValue3 = GetVertex(x, y, LevelDetail - y2, x2);
									float value1x3 = ((float)(y2 - LevelDetail / 2) / (float)(LevelDetail / 2));
									float value1y3 = ((float)(x2 - LevelDetail / 2) / (float)(LevelDetail / 2));
									float value1z3 = (AdventuresCore.Maximum2(y2, x2) - LevelDetail / 2) / (LevelDetail / 2);

									float value2x3 = value1z3 / (float)System.Math.Sqrt(1 + (System.Math.Pow(value1y3, 2) / System.Math.Pow(value1x3, 2)));
									float value2z3 = (float)System.Math.Sqrt(System.Math.Pow(value1z3, 2) - System.Math.Pow(value2x3, 2));
									BlitzEngine.Blitz3D.VertexCoords(surface, vertexValue3, ChunkX + x + 0.5f - (value2x3 / 2f), BlitzEngine.Blitz3D.VertexY(surface, vertexValue3), -(ChunkZ + y + 0.5f + (value2z3 / 2)));
								}
							}
						}

						if (((ChunkTileExtrusion[x ,y] > ChunkTileExtrusion[x-1, y]) && 
							(ChunkTileExtrusion[x ,y] > ChunkTileExtrusion[x, y-1]) && 
							(ChunkTileExtrusion[x-1 ,y] == ChunkTileExtrusion[x, y-1]))){

							for (int y2=LevelDetail / 2 + 1; y2<=LevelDetail; y2++){
								for (int x2=LevelDetail / 2 + 1; x2<=LevelDetail; x2++){
									
									int vertexValue4 = GetVertex(x, y, LevelDetail - y2, LevelDetail - x2);
									float value1x4 = ((float)(y2 - LevelDetail / 2) / (float)(LevelDetail / 2));
									float value1y4 = ((float)(x2 - LevelDetail / 2) / (float)(LevelDetail / 2));
									float value1z4 = ((AdventuresCore.Maximum2(y2, x2) - LevelDetail / 2) / (LevelDetail / 2));

									float value2x4 = value1z4 / (float)System.Math.Sqrt(1 + (System.Math.Pow(value1y4, 2) / System.Math.Pow(value1x4, 2)));
									float value2z4 = (float)System.Math.Sqrt(System.Math.Pow(value1z4, 2) - System.Math.Pow(value2x4, 2));
									BlitzEngine.Blitz3D.VertexCoords(surface, vertexValue4, ChunkX + x + 0.5f - (value2x4 / 2f), BlitzEngine.Blitz3D.VertexY(surface, vertexValue4), -(ChunkZ + y + 0.5f - (value2z4 / 2)));
								}
							}
						}
					}
				}
			}

			//EXTRUSION : EDGE RANDOMIZING
			float area = 0.1f;
			float value3 = 0;
			for (int y=1; y<=ChunkHeight-2; y++){
				for (int x=1; x<=ChunkWidth-2; x++){
					if (ChunkTileEdgeRandom[x, y] == 1){
						if ((ChunkTileExtrusion[x ,y] > ChunkTileExtrusion[x, y-1])){
							for (int y2=0; y2<=LevelDetail; y2++){
								int newVertex6 = GetVertex(x, y, y2, 0);

								float axisYNeg45;
								if (y2 == 0){
									if (ChunkTileExtrusion[x-1, y] == ChunkTileExtrusion[x, y-1]){
										axisYNeg45 = 1;
									} else {
										axisYNeg45 = 0;
									}
								} else if (y2 == LevelDetail){
									if (ChunkTileExtrusion[x+1, y] == ChunkTileExtrusion[x, y-1]){
										axisYNeg45 = 1;
									} else {
										axisYNeg45 = 0;
									}
								} else {
									axisYNeg45 = QuaveRia.GameMath.Rnd(0, 1);
								}
								
								BlitzEngine.Blitz3D.VertexCoords(surface, newVertex6, BlitzEngine.Blitz3D.VertexX(surface, newVertex6), BlitzEngine.Blitz3D.VertexY(surface, newVertex6), BlitzEngine.Blitz3D.VertexZ(surface, newVertex6) - axisYNeg45 * area);
							}
						}

						// Same jitter for the right edge, column LevelDetail, pulled toward
						// negative x.
						if ((ChunkTileExtrusion[x ,y] > ChunkTileExtrusion[x+1, y])){
							int lastIndex = LevelDetail;
							for (int x2=0; x2<=LevelDetail; x2++){
								int newVertex7 = GetVertex(x, y, lastIndex, x2);

								float axisYNeg45;
								if (x2 == 0){
									if (ChunkTileExtrusion[x+1, y] == ChunkTileExtrusion[x, y-1]){
										axisYNeg45 = 1;
									} else {
										axisYNeg45 = 0;
									}
								} else if (x2 == LevelDetail){
									if (ChunkTileExtrusion[x+1, y] == ChunkTileExtrusion[x, y+1]){
										axisYNeg45 = 1;
									} else {
										axisYNeg45 = 0;
									}
								} else {
									axisYNeg45 = QuaveRia.GameMath.Rnd(0, 1);
								}

								BlitzEngine.Blitz3D.VertexCoords(surface, newVertex7, BlitzEngine.Blitz3D.VertexX(surface, newVertex7) - axisYNeg45 * area, BlitzEngine.Blitz3D.VertexY(surface, newVertex7), BlitzEngine.Blitz3D.VertexZ(surface, newVertex7));
							}
						}

						// Same jitter for the bottom edge, row LevelDetail, pulled toward positive
						// z.
						if ((ChunkTileExtrusion[x ,y] > ChunkTileExtrusion[x, y+1])){
							int lastIndex = LevelDetail;
							for (int x2=0; x2<=LevelDetail; x2++){
								int newVertex8 = GetVertex(x, y, x2, lastIndex);

								float axisYNeg45;
								if (x2 == 0){
									if (ChunkTileExtrusion[x-1, y] == ChunkTileExtrusion[x, y+1]){
										axisYNeg45 = 1;
									} else {
										axisYNeg45 = 0;
									}
								} else if (x2 == LevelDetail){
									if (ChunkTileExtrusion[x+1, y] == ChunkTileExtrusion[x, y+1]){
										axisYNeg45 = 1;
									} else {
										axisYNeg45 = 0;
									}
								} else {
									axisYNeg45 = QuaveRia.GameMath.Rnd(0, 1);
								}

								BlitzEngine.Blitz3D.VertexCoords(surface, newVertex8, BlitzEngine.Blitz3D.VertexX(surface, newVertex8), BlitzEngine.Blitz3D.VertexY(surface, newVertex8), BlitzEngine.Blitz3D.VertexZ(surface, newVertex8) + axisYNeg45 * area);
							}
						}

						// Same jitter for the left edge, column 0, pulled toward positive x.
						if ((ChunkTileExtrusion[x ,y] > ChunkTileExtrusion[x-1, y])){
							for (int x2=0; x2<=LevelDetail; x2++){
								int newVertex9 = GetVertex(x, y, 0, x2);

								float axisYNeg45;
								if (x2 == 0){
									if (ChunkTileExtrusion[x-1, y] == ChunkTileExtrusion[x, y-1]){
										axisYNeg45 = 1;
									} else {
										axisYNeg45 = 0;
									}
								} else if (x2 == LevelDetail){
									if (ChunkTileExtrusion[x-1, y] == ChunkTileExtrusion[x, y+1]){
										axisYNeg45 = 1;
									} else {
										axisYNeg45 = 0;
									}
								} else {
									axisYNeg45 = QuaveRia.GameMath.Rnd(0, 1);
								}

								BlitzEngine.Blitz3D.VertexCoords(surface, newVertex9, BlitzEngine.Blitz3D.VertexX(surface, newVertex9) + axisYNeg45 * area, BlitzEngine.Blitz3D.VertexY(surface, newVertex9), BlitzEngine.Blitz3D.VertexZ(surface, newVertex9));
							}
						}
					}
				}
			}

			// Wall vertices start right after the last grid vertex, so sideVertex equals the grid
			// vertex count. Each wall segment appends four vertices and two triangles and advances
			// sideVertex by 4.
			int sideVertex = GetVertex(ChunkWidth-2, ChunkHeight-2, LevelDetail, LevelDetail) + 1;

            //SIDE TEXTURE
            for (int y=1; y<=ChunkHeight-2; y++){
				for (int x=1; x<=ChunkWidth-2; x++){
					// Wall bottoms are jittered by up to 0.2 only on edge-random tiles, and
					// otherwise not at all.
					if (ChunkTileEdgeRandom[x, y] == 1){
						area = 0.2f;
					} else {
						area = 0;
					}

					value3 = 0;
					float value4 = 0;
					// A wall is built wherever this tile is higher than its neighbour. Its top
					// follows the tile's edge vertices, and its bottom drops to the neighbour's
					// height (top Y − own extrusion + neighbour extrusion) on the straight tile
					// edge. Each segment's second bottom jitter carries over to the next segment's
					// first, and the last is 0, so segments join.
					if ((ChunkTileExtrusion[x ,y] > ChunkTileExtrusion[x, y-1])){
						for (int x2=0; x2<=LevelDetail-1; x2++){
							int newVertex10 = GetVertex(x, y, LevelDetail-x2, 0);

							// Side textures use the same 8×8 atlas as the top, with j2 = 0 at the
							// wall top and LevelDetail at its bottom.
							CalculateUV(ChunkTileSideTexture[x, y], x2, 0, ChunkTileSideRotation[x, y], 8);
							BlitzEngine.Blitz3D.AddVertex(surface, BlitzEngine.Blitz3D.VertexX(surface, newVertex10), BlitzEngine.Blitz3D.VertexY(surface, newVertex10), BlitzEngine.Blitz3D.VertexZ(surface, newVertex10) - value4, ChunkTileU, ChunkTileV, 1);
							newVertex10 = GetVertex(x, y, LevelDetail-x2-1, 0);

							CalculateUV(ChunkTileSideTexture[x, y], x2+1, 0, ChunkTileSideRotation[x, y], 8);
							BlitzEngine.Blitz3D.AddVertex(surface, BlitzEngine.Blitz3D.VertexX(surface, newVertex10), BlitzEngine.Blitz3D.VertexY(surface, newVertex10), BlitzEngine.Blitz3D.VertexZ(surface, newVertex10) - value4, ChunkTileU, ChunkTileV, 1);
							newVertex10 = GetVertex(x, y, LevelDetail-x2, 0);

							CalculateUV(ChunkTileSideTexture[x, y], x2, LevelDetail, ChunkTileSideRotation[x, y], 8);
							BlitzEngine.Blitz3D.AddVertex(surface, ChunkX+x+((float)(LevelDetail-x2)/(float)LevelDetail), BlitzEngine.Blitz3D.VertexY(surface, newVertex10)-ChunkTileExtrusion[x, y]+ChunkTileExtrusion[x, y-1], -ChunkZ-y+value3, ChunkTileU, ChunkTileV, 1);
							newVertex10 = GetVertex(x, y, LevelDetail-x2-1, 0);
							if (x2 < LevelDetail-1){
								value3 = QuaveRia.GameMath.Rnd(0, area);
							} else {
								value3 = 0;
							}
							
							CalculateUV(ChunkTileSideTexture[x, y], x2+1, LevelDetail, ChunkTileSideRotation[x, y], 8);
							BlitzEngine.Blitz3D.AddVertex(surface, ChunkX+x+((float)(LevelDetail-x2-1)/(float)LevelDetail), BlitzEngine.Blitz3D.VertexY(surface, newVertex10)-ChunkTileExtrusion[x, y]+ChunkTileExtrusion[x, y-1], -ChunkZ-y+value3, ChunkTileU, ChunkTileV, 1);

							//COLLISION
							BlitzEngine.Blitz3D.AddTriangle(surface, sideVertex,sideVertex+1,sideVertex+2);
							BlitzEngine.Blitz3D.AddTriangle(surface, sideVertex+1, sideVertex+3,sideVertex+2);
							sideVertex += 4;
						}
					}

					value3 = 0;
					value4 = 0;

					// Right-hand wall, built from column LevelDetail from bottom row to top row;
					// its bottom sits at x + 1.
					if ((ChunkTileExtrusion[x ,y] > ChunkTileExtrusion[x+1, y])){
						for (int y2=0; y2<=LevelDetail-1; y2++){
							int newVertex11 = GetVertex(x, y, LevelDetail, LevelDetail-y2);

							CalculateUV(ChunkTileSideTexture[x, y], y2, 0, ChunkTileSideRotation[x, y], 8);
							BlitzEngine.Blitz3D.AddVertex(surface, BlitzEngine.Blitz3D.VertexX(surface, newVertex11) - value4, BlitzEngine.Blitz3D.VertexY(surface, newVertex11), BlitzEngine.Blitz3D.VertexZ(surface, newVertex11), ChunkTileU, ChunkTileV, 1);
							newVertex11 = GetVertex(x, y, LevelDetail, LevelDetail-y2-1);

							CalculateUV(ChunkTileSideTexture[x, y], y2+1, 0, ChunkTileSideRotation[x, y], 8);
							BlitzEngine.Blitz3D.AddVertex(surface, BlitzEngine.Blitz3D.VertexX(surface, newVertex11) - value4, BlitzEngine.Blitz3D.VertexY(surface, newVertex11), BlitzEngine.Blitz3D.VertexZ(surface, newVertex11), ChunkTileU, ChunkTileV, 1);
							newVertex11 = GetVertex(x, y, LevelDetail, LevelDetail-y2);

							CalculateUV(ChunkTileSideTexture[x, y], y2, LevelDetail, ChunkTileSideRotation[x, y], 8);
							BlitzEngine.Blitz3D.AddVertex(surface, ChunkX+x+1+value3, BlitzEngine.Blitz3D.VertexY(surface, newVertex11)-ChunkTileExtrusion[x, y]+ChunkTileExtrusion[x+1, y], -ChunkZ-y-((float)(LevelDetail-y2)/(float)LevelDetail), ChunkTileU, ChunkTileV, 1);
							newVertex11 = GetVertex(x, y, LevelDetail, LevelDetail-y2-1);

							if (y2 < LevelDetail-1){
								value3 = QuaveRia.GameMath.Rnd(0, area);
							} else {
								value3 = 0;
							}
							
							CalculateUV(ChunkTileSideTexture[x, y], y2+1, LevelDetail, ChunkTileSideRotation[x, y], 8);
							BlitzEngine.Blitz3D.AddVertex(surface, ChunkX+x+1+value3, BlitzEngine.Blitz3D.VertexY(surface, newVertex11)-ChunkTileExtrusion[x, y]+ChunkTileExtrusion[x+1, y], -ChunkZ-y-((float)(LevelDetail-y2-1)/(float)LevelDetail), ChunkTileU, ChunkTileV, 1);
							BlitzEngine.Blitz3D.AddTriangle(surface, sideVertex,sideVertex+1,sideVertex+2);
							BlitzEngine.Blitz3D.AddTriangle(surface, sideVertex+1, sideVertex+3,sideVertex+2);
							sideVertex += 4;
						}
					}

					value3 = 0;
					value4 = 0;

					// Bottom wall, built from row LevelDetail left to right; its bottom sits at
					// row y + 1.
					if ((ChunkTileExtrusion[x ,y] > ChunkTileExtrusion[x, y+1])){
						for (int x2=0; x2<=LevelDetail-1; x2++){
							int newVertex12 = GetVertex(x, y, x2, LevelDetail);
							CalculateUV(ChunkTileSideTexture[x, y], x2, 0, ChunkTileSideRotation[x, y], 8);
							BlitzEngine.Blitz3D.AddVertex(surface, BlitzEngine.Blitz3D.VertexX(surface, newVertex12), BlitzEngine.Blitz3D.VertexY(surface, newVertex12), BlitzEngine.Blitz3D.VertexZ(surface, newVertex12) + value4, ChunkTileU, ChunkTileV, 1);
							newVertex12 = GetVertex(x, y, x2+1, LevelDetail);

							CalculateUV(ChunkTileSideTexture[x, y], x2+1, 0, ChunkTileSideRotation[x, y], 8);
							BlitzEngine.Blitz3D.AddVertex(surface, BlitzEngine.Blitz3D.VertexX(surface, newVertex12), BlitzEngine.Blitz3D.VertexY(surface, newVertex12), BlitzEngine.Blitz3D.VertexZ(surface, newVertex12) + value4, ChunkTileU, ChunkTileV, 1);
							newVertex12 = GetVertex(x, y, x2, LevelDetail);

							CalculateUV(ChunkTileSideTexture[x, y], x2, LevelDetail, ChunkTileSideRotation[x, y], 8);
							BlitzEngine.Blitz3D.AddVertex(surface, ChunkX+x+((float)x2/LevelDetail), BlitzEngine.Blitz3D.VertexY(surface, newVertex12)-ChunkTileExtrusion[x, y]+ChunkTileExtrusion[x, y+1], -ChunkZ-y-1-value3, ChunkTileU, ChunkTileV, 1);
							newVertex12 = GetVertex(x, y, x2+1, LevelDetail);

							if (x2 < LevelDetail-1){
								value3 = QuaveRia.GameMath.Rnd(0, area);
							} else {
								value3 = 0;
							}

							CalculateUV(ChunkTileSideTexture[x, y], x2+1, LevelDetail, ChunkTileSideRotation[x, y], 8);
							BlitzEngine.Blitz3D.AddVertex(surface, ChunkX+x+((float)(x2+1)/(float)LevelDetail), BlitzEngine.Blitz3D.VertexY(surface, newVertex12)-ChunkTileExtrusion[x, y]+ChunkTileExtrusion[x, y+1], -ChunkZ-y-1-value3, ChunkTileU, ChunkTileV, 1);
							//COLLISION
							BlitzEngine.Blitz3D.AddTriangle(surface, sideVertex,sideVertex+1,sideVertex+2);
							BlitzEngine.Blitz3D.AddTriangle(surface, sideVertex+1, sideVertex+3,sideVertex+2);
							sideVertex += 4;
						}
					}
					
					value3 = 0;
					value4 = 0;

					// Left wall, built from column 0 top to bottom; its bottom sits at x.
					if ((ChunkTileExtrusion[x ,y] > ChunkTileExtrusion[x-1, y])){
						for (int y2=0; y2<=LevelDetail-1; y2++){
							int newVertex13 = GetVertex(x, y, 0, y2);
							CalculateUV(ChunkTileSideTexture[x, y], y2, 0, ChunkTileSideRotation[x, y], 8);
							BlitzEngine.Blitz3D.AddVertex(surface, BlitzEngine.Blitz3D.VertexX(surface, newVertex13) + value4, BlitzEngine.Blitz3D.VertexY(surface, newVertex13), BlitzEngine.Blitz3D.VertexZ(surface, newVertex13), ChunkTileU, ChunkTileV, 1);
							newVertex13 = GetVertex(x, y, 0, y2+1);

							CalculateUV(ChunkTileSideTexture[x, y], y2+1, 0, ChunkTileSideRotation[x, y], 8);
							BlitzEngine.Blitz3D.AddVertex(surface, BlitzEngine.Blitz3D.VertexX(surface, newVertex13) + value4, BlitzEngine.Blitz3D.VertexY(surface, newVertex13), BlitzEngine.Blitz3D.VertexZ(surface, newVertex13), ChunkTileU, ChunkTileV, 1);
							newVertex13 = GetVertex(x, y, 0, y2);

							CalculateUV(ChunkTileSideTexture[x, y], y2, LevelDetail, ChunkTileSideRotation[x, y], 8);
							BlitzEngine.Blitz3D.AddVertex(surface, ChunkX+x-value3, BlitzEngine.Blitz3D.VertexY(surface, newVertex13)-ChunkTileExtrusion[x, y]+ChunkTileExtrusion[x-1, y], -ChunkZ-y-((float)y2/LevelDetail), ChunkTileU, ChunkTileV, 1);
							newVertex13 = GetVertex(x, y, 0, y2+1);

							if (y2 < LevelDetail-1){
								value3 = QuaveRia.GameMath.Rnd(0, area);
							} else {
								value3 = 0;
							}

							CalculateUV(ChunkTileSideTexture[x, y], y2+1, LevelDetail, ChunkTileSideRotation[x, y], 8);
							BlitzEngine.Blitz3D.AddVertex(surface, ChunkX+x-value3, BlitzEngine.Blitz3D.VertexY(surface, newVertex13)-ChunkTileExtrusion[x, y]+ChunkTileExtrusion[x-1, y], -ChunkZ-y-((float)(y2+1)/(float)LevelDetail), ChunkTileU, ChunkTileV, 1);
							//COLLISION
							BlitzEngine.Blitz3D.AddTriangle(surface, sideVertex,sideVertex+1,sideVertex+2);
							BlitzEngine.Blitz3D.AddTriangle(surface, sideVertex+1, sideVertex+3,sideVertex+2);
							sideVertex += 4;
						}
					}
				}
			}
            // Normals are computed once all geometry exists. The next pass then overrides them on
            // tile borders.
            BlitzEngine.Blitz3D.UpdateNormals (LevelEntity [CurrentLevelChunk]);

            //BOTTOM NORMALIZE
            for (int y = 1; y <= ChunkHeight - 2; y++){
				for (int x = 1; x <= ChunkWidth - 2; x++){
					for (int y2 = 0; y2 <= LevelDetail; y2++){
						for (int x2 = 0; x2 <= LevelDetail; x2++){

							// Every tile-border vertex gets a straight-up normal, so the
							// duplicated seam vertices of neighbouring tiles, which would
							// otherwise get different computed normals, shade alike.
							if (y2 == 0 || y2 == LevelDetail || x2 == 0 || x2 == LevelDetail)
							{
								int vertexIndex = GetVertex(x, y, y2, x2);
								BlitzEngine.Blitz3D.VertexNormal (surface, vertexIndex, 0.0f, 1.0f, 0.0f);
							}
						}
					}
				}
			}
			
			// Uses the same substring rule as Load to find the preloaded ground texture when no
			// custom set is in use.
			string levelTextureName = BlitzEngine.Blitz3D.Mid (LevelTextureName, 10, LevelTextureName.Length - 9 - 4);
			if (UseCustomLevelTexture)
			{
				BlitzEngine.Blitz3D.EntityTexture (LevelEntity[CurrentLevelChunk], CustomLevelTexture, 0, 0);
			}
			else
			{
				BlitzEngine.Blitz3D.EntityTexture (LevelEntity[CurrentLevelChunk], LevelTexture[Core.Preload.WhichLevelTexture (levelTextureName)], 0, 0);
			}

			//THE WATER
			WaterEntity[CurrentLevelChunk] = BlitzEngine.Blitz3D.CreateMesh (null);
			WaterSurface[CurrentLevelChunk] = BlitzEngine.Blitz3D.CreateSurface (WaterEntity[CurrentLevelChunk], null);
			surface = WaterSurface[CurrentLevelChunk];

			//WATER
			for (int y=1; y<=ChunkHeight-2; y++){
				for (int x=1; x<=ChunkWidth-2; x++){
					CalculateUV(ChunkWaterTileTexture[x, y], 0, 0, ChunkWaterTileRotation[x, y], 4);
					BlitzEngine.Blitz3D.AddVertex(surface, ChunkX+x+(0), ChunkWaterTileHeight[x, y], -ChunkZ-y+(0), ChunkTileU, ChunkTileV, 1);

					CalculateUV(ChunkWaterTileTexture[x, y], LevelDetail, 0, ChunkWaterTileRotation[x, y], 4);
					BlitzEngine.Blitz3D.AddVertex(surface, ChunkX+x+(1), ChunkWaterTileHeight[x, y], -ChunkZ-y+(0), ChunkTileU, ChunkTileV, 1);
					
					CalculateUV(ChunkWaterTileTexture[x, y], 0, LevelDetail, ChunkWaterTileRotation[x, y], 4);
					BlitzEngine.Blitz3D.AddVertex(surface, ChunkX+x+(0), ChunkWaterTileHeight[x, y], -ChunkZ-y+(-1), ChunkTileU, ChunkTileV, 1);
					
					CalculateUV(ChunkWaterTileTexture[x, y], LevelDetail, LevelDetail, ChunkWaterTileRotation[x, y], 4);
					BlitzEngine.Blitz3D.AddVertex(surface, ChunkX+x+(1), ChunkWaterTileHeight[x, y], -ChunkZ-y+(-1), ChunkTileU, ChunkTileV, 1);

					// Each tile's four water vertices start at ((x−1) + (y−1)·(ChunkWidth−2))·4,
					// row-major over the chunk's real tiles. UpdateWater computes the same index
					// to move them.
					BlitzEngine.Blitz3D.AddTriangle(surface, ((x-1)*4) + ((y-1)*4*(ChunkWidth-2)) + (0), ((x-1)*4) + ((y-1)*4*(ChunkWidth-2)) + (1), ((x-1)*4) + ((y-1)*4*(ChunkWidth-2)) + (2));
					BlitzEngine.Blitz3D.AddTriangle(surface, ((x-1)*4) + ((y-1)*4*(ChunkWidth-2)) + (1), ((x-1)*4) + ((y-1)*4*(ChunkWidth-2)) + (3), ((x-1)*4) + ((y-1)*4*(ChunkWidth-2)) + (2));
				}
			}

			BlitzEngine.Blitz3D.UpdateNormals (WaterEntity[CurrentLevelChunk]);
			// The blend mode is 3 when WaterGlow is set and 1 otherwise, and the alpha is 0.5 for
			// transparent water. Both apply to the whole chunk.
			if (WaterGlow)
			{
				BlitzEngine.Blitz3D.EntityBlend(WaterEntity[CurrentLevelChunk], 3);
			}
			else
			{
				BlitzEngine.Blitz3D.EntityBlend(WaterEntity[CurrentLevelChunk], 1);
			}

			if (WaterTransparent)
			{
				BlitzEngine.Blitz3D.EntityAlpha (WaterEntity[CurrentLevelChunk], 0.5f);
			}
			else
			{
				BlitzEngine.Blitz3D.EntityAlpha (WaterEntity[CurrentLevelChunk], 1);
			}

			// The variable is reused for the water name under the same substring rule, to index
			// the preloaded water textures.
			levelTextureName = BlitzEngine.Blitz3D.Mid (WaterTextureName, 10, WaterTextureName.Length - 9 - 4);
			if (UseCustomWaterTexture)
			{
				BlitzEngine.Blitz3D.EntityTexture (WaterEntity[CurrentLevelChunk], CustomWaterTexture);
			}
			else
			{
				BlitzEngine.Blitz3D.EntityTexture (WaterEntity[CurrentLevelChunk], WaterTexture[Core.Preload.WhichWaterTexture (levelTextureName)]);
			}

			//FIX
			BlitzEngine.Blitz3D.TranslateEntity (WaterEntity[CurrentLevelChunk], 0, -0.04f, 0);
        }

		private int GetVertex(int i, int j, int i2, int j2)
        {
            // i and j are chunk-local tile indices starting at 1 for real tiles. i2 is the column
            // and j2 the row within the tile. With detail 4 and ChunkWidth 14, tile (2,1) starts
            // at (1+0)·25 = 25, and its column 3 on row 2 is 25 + 10 + 3 = 38.
            i--;
			j--;
			return (i + j * (ChunkWidth - 2)) * (LevelDetail + 1) * (LevelDetail + 1) + j2 * (LevelDetail + 1) + i2;
        }

        private float LevelVertexRandom(float x, float y)
        {
            // Interior points get a uniform random factor. Edge points get a fixed value from
            // their distance to the centre, so points at the same distance on neighbouring tiles
            // get equal factors.
            if (QuaveRia.GameMath.Floor(x) > 0 && QuaveRia.GameMath.Floor(y) > 0 && QuaveRia.GameMath.Floor(x) < LevelDetail && QuaveRia.GameMath.Floor(y) < LevelDetail)
            {
                return QuaveRia.GameMath.Rnd(0, 1);
            }
			else
			{
                x = System.Math.Abs(x - LevelDetail / 2);
                y = System.Math.Abs(y - LevelDetail / 2);
            }

            // The product is positive, and the sum of the two remainders is at most 699 + 299, so
            // the result lies between 0 and 0.998.
            int rndX = (int)((x + 0.59f) * (y + 0.73f) * 241783f);
            rndX = rndX % 700 + rndX % 300;
            return rndX / 1000f;
        }

        private void CalculateUV(int texture, int i2, int j2, int rotation, int size)
        {
			float random1 = 0;
			float random2 = 0;
			// The atlas has size×size cells: the column is texture % size and the row is texture /
			// size. With texture 10 and size 8, the cell starts at U 0.25 and V 0.125, and i2 = 2
			// at detail 4 adds 0.0625.
			ChunkTileU = (texture % size) / (float)size + (float)i2 / (float)LevelDetail / size;
			ChunkTileV = (texture / size) / (float)size + (float)j2 / (float)LevelDetail / size;

			// Coordinates on a tile edge are moved 0.002 inward, so sampling stays inside the cell
			// rather than reading its neighbour.
			if (j2 == 0 || j2 == LevelDetail || i2 == 0 || i2 == LevelDetail)
			{
				if (i2 == 0)
				{
					random1 = 0.002f;
				}
				else if (i2 == LevelDetail)
				{
					random1 = -0.002f;
				}
				else
				{
					random1 = 0;
				}

				if (j2 == 0)
				{
					random2 = 0.002f;
				}
				else if (j2 == LevelDetail)
				{
					random2 = -0.002f;
				}
				else
				{
					random2 = 0;
				}
			}

			// Rotations 0 to 7 reorient the cell: 1 swaps the axes and flips V; 2 flips both; 3
			// swaps and flips U; 4 flips U; 5 swaps and flips both; 6 flips V; 7 swaps only. Any
			// other value behaves like 0.
			switch (rotation)
			{
				case 0:
					ChunkTileU = (texture % size) / (float)size + (float)i2 / (float)LevelDetail / size + random1;
					ChunkTileV = (texture / size) / (float)size + (float)j2 / (float)LevelDetail / size + random2;

					break;
				case 1:
					ChunkTileU = (texture % size) / (float)size + (float)(j2) / (float)LevelDetail / size + random2;
					ChunkTileV = (texture / size + 1) / (float)size - (float)(i2) / (float)LevelDetail / size - random1;

					break;
				case 2:
					ChunkTileU = (texture % size + 1) / (float)size - (float)(i2) / (float)LevelDetail / size - random1;
					ChunkTileV = (texture / size + 1) / (float)size - (float)(j2) / (float)LevelDetail / size - random2;

					break;
				case 3:
					ChunkTileU = (texture % size + 1) / (float)size - (float)(j2) / (float)LevelDetail / size - random2;
					ChunkTileV = (texture / size) / (float)size + (float)(i2) / (float)LevelDetail / size + random1;

					break;
				case 4:
					ChunkTileU = (texture % size + 1) / (float)size - (float)(i2) / (float)LevelDetail / size - random1;
					ChunkTileV = (texture / size) / (float)size + (float)(j2) / (float)LevelDetail / size + random2;

					break;
				case 7:
					ChunkTileU = (texture % size) / (float)size + (float)(j2) / (float)LevelDetail / size + random2;
					ChunkTileV = (texture / size) / (float)size + (float)(i2) / (float)LevelDetail / size + random1;

					break;
				case 6:
					ChunkTileU = (texture % size) / (float)size + (float)(i2) / (float)LevelDetail / size + random1;
					ChunkTileV = (texture / size + 1) / (float)size - (float)(j2) / (float)LevelDetail / size - random2;

					break;
				case 5:
					ChunkTileU = (texture % size + 1) / (float)size - (float)(j2) / (float)LevelDetail / size - random2;
					ChunkTileV = (texture / size + 1) / (float)size - (float)(i2) / (float)LevelDetail / size - random1;

					break;
				default:
					ChunkTileU = (texture % size) / (float)size + (float)i2 / (float)LevelDetail / size + random1;
					ChunkTileV = (texture / size) / (float)size + (float)j2 / (float)LevelDetail / size + random2;
					
					break;
			}
        }

		/// <summary>
		/// Updates level water.
		/// </summary>
		/// <param name="x">X.</param>
		/// <param name="y">Y.</param>
		/// <param name="radius">Radius.</param>
		public void UpdateWater(int x, int y, int radius)
        {
            // C# has no octal literals, so 050 is fifty: the waterfall textures scroll through V
            // once every 50 ticks.
            for (int i = 0; i <= 2; i++)
            {
				BlitzEngine.Blitz3D.PositionTexture(QuaveRia.GlobalGraphicsDefine.WaterFallTexture[i], 0, (QuaveRia.GlobalDefines.LevelTimer % 050) / 050f);
            }

			// The flowing texture cycles U every 700 ticks and V every 100. The plasma texture
			// moves on a 3-by-4 sin/cos path and pulses in scale.
			BlitzEngine.Blitz3D.PositionTexture(QuaveRia.GlobalGraphicsDefine.FloingTexture, (QuaveRia.GlobalDefines.LevelTimer % 700) / 700f, (QuaveRia.GlobalDefines.LevelTimer % 100) / 100f);
			BlitzEngine.Blitz3D.PositionTexture(QuaveRia.GlobalGraphicsDefine.PlasmaTexture, 3 * QuaveRia.GameMath.Sin(QuaveRia.GlobalDefines.LevelTimer / 20f % 360f), 4 * QuaveRia.GameMath.Cos(QuaveRia.GlobalDefines.LevelTimer / 20f % 360f));
			BlitzEngine.Blitz3D.ScaleTexture(QuaveRia.GlobalGraphicsDefine.PlasmaTexture, 1.1f + QuaveRia.GameMath.Sin(QuaveRia.GlobalDefines.LevelTimer / 2 % 360), 1.1f + QuaveRia.GameMath.Sin(QuaveRia.GlobalDefines.LevelTimer / 2 % 360));

            // Only Episode0 animates the magic turret texture, using the same motion as the plasma
            // texture.
            if (QuaveRia.GlobalDefines.WAEpisode == QuaveRia.Episodes.Episode0) {
				BlitzEngine.Blitz3D.PositionTexture(QuaveRia.GlobalGraphicsDefine.MagicTurretTexture, 3 * QuaveRia.GameMath.Sin(QuaveRia.GlobalDefines.LevelTimer / 20f % 360f), 4 * QuaveRia.GameMath.Cos(QuaveRia.GlobalDefines.LevelTimer / 20f % 360f));
				BlitzEngine.Blitz3D.ScaleTexture (QuaveRia.GlobalGraphicsDefine.MagicTurretTexture, 1.1f + QuaveRia.GameMath.Sin(QuaveRia.GlobalDefines.LevelTimer / 2 % 360), 1.1f + QuaveRia.GameMath.Sin(QuaveRia.GlobalDefines.LevelTimer / 2 % 360));
			}

			BlitzEngine.Blitz3D.PositionTexture(QuaveRia.GlobalGraphicsDefine.RainbowTexture2, (QuaveRia.GlobalDefines.LevelTimer % 7000) / 7000f, (QuaveRia.GlobalDefines.LevelTimer % 1000) / 1000f);

			// A non-negative flow scrolls all four preloaded water textures and any custom one in
			// V by (4·timer·flow mod 10000)/10000. Flow 2 at timer 100 gives −0.08, and flow 0
			// keeps them still.
			if (WaterFlow >= 0)
			{
				BlitzEngine.Blitz3D.PositionTexture(WaterTexture[0], 0, -((4 * QuaveRia.GlobalDefines.LevelTimer * WaterFlow) % 10000) / 10000f);
				BlitzEngine.Blitz3D.PositionTexture(WaterTexture[1], 0, -((4 * QuaveRia.GlobalDefines.LevelTimer * WaterFlow) % 10000) / 10000f);
				BlitzEngine.Blitz3D.PositionTexture(WaterTexture[2], 0, -((4 * QuaveRia.GlobalDefines.LevelTimer * WaterFlow) % 10000) / 10000f);
				BlitzEngine.Blitz3D.PositionTexture(WaterTexture[3], 0, -((4 * QuaveRia.GlobalDefines.LevelTimer * WaterFlow) % 10000) / 10000f);

				if (CustomWaterTexture != null) {
					BlitzEngine.Blitz3D.PositionTexture (CustomWaterTexture, 0, -((4 * QuaveRia.GlobalDefines.LevelTimer * WaterFlow) % 10000) / 10000f);
				}
			}

			// A negative flow only sways preloaded texture 0 and any custom one around V 0.5, with
			// an amplitude proportional to the flow.
			if (WaterFlow < 0)
			{
				BlitzEngine.Blitz3D.PositionTexture(WaterTexture[0], 0, 0.5f + ((0.125f * WaterFlow) / 4 * QuaveRia.GameMath.Sin(-(4 * QuaveRia.GlobalDefines.LevelTimer * WaterFlow) / 10f)));
				if (CustomWaterTexture != null) {
					BlitzEngine.Blitz3D.PositionTexture(CustomWaterTexture, 0, 0.5f + ((0.125f * WaterFlow) / 4 * QuaveRia.GameMath.Sin(-(4 * QuaveRia.GlobalDefines.LevelTimer * WaterFlow) / 10f)));
				}
			}

			// Vertex waves run only if Create found some turbulent tile and the timer is under the
			// shared threshold.
			if (WaterTurbulenceGlobal && QuaveRia.GlobalDefines.LevelTimer < 1000000000)
			{
				int edgeColumns = 0;
				int edgeRows = 0;

				// The ring widths must match how many border chunks Create built: style 2 has one
				// column and one row per side (two columns in widescreen), and style 3 has two
				// columns and one row. Other styles have none, so only tiles inside the level are
				// handled.
				if (LevelEdgeStyle == 2)
				{
					edgeColumns = 1;
					edgeRows = 1;
					if (QuaveRia.GlobalDefines.Widescreen)
					{
						edgeColumns = 2;
					}
				}
				else
				{
					if (LevelEdgeStyle == 3)
					{
						edgeColumns = 2;
						edgeRows = 1;
					}
				}

				// Visits the (2·radius+1)² tiles around (x, y). Tiles outside both the level and
				// its chunk ring are skipped.
				for (int lastY = (int)QuaveRia.GameMath.Floor(y) + radius, tileY = (int)QuaveRia.GameMath.Floor(y) - radius; tileY <= lastY; tileY++)
				{
					for (int lastX = (int)QuaveRia.GameMath.Floor(x) + radius, tileX = (int)QuaveRia.GameMath.Floor(x) - radius; tileX <= lastX; tileX++)
					{
						if (tileX >= 0 - edgeColumns * ChunkSize && tileY >= 0 - edgeRows * ChunkSize && tileX < LevelWidth + edgeColumns * ChunkSize && tileY < LevelHeight + edgeRows * ChunkSize)
						{
							if (tileX < 0 || tileX >= LevelWidth || tileY < 0 || tileY >= LevelHeight)
							{
								// Chunk counts round up, so 30 tiles give three chunks of 12, the
								// last with 6 tiles.
								int chunkColumns = (int)QuaveRia.GameMath.Floor((LevelWidth - 1) / ChunkSize) + 1;
								int chunkRows = (int)QuaveRia.GameMath.Floor((LevelHeight - 1) / ChunkSize) + 1;

								int chunkY;
								if (tileY < 0)
								{
									chunkY = -1;
								}
								else
								{
									if (tileY >= LevelHeight)
									{
										chunkY = chunkRows;
									}
									else {
										chunkY = (int)QuaveRia.GameMath.Floor((tileY / (float)ChunkSize));
									}
								}

								int chunkX;
								if (tileX < 0)
								{
									// The left ring holds at most two chunks. Tiles more than 12
									// left of the level (one ChunkSize) fall in the outer one; the
									// right side works the same way.
									if (tileX < -12)
									{
										chunkX = -2;
									}
									else
									{
										chunkX = -1;
									}
								}
								else
								{
									if (tileX >= LevelWidth)
									{
										if (tileX >= LevelWidth + 12)
										{
											chunkX = chunkColumns + 1;
										}
										else
										{
											chunkX = chunkColumns;
										}
									}
									else
									{
										chunkX = (int)QuaveRia.GameMath.Floor((tileX / (float)ChunkSize));
									}
								}

								int MeshNumber;
								// Gives the chunk index in Create's ring order. For a 30×30 level
								// with one ring column, the interior is 0–8, the top row is 9–13,
								// rows 0–2 have left/right pairs 14/15, 16/17 and 18/19, and the
								// bottom row is 20–24. The tile left of row 0 maps to 9 + 3 + 2 +
								// 0 − 1 + 1 = 14.
								if (chunkY < 0)
								{
									MeshNumber = chunkColumns * chunkRows + chunkX + edgeColumns;
								}
								else if (chunkY == chunkRows) {
									MeshNumber = chunkColumns * chunkRows + chunkX + edgeColumns + chunkColumns + 2*edgeColumns + chunkRows*2*edgeColumns;
								} else if (chunkX < 0) {
									MeshNumber = chunkColumns * chunkRows + chunkColumns + 2*edgeColumns + chunkY*2*edgeColumns + chunkX + edgeColumns;
								} else {
									MeshNumber = chunkColumns * chunkRows + chunkColumns + 2*edgeColumns + chunkY*2*edgeColumns + (chunkX - chunkColumns) + edgeColumns;
								}

								int rowWidth;
								// A tile in the last real chunk column, and the ring chunks above
								// or below it, use that column's partial width, as Create gave
								// them.
								if (tileX >= (chunkColumns - 1) * ChunkSize && tileX < LevelWidth)
								{
									rowWidth = (LevelWidth - 1) % ChunkSize + 1;
								}
								else
								{
									rowWidth = ChunkSize;
								}

								int vertexX;
								int sourceX;
								int phaseX;
								if (tileX < 0)
								{
									// A left ring chunk ends right at the level, so tile −1 maps
									// to local column (12 − 1) % 12 = 11. Right and bottom ring
									// chunks start right after the level, so their offset is
									// counted from LevelWidth or LevelHeight.
									vertexX = (ChunkSize + tileX % ChunkSize) % ChunkSize;
									phaseX = vertexX;
									sourceX = 0;
								}
								else if (tileX >= LevelWidth) {
									vertexX = (tileX - LevelWidth) % ChunkSize;
									phaseX = tileX % ChunkSize;
									// The height and turbulence come from the clamped edge tile,
									// the same tile Create copied into this ring chunk.
									sourceX = LevelWidth - 1;
								} else {
									vertexX = tileX % ChunkSize;
									phaseX = vertexX;
									sourceX = tileX;
								}

								int vertexY;
								int sourceY;
								int phaseY;
								if (tileY < 0)
								{
									vertexY = (ChunkSize + tileY % ChunkSize) % ChunkSize;
									phaseY = vertexY;
									sourceY = 0;
								}
								else if (tileY >= LevelHeight) {
									vertexY = (tileY - LevelHeight) % ChunkSize;
									phaseY = tileY % ChunkSize;
									sourceY = LevelHeight - 1;
								} else {
									vertexY = tileY % ChunkSize;
									phaseY = vertexY;
									sourceY = tileY;
								}

								if (WaterTileTexture[sourceX, sourceY] >= 0 && WaterTileTurbulence[sourceX, sourceY] > 0)
								{
									BlitzEngine.Surface surface = WaterSurface[MeshNumber];
									// Each corner of the quad bobs by turbulence·cos(timer +
									// phase). The phase steps 90 per column (mod 4) and 180 per
									// row (mod 2), and the corners are offset by 0, +90, −180 and
									// −90, so neighbouring tiles move out of step.
									BlitzEngine.Blitz3D.VertexCoords(surface, ((vertexX + vertexY * rowWidth) * 4), BlitzEngine.Blitz3D.VertexX(surface, ((vertexX + vertexY * rowWidth) * 4)), WaterTileHeight[sourceX, sourceY] + WaterTileTurbulence[sourceX, sourceY] * QuaveRia.GameMath.Cos(QuaveRia.GlobalDefines.LevelTimer + (phaseX % 4) * 90 + (phaseY % 2) * 180), BlitzEngine.Blitz3D.VertexZ(surface, ((vertexX + vertexY * rowWidth) * 4)));
									BlitzEngine.Blitz3D.VertexCoords(surface, ((vertexX + vertexY * rowWidth) * 4) + 1, BlitzEngine.Blitz3D.VertexX(surface, ((vertexX + vertexY * rowWidth) * 4) + 1), WaterTileHeight[sourceX, sourceY] + WaterTileTurbulence[sourceX, sourceY] * QuaveRia.GameMath.Cos(QuaveRia.GlobalDefines.LevelTimer + (phaseX % 4) * 90 + (phaseY % 2) * 180 + 90), BlitzEngine.Blitz3D.VertexZ(surface, ((vertexX + vertexY * rowWidth) * 4 + 1)));
									BlitzEngine.Blitz3D.VertexCoords(surface, ((vertexX + vertexY * rowWidth) * 4) + 2, BlitzEngine.Blitz3D.VertexX(surface, ((vertexX + vertexY * rowWidth) * 4) + 2), WaterTileHeight[sourceX, sourceY] + WaterTileTurbulence[sourceX, sourceY] * QuaveRia.GameMath.Cos(QuaveRia.GlobalDefines.LevelTimer + (phaseX % 4) * 90 + (phaseY % 2) * 180 - 180), BlitzEngine.Blitz3D.VertexZ(surface, ((vertexX + vertexY * rowWidth) * 4) + 2));
									BlitzEngine.Blitz3D.VertexCoords(surface, ((vertexX + vertexY * rowWidth) * 4) + 3, BlitzEngine.Blitz3D.VertexX(surface, ((vertexX + vertexY * rowWidth) * 4) + 3), WaterTileHeight[sourceX, sourceY] + WaterTileTurbulence[sourceX, sourceY] * QuaveRia.GameMath.Cos(QuaveRia.GlobalDefines.LevelTimer + (phaseX % 4) * 90 + (phaseY % 2) * 180 + 90 - 180), BlitzEngine.Blitz3D.VertexZ(surface, ((vertexX + vertexY * rowWidth) * 4) + 3));
								}
							}
							else if (WaterTileTexture[tileX, tileY] >= 0 && WaterTileTurbulence[tileX, tileY] > 0) {
								// Inside the level, the chunk index is column + row·columns, the
								// same row-major order Create used for the interior chunks.
								int columnCount = (int)QuaveRia.GameMath.Floor(((LevelWidth - 1) / ChunkSize)) + 1;
								int MeshNumber2 = ((int)QuaveRia.GameMath.Floor(tileX / (float)ChunkSize) + (int)QuaveRia.GameMath.Floor(tileY / (float)ChunkSize) * columnCount);
								int rowWidth2;
								if (tileX >= (columnCount - 1) * ChunkSize)
								{
									rowWidth2 = (LevelWidth - 1) % ChunkSize + 1;
								}
								else
								{
									rowWidth2 = ChunkSize;
								}

								int localX = tileX % ChunkSize;
								int localY = tileY % ChunkSize;
								BlitzEngine.Surface surface2 = WaterSurface[MeshNumber2];

								BlitzEngine.Blitz3D.VertexCoords(surface2, ((localX + localY * rowWidth2) * 4), BlitzEngine.Blitz3D.VertexX(surface2, ((localX + localY * rowWidth2) * 4)), WaterTileHeight[tileX, tileY] + WaterTileTurbulence[tileX, tileY] * QuaveRia.GameMath.Cos(QuaveRia.GlobalDefines.LevelTimer + (localX % 4) * 90 + (localY % 2) * 180), BlitzEngine.Blitz3D.VertexZ(surface2, ((localX + localY * rowWidth2) * 4)));
								BlitzEngine.Blitz3D.VertexCoords(surface2, (((localX + localY * rowWidth2) * 4) + 1), BlitzEngine.Blitz3D.VertexX(surface2, ((localX + localY * rowWidth2) * 4) + 1), WaterTileHeight[tileX, tileY] + WaterTileTurbulence[tileX, tileY] * QuaveRia.GameMath.Cos(QuaveRia.GlobalDefines.LevelTimer + (localX % 4) * 90 + (localY % 2) * 180 + 90), BlitzEngine.Blitz3D.VertexZ(surface2, (((localX + localY * rowWidth2) * 4) + 1)));
								BlitzEngine.Blitz3D.VertexCoords(surface2, (((localX + localY * rowWidth2) * 4) + 2), BlitzEngine.Blitz3D.VertexX(surface2, ((localX + localY * rowWidth2) * 4) + 2), WaterTileHeight[tileX, tileY] + WaterTileTurbulence[tileX, tileY] * QuaveRia.GameMath.Cos(QuaveRia.GlobalDefines.LevelTimer + (localX % 4) * 90 + (localY % 2) * 180 - 180), BlitzEngine.Blitz3D.VertexZ(surface2, (((localX + localY * rowWidth2) * 4) + 2)));
								BlitzEngine.Blitz3D.VertexCoords(surface2, (((localX + localY * rowWidth2) * 4) + 3), BlitzEngine.Blitz3D.VertexX(surface2, ((localX + localY * rowWidth2) * 4) + 3), WaterTileHeight[tileX, tileY] + WaterTileTurbulence[tileX, tileY] * QuaveRia.GameMath.Cos(QuaveRia.GlobalDefines.LevelTimer + (localX % 4) * 90 + (localY % 2) * 180 + 90 - 180), BlitzEngine.Blitz3D.VertexZ(surface2, (((localX + localY * rowWidth2) * 4) + 3)));
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Set up camera.
		/// </summary>
		public static void SetupCamera()
        {
	        QuaveRia.Util.Logger.Info("Setting Up Camera");
	        
			// The camera is created with a fixed downward pitch of 55. Its base zoom, 2 or 1.5 in
			// widescreen, is kept in CameraZoomLevel, which ControlCamera adds the zoom offset to.
			QuaveRia.GlobalDefines.LevelCamera = BlitzEngine.Blitz3D.CreateCamera();
			BlitzEngine.Blitz3D.RotateEntity (QuaveRia.GlobalDefines.LevelCamera, 55, 0, 0);
			BlitzEngine.Blitz3D.CameraRange (QuaveRia.GlobalDefines.LevelCamera, 0.1f, 1000);
			if (!QuaveRia.GlobalDefines.Widescreen) {
			    BlitzEngine.Blitz3D.CameraZoom (QuaveRia.GlobalDefines.LevelCamera, 2);
			    QuaveRia.GlobalDefines.CameraZoomLevel = 2;
			} else {
			    BlitzEngine.Blitz3D.CameraZoom (QuaveRia.GlobalDefines.LevelCamera, 1.5f);
			    QuaveRia.GlobalDefines.CameraZoomLevel = 1.5f;
			}

			BlitzEngine.Blitz3D.CameraViewport (QuaveRia.GlobalDefines.LevelCamera, 0, 0, Player.GfxWidth, Player.GfxHeight);
        }

		/// <summary>
		/// Positions and updates camera.
		/// </summary>
		public static void ControlCamera()
        {
            // Each offset moves 5% of its remaining gap per call while more than 0.01 away, then
            // snaps to the goal. From 1 toward 0 it goes 0.95, 0.9025 and so on.
            float speed = 0.01f;
            if (CameraAddXCurrent > CameraAddX + speed) {
                CameraAddXCurrent -= (CameraAddXCurrent - CameraAddX) * 0.05f;
            } else if (CameraAddXCurrent < CameraAddX - speed) {
                CameraAddXCurrent -= (CameraAddXCurrent - CameraAddX) * 0.05f;
            } else {
                CameraAddXCurrent = CameraAddX;
            }

            if (CameraAddYCurrent > CameraAddY + speed) {
                CameraAddYCurrent -= (CameraAddYCurrent - CameraAddY) * 0.05f;
            } else if (CameraAddYCurrent < CameraAddY - speed) {
                CameraAddYCurrent -= (CameraAddYCurrent - CameraAddY) * 0.05f;
            } else {
                CameraAddYCurrent = CameraAddY;
            }

            if (CameraAddZCurrent > CameraAddZ + speed) {
                CameraAddZCurrent -= (CameraAddZCurrent - CameraAddZ) * 0.05f;
            } else if (CameraAddZCurrent < CameraAddZ - speed) {
                CameraAddZCurrent -= (CameraAddZCurrent - CameraAddZ) * 0.05f;
            } else {
                CameraAddZCurrent = CameraAddZ;
            }

            // The zoom offset steps a fixed 0.0001 per call toward its goal rather than
            // proportionally.
            speed = 0.0001f;
            if (CameraAddZoomCurrent > CameraAddZoom + speed) {
                CameraAddZoomCurrent -= speed;
            } else if (CameraAddZoomCurrent < CameraAddZoom - speed) {
                CameraAddZoomCurrent += speed;
            } else {
                CameraAddZoomCurrent = CameraAddZoom;
            }

			BlitzEngine.Blitz3D.CameraZoom (QuaveRia.GlobalDefines.LevelCamera, QuaveRia.GlobalDefines.CameraZoomLevel + CameraAddZoom);
			// CameraFocusObject must index a valid game object. The camera is positioned 15 units
			// above it and 8 units toward positive z, since level rows run along negative z.
			QuaveRia.ObjectsWOITypeDefine.WOI focus = QuaveRia.ObjectsWOITypeDefine.GameObjects[AdventuresCore.CameraFocusObject];
			BlitzEngine.Blitz3D.PositionEntity (QuaveRia.GlobalDefines.LevelCamera, focus.X + CameraAddXCurrent, 15 + CameraAddYCurrent, -focus.Y - 8 + CameraAddZCurrent);
        }
        
        /// <summary>
        /// Set up the light and fog.
        /// </summary>
        public static void SetupLight()
        {
	        QuaveRia.Util.Logger.Info("Setting Up Lighting");
	        
			// Both lights are created with fixed orientations, and the spot light gets a cone of 0
			// to 60. The current colours start at zero, so the first ControlLight calls fade in
			// from black toward the goals set by Load or SetLight.
			LevelLight = BlitzEngine.Blitz3D.CreateLight (1, null);
			BlitzEngine.Blitz3D.RotateEntity (LevelLight, 35, -35, 0);
			SpotLight = BlitzEngine.Blitz3D.CreateLight (3, null);
			BlitzEngine.Blitz3D.RotateEntity (SpotLight, 60, 0, 0);
			BlitzEngine.Blitz3D.LightConeAngles (SpotLight, 0, 60);

			LightRed = 0;
			LightGreen = 0;
			LightBlue = 0;
			AmbientRed = 0;
			AmbientGreen = 0;
			AmbientBlue = 0;
        }

        /// <summary>
        /// Sets the light source goals.
        /// In order of light and ambient colors with speed.
        /// </summary>
        /// <param name="red">Light.</param>
        /// <param name="green">Light presense.</param>
        /// <param name="blue">Light brightness.</param>
        /// <param name="speed">Light change speed.</param>
        /// <param name="ared">Ambient.</param>
        /// <param name="agreen">Ambient deepness.</param>
        /// <param name="ablue">Ambient brightness.</param>
        /// <param name="aspeed">Ambient change speed.</param>
        public static void SetLight(int red, int green, int blue, int speed, int ared, int agreen, int ablue, int aspeed)
        {
			// Only goals and speeds change here; ControlLight moves the current colours toward
			// them over later calls.
			LightRedGoal = red;
			LightGreenGoal = green;
			LightBlueGoal = blue;
			LightChangeSpeed = speed;
			AmbientRedGoal = ared;
			AmbientGreenGoal = agreen;
			AmbientBlueGoal = ablue;
			AmbientChangeSpeed = aspeed;
        }

        /// <summary>
        /// Sets the light source values and goals at once.
        /// In order of light and ambient colors.
        /// </summary>
        /// <param name="red">Light.</param>
        /// <param name="green">Light presense.</param>
        /// <param name="blue">Light brightness.</param>
        /// <param name="ared">Ambient.</param>
        /// <param name="agreen">Ambient deepness.</param>
        /// <param name="ablue">Ambient brightness.</param>
        public static void SetLightNow(int red, int green, int blue, int ared, int agreen, int ablue)
        {
			// Sets current and goal values together, so the next ControlLight applies these
			// colours unchanged. The change speeds keep their earlier values.
			LightRed = red;
			LightGreen = green;
			LightBlue = blue;
			LightRedGoal = red;
			LightGreenGoal = green;
			LightBlueGoal = blue;
			AmbientRed = ared;
			AmbientGreen = agreen;
			AmbientBlue = ablue;
			AmbientRedGoal = ared;
			AmbientGreenGoal = agreen;
			AmbientBlueGoal = ablue;
        }

		/// <summary>
		/// Controls the light levels.
		/// </summary>
		public static void ControlLight()
        {
            // Each channel steps by its speed toward the goal and is clamped so it cannot
            // overshoot. From 100 toward 110 at speed 4 it goes 104, 108, 110. A speed of 0 leaves
            // an unequal channel where it is.
            if (LightRed > LightRedGoal){
				LightRed -= LightChangeSpeed;
				if (LightRed < LightRedGoal){
					LightRed = LightRedGoal;
				}
			}else if (LightRed < LightRedGoal){
				LightRed += LightChangeSpeed;
				if (LightRed > LightRedGoal){
					LightRed = LightRedGoal;
				}
			}

			if (LightGreen > LightGreenGoal){
				LightGreen -= LightChangeSpeed;
				if (LightGreen < LightGreenGoal){
					LightGreen = LightGreenGoal;
				}
			}else if (LightGreen < LightGreenGoal){
				LightGreen += LightChangeSpeed;
				if (LightGreen > LightGreenGoal){
					LightGreen = LightGreenGoal;
				}
			}

			if (LightBlue > LightBlueGoal){
				LightBlue -= LightChangeSpeed;
				if (LightBlue < LightBlueGoal){
					LightBlue = LightBlueGoal;
				}
			}else if (LightBlue < LightBlueGoal){
				LightBlue += LightChangeSpeed;
				if (LightBlue > LightBlueGoal){
					LightBlue = LightBlueGoal;
				}
			}

			if (AmbientRed > AmbientRedGoal){
				AmbientRed -= AmbientChangeSpeed;
				if (AmbientRed < AmbientRedGoal){
					AmbientRed = AmbientRedGoal;
				}
			}else if (AmbientRed < AmbientRedGoal){
				AmbientRed += AmbientChangeSpeed;
				if (AmbientRed > AmbientRedGoal){
					AmbientRed = AmbientRedGoal;
				}
			}

			if (AmbientGreen > AmbientGreenGoal){
				AmbientGreen -= AmbientChangeSpeed;
				if (AmbientGreen < AmbientGreenGoal){
					AmbientGreen = AmbientGreenGoal;
				}
			}else if (AmbientGreen < AmbientGreenGoal){
				AmbientGreen += AmbientChangeSpeed;
				if (AmbientGreen > AmbientGreenGoal){
					AmbientGreen = AmbientGreenGoal;
				}
			}

			if (AmbientBlue > AmbientBlueGoal){
				AmbientBlue -= AmbientChangeSpeed;
				if (AmbientBlue < AmbientBlueGoal){
					AmbientBlue = AmbientBlueGoal;
				}
			}else if (AmbientBlue < AmbientBlueGoal){
				AmbientBlue += AmbientChangeSpeed;
				if (AmbientBlue > AmbientBlueGoal){
					AmbientBlue = AmbientBlueGoal;
				}
			}

			BlitzEngine.Blitz3D.LightColor (LevelLight, LightRed, LightGreen, LightBlue);

			// The spot light shows a fixed warm colour only while charm 1 or 2 is active, the
			// timer is between 70 and the shared threshold, and the light power is nonzero.
			// Otherwise it is black.
			if ((AdventuresCore.CurrentCharm == 1 || AdventuresCore.CurrentCharm == 2) && QuaveRia.GlobalDefines.LevelTimer < 1000000000 && QuaveRia.GlobalDefines.LevelTimer > 70 && AdventuresCore.CurrentLightPower != 0)
			{
				BlitzEngine.Blitz3D.LightColor (SpotLight, 10, 4, 0);
			}
			else
			{
				BlitzEngine.Blitz3D.LightColor (SpotLight, 0, 0, 0);
			}

			BlitzEngine.Blitz3D.AmbientLight (AmbientRed, AmbientGreen, AmbientBlue);
        }

        /// <summary>
        /// Update the .abf file to v1.16 v1.08A format.
        /// </summary>
        public void UpdateLevelFile(string fileName)
        {
	        QuaveRia.Util.Logger.Debug("Updating Level File");
	        
			// The reader and writer share one stream, so every Seek, read and write moves the same
			// position. The code walks the file only to reach each NPC's patrol field.
			using (System.IO.FileStream file = System.IO.File.Open(fileName, System.IO.FileMode.Open))
			{
				using (System.IO.BinaryReader reader = new System.IO.BinaryReader(file))
				{
					using (System.IO.BinaryWriter writer = new System.IO.BinaryWriter(file))
					{
						LevelWidth = reader.ReadInt32 ();
						LevelHeight = reader.ReadInt32 (); ;

						// Skips the tile and water layers: each tile has ten 4-byte tile values
						// plus four water values, 56 bytes in all. The extra 12 bytes are the
						// water flow, transparency and glow ints Load reads next.
						file.Seek ((LevelWidth * LevelHeight * 56 + 12), System.IO.SeekOrigin.Current);

						// These are the level and water texture names, read only to advance past
						// them.
						QuaveRia.IOExtension.ReadBlitzString (reader);
						QuaveRia.IOExtension.ReadBlitzString (reader);

						int nofObjects = reader.ReadInt32 ();
						for (int i = 1; i <= nofObjects; i++)
						{
							string character = QuaveRia.IOExtension.ReadBlitzString (reader);
							QuaveRia.IOExtension.ReadBlitzString (reader);

							// The first string of each object is compared to "!NPC". Both branches
							// advance the same 268 bytes: 244, then the 4-byte attack mode, then
							// 20.
							if (character == "!NPC")
							{
								file.Seek (244L, System.IO.SeekOrigin.Current);

								int attackMode = reader.ReadInt32 ();
								// For attack modes 101 and 102, the next int is decremented if
								// nonzero and written back in place. The writer's −4 seek returns
								// over the read value, and the stream's −4 seek undoes that read,
								// so the following 20-byte skip starts from the same point as in
								// the other path.
								if (attackMode == 101 || attackMode == 102)
								{
									int patrolDirection = reader.ReadInt32();
									if (patrolDirection != 0) {
									    patrolDirection--;
									}

									writer.Seek (-4, System.IO.SeekOrigin.Current);
									writer.Write (patrolDirection);
									file.Seek (0 - 4, System.IO.SeekOrigin.Current);
								}

								file.Seek (20L, System.IO.SeekOrigin.Current);
							}
							else
							{
								file.Seek(268L, System.IO.SeekOrigin.Current);
							}
						
							// After the fixed block come four strings, another 140 bytes, and two
							// more strings.
							for (int j = 1; j <= 4; j++)
							{
								QuaveRia.IOExtension.ReadBlitzString (reader);
							}

							file.Seek(140L, System.IO.SeekOrigin.Current);
							QuaveRia.IOExtension.ReadBlitzString(reader);
							QuaveRia.IOExtension.ReadBlitzString(reader);

							// Under LevelObjectExtraStrings, the 31 placeholder strings that Save
							// writes after each object are skipped.
							for (int j = 1; j <= (ObjectsCore.LevelObjectExtraStrings ? 31 : 0); j++)
							{
								QuaveRia.IOExtension.ReadBlitzString (reader);
							}
						}
					}
				}
			}
        }

        #endregion

		/// <summary>
		/// Second goal light power.
		/// </summary>
		public static int LightRedGoal2 = -1;
	}
}
