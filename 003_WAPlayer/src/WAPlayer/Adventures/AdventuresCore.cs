/*
 * Holds the player's state and the current adventure's state as static fields, and drives the work
 * around that state: creating a profile, saving and loading player files and save slots, starting
 * hub levels, adventures and custom hubs, and running the won and lost sequences. The player file
 * is a flat binary stream, so CreateNewPlayer, SavePlayer and LoadPlayer must write and read
 * fields in the same order, with the same branches on episode. StartAdventure copies the inventory
 * and wealth into the B4 fields, and AdventureCancelData copies them back when an adventure is
 * lost or a replay ends. AdventureWon and AdventureLost set GlobalDefines.LevelTimer to a large
 * base value, and the matching update methods drive their animation, text and final routing from
 * offsets above that base. Profiles live under GlobalDirName/Player Profiles/<name>: Current holds
 * the live hub and adventure level files, and SaveFiles holds numbered slots.
 */
using System;
using System.IO;

using QuaveRia;
using QuaveRia.Util;
using Blitz3D = BlitzEngine.Blitz3D;

namespace WAPlayer.Adventures
{
    /// <summary>
    /// All members are static, so there is exactly one copy of the player and adventure state, and
    /// every method here shares it.
    /// </summary>
    public static class AdventuresCore
    {
        /// <summary>
        /// SavePlayer stores GameMode and OldGameMode as ints, so these members must keep their
        /// numbers: RucksackOpen 5, RucksackSwap 6, MapMode 7, DialogInterchange 8,
        /// StartAdventureScreen 10, WaitingForMouse 11 and InGameMenus 12.
        /// </summary>
        public enum GameStates { InGame, RucksackOpen = 5, RucksackSwap, MapMode, DialogInterchange, StartAdventureScreen = 10, WaitingForMouse, InGameMenus }
        /// <summary>
        /// StartAdventure sets this to StartAdventureScreen. LoadGame, AdventureWon and
        /// AdventureLost set it to InGame. LoadPlayer restores it from the file.
        /// </summary>
        public static GameStates GameMode = GameStates.InGame;
        /// <summary>
        /// SavePlayer stores this mode as an int and LoadPlayer casts it back, so the member order
        /// fixes the saved numbers: Idle is 0 and WaitLevelStart is 7. StartLevel leaves the mode
        /// at WaitLevelStart.
        /// </summary>
        public enum PlayerControlModes { Idle, MoveInitial, MoveContinuous, GrabbedStinker, StinkerSent, CastSpell, WaitCastSpell, WaitLevelStart }
        /// <summary>
        /// The values are Hub 0, RegularAdventure 1, CustomAdventure 2 and ReplayAdventure 3, and
        /// they are written to the player file. In the Millie_Europe layout, only the Hub value is
        /// stored as a status; any positive stored value is read back as an adventure number.
        /// </summary>
        public enum AdventureStates { Hub, RegularAdventure, CustomAdventure, ReplayAdventure }

        /// <summary>
        /// Holds the level that StartLevel loaded last. AdventureWonCommands reassigns it to the
        /// hub levels it edits, so after that call it no longer refers to the level last started.
        /// </summary>
        public static Level Level;
        public static GameStates OldGameMode = GameStates.InGame;
        public static PlayerControlModes PlayerControlMode = PlayerControlModes.Idle;
        public static int MoveCursorNewTarget = 0;
        public static int MouseHeld = 0;
        /// <summary>
        /// Fixed-size buffers of 10000 entries. The 100 by 100 arrays below cover tile coordinates
        /// 0 to 99 on each axis.
        /// </summary>
        public static int[] AStarOpen = new int[10000];
        public static int[] AStarF = new int[10000];
        public static int[] AStarG = new int[10000];
        public static int[] AStarH = new int[10000];
        public static int[] AStarParent = new int[10000];
        public static int[] AStarX = new int[10000];
        public static int[] AStarY = new int[10000];
        public static int[,] AStarGrid = new int[100, 100];
        public static int[] AStarPathNode = new int[100];
        public static int PlayerTilePathPos = 0;
        public static int[] PlayerTilePathX = new int[100];
        public static int[] PlayerTilePathY = new int[100];
        public static int[,] LevelTilePlayerPathScore = new int[100, 100];
        public static int[,] LevelTilePlayerPathScoreChange = new int[100, 100];
        /// <summary>
        /// StartLevel zeroes LevelTileLogic and ObjectTileLogic over the full 100 by 100 range
        /// before it loads the new level, so no tile flags carry over from the previous level.
        /// </summary>
        public static int[,] LevelTileLogic = new int[100, 100];
        public static int[,] ObjectTileLogic = new int[100, 100];

        /// <summary>
        /// An invisible quad that StartLevel builds to cover the level plus a 10-unit margin.
        /// StartLevel and EndLevel free the old quad before replacing it or clearing the reference.
        /// </summary>
        public static BlitzEngine.Entity MousePickPlane;
        public static float MousePickX = 0.0f;
        public static float MousePickY = 0.0f;

        /// <summary>
        /// The cursors are hidden during loading screens, while save thumbnails are made and on the
        /// adventure start screen, and shown again afterwards. MouseCursorVisible tracks the show
        /// and hide calls that this class makes on MouseCursor.
        /// </summary>
        public static BlitzEngine.Entity LevelCursor;
        public static BlitzEngine.Entity MouseCursor;
        public static bool MouseCursorVisible = false;
        /// <summary>
        /// The delay command and its four data values are saved and restored with the player file.
        /// StartAdventure compares DelayData1 with CurrentReplayAdventure to decide whether to
        /// strip the inventory for a replay.
        /// </summary>
        public static int DelayCommand = 0;
        public static int DelayData1 = 0;
        public static int DelayData2 = 0;
        public static int DelayData3 = 0;
        public static int DelayData4 = 0;
        /// <summary>
        /// StartAdventure resets this counter to 0, it is saved with the player, and AdventureWon
        /// divides it by 60 to get CurrentAdventureTime.
        /// </summary>
        public static int AdventureTimer = 0;
        /// <summary>
        /// StartLevel compares this with SoundDefine.CurrentMusic: a different value restarts the
        /// music channel, 0 leaves the channel stopped, and tracks 21 and 12 take their own file
        /// and pitch paths.
        /// </summary>
        public static int LevelMusic = 0;
        public static int LevelWeather = 0;
        public static int LightningStorm = 0;
        public static int PlayerLevelStartingYaw = 0;
        public static int CameraFocusObject = 0;
        /// <summary>
        /// Object counts for the current adventure. AnalyzeAdventure recounts them from the
        /// adventure's level files. SavePlayer writes ten of them, but NofZBotNPCsInAdventure is
        /// not part of the player file.
        /// </summary>
        public static int NofWeeStinkersInAdventure = 0;
        public static int NofWeeStinkersFollowing = 0;
        public static int NofWeeStinkersFollowingLast = 0;
        public static int NofScrittersInAdventure = 0;
        public static int NofCrabsInAdventure = 0;
        public static int NofFireFlowersInAdventure = 0;
        public static int NofZBotsInAdventure = 0;
        public static int NofZBotNPCsInAdventure = 0;
        public static int NofGemsInAdventure = 0;
        public static int NofBricksInAdventure = 0;
        public static int NofBabyBoomersInAdventure = 0;
        public static int GemPitch = 0;
        public static int GlobalGrowFlowerCounter = 0;
        public static int GlobalFloingBubbleCounter = 0;
        public static int NofFloingBubbles = 0;

        /// <summary>
        /// StartAdventure, AdventureWon and AdventureLost reuse the same star entity with different
        /// textures, scales and positions, and EndAdventure hides it again.
        /// </summary>
        public static BlitzEngine.Entity AdventureTitleStar;
        public static BlitzEngine.Texture AdventureTitleStarTex1;
        public static BlitzEngine.Texture AdventureTitleStarTex2;
        public static BlitzEngine.Texture AdventureStartLogoTex;
        public static BlitzEngine.Texture AdventureCompletedLogoTex;
        public static BlitzEngine.Texture AdventureLostLogoTex;

        public const int MaxPlayers = 1;

        /// <summary>
        /// Index of the player object in ObjectsWOITypeDefine.GameObjects. AdventureWon and
        /// AdventureLost use it to read and reset that object's movement goals.
        /// </summary>
        public static int PlayerObject = 0;
        public static int StinkerObject = 0;
        /// <summary>
        /// AdventureWon and AdventureLost set this to -1, which clears any pending talk target.
        /// </summary>
        public static int PlayerTalkToGoalObject = 0;
        public static int LastPlayerControl = 0;
        public static string PlayerName;
        public static string OldPlayerName;
        public static string PlayerCharacterName;
        public static string OldPlayerCharacterName;
        public static string OldPlayerCharacterName2;
        /// <summary>
        /// These appearance defaults are drawn when the type is initialised, so a fresh profile
        /// gets a random body texture and random accessories unless something assigns them before
        /// CreateNewPlayer writes them out.
        /// </summary>
        public static int PlayerTextureBody = GameMath.Rand(1, 4);
        public static int PlayerAcc1 = GameMath.Rand(0, 22);
        public static int PlayerTexAcc1 = 1;
        public static int PlayerAcc2 = GameMath.Rand(0, 2);
        public static int PlayerTexAcc2 = 1;
        /// <summary>
        /// Player scale on each axis, written and read as three floats.
        /// </summary>
        public static float PlayerSizeX = 0.035f;
        public static float PlayerSizeY = 0.035f;
        public static float PlayerSizeZ = 0.035f;
        public static int PlayerVoice = 1;
        public static int PlayerPitch = 0;

        /// <summary>
        /// Running totals for the adventure in progress. StartAdventure zeroes gems, coins and
        /// score and stores the start clock in CurrentAdventureTime; AdventureWon later overwrites
        /// that with AdventureTimer / 60.
        /// </summary>
        public static int CurrentAdventureGems = 0;
        public static int CurrentAdventureCoins = 0;
        public static int CurrentAdventureTime = 0;
        public static int CurrentAdventureScore = 0;

        /// <summary>
        /// Gains shown on the result screen. For custom adventures, ReplayAdventureScoreBetter
        /// works as a marker: 0 means first completion, 1 no improvement and 2 improved. For
        /// replays, all three fields hold the amounts gained, and those amounts are added to the
        /// player totals when the replay ends.
        /// </summary>
        public static int ReplayAdventureGemsBetter = 0;
        public static int ReplayAdventureCoinsBetter = 0;
        public static int ReplayAdventureScoreBetter = 0;

        /// <summary>
        /// The hub level and tile to return to after a replay. Outside Millie_Europe,
        /// AdventureWonUpdate and AdventureLostUpdate pass these values straight to StartHubLevel.
        /// </summary>
        public static int PreReplayAdventureLevel = 0;
        public static int PreReplayAdventureX = 0;
        public static int PreRePlayAdventureY = 0;
        public static string CurrentReplayAdventureName;

        public static int MysteryNumberPos = 0;
        /// <summary>
        /// Used in Thru_Space and Custom only. CreateNewPlayer sets WA3BlueFlower to a random value
        /// from -1 to -15, and the player file stores it; WA3BlueFlowerStatus starts at 0.
        /// </summary>
        public static int WA3BlueFlower = 0;
        public static int WA3BlueFlowerStatus = 0;

        /// <summary>
        /// The player's wealth and progress. In Thru_Space and Custom, coins and stars are stored
        /// on disk as 5*(n+3)^2+11 and decoded with a square root; the other episodes store them
        /// unchanged.
        /// </summary>
        public static int PlayerCoins = 0;
        public static int PlayerCoinsCollected = 0;
        public static int PlayerGems = 0;
        public static int PlayerStars = 0;
        public static int PlayerScore = 0;

        public static int NofInventoryItems = 0;
        public static int InventorySwapItem = 0;
        public static int InventorySwapIcon = 0;
        /// <summary>
        /// Every StartLevel resets ShardHitCounter to 0 and ShardLastHit to -1.
        /// </summary>
        public static int ShardHitCounter = 0;
        public static int ShardLastHit = 0;
        public static int ShardMelodyTimer = 0;

        /// <summary>
        /// StartAdventure copies the live values here, and AdventureCancelData copies them back.
        /// Losing an adventure or ending a replay therefore returns coins, gems, stars, score,
        /// light power and the inventory to their values at the adventure's start.
        /// </summary>
        public static int PlayerCoinsB4 = 0;
        public static int PlayerCoinsCollectedB4 = 0;
        public static int PlayerGemsB4 = 0;
        public static int PlayerStarsB4 = 0;
        public static int PlayerScoreB4 = 0;
        public static int LightPowerB4 = 0;
        public static int InventorySizeB4 = 0;
        public static int NofInventoryItemsB4 = 0;

        /// <summary>
        /// Hub levels are numbered negatively. StartHubLevel negates the number for the file name,
        /// and GetHubLevelName switches on the negated value. StartAdventure sets this to 1 for the
        /// adventure's first level.
        /// </summary>
        public static int AdventureCurrentLevel = 0;
        public static AdventureStates AdventureCurrentStatus = AdventureStates.Hub;
        public static int AdventureCurrentNumber = 0;
        /// <summary>
        /// The adventure folder path that StartAdventure receives. Custom score files are read from
        /// and written to this folder.
        /// </summary>
        public static string AdventureCurrentName;

        /// <summary>
        /// The start tile, read from the master.dat of the adventure or custom hub.
        /// </summary>
        public static int AdventureStartX = 0;
        public static int AdventureStartY = 0;
        public static string AdventureTitle;
        /// <summary>
        /// The five intro text lines read from master.dat.
        /// </summary>
        public static string[] AdventureTextLine = new string[5];

        /// <summary>
        /// Only slot 0 is used here. It holds the start logo, then the completed or lost logo, and
        /// EndAdventure frees it.
        /// </summary>
        public static BlitzEngine.Entity[] AdventureTitleSprite = new BlitzEngine.Entity[4];
        public static BlitzEngine.Texture[] AdventureTitleSpriteTex = new BlitzEngine.Texture[4];
        public static BlitzEngine.Entity AdventureTitleBackground;
        public static BlitzEngine.Texture AdventureTitleBackgroundTex;
        public static string AdventureTitleBackgroundTexName;
        /// <summary>
        /// The hub level and tile to go to after winning or losing. They are read from master.dat
        /// and saved with the player. The level is stored as a positive number and negated when it
        /// is passed to StartHubLevel.
        /// </summary>
        public static int AdventureExitWonLevel = 0;
        public static int AdventureExitWonX = 0;
        public static int AdventureExitWonY = 0;
        public static int AdventureExitLostLevel = 0;
        public static int AdventureExitLostX = 0;
        public static int AdventureExitLostY = 0;
        public static int AdventureGoal = 0;
        /// <summary>
        /// AdventureLostUpdate shows this text from +120 and centres it by its Length, so it must
        /// be assigned before the lost sequence reaches that point.
        /// </summary>
        public static string AdventureLostReason;
        public static string[] AdventureHelpSprite = new string[3];
        public static string[] AdventureHelpLine = new string[3];
        public static float AdventureLostCameraX = 0;
        public static float AdventureLostCameraY = 0;
        public static float AdventureLostCameraZ = 0;

        /// <summary>
        /// Best results per adventure number, 500 entries each, saved as seven ints per entry.
        /// Custom adventures load their per-player score file into entry 0.
        /// </summary>
        public static bool[] AdventureCompleted = new bool[500];
        public static int[] AdventureCompletedTime = new int[500];
        public static int[] AdventureCompletedGems = new int[500];
        public static int[] AdventureCompletedGemsTotal = new int[500];
        public static int[] AdventureCompletedCoins = new int[500];
        public static int[] AdventureCompletedCoinsTotal = new int[500];
        public static int[] AdventureCompletedScore = new int[500];

        /// <summary>
        /// Non-zero while a replay runs. In Millie_Europe, LoadPlayer turns a positive value into
        /// ReplayAdventure status, because that layout does not store the status.
        /// </summary>
        public static int CurrentReplayAdventure = 0;

        /// <summary>
        /// Saved as eight ints outside Millie_Europe. It is reset to all false when a custom
        /// adventure or custom hub supplies its own map.
        /// </summary>
        public static bool[] MapPieceFound = new bool[8];
        /// <summary>
        /// Only entries 0 to 3 are generated, written or read here. MysteryNumberPos is saved right
        /// after them.
        /// </summary>
        public static int[] MysteryNumber = new int[5];

        /// <summary>
        /// Slots from NofInventoryItems upward are filled with item 9091, ID -1, texture 3, subtext
        /// "" and help text "Empty" by CreateNewPlayer and StartAdventure.
        /// </summary>
        public static int InventorySize = 3;
        public static int[] InventoryItem = new int[100];
        public static int[] InventoryID = new int[100];
        public static int[] InventoryTexture = new int[100];
        public static string[] InventoryHelpText = new string[100];
        public static string[] InventorySubText = new string[100];

        public static bool ShardsAreActive = false;
        public static int[] ShardMelody = new int[7];

        public static int[] InventoryItemB4 = new int[100];
        public static int[] InventoryIDB4 = new int[100];
        public static int[] InventoryTextureB4 = new int[100];
        public static string[] InventoryHelpTextB4 = new string[100];
        public static string[] InventorySubTextB4 = new string[100];

        public static bool TelekinesisActive = false;
        public static int TelekinesisObject = 0;
        /// <summary>
        /// Three rows of six ints, as AdventureWonCommands uses them. Column 0 is a hub level
        /// number, column 1 the command (rows where it is 0 or less are skipped), and columns 2 to
        /// 5 are the command's arguments.
        /// </summary>
        public static int[,] AdventureWonCommand = new int[3, 6];

        public static int IceSpellTimer = 0;
        public static int TelekinesisSpellTimer = 0;

        public static bool SpellActive = false;
        /// <summary>
        /// -1 means no spell, and StartAdventure resets it to -1. LoadGame shows the glove icon for
        /// spell 0 and above outside Millie_Europe, but only for values above 0 in Millie_Europe.
        /// </summary>
        public static int CurrentSpell = -1;
        /// <summary>
        /// StartLevel sets this to 1 or 2, depending on whether item 2001 or item 2011 supplied the
        /// light icon. A value of 0 makes LoadGame remove icon 1.
        /// </summary>
        public static int CurrentCharm = 0;
        public static int CurrentSpellPower = 0;
        /// <summary>
        /// StartLevel shows this in the charm icon text. The replay branch of AdventureWonUpdate
        /// keeps it across AdventureCancelData.
        /// </summary>
        public static int CurrentLightPower = 0;
        public static int PlayerCancelMove = 0;
        public static bool HomingActive = false;
        /// <summary>
        /// LoadGame shows the spell power as "X n X" instead of "- n -" when CurrentSpell is 5 and
        /// this value is 3.
        /// </summary>
        public static int IndigoActive = 0;
        public static int PlayerLavaTimer = 0;

        /// <summary>
        /// AdventureWonCommands sets this when it runs a command with id 101. AdventureWonUpdate
        /// then clears it and returns without starting a hub level.
        /// </summary>
        public static bool CutsceneAfterAdventure = false;

        public static int NofHubs = 2;

        /// <summary>
        /// True when the current adventure folder or save slot contains options.ose. It decides
        /// whether Player.ReadConfig or Player.ResetConfig runs.
        /// </summary>
        public static bool DoOptionsExist = false;

        /// <summary>
        /// StartAdventure skips the starter-inventory reset for custom adventures when this equals
        /// "096".
        /// </summary>
        public static string AdventureVersion;

        /// <summary>
        /// Creates a fresh profile. It makes the directory tree, writes a default player file laid
        /// out for LoadPlayer, then loads that file back so every field is initialised through the
        /// same read path as a saved game. PlayerName must already be set, because it is used
        /// directly as a folder name.
        /// </summary>
        public static void CreateNewPlayer()
        {
            Logger.Info("Creating New Player");

            var txt = PlayerName;
            // CreateDirectory does nothing to folders that already exist, so an existing profile's
            // files stay in place; File.Create below still replaces its playerfile.wpf.
            Directory.CreateDirectory(GlobalDefines.GlobalDirName + "/Player Profiles/" + txt);
            Directory.CreateDirectory(GlobalDefines.GlobalDirName + "/Player Profiles/" + txt + "/Current");
            Directory.CreateDirectory(GlobalDefines.GlobalDirName + "/Player Profiles/" + txt + "/Current/Hub");
            Directory.CreateDirectory(GlobalDefines.GlobalDirName + "/Player Profiles/" + txt + "/Current/Adventure");
            Directory.CreateDirectory(GlobalDefines.GlobalDirName + "/Player Profiles/" + txt + "/SaveFiles");

            using (var binaryWriter = new BinaryWriter(File.Create(GlobalDefines.GlobalDirName + "/Player Profiles/" + txt + "/Current/playerfile.wpf")))
            {
                // Custom episodes start the file with the custom-hub block that LoadPlayer
                // expects: a not-in-hub flag, three empty strings for hub name, truncated name and
                // icon name, then GateKeyVersion 1.
                if (GlobalDefines.WAEpisode == Episodes.Custom)
                {
                    // The in-memory custom hub values are cleared to match what is written. The
                    // icon name is kept when CompleteCustomHub is set, because LoadPlayer does not
                    // read it back in that mode.
                    WAPlayer.Menu.MenuDefine.InCustomHub = false;
                    WAPlayer.Menu.MenuDefine.InCustomHubName = "";
                    if (!GlobalDefines.CompleteCustomHub)
                    {
                        WAPlayer.Menu.MenuDefine.InCustomHubIconName = "";
                    }

                    binaryWriter.Write(0);
                    binaryWriter.WriteBlitzString("");
                    binaryWriter.WriteBlitzString("");
                    binaryWriter.WriteBlitzString("");
                    binaryWriter.Write(1);
                }

                // The appearance block, which LoadPlayer reads back field by field.
                binaryWriter.WriteBlitzString(PlayerName);
                binaryWriter.WriteBlitzString(PlayerCharacterName);
                binaryWriter.Write(PlayerTextureBody);
                binaryWriter.Write(PlayerAcc1);
                binaryWriter.Write(PlayerTexAcc1);
                binaryWriter.Write(PlayerAcc2);
                binaryWriter.Write(PlayerTexAcc2);
                binaryWriter.Write(PlayerSizeX);
                binaryWriter.Write(PlayerSizeY);
                binaryWriter.Write(PlayerSizeZ);
                binaryWriter.Write(PlayerVoice);
                binaryWriter.Write(PlayerPitch);
                // InventorySize 3 and NofInventoryItems 0, followed by 100 filler slots.
                binaryWriter.Write(3);
                binaryWriter.Write(0);
                for (var txt2Num = 0; txt2Num <= 99; txt2Num++)
                {
                    // Each slot is written as item, ID, texture, subtext and help text. The filler
                    // uses the same values StartAdventure uses for unused slots.
                    binaryWriter.Write(9091);
                    binaryWriter.Write(-1);
                    binaryWriter.Write(3);
                    binaryWriter.WriteBlitzString("");
                    binaryWriter.WriteBlitzString("Empty");
                }

                // Coins. In Thru_Space and Custom the stored number is encoded, and 56 decodes in
                // LoadPlayer as (int)Sqrt((56 - 11) / 5) - 3 = Sqrt(9) - 3 = 0 coins. Other
                // episodes store 0 directly.
                if (GlobalDefines.WAEpisode == Episodes.Thru_Space || GlobalDefines.WAEpisode == Episodes.Custom)
                {
                    binaryWriter.Write(56);
                }
                else
                {
                    binaryWriter.Write(0);
                }

                // PlayerCoinsCollected, then PlayerGems, which only Thru_Space and Custom store.
                binaryWriter.Write(0);
                if (GlobalDefines.WAEpisode == Episodes.Thru_Space || GlobalDefines.WAEpisode == Episodes.Custom)
                {
                    binaryWriter.Write(0);
                }

                // Stars use the same encoding as coins, so 56 again decodes to 0.
                if (GlobalDefines.WAEpisode == Episodes.Thru_Space || GlobalDefines.WAEpisode == Episodes.Custom)
                {
                    binaryWriter.Write(56);
                }
                else
                {
                    binaryWriter.Write(0);
                }

                // PlayerScore and ShardsAreActive, then three zeros that LoadPlayer reads as the
                // two widescreen flags and HomingActive.
                binaryWriter.Write(0);
                binaryWriter.Write(0);
                var value = 0;
                binaryWriter.Write(value);
                binaryWriter.Write(value);
                binaryWriter.Write(value);
                // The B4 copy: InventorySize 3, no items and 100 filler slots, mirroring the live
                // inventory above.
                binaryWriter.Write(3);
                binaryWriter.Write(0);
                for (var txt2Num = 0; txt2Num <= 99; txt2Num++)
                {
                    binaryWriter.Write(9091);
                    binaryWriter.Write(-1);
                    binaryWriter.Write(3);
                    binaryWriter.WriteBlitzString("");
                    binaryWriter.WriteBlitzString("Empty");
                }

                // PlayerCoinsB4 and PlayerCoinsCollectedB4, then PlayerGemsB4 for Thru_Space and
                // Custom.
                binaryWriter.Write(0);
                binaryWriter.Write(0);
                if (GlobalDefines.WAEpisode == Episodes.Thru_Space || GlobalDefines.WAEpisode == Episodes.Custom)
                {
                    binaryWriter.Write(0);
                }

                // In order: PlayerStarsB4, PlayerScoreB4, LightPowerB4, the four CurrentAdventure
                // totals, AdventureTimer and AdventureCurrentLevel, then the status, number and
                // name of the current adventure.
                binaryWriter.Write(0);
                binaryWriter.Write(0);
                binaryWriter.Write(0);
                binaryWriter.Write(0);
                binaryWriter.Write(0);
                binaryWriter.Write(0);
                binaryWriter.Write(0);
                binaryWriter.Write(value);
                binaryWriter.Write(0);
                binaryWriter.Write(0);
                binaryWriter.Write(0);
                binaryWriter.WriteBlitzString("");
                // Exit-won level, X and Y, exit-lost level, X and Y, then AdventureGoal.
                binaryWriter.Write(0);
                binaryWriter.Write(0);
                binaryWriter.Write(0);
                binaryWriter.Write(0);
                binaryWriter.Write(0);
                binaryWriter.Write(0);
                binaryWriter.Write(0);
                // AdventureWonCommand as 3 rows of 6 ints, all zero, so no won command is active.
                for (var txt2Num = 0; txt2Num <= 2; txt2Num++)
                {
                    for (var txt3 = 0; txt3 <= 5; txt3++)
                    {
                        binaryWriter.Write(0);
                    }
                }

                // 500 completion records of seven ints each: completed flag, time, gems, gems
                // total, coins, coins total and score.
                for (var txt2Num = 0; txt2Num <= 499; txt2Num++)
                {
                    binaryWriter.Write(0);
                    binaryWriter.Write(0);
                    binaryWriter.Write(0);
                    binaryWriter.Write(0);
                    binaryWriter.Write(0);
                    binaryWriter.Write(0);
                    binaryWriter.Write(0);
                }

                // The ten object counts LoadPlayer reads, from NofWeeStinkersInAdventure to
                // NofZBotsInAdventure, followed by seven ints that LoadPlayer skips.
                binaryWriter.Write(0);
                binaryWriter.Write(0);
                binaryWriter.Write(0);
                binaryWriter.Write(0);
                binaryWriter.Write(0);
                binaryWriter.Write(0);
                binaryWriter.Write(0);
                binaryWriter.Write(0);
                binaryWriter.Write(0);
                binaryWriter.Write(0);
                binaryWriter.Write(value);
                binaryWriter.Write(value);
                binaryWriter.Write(value);
                binaryWriter.Write(value);
                binaryWriter.Write(value);
                binaryWriter.Write(value);
                binaryWriter.Write(value);
                // 26 zeros for the runtime block LoadPlayer reads from PlayerObject through
                // IndigoActive, including LevelTimer, the control and game modes and the delay
                // command. CurrentSpell therefore loads as 0, not -1.
                binaryWriter.Write(0);
                binaryWriter.Write(0);
                binaryWriter.Write(0);
                binaryWriter.Write(0);
                binaryWriter.Write(0);
                binaryWriter.Write(0);
                binaryWriter.Write(0);
                binaryWriter.Write(0);
                binaryWriter.Write(0);
                binaryWriter.Write(0);
                binaryWriter.Write(0);
                binaryWriter.Write(0);
                binaryWriter.Write(0);
                binaryWriter.Write(0);
                binaryWriter.Write(0);
                binaryWriter.Write(0);
                binaryWriter.Write(0);
                binaryWriter.Write(0);
                binaryWriter.Write(0);
                binaryWriter.Write(0);
                binaryWriter.Write(0);
                binaryWriter.Write(0);
                binaryWriter.Write(0);
                binaryWriter.Write(0);
                binaryWriter.Write(0);
                binaryWriter.Write(0);
                // Four ints that LoadPlayer skips.
                binaryWriter.Write(value);
                binaryWriter.Write(value);
                binaryWriter.Write(value);
                binaryWriter.Write(value);
                // Thru_Space and Custom only. Example: MilliSecs 37 gives 37 % 15 = 7 and -7 - 1 =
                // -8, so the value ranges from -1 to -15.
                if (GlobalDefines.WAEpisode == Episodes.Thru_Space || GlobalDefines.WAEpisode == Episodes.Custom)
                {
                    WA3BlueFlower = -(Math.Abs(Blitz3D.MilliSecs()) % 15) - 1;
                    binaryWriter.Write(WA3BlueFlower);
                }

                WA3BlueFlowerStatus = 0;
                binaryWriter.Write(WA3BlueFlowerStatus);
                // Five strings, of which LoadPlayer reads the first as Player.CustomMapName and
                // skips the other four, then ten floats that it skips.
                var name = "";
                binaryWriter.WriteBlitzString(name);
                binaryWriter.WriteBlitzString(name);
                binaryWriter.WriteBlitzString(name);
                binaryWriter.WriteBlitzString(name);
                binaryWriter.WriteBlitzString(name);
                var value2 = 0.0f;
                binaryWriter.Write(value2);
                binaryWriter.Write(value2);
                binaryWriter.Write(value2);
                binaryWriter.Write(value2);
                binaryWriter.Write(value2);
                binaryWriter.Write(value2);
                binaryWriter.Write(value2);
                binaryWriter.Write(value2);
                binaryWriter.Write(value2);
                binaryWriter.Write(value2);
                // 1000 MasterAskAboutActive flags, then eight MapPieceFound flags.
                for (var txt2Num = 0; txt2Num <= 999; txt2Num++)
                {
                    binaryWriter.Write(0);
                }

                for (var txt2Num = 0; txt2Num <= 7; txt2Num++)
                {
                    binaryWriter.Write(0);
                }

                // Draws and discards between 0 and 99 random numbers, with the count taken from
                // the clock, so the mystery numbers below do not always come from the same point
                // of the random sequence.
                var num = Math.Abs(Blitz3D.MilliSecs()) % 100;
                for (var txt2Num = 1; txt2Num <= num; txt2Num++)
                {
                    GameMath.Rand(0, 100);
                }

                // Four mystery numbers, kept in memory as well as written; LoadPlayer reads them
                // straight back.
                for (var txt2Num = 0; txt2Num <= 3; txt2Num++)
                {
                    MysteryNumber[txt2Num] = GameMath.Rand(1, 12);
                    binaryWriter.Write(MysteryNumber[txt2Num]);
                }

                // MysteryNumberPos 0, then the replay and music values, taken from the current
                // fields rather than fixed defaults.
                binaryWriter.Write(0);
                binaryWriter.Write(CurrentReplayAdventure);
                binaryWriter.Write(PreReplayAdventureLevel);
                binaryWriter.Write(PreReplayAdventureX);
                binaryWriter.Write(PreRePlayAdventureY);
                binaryWriter.Write(WAPlayer.Core.SoundDefine.LevelMusicCustomVolume);
                binaryWriter.Write(WAPlayer.Core.SoundDefine.LevelMusicCustomPitch);
            }

            // Reading the file back sets every field listed above, so whatever was in memory is
            // replaced by the file's contents.
            LoadPlayer(GlobalDefines.GlobalDirName + "/Player Profiles/" + txt + "/Current/playerfile.wpf");
        }

        /// <summary>
        /// Enters a hub level. It resets the adventure status to Hub, loads the profile's hub file
        /// for the negated level number and places the player at tile (x, y). Example: level -1
        /// loads Current/Hub/1.wlv.
        /// </summary>
        public static void StartHubLevel(int level, int x, int y, bool UseXY = false)
        {
            GameMode = GameStates.InGame;
            AdventureCurrentLevel = level;
            AdventureGoal = 0;
            AdventureCurrentStatus = AdventureStates.Hub;
            AdventureCurrentNumber = 0;
            CurrentReplayAdventure = 0;
            PlayerLavaTimer = 0;
            // Because complete is false, StartLevel resets music volume to 100 and pitch to 44,
            // and runs RemoveMagic because the file is not savelevel.wlv.
            StartLevel(GlobalDefines.GlobalDirName + "/Player Profiles/" + PlayerName + "/Current/Hub/" + (-AdventureCurrentLevel) + ".wlv", false);
            // The player object is created after StartLevel, so it joins the objects of the
            // freshly loaded level.
            Objects_EngineBase.CreatePlayer(AdventuresCore.Level, x, y);
            Player.MouseGameMode = Player.MouseGameModes.NonResponsive;
            Particles.ResetParticles("Data/Graphics/particles.bmp");
            // The level cursor goes back to unit scale, no rotation and half alpha. StartAdventure
            // changes its UVs and colour for the title screen.
            Blitz3D.ScaleEntity(LevelCursor, 1f, 1f, 1f);
            Blitz3D.RotateEntity(LevelCursor, 0f, 0f, 0f);
            Blitz3D.EntityAlpha(LevelCursor, .5f);
            Blitz3D.ShowEntity(MouseCursor);
            MouseCursorVisible = true;
        }

        /// <summary>
        /// Loads and builds a level from a .wlv path. complete is true when LoadGame resumes a save
        /// slot and false for hub levels. With false, music volume and pitch are reset to defaults;
        /// with true, the values LoadPlayer restored are kept.
        /// </summary>
        public static void StartLevel(string name, bool complete)
        {
            Logger.Info("Starting Level: " + name);

            // Per-level state is reset before loading: camera pitch of 55 degrees, shard counters,
            // LevelTimer, cursor alphas and both tile-logic grids.
            Player.AltXX = 0f;
            Player.AltXY = 0f;
            Player.AltXZ = 0f;
            Blitz3D.RotateEntity(GlobalDefines.LevelCamera, 55f, 0f, 0f);
            ShardHitCounter = 0;
            ShardLastHit = -1;
            GlobalDefines.LevelTimer = 0;
            Blitz3D.EntityAlpha(LevelCursor, .5f);
            Blitz3D.EntityAlpha(MouseCursor, .8f);
            for (var txt2Num = 0; txt2Num <= 99; txt2Num++)
            {
                for (var txt3 = 0; txt3 <= 99; txt3++)
                {
                    LevelTileLogic[txt2Num, txt3] = 0;
                    ObjectTileLogic[txt2Num, txt3] = 0;
                }
            }

            // The file name decides how spells are handled: a save-slot level keeps its magic, and
            // any other level has it removed through ObjectsCore.RemoveMagic.
            Level = Level.LoadLevel(name, complete, true);
            if (!(Path.GetFileName(name).ToLower() == "savelevel.wlv"))
            {
                ObjectsCore.RemoveMagic();
            }
            else if (CurrentSpell >= 0 && CurrentSpellPower > 0)
            {
                // Runs only when a spell is selected and has power. SpellActive is inverted before
                // Menu.ToggleSpell is called, so the toggle starts from the opposite of the saved
                // flag.
                SpellActive = !SpellActive;
                WAPlayer.Menu.Menu.ToggleSpell();
            }

            // Light and ambient colour move toward the level's goal colours at speed 4.
            Level.SetLight(Level.LightRedGoal, Level.LightGreenGoal, Level.LightBlueGoal, 4, Level.AmbientRedGoal, Level.AmbientGreenGoal, Level.AmbientBlueGoal, 4);
            // Scans all 100 slots for item 2001 or 2011. When the level is too dark, icon 1 is
            // rebuilt for the item found and CurrentCharm is set to 1 or 2. If both items are
            // present, the later slot wins.
            for (var txt2Num = 0; txt2Num <= 99; txt2Num++)
            {
                if (InventoryItem[txt2Num] == 2001 || InventoryItem[txt2Num] == 2011)
                {
                    if (WAPlayer.Menu.Menu.TooDark())
                    {
                        WAPlayer.Menu.MenuIcons.DeleteIcon(1);
                        if (InventoryItem[txt2Num] == 2001)
                        {
                            // The icon text shows CurrentLightPower, for example "- 12 -".
                            WAPlayer.Menu.MenuIcons.CreateIcon(1, 0, 66, 2002, "- " + CurrentLightPower + " -", "Remove");
                            CurrentCharm = 1;
                        }
                        else
                        {
                            WAPlayer.Menu.MenuIcons.CreateIcon(1, 0, 67, 2012, "Light", "Remove");
                            CurrentCharm = 2;
                        }
                    }
                }
            }

            // The darkness warning appears only when no charm is active or light power is 0. About
            // one time in ten it uses the alternative wording, and either message stays for 300
            // timer ticks.
            if (CurrentCharm == 0 || CurrentLightPower == 0)
            {
                if (WAPlayer.Menu.Menu.TooDark())
                {
                    if (GameMath.Rand(0, 100) < 10)
                    {
                        WAPlayer.Menu.MenuDefine.MessageLineText1 = "It is pitch black.";
                        WAPlayer.Menu.MenuDefine.MessageLineText2 = "You are likely to be eaten by a grue.";
                        WAPlayer.Menu.MenuDefine.MessageLineTimer = 300;
                    }
                    else
                    {
                        WAPlayer.Menu.MenuDefine.MessageLineText1 = "It is very dark!";
                        WAPlayer.Menu.MenuDefine.MessageLineText2 = "You need a lamp.";
                        WAPlayer.Menu.MenuDefine.MessageLineTimer = 300;
                    }
                }
            }

            // Level.Create builds the scene. The pick plane below uses LevelWidth and LevelHeight,
            // so it has to come after LoadLevel.
            Level.Create();
            if (MousePickPlane != null)
            {
                Blitz3D.FreeEntity(MousePickPlane);
                MousePickPlane = null;
            }

            // Two triangles form a quad 0.05 above the floor, from x -10 to LevelWidth + 10 and
            // from z 10 to -(LevelHeight + 10), since the level extends along negative z. Example:
            // a 20 by 15 level gives corners at x -10 and 30, and at z 10 and -25.
            MousePickPlane = Blitz3D.CreateMesh(null);
            var surface = Blitz3D.CreateSurface(MousePickPlane, null);
            Blitz3D.AddVertex(surface, -10f, .05f, 10f, 0f, 0f, 1f);
            Blitz3D.AddVertex(surface, Level.LevelWidth + 10, .05f, 10f, 0f, 0f, 1f);
            Blitz3D.AddVertex(surface, -10f, .05f, -Level.LevelHeight - 10, 0f, 0f, 1f);
            Blitz3D.AddVertex(surface, Level.LevelWidth + 10, .05f, -Level.LevelHeight - 10, 0f, 0f, 1f);
            Blitz3D.AddTriangle(surface, 0, 1, 2);
            Blitz3D.AddTriangle(surface, 1, 3, 2);
            // Pick mode 2 keeps the plane pickable for polygon picks while alpha 0 keeps it
            // invisible, so picks against it yield a ground position anywhere over the level and
            // its margin.
            Blitz3D.EntityPickMode(MousePickPlane, 2);
            Blitz3D.EntityAlpha(MousePickPlane, 0f);
            // Every started level leaves the control mode at WaitLevelStart and sets LightRedGoal2
            // to -1.
            PlayerControlMode = PlayerControlModes.WaitLevelStart;
            Level.LightRedGoal2 = -1;
            WAPlayer.Menu.MenuIcons.DeleteIcon(7);
            if (!complete)
            {
                WAPlayer.Core.SoundDefine.LevelMusicCustomVolume = 100;
            }

            // Music restarts only when the track number changes and the second global volume is
            // above 0. If LevelMusic is 0, the old channel is stopped, nothing new plays, and
            // CurrentMusic still becomes 0.
            if (LevelMusic != WAPlayer.Core.SoundDefine.CurrentMusic && WAPlayer.Core.SoundDefine.GlobalMusicVolume2 > 0)
            {
                if (Blitz3D.ChannelPlaying(WAPlayer.Core.SoundDefine.MusicChannel))
                {
                    Blitz3D.StopChannel(WAPlayer.Core.SoundDefine.MusicChannel);
                }

                if (LevelMusic > 0)
                {
                    // Track 21 is loaded from a fixed file under Data/Models instead of
                    // Data/music/<n>.ogg.
                    if (LevelMusic == 21)
                    {
                        WAPlayer.Core.SoundDefine.MusicChannel = Blitz3D.PlayMusic("Data/Models/ladder/valetfile.ogg");
                    }
                    else
                    {
                        WAPlayer.Core.SoundDefine.MusicChannel = Blitz3D.PlayMusic("Data/music/" + LevelMusic + ".ogg");
                    }
                }

                WAPlayer.Core.SoundDefine.CurrentMusic = LevelMusic;
            }

            // The channel volume is the global music volume scaled by the custom percentage, so
            // LevelMusicCustomVolume 50 plays at half the global volume.
            Blitz3D.ChannelVolume(WAPlayer.Core.SoundDefine.MusicChannel, WAPlayer.Core.SoundDefine.GlobalMusicVolume * (WAPlayer.Core.SoundDefine.LevelMusicCustomVolume / 100f));
            // Pitch is stored divided by 1000, so the default 44 becomes 44000 in ChannelPitch.
            // Track 12 forces 22, which is 22000, half the default rate.
            if (!complete)
            {
                WAPlayer.Core.SoundDefine.LevelMusicCustomPitch = 44;
            }

            if (LevelMusic == 12)
            {
                WAPlayer.Core.SoundDefine.LevelMusicCustomPitch = 22;
            }

            Blitz3D.ChannelPitch(WAPlayer.Core.SoundDefine.MusicChannel, WAPlayer.Core.SoundDefine.LevelMusicCustomPitch * 1000);
            // Icon 9 is always recreated. The items icon 8 appears only once the player has items
            // or has used the inventory before.
            WAPlayer.Menu.MenuIcons.CreateIcon(9, 0, 4, 4, "Menu", "Open");
            if (NofInventoryItems > 0 || WAPlayer.Menu.MenuDefine.UsedInventoryOnce)
            {
                WAPlayer.Menu.MenuIcons.CreateIcon(8, 0, 0, 1, "Items", "Open");
            }
        }

        /// <summary>
        /// Frees every level and water mesh pair, both backgrounds, each game object's entity and
        /// texture, the pick plane and all particles, then resets NofObjects to 0. Level itself
        /// stays assigned.
        /// </summary>
        public static void EndLevel()
        {
            WAPlayer.Core.SoundDefine.LevelMusicCustomPitch = 44;
            int num = 0;
            if (Level != null)
            {
                // Walks the level entity array up to the first null, so the array must be filled
                // without gaps from index 0. Each matching water entity is freed at the same
                // index.
                while (Level.LevelEntity[num] != null)
                {
                    Blitz3D.FreeEntity(Level.LevelEntity[num]);
                    Blitz3D.FreeEntity(Level.WaterEntity[num]);
                    Level.LevelEntity[num] = null;
                    Level.WaterEntity[num] = null;
                    num++;
                }

                if (Level.BackgroundEntity1 != null)
                {
                    Blitz3D.FreeEntity(Level.BackgroundEntity1);
                    Level.BackgroundEntity1 = null;
                }

                if (Level.BackgroundEntity2 != null)
                {
                    Blitz3D.FreeEntity(Level.BackgroundEntity2);
                    Level.BackgroundEntity2 = null;
                }
            }

            num = 0;
            // Only the first NofObjects entries are freed. The count is then zeroed, so the next
            // level starts with an empty object table.
            while (num <= ObjectsWOITypeDefine.NofObjects - 1)
            {
                Blitz3D.FreeEntity(ObjectsWOITypeDefine.GameObjects[num].Entity);
                ObjectsWOITypeDefine.GameObjects[num].Entity = null;
                Blitz3D.FreeTexture(ObjectsWOITypeDefine.GameObjects[num].Texture);
                ObjectsWOITypeDefine.GameObjects[num].Texture = null;
                num++;
            }

            ObjectsWOITypeDefine.NofObjects = 0;
            if (MousePickPlane != null)
            {
                Blitz3D.FreeEntity(MousePickPlane);
                MousePickPlane = null;
            }

            ParticlesDefine.NofParticles = 0;
            ParticlesDefine.NofParticles2 = 0;
            Particles.Particles1.Clear();
            Particles.Particles2.Clear();
        }

        /// <summary>
        /// Restores the whole player state from a .wpf file written by SavePlayer or
        /// CreateNewPlayer. Reads are strictly sequential, so each branch on WAEpisode and
        /// CompleteCustomHub must match the one taken when the file was written, or every later
        /// field shifts. After reading, it reloads the voice sounds and, for Custom, the icon and
        /// map textures.
        /// </summary>
        public static void LoadPlayer(string name)
        {
            Logger.Info("Loading Player: " + name);

            using (var binaryReader = new BinaryReader(File.OpenRead(name)))
            {
                // Custom files start with the custom-hub block. With CompleteCustomHub, the icon
                // name and GateKeyVersion are read and discarded, so the values in memory survive.
                if (GlobalDefines.WAEpisode == Episodes.Custom)
                {
                    WAPlayer.Menu.MenuDefine.InCustomHub = binaryReader.ReadInt32() != 0;
                    WAPlayer.Menu.MenuDefine.InCustomHubName = binaryReader.ReadBlitzString();
                    WAPlayer.Menu.MenuDefine.InCustomHubNameTruncated = binaryReader.ReadBlitzString();
                    if (!GlobalDefines.CompleteCustomHub)
                    {
                        WAPlayer.Menu.MenuDefine.InCustomHubIconName = binaryReader.ReadBlitzString();
                        GlobalDefines.GateKeyVersion = binaryReader.ReadInt32();
                    }
                    else
                    {
                        binaryReader.ReadBlitzString();
                        binaryReader.ReadInt32();
                    }
                }

                PlayerName = binaryReader.ReadBlitzString();
                PlayerCharacterName = binaryReader.ReadBlitzString();
                PlayerTextureBody = binaryReader.ReadInt32();
                PlayerAcc1 = binaryReader.ReadInt32();
                PlayerTexAcc1 = binaryReader.ReadInt32();
                PlayerAcc2 = binaryReader.ReadInt32();
                PlayerTexAcc2 = binaryReader.ReadInt32();
                PlayerSizeX = binaryReader.ReadSingle();
                PlayerSizeY = binaryReader.ReadSingle();
                PlayerSizeZ = binaryReader.ReadSingle();
                PlayerVoice = binaryReader.ReadInt32();
                PlayerPitch = binaryReader.ReadInt32();
                InventorySize = binaryReader.ReadInt32();
                NofInventoryItems = binaryReader.ReadInt32();
                // 100 inventory slots, each read as item, ID, texture, subtext and help text.
                for (var txt2Num = 0; txt2Num <= 99; txt2Num++)
                {
                    InventoryItem[txt2Num] = binaryReader.ReadInt32();
                    InventoryID[txt2Num] = binaryReader.ReadInt32();
                    InventoryTexture[txt2Num] = binaryReader.ReadInt32();
                    InventorySubText[txt2Num] = binaryReader.ReadBlitzString();
                    InventoryHelpText[txt2Num] = binaryReader.ReadBlitzString();
                }

                // Decodes the stored coin value; integer division happens before the square root.
                // Example: 511 gives (511 - 11) / 5 = 100, Sqrt(100) = 10 and 10 - 3 = 7 coins,
                // which matches SavePlayer's 5 * (7 + 3) * (7 + 3) + 11.
                var num = binaryReader.ReadInt32();
                if (GlobalDefines.WAEpisode == Episodes.Thru_Space || GlobalDefines.WAEpisode == Episodes.Custom)
                {
                    PlayerCoins = (int)Math.Sqrt((num - 11) / 5) - 3;
                }
                else
                {
                    PlayerCoins = num;
                }

                PlayerCoinsCollected = binaryReader.ReadInt32();
                if (GlobalDefines.WAEpisode == Episodes.Thru_Space || GlobalDefines.WAEpisode == Episodes.Custom)
                {
                    PlayerGems = binaryReader.ReadInt32();
                }

                // Stars are decoded the same way as coins.
                num = binaryReader.ReadInt32();
                if (GlobalDefines.WAEpisode == Episodes.Thru_Space || GlobalDefines.WAEpisode == Episodes.Custom)
                {
                    PlayerStars = (int)Math.Sqrt((num - 11) / 5) - 3;
                }
                else
                {
                    PlayerStars = num;
                }

                PlayerScore = binaryReader.ReadInt32();
                // Booleans are stored as ints, and any non-zero value reads as true.
                ShardsAreActive = binaryReader.ReadInt32() != 0;
                Player.FitForWidescreenGlobal = binaryReader.ReadInt32() != 0;
                Player.FitForWidescreenGlobalHub = binaryReader.ReadInt32() != 0;
                HomingActive = binaryReader.ReadInt32() != 0;
                // The B4 copy, stored in the same shape as the live inventory and totals.
                InventorySizeB4 = binaryReader.ReadInt32();
                NofInventoryItemsB4 = binaryReader.ReadInt32();
                for (var txt2Num = 0; txt2Num <= 99; txt2Num++)
                {
                    InventoryItemB4[txt2Num] = binaryReader.ReadInt32();
                    InventoryIDB4[txt2Num] = binaryReader.ReadInt32();
                    InventoryTextureB4[txt2Num] = binaryReader.ReadInt32();
                    InventorySubTextB4[txt2Num] = binaryReader.ReadBlitzString();
                    InventoryHelpTextB4[txt2Num] = binaryReader.ReadBlitzString();
                }

                PlayerCoinsB4 = binaryReader.ReadInt32();
                PlayerCoinsCollectedB4 = binaryReader.ReadInt32();
                if (GlobalDefines.WAEpisode == Episodes.Thru_Space || GlobalDefines.WAEpisode == Episodes.Custom)
                {
                    PlayerGemsB4 = binaryReader.ReadInt32();
                }

                PlayerStarsB4 = binaryReader.ReadInt32();
                PlayerScoreB4 = binaryReader.ReadInt32();
                LightPowerB4 = binaryReader.ReadInt32();
                CurrentAdventureGems = binaryReader.ReadInt32();
                CurrentAdventureCoins = binaryReader.ReadInt32();
                CurrentAdventureTime = binaryReader.ReadInt32();
                CurrentAdventureScore = binaryReader.ReadInt32();
                AdventureTimer = binaryReader.ReadInt32();
                AdventureCurrentLevel = binaryReader.ReadInt32();
                // Millie_Europe keeps a single int here. A positive value means a regular
                // adventure with that number, and anything else is cast straight to a status, so 0
                // is Hub. AdventureCurrentName is not read in that layout. Example: 14 sets number
                // 14 and RegularAdventure.
                if (GlobalDefines.WAEpisode != Episodes.Millie_Europe)
                {
                    AdventureCurrentStatus = (AdventureStates)binaryReader.ReadInt32();
                    AdventureCurrentNumber = binaryReader.ReadInt32();
                    AdventureCurrentName = binaryReader.ReadBlitzString();
                }
                else
                {
                    var num2 = binaryReader.ReadInt32();
                    if (num2 > 0)
                    {
                        AdventureCurrentNumber = num2;
                        AdventureCurrentStatus = AdventureStates.RegularAdventure;
                    }
                    else
                    {
                        AdventureCurrentStatus = (AdventureStates)num2;
                    }
                }

                AdventureExitWonLevel = binaryReader.ReadInt32();
                AdventureExitWonX = binaryReader.ReadInt32();
                AdventureExitWonY = binaryReader.ReadInt32();
                AdventureExitLostLevel = binaryReader.ReadInt32();
                AdventureExitLostX = binaryReader.ReadInt32();
                AdventureExitLostY = binaryReader.ReadInt32();
                AdventureGoal = binaryReader.ReadInt32();
                // AdventureWonCommand, 3 rows of 6 ints.
                for (var txt2Num = 0; txt2Num <= 2; txt2Num++)
                {
                    for (var txt3 = 0; txt3 <= 5; txt3++)
                    {
                        AdventureWonCommand[txt2Num, txt3] = binaryReader.ReadInt32();
                    }
                }

                // 500 completion records of seven ints each.
                for (var txt2Num = 0; txt2Num <= 499; txt2Num++)
                {
                    AdventureCompleted[txt2Num] = binaryReader.ReadInt32() != 0;
                    AdventureCompletedTime[txt2Num] = binaryReader.ReadInt32();
                    AdventureCompletedGems[txt2Num] = binaryReader.ReadInt32();
                    AdventureCompletedGemsTotal[txt2Num] = binaryReader.ReadInt32();
                    AdventureCompletedCoins[txt2Num] = binaryReader.ReadInt32();
                    AdventureCompletedCoinsTotal[txt2Num] = binaryReader.ReadInt32();
                    AdventureCompletedScore[txt2Num] = binaryReader.ReadInt32();
                }

                NofWeeStinkersInAdventure = binaryReader.ReadInt32();
                NofWeeStinkersFollowing = binaryReader.ReadInt32();
                NofWeeStinkersFollowingLast = binaryReader.ReadInt32();
                NofScrittersInAdventure = binaryReader.ReadInt32();
                NofGemsInAdventure = binaryReader.ReadInt32();
                NofBricksInAdventure = binaryReader.ReadInt32();
                NofFireFlowersInAdventure = binaryReader.ReadInt32();
                NofCrabsInAdventure = binaryReader.ReadInt32();
                NofBabyBoomersInAdventure = binaryReader.ReadInt32();
                NofZBotsInAdventure = binaryReader.ReadInt32();
                // Seven ints after the object counts are read and discarded to keep the stream
                // position aligned.
                binaryReader.ReadInt32();
                binaryReader.ReadInt32();
                binaryReader.ReadInt32();
                binaryReader.ReadInt32();
                binaryReader.ReadInt32();
                binaryReader.ReadInt32();
                binaryReader.ReadInt32();
                // The runtime state is restored so a save slot resumes mid-level: object indices,
                // LevelTimer, control and game modes, the pending delay command, and spell and
                // charm state.
                PlayerObject = binaryReader.ReadInt32();
                StinkerObject = binaryReader.ReadInt32();
                CameraFocusObject = binaryReader.ReadInt32();
                GlobalDefines.LevelTimer = binaryReader.ReadInt32();
                PlayerControlMode = (PlayerControlModes)binaryReader.ReadInt32();
                LastPlayerControl = binaryReader.ReadInt32();
                PlayerTalkToGoalObject = binaryReader.ReadInt32();
                GameMode = (GameStates)binaryReader.ReadInt32();
                OldGameMode = (GameStates)binaryReader.ReadInt32();
                MoveCursorNewTarget = binaryReader.ReadInt32();
                MouseHeld = binaryReader.ReadInt32();
                DelayCommand = binaryReader.ReadInt32();
                DelayData1 = binaryReader.ReadInt32();
                DelayData2 = binaryReader.ReadInt32();
                DelayData3 = binaryReader.ReadInt32();
                DelayData4 = binaryReader.ReadInt32();
                SpellActive = binaryReader.ReadInt32() != 0;
                CurrentSpell = binaryReader.ReadInt32();
                CurrentCharm = binaryReader.ReadInt32();
                CurrentSpellPower = binaryReader.ReadInt32();
                CurrentLightPower = binaryReader.ReadInt32();
                WAPlayer.Menu.MenuDefine.UsedInventoryOnce = binaryReader.ReadInt32() != 0;
                GlobalGrowFlowerCounter = binaryReader.ReadInt32();
                GlobalFloingBubbleCounter = binaryReader.ReadInt32();
                PlayerLavaTimer = binaryReader.ReadInt32();
                IndigoActive = binaryReader.ReadInt32();
                // Four more ints that are read and discarded.
                binaryReader.ReadInt32();
                binaryReader.ReadInt32();
                binaryReader.ReadInt32();
                binaryReader.ReadInt32();
                // WA3BlueFlower is present only in Thru_Space and Custom files; its status follows
                // in every file.
                if (GlobalDefines.WAEpisode == Episodes.Thru_Space || GlobalDefines.WAEpisode == Episodes.Custom)
                {
                    WA3BlueFlower = binaryReader.ReadInt32();
                }

                WA3BlueFlowerStatus = binaryReader.ReadInt32();
                // The custom map name is kept only outside a complete custom hub. Four further
                // strings and ten floats are then read and discarded.
                if (!GlobalDefines.CompleteCustomHub)
                {
                    Player.CustomMapName = binaryReader.ReadBlitzString();
                }
                else
                {
                    binaryReader.ReadBlitzString();
                }

                binaryReader.ReadBlitzString();
                binaryReader.ReadBlitzString();
                binaryReader.ReadBlitzString();
                binaryReader.ReadBlitzString();
                binaryReader.ReadSingle();
                binaryReader.ReadSingle();
                binaryReader.ReadSingle();
                binaryReader.ReadSingle();
                binaryReader.ReadSingle();
                binaryReader.ReadSingle();
                binaryReader.ReadSingle();
                binaryReader.ReadSingle();
                binaryReader.ReadSingle();
                binaryReader.ReadSingle();
                // 1000 MasterAskAboutActive flags.
                for (var txt2Num = 0; txt2Num <= 999; txt2Num++)
                {
                    WAPlayer.Menu.MenuDefine.MasterAskAboutActive[txt2Num] = binaryReader.ReadInt32() != 0;
                }

                // Millie_Europe files have no map pieces or mystery numbers.
                if (GlobalDefines.WAEpisode != Episodes.Millie_Europe)
                {
                    for (var txt2Num = 0; txt2Num <= 7; txt2Num++)
                    {
                        MapPieceFound[txt2Num] = binaryReader.ReadInt32() != 0;
                    }

                    for (var txt2Num = 0; txt2Num <= 3; txt2Num++)
                    {
                        MysteryNumber[txt2Num] = binaryReader.ReadInt32();
                    }

                    MysteryNumberPos = binaryReader.ReadInt32();
                }

                CurrentReplayAdventure = binaryReader.ReadInt32();
                // Millie_Europe and Sac_Attack files do not store custom music settings, so they
                // are reset here to volume 100 and pitch 44.
                if (GlobalDefines.WAEpisode == Episodes.Millie_Europe || GlobalDefines.WAEpisode == Episodes.Sac_Attack)
                {
                    WAPlayer.Core.SoundDefine.LevelMusicCustomVolume = 100;
                    WAPlayer.Core.SoundDefine.LevelMusicCustomPitch = 44;
                }

                // Every episode except Millie_Europe stores the pre-replay position. Episodes
                // other than Sac_Attack then also store music volume and pitch.
                if (GlobalDefines.WAEpisode != Episodes.Millie_Europe)
                {
                    PreReplayAdventureLevel = binaryReader.ReadInt32();
                    PreReplayAdventureX = binaryReader.ReadInt32();
                    PreRePlayAdventureY = binaryReader.ReadInt32();
                    if (GlobalDefines.WAEpisode != Episodes.Sac_Attack)
                    {
                        WAPlayer.Core.SoundDefine.LevelMusicCustomVolume = binaryReader.ReadInt32();
                        WAPlayer.Core.SoundDefine.LevelMusicCustomPitch = binaryReader.ReadInt32();
                        // Custom only: the shard and glyph tables, then their hub copies. Each
                        // table is cleared first and read only if data remains, so a file that
                        // ends early leaves the tables empty with a count of 0.
                        if (GlobalDefines.WAEpisode == Episodes.Custom)
                        {
                            Player.CustomShardEnabled = 0;
                            Player.CustomGlyphEnabled = 0;
                            for (var txt2Num = 0; txt2Num < Player.NofShards; txt2Num++)
                            {
                                for (var txt3 = 0; txt3 <= 4; txt3++)
                                {
                                    Player.CustomShardCMD[txt2Num, txt3] = 0;
                                }
                            }

                            for (var txt2Num = 0; txt2Num < Player.NofGlyphs; txt2Num++)
                            {
                                for (var txt3 = 0; txt3 <= 4; txt3++)
                                {
                                    Player.CustomGlyphCMD[txt2Num, txt3] = 0;
                                }
                            }

                            if (!binaryReader.EndOfFile())
                            {
                                // ReadCommandTable returns how many rows it stored, and that
                                // becomes the enabled count.
                                Player.CustomShardEnabled = ReadCommandTable(binaryReader, Player.CustomShardCMD);
                                Player.CustomGlyphEnabled = ReadCommandTable(binaryReader, Player.CustomGlyphCMD);
                            }

                            Player.CustomShardEnabledHub = 0;
                            Player.CustomGlyphEnabledHub = 0;
                            for (var txt2Num = 0; txt2Num < Player.NofShards; txt2Num++)
                            {
                                for (var txt3 = 0; txt3 <= 4; txt3++)
                                {
                                    Player.CustomShardCMDHub[txt2Num, txt3] = 0;
                                }
                            }

                            for (var txt2Num = 0; txt2Num < Player.NofGlyphs; txt2Num++)
                            {
                                for (var txt3 = 0; txt3 <= 4; txt3++)
                                {
                                    Player.CustomGlyphCMDHub[txt2Num, txt3] = 0;
                                }
                            }

                            if (!binaryReader.EndOfFile())
                            {
                                Player.CustomShardEnabledHub = ReadCommandTable(binaryReader, Player.CustomShardCMDHub);
                                Player.CustomGlyphEnabledHub = ReadCommandTable(binaryReader, Player.CustomGlyphCMDHub);
                            }
                        }
                    }
                }
                else if (CurrentReplayAdventure > 0)
                {
                    // Millie_Europe stores no status for replays, so a positive replay number
                    // alone marks the adventure as a replay.
                    AdventureCurrentStatus = AdventureStates.ReplayAdventure;
                }
            }

            // Voice clip slots 160 to 186 are reloaded from Data/sound/voices/<PlayerVoice>/, so
            // each load picks up the profile's voice. Entries named "---" keep their current
            // sound.
            var soundFXNames = Core.Preload.GetSoundFXNames();
            for (var txt2Num = 160; txt2Num <= 186; txt2Num++)
            {
                var txt3 = soundFXNames[txt2Num];
                if (txt3 != "---")
                {
                    // The old sound is freed before the new one is loaded into the same slot.
                    if (WAPlayer.Core.SoundDefine.SoundFX[txt2Num] != null)
                    {
                        Blitz3D.FreeSound(WAPlayer.Core.SoundDefine.SoundFX[txt2Num]);
                    }

                    WAPlayer.Core.SoundDefine.SoundFX[txt2Num] = null;
                    WAPlayer.Core.SoundDefine.SoundFX[txt2Num] = Core.Preload.MyLoadSound("Data/sound/voices/" + PlayerVoice + "/" + txt3 + ".wav");
                }
            }

            // Custom episodes reload the custom icon texture. With CompleteCustomHub, files come
            // from UserData instead of GlobalDirName.
            if (GlobalDefines.WAEpisode == Episodes.Custom)
            {
                string iconName = WAPlayer.Menu.MenuDefine.InCustomHubIconName;
                Blitz3D.FreeTexture(GlobalDefines.IconTextureCustom);
                GlobalDefines.IconTextureCustom = null;
                string baseDir = GlobalDefines.GlobalDirName;
                if (GlobalDefines.CompleteCustomHub)
                {
                    baseDir = "UserData";
                }

                if (File.Exists(baseDir + "/Custom/Icons/icons " + iconName + ".bmp"))
                {
                    GlobalDefines.IconTextureCustom = Blitz3D.LoadTexture(baseDir + "/Custom/Icons/icons " + iconName + ".bmp", 4);
                }
                else
                {
                    GlobalDefines.IconTextureCustom = Content.MyLoadTexture("Data/Graphics/Icons-custom.bmp", 4);
                }

                // A second fallback covers LoadTexture returning null for a file that exists but
                // fails to load.
                if (GlobalDefines.IconTextureCustom == null)
                {
                    GlobalDefines.IconTextureCustom = Content.MyLoadTexture("Data/Graphics/Icons-custom.bmp", 4);
                }

                // With a custom map name, the nine map piece textures 0 to 8 come from that map's
                // folder, and each falls back on its own to AdventureLost.bmp. Without a map name,
                // all nine use st2.bmp.
                if (!string.IsNullOrEmpty(Player.CustomMapName))
                {
                    for (var txt2Num = 0; txt2Num <= 8; txt2Num++)
                    {
                        Blitz3D.FreeTexture(WAPlayer.Menu.MenuDefine.MapPieceTexture[txt2Num]);
                        if (File.Exists(baseDir + "/Custom/Maps/" + Player.CustomMapName + "/mappiece" + txt2Num + ".bmp"))
                        {
                            WAPlayer.Menu.MenuDefine.MapPieceTexture[txt2Num] = Blitz3D.LoadTexture(baseDir + "/Custom/Maps/" + Player.CustomMapName + "/mappiece" + txt2Num + ".bmp", 48);
                        }
                        else
                        {
                            WAPlayer.Menu.MenuDefine.MapPieceTexture[txt2Num] = Content.MyLoadTexture("Data/Graphics/logos/AdventureLost.bmp", 4);
                        }
                    }
                }
                else
                {
                    for (var txt2Num = 0; txt2Num <= 8; txt2Num++)
                    {
                        Blitz3D.FreeTexture(WAPlayer.Menu.MenuDefine.MapPieceTexture[txt2Num]);
                        WAPlayer.Menu.MenuDefine.MapPieceTexture[txt2Num] = Content.MyLoadTexture("Data/Graphics/logos/st2.bmp", 1);
                    }
                }

                // The standard icons are chosen by the GateKeyVersion read above; for example,
                // version 2 loads Icons-standard2.bmp.
                GlobalGraphics.ReloadColorTextures();
                Blitz3D.FreeTexture(WAPlayer.Menu.MenuDefine.IconTextureStandard);
                WAPlayer.Menu.MenuDefine.IconTextureStandard = Content.MyLoadTexture("Data/Graphics/Icons-standard" + GlobalDefines.GateKeyVersion + ".bmp", 4);
            }

            // Records the load time as the time of the last save.
            Player.TimeOfLastGameSaved = Blitz3D.MilliSecs();
        }

        /// <summary>
        /// Writes the player state in exactly the order LoadPlayer reads it. The writer sits in a
        /// using block, so the early returns below still close the file.
        /// </summary>
        public static void SavePlayer(string name)
        {
            using (var binaryWriter = new BinaryWriter(File.Create(name)))
            {
                if (GlobalDefines.WAEpisode == Episodes.Custom)
                {
                    binaryWriter.Write(WAPlayer.Menu.MenuDefine.InCustomHub ? 1 : 0);
                    binaryWriter.WriteBlitzString(WAPlayer.Menu.MenuDefine.InCustomHubName);
                    binaryWriter.WriteBlitzString(WAPlayer.Menu.MenuDefine.InCustomHubNameTruncated);
                    binaryWriter.WriteBlitzString(WAPlayer.Menu.MenuDefine.InCustomHubIconName);
                    binaryWriter.Write(GlobalDefines.GateKeyVersion);
                }

                binaryWriter.WriteBlitzString(PlayerName);
                binaryWriter.WriteBlitzString(PlayerCharacterName);
                binaryWriter.Write(PlayerTextureBody);
                binaryWriter.Write(PlayerAcc1);
                binaryWriter.Write(PlayerTexAcc1);
                binaryWriter.Write(PlayerAcc2);
                binaryWriter.Write(PlayerTexAcc2);
                binaryWriter.Write(PlayerSizeX);
                binaryWriter.Write(PlayerSizeY);
                binaryWriter.Write(PlayerSizeZ);
                binaryWriter.Write(PlayerVoice);
                binaryWriter.Write(PlayerPitch);
                binaryWriter.Write(InventorySize);
                binaryWriter.Write(NofInventoryItems);
                for (var txt2Num = 0; txt2Num <= 99; txt2Num++)
                {
                    binaryWriter.Write(InventoryItem[txt2Num]);
                    binaryWriter.Write(InventoryID[txt2Num]);
                    binaryWriter.Write(InventoryTexture[txt2Num]);
                    binaryWriter.WriteBlitzString(InventorySubText[txt2Num]);
                    binaryWriter.WriteBlitzString(InventoryHelpText[txt2Num]);
                }

                // Thru_Space and Custom encode coins and stars as 5 * (n + 3)^2 + 11. Example: 0
                // coins gives 5 * 9 + 11 = 56, and LoadPlayer's square root recovers 0.
                var count = PlayerCoins;
                if (GlobalDefines.WAEpisode == Episodes.Thru_Space || GlobalDefines.WAEpisode == Episodes.Custom)
                {
                    binaryWriter.Write((5 * (count + 3) * (count + 3)) + 11);
                }
                else
                {
                    binaryWriter.Write(count);
                }

                binaryWriter.Write(PlayerCoinsCollected);
                if (GlobalDefines.WAEpisode == Episodes.Thru_Space || GlobalDefines.WAEpisode == Episodes.Custom)
                {
                    binaryWriter.Write(PlayerGems);
                }

                count = PlayerStars;
                if (GlobalDefines.WAEpisode == Episodes.Thru_Space || GlobalDefines.WAEpisode == Episodes.Custom)
                {
                    binaryWriter.Write((5 * (count + 3) * (count + 3)) + 11);
                }
                else
                {
                    binaryWriter.Write(count);
                }

                binaryWriter.Write(PlayerScore);
                binaryWriter.Write(ShardsAreActive ? 1 : 0);
                binaryWriter.Write(Player.FitForWidescreenGlobal ? 1 : 0);
                binaryWriter.Write(Player.FitForWidescreenGlobalHub ? 1 : 0);
                binaryWriter.Write(HomingActive ? 1 : 0);
                binaryWriter.Write(InventorySizeB4);
                binaryWriter.Write(NofInventoryItemsB4);
                for (var txt2Num = 0; txt2Num <= 99; txt2Num++)
                {
                    binaryWriter.Write(InventoryItemB4[txt2Num]);
                    binaryWriter.Write(InventoryIDB4[txt2Num]);
                    binaryWriter.Write(InventoryTextureB4[txt2Num]);
                    binaryWriter.WriteBlitzString(InventorySubTextB4[txt2Num]);
                    binaryWriter.WriteBlitzString(InventoryHelpTextB4[txt2Num]);
                }

                binaryWriter.Write(PlayerCoinsB4);
                binaryWriter.Write(PlayerCoinsCollectedB4);
                if (GlobalDefines.WAEpisode == Episodes.Thru_Space || GlobalDefines.WAEpisode == Episodes.Custom)
                {
                    binaryWriter.Write(PlayerGemsB4);
                }

                binaryWriter.Write(PlayerStarsB4);
                binaryWriter.Write(PlayerScoreB4);
                binaryWriter.Write(LightPowerB4);
                binaryWriter.Write(CurrentAdventureGems);
                binaryWriter.Write(CurrentAdventureCoins);
                binaryWriter.Write(CurrentAdventureTime);
                binaryWriter.Write(CurrentAdventureScore);
                binaryWriter.Write(AdventureTimer);
                binaryWriter.Write(AdventureCurrentLevel);
                // Millie_Europe stores a single int: the Hub status value while in the hub,
                // otherwise the adventure number, which LoadPlayer reads back as RegularAdventure
                // with that number. Example: adventure 14 writes 14.
                if (GlobalDefines.WAEpisode != Episodes.Millie_Europe)
                {
                    binaryWriter.Write((int)AdventureCurrentStatus);
                    binaryWriter.Write(AdventureCurrentNumber);
                    binaryWriter.WriteBlitzString(AdventureCurrentName);
                }
                else if (AdventureCurrentStatus == AdventureStates.Hub)
                {
                    binaryWriter.Write((int)AdventureCurrentStatus);
                }
                else
                {
                    binaryWriter.Write(AdventureCurrentNumber);
                }

                binaryWriter.Write(AdventureExitWonLevel);
                binaryWriter.Write(AdventureExitWonX);
                binaryWriter.Write(AdventureExitWonY);
                binaryWriter.Write(AdventureExitLostLevel);
                binaryWriter.Write(AdventureExitLostX);
                binaryWriter.Write(AdventureExitLostY);
                binaryWriter.Write(AdventureGoal);
                for (var txt2Num = 0; txt2Num <= 2; txt2Num++)
                {
                    for (var txt3 = 0; txt3 <= 5; txt3++)
                    {
                        binaryWriter.Write(AdventureWonCommand[txt2Num, txt3]);
                    }
                }

                for (var txt2Num = 0; txt2Num <= 499; txt2Num++)
                {
                    binaryWriter.Write(AdventureCompleted[txt2Num] ? 1 : 0);
                    binaryWriter.Write(AdventureCompletedTime[txt2Num]);
                    binaryWriter.Write(AdventureCompletedGems[txt2Num]);
                    binaryWriter.Write(AdventureCompletedGemsTotal[txt2Num]);
                    binaryWriter.Write(AdventureCompletedCoins[txt2Num]);
                    binaryWriter.Write(AdventureCompletedCoinsTotal[txt2Num]);
                    binaryWriter.Write(AdventureCompletedScore[txt2Num]);
                }

                binaryWriter.Write(NofWeeStinkersInAdventure);
                binaryWriter.Write(NofWeeStinkersFollowing);
                binaryWriter.Write(NofWeeStinkersFollowingLast);
                binaryWriter.Write(NofScrittersInAdventure);
                binaryWriter.Write(NofGemsInAdventure);
                binaryWriter.Write(NofBricksInAdventure);
                binaryWriter.Write(NofFireFlowersInAdventure);
                binaryWriter.Write(NofCrabsInAdventure);
                binaryWriter.Write(NofBabyBoomersInAdventure);
                binaryWriter.Write(NofZBotsInAdventure);
                // Seven zeros that fill the positions LoadPlayer skips.
                var value = 0;
                binaryWriter.Write(value);
                binaryWriter.Write(value);
                binaryWriter.Write(value);
                binaryWriter.Write(value);
                binaryWriter.Write(value);
                binaryWriter.Write(value);
                binaryWriter.Write(value);
                binaryWriter.Write(PlayerObject);
                binaryWriter.Write(StinkerObject);
                binaryWriter.Write(CameraFocusObject);
                binaryWriter.Write(GlobalDefines.LevelTimer);
                binaryWriter.Write((int)PlayerControlMode);
                binaryWriter.Write(LastPlayerControl);
                binaryWriter.Write(PlayerTalkToGoalObject);
                binaryWriter.Write((int)GameMode);
                binaryWriter.Write((int)OldGameMode);
                binaryWriter.Write(MoveCursorNewTarget);
                binaryWriter.Write(MouseHeld);
                binaryWriter.Write(DelayCommand);
                binaryWriter.Write(DelayData1);
                binaryWriter.Write(DelayData2);
                binaryWriter.Write(DelayData3);
                binaryWriter.Write(DelayData4);
                binaryWriter.Write(SpellActive ? 1 : 0);
                binaryWriter.Write(CurrentSpell);
                binaryWriter.Write(CurrentCharm);
                binaryWriter.Write(CurrentSpellPower);
                binaryWriter.Write(CurrentLightPower);
                binaryWriter.Write(WAPlayer.Menu.MenuDefine.UsedInventoryOnce ? 1 : 0);
                binaryWriter.Write(GlobalGrowFlowerCounter);
                binaryWriter.Write(GlobalFloingBubbleCounter);
                binaryWriter.Write(PlayerLavaTimer);
                binaryWriter.Write(IndigoActive);
                binaryWriter.Write(value);
                binaryWriter.Write(value);
                binaryWriter.Write(value);
                binaryWriter.Write(value);
                if (GlobalDefines.WAEpisode == Episodes.Thru_Space || GlobalDefines.WAEpisode == Episodes.Custom)
                {
                    binaryWriter.Write(WA3BlueFlower);
                }

                binaryWriter.Write(WA3BlueFlowerStatus);
                // The custom map name is always written, even though loading with a complete
                // custom hub discards it.
                binaryWriter.WriteBlitzString(Player.CustomMapName);
                var text = "";
                binaryWriter.WriteBlitzString(text);
                binaryWriter.WriteBlitzString(text);
                binaryWriter.WriteBlitzString(text);
                binaryWriter.WriteBlitzString(text);
                var value2 = 0.0f;
                binaryWriter.Write(value2);
                binaryWriter.Write(value2);
                binaryWriter.Write(value2);
                binaryWriter.Write(value2);
                binaryWriter.Write(value2);
                binaryWriter.Write(value2);
                binaryWriter.Write(value2);
                binaryWriter.Write(value2);
                binaryWriter.Write(value2);
                binaryWriter.Write(value2);
                for (var txt2Num = 0; txt2Num <= 999; txt2Num++)
                {
                    binaryWriter.Write(WAPlayer.Menu.MenuDefine.MasterAskAboutActive[txt2Num] ? 1 : 0);
                }

                if (GlobalDefines.WAEpisode != Episodes.Millie_Europe)
                {
                    for (var txt2Num = 0; txt2Num <= 7; txt2Num++)
                    {
                        binaryWriter.Write(MapPieceFound[txt2Num] ? 1 : 0);
                    }

                    for (var txt2Num = 0; txt2Num <= 3; txt2Num++)
                    {
                        binaryWriter.Write(MysteryNumber[txt2Num]);
                    }

                    binaryWriter.Write(MysteryNumberPos);
                }

                binaryWriter.Write(CurrentReplayAdventure);
                // Outside Millie_Europe: the replay return point, the music settings, and the
                // shard and glyph tables, each table as a count followed by that many rows of five
                // ints.
                if (GlobalDefines.WAEpisode != Episodes.Millie_Europe)
                {
                    binaryWriter.Write(PreReplayAdventureLevel);
                    binaryWriter.Write(PreReplayAdventureX);
                    binaryWriter.Write(PreRePlayAdventureY);
                    binaryWriter.Write(WAPlayer.Core.SoundDefine.LevelMusicCustomVolume);
                    binaryWriter.Write(WAPlayer.Core.SoundDefine.LevelMusicCustomPitch);
                    binaryWriter.Write(Player.CustomShardEnabled);
                    if (Player.CustomShardEnabled > 0)
                    {
                        for (var txt2Num = 0; txt2Num < Player.CustomShardEnabled; txt2Num++)
                        {
                            for (var txt3 = 0; txt3 <= 4; txt3++)
                            {
                                binaryWriter.Write(Player.CustomShardCMD[txt2Num, txt3]);
                            }
                        }
                    }

                    binaryWriter.Write(Player.CustomGlyphEnabled);
                    if (Player.CustomGlyphEnabled > 0)
                    {
                        for (var txt2Num = 0; txt2Num < Player.CustomGlyphEnabled; txt2Num++)
                        {
                            for (var txt3 = 0; txt3 <= 4; txt3++)
                            {
                                binaryWriter.Write(Player.CustomGlyphCMD[txt2Num, txt3]);
                            }
                        }
                    }

                    // Only Custom continues with the hub copies of the tables.
                    if (GlobalDefines.WAEpisode != Episodes.Custom)
                    {
                        return;
                    }

                    binaryWriter.Write(Player.CustomShardEnabledHub);
                    if (Player.CustomShardEnabledHub > 0)
                    {
                        for (var txt2Num = 0; txt2Num < Player.CustomShardEnabledHub; txt2Num++)
                        {
                            for (var txt3 = 0; txt3 <= 4; txt3++)
                            {
                                binaryWriter.Write(Player.CustomShardCMDHub[txt2Num, txt3]);
                            }
                        }
                    }

                    binaryWriter.Write(Player.CustomGlyphEnabledHub);
                    // When the hub glyph count is 0 or less, nothing follows it.
                    if (Player.CustomGlyphEnabledHub <= 0)
                    {
                        return;
                    }

                    for (var txt2Num = 0; txt2Num < Player.CustomGlyphEnabledHub; txt2Num++)
                    {
                        for (var txt3 = 0; txt3 <= 4; txt3++)
                        {
                            binaryWriter.Write(Player.CustomGlyphCMDHub[txt2Num, txt3]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Saves the current game to slot savedGame. It writes a wla header and a thumbnail, copies
        /// Current/Hub and Current/Adventure into the slot, saves the live level as savelevel.wlv
        /// and writes the player file. Hub saves take their title from GetHubLevelName.
        /// </summary>
        public static void SaveGame(int savedGame, string dateTime, string levelName)
        {
            if (AdventureCurrentStatus == AdventureStates.Hub)
            {
                GetHubLevelName();
                levelName = WAPlayer.Menu.MenuDefine.AdventureTitle4Saving;
            }

            if (!Directory.Exists(GlobalDefines.GlobalDirName + "/Player Profiles/" + PlayerName + "/SaveFiles/" + savedGame))
            {
                _ = Directory.CreateDirectory(GlobalDefines.GlobalDirName + "/Player Profiles/" + PlayerName + "/SaveFiles/" + savedGame);
            }
            else
            {
                // Slot 0 holds the backup. Any existing slot 0 is deleted, this slot's old
                // contents are moved there, and an empty slot folder is created again.
                if (Directory.Exists(GlobalDefines.GlobalDirName + "/Player Profiles/" + PlayerName + "/SaveFiles/" + 0))
                {
                    Directory.Delete(GlobalDefines.GlobalDirName + "/Player Profiles/" + PlayerName + "/SaveFiles/" + 0, true);
                }

                Directory.Move(GlobalDefines.GlobalDirName + "/Player Profiles/" + PlayerName + "/SaveFiles/" + savedGame, GlobalDefines.GlobalDirName + "/Player Profiles/" + PlayerName + "/SaveFiles/" + 0);
                _ = Directory.CreateDirectory(GlobalDefines.GlobalDirName + "/Player Profiles/" + PlayerName + "/SaveFiles/" + savedGame);
            }

            // The same MilliSecs value is written into wla and used as the thumbnail file name,
            // which links the two.
            var millis = Blitz3D.MilliSecs();
            using (var binaryWriter = new BinaryWriter(File.Create(GlobalDefines.GlobalDirName + "/Player Profiles/" + PlayerName + "/SaveFiles/" + savedGame + "/wla")))
            {
                binaryWriter.WriteBlitzString(dateTime);
                binaryWriter.WriteBlitzString(levelName);
                binaryWriter.Write(millis);
            }

            // The screen capture in SaveSlotImage2 is scaled so that min(GfxWidth, 2048) pixels
            // become 256. At 1024 wide the factor is 0.25; then a 256 by 256 region is drawn into
            // SaveSlotImage and saved.
            float num;
            if (Player.GfxWidth > 2048)
            {
                num = 2048f;
            }
            else
            {
                num = Player.GfxWidth;
            }

            Blitz3D.ScaleImage(WAPlayer.Menu.MenuDefine.SaveSlotImage2, 256 / num, 256 / num);
            Blitz3D.SetBuffer(Blitz3D.ImageBuffer(WAPlayer.Menu.MenuDefine.SaveSlotImage, 0));
            Blitz3D.DrawImageRect(WAPlayer.Menu.MenuDefine.SaveSlotImage2, 0, 0, 0, 0, 256, 256, 0);
            Blitz3D.SetBuffer(Blitz3D.BackBuffer());
            Blitz3D.SaveBuffer(Blitz3D.ImageBuffer(WAPlayer.Menu.MenuDefine.SaveSlotImage, 0), GlobalDefines.GlobalDirName + "/Player Profiles/" + PlayerName + "/SaveFiles/" + savedGame + "/" + millis + ".bmp");
            // The cursors and dialog background are hidden and a progress bar cube is rendered
            // before the slow file copies. The cube is freed and the cursors shown again at the
            // end.
            Blitz3D.HideEntity(LevelCursor);
            Blitz3D.HideEntity(MouseCursor);
            Blitz3D.HideEntity(WAPlayer.Menu.MenuDefine.DialogBackgroundEntity);
            Particles.ResetText("Data/Graphics/font.bmp");
            GlobalDefines.cube2 = Blitz3D.CreateCube(GlobalDefines.LevelCamera);
            Blitz3D.ScaleEntity(GlobalDefines.cube2, 4f, .5f, .005f);
            Blitz3D.PositionEntity(GlobalDefines.cube2, 0f, -1f, 4f);
            Blitz3D.EntityColor(GlobalDefines.cube2, 64f, 64f, 64f);
            Blitz3D.EntityBlend(GlobalDefines.cube2, 2);
            Blitz3D.EntityFX(GlobalDefines.cube2, 1);
            Particles.RenderLetters();
            Particles.RenderParticles();
            Blitz3D.UpdateWorld(1f);
            Blitz3D.RenderWorld(1f);
            Blitz3D.Flip(true);
            _ = Directory.CreateDirectory(GlobalDefines.GlobalDirName + "/Player Profiles/" + PlayerName + "/SaveFiles/" + savedGame + "/Hub");
            Player.CopyDirFilesWithProgress(GlobalDefines.GlobalDirName + "/Player Profiles/" + PlayerName + "/Current/Hub", GlobalDefines.GlobalDirName + "/Player Profiles/" + PlayerName + "/SaveFiles/" + savedGame + "/Hub", 0, 0);
            _ = Directory.CreateDirectory(GlobalDefines.GlobalDirName + "/Player Profiles/" + PlayerName + "/SaveFiles/" + savedGame + "/Adventure");
            Player.CopyDirFilesWithoutProgress(GlobalDefines.GlobalDirName + "/Player Profiles/" + PlayerName + "/Current/Adventure", GlobalDefines.GlobalDirName + "/Player Profiles/" + PlayerName + "/SaveFiles/" + savedGame + "/Adventure");
            // The live level must still be loaded, because Level.Save writes it as savelevel.wlv,
            // which LoadGame later starts with complete = true.
            Level.Save(GlobalDefines.GlobalDirName + "/Player Profiles/" + PlayerName + "/SaveFiles/" + savedGame + "/savelevel.wlv");
            SavePlayer(GlobalDefines.GlobalDirName + "/Player Profiles/" + PlayerName + "/SaveFiles/" + savedGame + "/playerfile.wpf");
            Blitz3D.FreeEntity(GlobalDefines.cube2);
            Blitz3D.ShowEntity(LevelCursor);
            Blitz3D.ShowEntity(MouseCursor);
        }

        /// <summary>
        /// Restores slot savedGame into Current and resumes play. With saveState and a non-zero
        /// slot, the current progress is first copied into slot 0 as a backup. The order matters:
        /// EndLevel before copying, the options check before LoadPlayer, LoadPlayer before
        /// StartLevel so the file's music and spell state are used, then the icons are rebuilt from
        /// the loaded spell and charm.
        /// </summary>
        public static void LoadGame(int savedGame, bool saveState = false)
        {
            DoOptionsExist = false;
            Blitz3D.HideEntity(LevelCursor);
            Blitz3D.HideEntity(MouseCursor);
            Blitz3D.HideEntity(WAPlayer.Menu.MenuDefine.DialogBackgroundEntity);
            Blitz3D.CameraFogMode(GlobalDefines.LevelCamera, 0);
            Blitz3D.CameraClsColor(GlobalDefines.LevelCamera, 0f, 0f, 0f);
            Blitz3D.CameraFogColor(GlobalDefines.LevelCamera, 0f, 0f, 0f);
            Blitz3D.CameraFogRange(GlobalDefines.LevelCamera, 200f, 1000f);
            Blitz3D.CameraRange(GlobalDefines.LevelCamera, .1f, 1000f);
            Blitz3D.EntityAlpha(LevelCursor, .5f);
            // The running level is torn down and icons 0 to 9 deleted before the loading screen is
            // drawn.
            EndLevel();
            Particles.Letters.Clear();
            for (var txt2Num = 0; txt2Num <= 9; txt2Num++)
            {
                WAPlayer.Menu.MenuIcons.DeleteIcon(txt2Num);
            }

            // cube shows the load screen image; cube2 is a progress bar, moved to x 0.9 and then
            // to 1 as loading advances.
            var cube = Blitz3D.CreateCube(GlobalDefines.LevelCamera);
            GlobalDefines.cube2 = Blitz3D.CreateCube(GlobalDefines.LevelCamera);
            Blitz3D.ScaleEntity(GlobalDefines.cube2, .4f, .5f, .5f);
            Blitz3D.PositionEntity(GlobalDefines.cube2, 0f, -1f, 4f);
            Blitz3D.EntityColor(GlobalDefines.cube2, 64f, 64f, 64f);
            Blitz3D.EntityBlend(GlobalDefines.cube2, 2);
            Blitz3D.EntityFX(cube, 1);
            Blitz3D.EntityFX(GlobalDefines.cube2, 1);
            var texture = Content.MyLoadTexture(Player.LoadScreen, 1);
            Blitz3D.EntityTexture(cube, texture);
            // Millie_Europe uses a different layout: the image sits farther away, a sound plays,
            // text lines are drawn and the progress bar is hidden.
            if (GlobalDefines.WAEpisode != Episodes.Millie_Europe)
            {
                Blitz3D.PositionEntity(cube, 0f, .1f, 5f);
                Particles.RenderLetters();
                Particles.RenderParticles();
                Blitz3D.UpdateWorld(1f);
                Blitz3D.RenderWorld(1f);
                Blitz3D.Flip(true);
            }
            else
            {
                WAPlayer.Core.Sound.PlaySoundFXNow(137);
                Blitz3D.PositionEntity(cube, 0f, 0f, 10f);
                Particles.RenderLetters();
                Particles.RenderParticles();
                Blitz3D.UpdateWorld(1f);
                Blitz3D.RenderWorld(1f);
                Blitz3D.Text((int)(Player.GfxWidth * .5f), Player.GfxHeight * 2 / 7, "...Loading...", true);
                Blitz3D.Text((int)(Player.GfxWidth * .5f), Player.GfxHeight * 2 / 3, "...Please Wait...", true);
                Blitz3D.HideEntity(GlobalDefines.cube2);
                Blitz3D.Flip(true);
            }

            var totalFiles = 0;
            // Backs up the current state into slot 0. Current is copied, a wla header with the
            // present time and current title is written, and a thumbnail is saved the same way as
            // in SaveGame.
            if (saveState && savedGame != 0)
            {
                totalFiles = Player.CopyDirFilesWithProgress(GlobalDefines.GlobalDirName + "/Player Profiles/" + PlayerName + "/Current", GlobalDefines.GlobalDirName + "/Player Profiles/" + PlayerName + "/SaveFiles/" + 0, totalFiles, 1);
                // The date text takes the four characters after the day in "dd-MMM-yyyy" (the
                // month abbreviation and a hyphen), then the two-digit day and a space. The time
                // in HH:mm:ss follows after another space.
                var value = DateTime.Today.ToString("dd-MMM-yyyy").Substring(3, 4) + DateTime.Today.ToString("dd-MM-yyyy").Substring(0, 2) + " ";
                value = value + " " + DateTime.Now.ToString("HH:mm:ss");
                var millis = Blitz3D.MilliSecs();
                using (var binaryWriter = new BinaryWriter(File.Create(GlobalDefines.GlobalDirName + "/Player Profiles/" + PlayerName + "/SaveFiles/" + 0 + "/wla")))
                {
                    binaryWriter.WriteBlitzString(value);
                    binaryWriter.WriteBlitzString(WAPlayer.Menu.MenuDefine.AdventureTitle4Saving);
                    binaryWriter.Write(millis);
                }

                float num;
                if (Player.GfxWidth > 2048)
                {
                    num = 2048f;
                }
                else
                {
                    num = Player.GfxWidth;
                }

                Blitz3D.ScaleImage(WAPlayer.Menu.MenuDefine.SaveSlotImage2, 256 / num, 256 / num);
                Blitz3D.SetBuffer(Blitz3D.ImageBuffer(WAPlayer.Menu.MenuDefine.SaveSlotImage, 0));
                Blitz3D.DrawImageRect(WAPlayer.Menu.MenuDefine.SaveSlotImage2, 0, 0, 0, 0, 256, 256, 0);
                Blitz3D.SetBuffer(Blitz3D.BackBuffer());
                Blitz3D.SaveBuffer(Blitz3D.ImageBuffer(WAPlayer.Menu.MenuDefine.SaveSlotImage, 0), GlobalDefines.GlobalDirName + "/Player Profiles/" + PlayerName + "/SaveFiles/" + 0 + "/" + millis + ".bmp");
                Player.TimeOfLastGameSaved = Blitz3D.MilliSecs();
            }

            // The returned file count is passed on, so the progress bar continues across both
            // copies.
            totalFiles = Player.CopyDirFilesWithProgress(GlobalDefines.GlobalDirName + "/Player Profiles/" + PlayerName + "/SaveFiles/" + savedGame + "/Hub", GlobalDefines.GlobalDirName + "/Player Profiles/" + PlayerName + "/Current/Hub", totalFiles, 1);
            // options.ose is checked in the slot before copying, and it decides whether the
            // adventure config is read or reset.
            if (File.Exists(GlobalDefines.GlobalDirName + "/Player Profiles/" + PlayerName + "/SaveFiles/" + savedGame + "/Adventure/options.ose"))
            {
                DoOptionsExist = true;
            }

            Player.CopyDirFilesWithProgress(GlobalDefines.GlobalDirName + "/Player Profiles/" + PlayerName + "/SaveFiles/" + savedGame + "/Adventure", GlobalDefines.GlobalDirName + "/Player Profiles/" + PlayerName + "/Current/Adventure", totalFiles, 1);
            if (DoOptionsExist)
            {
                Player.ReadConfig();
            }
            else
            {
                Player.ResetConfig();
            }

            // The slot's playerfile replaces whatever player state was loaded before.
            LoadPlayer(GlobalDefines.GlobalDirName + "/Player Profiles/" + PlayerName + "/SaveFiles/" + savedGame + "/playerfile.wpf");
            if (GlobalDefines.WAEpisode != Episodes.Millie_Europe)
            {
                Blitz3D.PositionEntity(GlobalDefines.cube2, .9f, -1f, 4f);
                Blitz3D.RenderWorld(1f);
                Blitz3D.Flip(true);
            }

            StartLevel(GlobalDefines.GlobalDirName + "/Player Profiles/" + PlayerName + "/SaveFiles/" + savedGame + "/savelevel.wlv", true);
            if (GlobalDefines.WAEpisode != Episodes.Millie_Europe)
            {
                Blitz3D.PositionEntity(GlobalDefines.cube2, 1f, -1f, 4f);
                Blitz3D.RenderWorld(1f);
                Blitz3D.Flip(true);
            }

            // The slot's title is restored from the second wla string; the first string, the date,
            // is skipped.
            using (var binaryReader = new BinaryReader(File.OpenRead(GlobalDefines.GlobalDirName + "/Player Profiles/" + PlayerName + "/SaveFiles/" + savedGame + "/wla")))
            {
                _ = binaryReader.ReadBlitzString();
                WAPlayer.Menu.MenuDefine.AdventureTitle4Saving = binaryReader.ReadBlitzString();
            }

            WAPlayer.Menu.MenuIcons.DeleteIcon(0);
            // The glove icon is shown for spell 0 and above outside Millie_Europe, and only for
            // spells above 0 in Millie_Europe.
            if ((CurrentSpell >= 0 && GlobalDefines.WAEpisode != Episodes.Millie_Europe) || CurrentSpell > 0)
            {
                if (CurrentSpell == 5 && IndigoActive == 3)
                {
                    WAPlayer.Menu.MenuIcons.CreateGloveIcon(0, 0, CurrentSpell, 1002 + CurrentSpell, "X " + CurrentSpellPower + " X", "Activate");
                }
                else
                {
                    WAPlayer.Menu.MenuIcons.CreateGloveIcon(0, 0, CurrentSpell, 1002 + CurrentSpell, "- " + CurrentSpellPower + " -", "Activate");
                }
            }

            if (CurrentCharm == 0)
            {
                WAPlayer.Menu.MenuIcons.DeleteIcon(1);
            }

            Blitz3D.FreeTexture(texture);
            Blitz3D.FreeTexture(texture);
            Blitz3D.FreeEntity(cube);
            Blitz3D.FreeEntity(GlobalDefines.cube2);
            Blitz3D.RenderWorld(1f);
            Blitz3D.Flip(true);
            GameMode = GameStates.InGame;
            if (AdventureCurrentStatus == AdventureStates.Hub)
            {
                GetHubLevelName();
            }

            Blitz3D.ShowEntity(LevelCursor);
            Blitz3D.ShowEntity(MouseCursor);
        }

        /// <summary>
        /// Begins an adventure from the folder adventureName. It resets per-adventure state, copies
        /// inventory and totals into the B4 fields, replaces Current/Adventure with a copy of the
        /// folder, counts its objects, reads master.dat and sets up the title screen. No level is
        /// loaded here; GameMode is left at StartAdventureScreen and AdventureCurrentLevel at 1.
        /// </summary>
        public static void StartAdventure(string adventureName, AdventureStates status, int number = 0)
        {
            Logger.Info("Starting Adventure: " + adventureName);

            for (var txt2Num = 0; txt2Num <= 79; txt2Num++)
            {
                WAPlayer.Menu.MenuIcons.DeleteIcon(txt2Num);
            }

            AdventuresCore.PlayerLavaTimer = 0;
            AdventureCurrentName = adventureName;
            AdventureCurrentStatus = status;
            AdventureCurrentNumber = number;
            CurrentAdventureGems = 0;
            CurrentAdventureCoins = 0;
            CurrentAdventureTime = Blitz3D.MilliSecs();
            CurrentAdventureScore = 0;
            // This adventure number's totals are zeroed before AnalyzeAdventure counts them again.
            AdventureCompletedGemsTotal[AdventureCurrentNumber] = 0;
            AdventureCompletedCoinsTotal[AdventureCurrentNumber] = 0;
            SpellActive = false;
            CurrentCharm = 0;
            CurrentSpell = -1;
            CurrentSpellPower = 0;
            IndigoActive = 0;
            // The copy AdventureCancelData restores when the adventure is lost or a replay ends.
            InventorySizeB4 = InventorySize;
            NofInventoryItemsB4 = NofInventoryItems;
            for (var txt2Num = 0; txt2Num <= 99; txt2Num++)
            {
                InventoryItemB4[txt2Num] = InventoryItem[txt2Num];
                InventoryIDB4[txt2Num] = InventoryID[txt2Num];
                InventoryTextureB4[txt2Num] = InventoryTexture[txt2Num];
                InventorySubTextB4[txt2Num] = InventorySubText[txt2Num];
                InventoryHelpTextB4[txt2Num] = InventoryHelpText[txt2Num];
            }

            PlayerCoinsB4 = PlayerCoins;
            PlayerCoinsCollectedB4 = PlayerCoinsCollected;
            PlayerGemsB4 = PlayerGems;
            PlayerStarsB4 = PlayerStars;
            PlayerScoreB4 = PlayerScore;
            LightPowerB4 = CurrentLightPower;
            DoOptionsExist = false;
            // Directory.Delete with recursive true removes the previous adventure's files. It
            // throws if the folder does not exist; CreateNewPlayer creates the folder for each
            // profile.
            Directory.Delete(GlobalDefines.GlobalDirName + "/Player Profiles/" + PlayerName + "/Current/Adventure/", true);
            _ = Directory.CreateDirectory(GlobalDefines.GlobalDirName + "/Player Profiles/" + PlayerName + "/Current/Adventure/");
            if (File.Exists(adventureName + "/options.ose"))
            {
                DoOptionsExist = true;
                Logger.Debug("Found options.ose in adventure!");
            }

            Player.CopyDirFilesWithoutProgress(adventureName, GlobalDefines.GlobalDirName + "/Player Profiles/" + PlayerName + "/Current/Adventure");
            // Custom adventures keep per-player results in <folder>/<PlayerName>.score, which is
            // loaded into entry 0. Without that file, entry 0's flag, time, gems, coins and score
            // are cleared.
            if (AdventureCurrentStatus == AdventureStates.CustomAdventure)
            {
                if (File.Exists(AdventureCurrentName + "/" + PlayerName + ".score"))
                {
                    using (var binaryReader = new BinaryReader(File.OpenRead(AdventureCurrentName + "/" + PlayerName + ".score")))
                    {
                        AdventureCompleted[0] = binaryReader.ReadInt32() != 0;
                        AdventureCompletedTime[0] = binaryReader.ReadInt32();
                        AdventureCompletedGems[0] = binaryReader.ReadInt32();
                        AdventureCompletedGemsTotal[0] = binaryReader.ReadInt32();
                        AdventureCompletedCoins[0] = binaryReader.ReadInt32();
                        AdventureCompletedCoinsTotal[0] = binaryReader.ReadInt32();
                        AdventureCompletedScore[0] = binaryReader.ReadInt32();
                    }
                }
                else
                {
                    AdventureCompleted[0] = false;
                    AdventureCompletedTime[0] = 0;
                    AdventureCompletedGems[0] = 0;
                    AdventureCompletedCoins[0] = 0;
                    AdventureCompletedScore[0] = 0;
                }
            }

            if (DoOptionsExist)
            {
                Player.ReadConfig();
            }
            else
            {
                Player.ResetConfig();
            }

            // AnalyzeAdventure reads the copied level files, so it must run after the copy above.
            AnalyzeAdventure();
            string iconName;
            // master.dat holds the title, five text lines, one skipped string, the icon name, the
            // map name, four skipped strings, the exits, the goal, the won commands and the start
            // tile. Optional fields follow, each guarded by EndOfFile, so shorter files still load
            // with defaults.
            using (var binaryReader = new BinaryReader(File.OpenRead(GlobalDefines.GlobalDirName + "/Player Profiles/" + PlayerName + "/Current/Adventure/master.dat")))
            {
                WAPlayer.Menu.MenuDefine.AdventureTitle4Saving = binaryReader.ReadBlitzString();
                AdventureTitle = WAPlayer.Menu.MenuDefine.AdventureTitle4Saving;
                for (var txt2Num = 0; txt2Num <= 4; txt2Num++)
                {
                    AdventureTextLine[txt2Num] = binaryReader.ReadBlitzString();
                }

                _ = binaryReader.ReadBlitzString();
                iconName = binaryReader.ReadBlitzString();
                // Only a Custom adventure started outside a custom hub takes its icon and map from
                // master.dat. Inside a hub, the hub's own icon and map stay in place.
                if (GlobalDefines.WAEpisode == Episodes.Custom && !(WAPlayer.Menu.MenuDefine.InCustomHub || GlobalDefines.CompleteCustomHub))
                {
                    WAPlayer.Menu.MenuDefine.InCustomHubIconName = iconName;
                }

                if (GlobalDefines.WAEpisode == Episodes.Custom && !(WAPlayer.Menu.MenuDefine.InCustomHub || GlobalDefines.CompleteCustomHub))
                {
                    Player.CustomMapName = binaryReader.ReadBlitzString();
                    for (var txt2Num = 0; txt2Num <= 7; txt2Num++)
                    {
                        MapPieceFound[txt2Num] = false;
                    }
                }
                else
                {
                    binaryReader.ReadBlitzString();
                }

                binaryReader.ReadBlitzString();
                binaryReader.ReadBlitzString();
                binaryReader.ReadBlitzString();
                binaryReader.ReadBlitzString();
                AdventureExitWonLevel = binaryReader.ReadInt32();
                AdventureExitWonX = binaryReader.ReadInt32();
                AdventureExitWonY = binaryReader.ReadInt32();
                AdventureExitLostLevel = binaryReader.ReadInt32();
                AdventureExitLostX = binaryReader.ReadInt32();
                AdventureExitLostY = binaryReader.ReadInt32();
                AdventureGoal = binaryReader.ReadInt32();
                for (var txt2Num = 0; txt2Num <= 2; txt2Num++)
                {
                    for (var txt3 = 0; txt3 <= 5; txt3++)
                    {
                        AdventureWonCommand[txt2Num, txt3] = binaryReader.ReadInt32();
                    }
                }

                AdventureStartX = binaryReader.ReadInt32();
                AdventureStartY = binaryReader.ReadInt32();
                if (!binaryReader.EndOfFile())
                {
                    if (GlobalDefines.WAEpisode == Episodes.Custom && !WAPlayer.Menu.MenuDefine.InCustomHub)
                    {
                        GlobalDefines.GateKeyVersion = binaryReader.ReadInt32();
                    }
                    else
                    {
                        binaryReader.ReadInt32();
                    }
                }

                // For episodes with a positive enum value, the episode number replaces any
                // GateKeyVersion read above.
                if ((int)GlobalDefines.WAEpisode > 0)
                {
                    GlobalDefines.GateKeyVersion = (int)GlobalDefines.WAEpisode;
                }

                PlayerLevelStartingYaw = 0;
                if (!binaryReader.EndOfFile())
                {
                    PlayerLevelStartingYaw = binaryReader.ReadInt32();
                }

                // The default 7 has all three starter bits, 1, 2 and 4, set.
                Player.StarterItems = 7;
                if (!binaryReader.EndOfFile())
                {
                    Player.StarterItems = binaryReader.ReadInt32();
                }

                // Inside a custom hub, the hub's widescreen setting is kept in
                // FitForWidescreenGlobalHub before the adventure's value, which defaults to false,
                // replaces it. The won and lost paths copy it back.
                if (WAPlayer.Menu.MenuDefine.InCustomHub || GlobalDefines.CompleteCustomHub)
                {
                    Player.FitForWidescreenGlobalHub = Player.FitForWidescreenGlobal;
                }

                Player.FitForWidescreenGlobal = false;
                if (!binaryReader.EndOfFile())
                {
                    Player.FitForWidescreenGlobal = binaryReader.ReadInt32() != 0;
                }

                // The command tables are cleared, then filled only if data remains.
                Player.CustomShardEnabled = 0;
                Player.CustomGlyphEnabled = 0;
                for (var txt2Num = 0; txt2Num < Player.NofShards; txt2Num++)
                {
                    for (var txt3 = 0; txt3 <= 4; txt3++)
                    {
                        Player.CustomShardCMD[txt2Num, txt3] = 0;
                    }
                }

                for (var txt2Num = 0; txt2Num < Player.NofGlyphs; txt2Num++)
                {
                    for (var txt3 = 0; txt3 <= 4; txt3++)
                    {
                        Player.CustomGlyphCMD[txt2Num, txt3] = 0;
                    }
                }

                if (!binaryReader.EndOfFile())
                {
                    Player.CustomShardEnabled = ReadCommandTable(binaryReader, Player.CustomShardCMD);
                    Player.CustomGlyphEnabled = ReadCommandTable(binaryReader, Player.CustomGlyphCMD);
                }
            }

            // Custom adventures, except version "096", start with a fresh inventory built from the
            // StarterItems bits, and coins, gems, stars and score are zeroed. Example:
            // StarterItems 5 (bits 1 and 4) gives gloves in slot 0, Spy-Eye in slot 1,
            // NofInventoryItems 2, and filler from slot 2 on.
            if (status == AdventureStates.CustomAdventure && AdventureVersion != "096")
            {
                WAPlayer.Menu.MenuDefine.UsedInventoryOnce = false;
                InventorySize = 3;
                NofInventoryItems = 0;
                if ((Player.StarterItems & 1) != 0)
                {
                    InventoryItem[NofInventoryItems] = 1001;
                    InventoryID[NofInventoryItems] = -1;
                    InventoryTexture[NofInventoryItems] = 23;
                    InventorySubText[NofInventoryItems] = "Gloves";
                    InventoryHelpText[NofInventoryItems] = "Examine";
                    NofInventoryItems++;
                }

                if ((Player.StarterItems & 2) != 0)
                {
                    InventoryItem[NofInventoryItems] = 2011;
                    InventoryID[NofInventoryItems] = -1;
                    InventoryTexture[NofInventoryItems] = 67;
                    InventorySubText[NofInventoryItems] = "GlowGem";
                    InventoryHelpText[NofInventoryItems] = "Charged";
                    // The GlowGem sets CurrentLightPower to -1.
                    CurrentLightPower = -1;
                    NofInventoryItems++;
                }

                if ((Player.StarterItems & 4) != 0)
                {
                    InventoryItem[NofInventoryItems] = 2021;
                    InventoryID[NofInventoryItems] = -1;
                    InventoryTexture[NofInventoryItems] = 68;
                    InventorySubText[NofInventoryItems] = "Spy-Eye";
                    InventoryHelpText[NofInventoryItems] = "Use";
                    NofInventoryItems++;
                }

                for (var txt2Num = NofInventoryItems; txt2Num <= 99; txt2Num++)
                {
                    InventoryItem[txt2Num] = 9091;
                    InventoryID[txt2Num] = -1;
                    InventoryTexture[txt2Num] = 3;
                    InventorySubText[txt2Num] = "";
                    InventoryHelpText[txt2Num] = "Empty";
                }

                PlayerCoins = 0;
                PlayerCoinsCollected = 0;
                PlayerGems = 0;
                PlayerStars = 0;
                PlayerScore = 0;
            }

            // Custom adventures outside a custom hub reload the colour textures and the standard
            // icons for the GateKeyVersion just decided.
            if (GlobalDefines.WAEpisode == Episodes.Custom && !WAPlayer.Menu.MenuDefine.InCustomHub)
            {
                GlobalGraphics.ReloadColorTextures();
                Blitz3D.FreeTexture(WAPlayer.Menu.MenuDefine.IconTextureStandard);
                WAPlayer.Menu.MenuDefine.IconTextureStandard = Content.MyLoadTexture("Data/Graphics/Icons-standard" + GlobalDefines.GateKeyVersion + ".bmp", 4);
            }

            AdventureCurrentLevel = 1;
            var baseDir = GlobalDefines.GlobalDirName;
            if (GlobalDefines.CompleteCustomHub)
            {
                baseDir = "UserData";
            }

            // In a custom hub or a complete custom hub, the hub's icon name replaces the one from
            // master.dat.
            Blitz3D.FreeTexture(GlobalDefines.IconTextureCustom);
            GlobalDefines.IconTextureCustom = null;
            if (WAPlayer.Menu.MenuDefine.InCustomHub || GlobalDefines.CompleteCustomHub)
            {
                iconName = WAPlayer.Menu.MenuDefine.InCustomHubIconName;
            }

            if (File.Exists(baseDir + "/Custom/Icons/icons " + iconName + ".bmp"))
            {
                GlobalDefines.IconTextureCustom = Blitz3D.LoadTexture(baseDir + "/Custom/Icons/icons " + iconName + ".bmp", 4);
            }
            else
            {
                GlobalDefines.IconTextureCustom = Content.MyLoadTexture("Data/Graphics/Icons-custom.bmp", 4);
            }

            if (GlobalDefines.IconTextureCustom == null)
            {
                GlobalDefines.IconTextureCustom = Content.MyLoadTexture("Data/Graphics/Icons-custom.bmp", 4);
            }

            if (!WAPlayer.Menu.MenuDefine.InCustomHub && !GlobalDefines.CompleteCustomHub && GlobalDefines.WAEpisode == Episodes.Custom)
            {
                if (!string.IsNullOrEmpty(Player.CustomMapName))
                {
                    for (var txt2Num = 0; txt2Num <= 8; txt2Num++)
                    {
                        Blitz3D.FreeTexture(WAPlayer.Menu.MenuDefine.MapPieceTexture[txt2Num]);
                        if (File.Exists(GlobalDefines.GlobalDirName + "/Custom/Maps/" + Player.CustomMapName + "/mappiece" + txt2Num + ".bmp"))
                        {
                            WAPlayer.Menu.MenuDefine.MapPieceTexture[txt2Num] = Blitz3D.LoadTexture(GlobalDefines.GlobalDirName + "/Custom/Maps/" + Player.CustomMapName + "/mappiece" + txt2Num + ".bmp", 48);
                        }
                        else
                        {
                            WAPlayer.Menu.MenuDefine.MapPieceTexture[txt2Num] = Content.MyLoadTexture("Data/Graphics/logos/AdventureLost.bmp", 4);
                        }
                    }
                }
                else
                {
                    for (var txt2Num = 0; txt2Num <= 8; txt2Num++)
                    {
                        Blitz3D.FreeTexture(WAPlayer.Menu.MenuDefine.MapPieceTexture[txt2Num]);
                        WAPlayer.Menu.MenuDefine.MapPieceTexture[txt2Num] = Content.MyLoadTexture("Data/Graphics/logos/st2.bmp", 1);
                    }
                }
            }

            // Full light for the title screen, and both timers restart from 0.
            Level.SetLightNow(255, 255, 255, 100, 100, 100);
            GameMode = GameStates.StartAdventureScreen;
            GlobalDefines.LevelTimer = 0;
            AdventureTimer = 0;
            if (AdventureTitleBackground != null)
            {
                Blitz3D.FreeEntity(AdventureTitleBackground);
            }

            // The background plane and the start-logo cube are children of the camera, created at
            // alpha 0, and they replace any left from a previous adventure.
            AdventureTitleBackground = Blitz3D.CreatePlane(4, GlobalDefines.LevelCamera);
            Blitz3D.EntityPickMode(AdventureTitleBackground, 2);
            Blitz3D.ScaleEntity(AdventureTitleBackground, 5f, 5f, 5f);
            Blitz3D.RotateEntity(AdventureTitleBackground, -90f, 0f, 0f);
            Blitz3D.PositionEntity(AdventureTitleBackground, 0f, 0f, 5.01f);
            Blitz3D.EntityAlpha(AdventureTitleBackground, 0f);
            Blitz3D.EntityOrder(AdventureTitleBackground, 100);
            Blitz3D.EntityTexture(AdventureTitleBackground, AdventureTitleBackgroundTex);
            if (AdventureTitleSprite[0] != null)
            {
                Blitz3D.FreeEntity(AdventureTitleSprite[0]);
            }

            AdventureTitleSprite[0] = Blitz3D.CreateCube(GlobalDefines.LevelCamera);
            Blitz3D.ScaleEntity(AdventureTitleSprite[0], 1f, 1f, .01f);
            Blitz3D.PositionEntity(AdventureTitleSprite[0], 0f, 0f, 0f);
            Blitz3D.EntityAlpha(AdventureTitleSprite[0], 0f);
            Blitz3D.EntityTexture(AdventureTitleSprite[0], AdventureStartLogoTex);
            Blitz3D.RotateEntity(AdventureTitleStar, -100f, 0f, 0f);
            Blitz3D.ScaleEntity(AdventureTitleStar, .28f, .28f, .28f);
            Blitz3D.EntityAlpha(AdventureTitleStar, 0f);
            Blitz3D.HideEntity(AdventureTitleStar);
            Blitz3D.EntityBlend(AdventureTitleStar, 3);
            Blitz3D.EntityTexture(AdventureTitleStar, AdventureTitleStarTex1);
            Blitz3D.HideEntity(MouseCursor);
            MouseCursorVisible = false;
            // The level cursor shows the top-left quarter of its texture, UV 0 to 0.25, in full
            // white.
            Blitz3D.VertexTexCoords(Blitz3D.GetSurface(LevelCursor, 1), 0, 0f, 0f);
            Blitz3D.VertexTexCoords(Blitz3D.GetSurface(LevelCursor, 1), 1, .25f, 0f);
            Blitz3D.VertexTexCoords(Blitz3D.GetSurface(LevelCursor, 1), 2, 0f, .25f);
            Blitz3D.VertexTexCoords(Blitz3D.GetSurface(LevelCursor, 1), 3, .25f, .25f);
            Blitz3D.VertexColor(Blitz3D.GetSurface(LevelCursor, 1), 0, 255f, 255f, 255f, 1f);
            Blitz3D.VertexColor(Blitz3D.GetSurface(LevelCursor, 1), 1, 255f, 255f, 255f, 1f);
            Blitz3D.VertexColor(Blitz3D.GetSurface(LevelCursor, 1), 2, 255f, 255f, 255f, 1f);
            Blitz3D.VertexColor(Blitz3D.GetSurface(LevelCursor, 1), 3, 255f, 255f, 255f, 1f);
            Blitz3D.EntityColor(LevelCursor, 255f, 255f, 255f);
            Particles.ResetParticles("Data/Graphics/particles.bmp");
            // When the delay data names this replay, every item in the first NofInventoryItems
            // slots except codes 1001, 2001, 2011 and 2021 is replaced by filler.
            if (CurrentReplayAdventure == DelayData1 && DelayData1 > 0)
            {
                for (var txt2Num = 0; txt2Num < NofInventoryItems; txt2Num++)
                {
                    if (InventoryItem[txt2Num] != 1001 && InventoryItem[txt2Num] != 2001 && InventoryItem[txt2Num] != 2011 && InventoryItem[txt2Num] != 2021)
                    {
                        InventoryItem[txt2Num] = 9091;
                        InventoryID[txt2Num] = -1;
                        InventoryTexture[txt2Num] = 3;
                        InventorySubText[txt2Num] = "";
                        InventoryHelpText[txt2Num] = "Empty";
                    }
                }

                NofInventoryItems--;
            }
        }

        /// <summary>
        /// Starts a new game from the main hub. It shows a loading screen, copies the hub levels
        /// from Player.AdvDirPath/Hub into the profile and creates the player file. With
        /// CompleteCustomHub it also loads the custom hub textures. It then starts the episode's
        /// first hub level, or opens cutscene 0 in Millie_Europe.
        /// </summary>
        public static void StartHub()
        {
            Logger.Info("Starting Main Game");

            // With a complete custom hub, the title menu entities for the current menu type are
            // hidden.
            if (GlobalDefines.CompleteCustomHub)
            {
                if (WAPlayer.Menu.MenuDefine.menuType == Episodes.Custom)
                {
                    Blitz3D.HideEntity(WAPlayer.Menu.MenuDefine.TitleMenuEntity[1]);
                    Blitz3D.HideEntity(WAPlayer.Menu.MenuDefine.TitleMenuEntity[2]);
                }
                else if (WAPlayer.Menu.MenuDefine.menuType == Episodes.TurokMenu)
                {
                    Blitz3D.HideEntity(WAPlayer.Menu.MenuDefine.TitleMenuEntity[0]);
                }
            }

            Particles.ResetText("Data/Graphics/font.bmp");
            Blitz3D.HideEntity(LevelCursor);
            Blitz3D.HideEntity(MouseCursor);
            Blitz3D.HideEntity(WAPlayer.Menu.MenuDefine.DialogBackgroundEntity);
            Blitz3D.CameraFogMode(GlobalDefines.LevelCamera, 0);
            Blitz3D.CameraClsColor(GlobalDefines.LevelCamera, 0f, 0f, 0f);
            Blitz3D.CameraFogColor(GlobalDefines.LevelCamera, 0f, 0f, 0f);
            Blitz3D.CameraFogRange(GlobalDefines.LevelCamera, 200f, 1000f);
            Blitz3D.CameraRange(GlobalDefines.LevelCamera, .1f, 1000f);
            Blitz3D.EntityAlpha(LevelCursor, .5f);
            var cube = Blitz3D.CreateCube(GlobalDefines.LevelCamera);
            GlobalDefines.cube2 = Blitz3D.CreateCube(GlobalDefines.LevelCamera);
            Blitz3D.ScaleEntity(GlobalDefines.cube2, .4f, .5f, .5f);
            Blitz3D.PositionEntity(GlobalDefines.cube2, 0f, -1f, 4f);
            Blitz3D.EntityColor(GlobalDefines.cube2, 64f, 64f, 64f);
            Blitz3D.EntityBlend(GlobalDefines.cube2, 2);
            Blitz3D.EntityFX(cube, 1);
            Blitz3D.EntityFX(GlobalDefines.cube2, 1);
            var texture = Content.MyLoadTexture(Player.LoadScreen, 1);
            Blitz3D.EntityTexture(cube, texture);
            Blitz3D.PositionEntity(cube, 0f, .1f, 5f);
            Particles.RenderLetters();
            Particles.RenderParticles();
            Blitz3D.UpdateWorld(1f);
            Blitz3D.RenderWorld(1f);
            Blitz3D.Flip(true);
            // The hub copy comes before CreateNewPlayer, which creates the rest of the profile
            // folders and loads the new player file.
            Player.CopyDirFilesWithProgress(Player.AdvDirPath + "/Hub", GlobalDefines.GlobalDirName + "/Player Profiles/" + PlayerName + "/Current/Hub", 0, 1);
            CreateNewPlayer();
            Blitz3D.PositionEntity(GlobalDefines.cube2, .9f, -1f, 4f);
            Blitz3D.RenderWorld(1f);
            Blitz3D.Flip(true);
            Blitz3D.FreeTexture(texture);
            Blitz3D.FreeEntity(cube);
            Blitz3D.FreeEntity(GlobalDefines.cube2);
            Blitz3D.ShowEntity(LevelCursor);
            Blitz3D.ShowEntity(MouseCursor);
            // Assets for a complete custom hub come from UserData.
            if (GlobalDefines.CompleteCustomHub)
            {
                if (File.Exists("UserData/Custom/Icons/icons " + WAPlayer.Menu.MenuDefine.InCustomHubIconName + ".bmp"))
                {
                    GlobalDefines.IconTextureCustom = Blitz3D.LoadTexture("UserData/Custom/Icons/icons " + WAPlayer.Menu.MenuDefine.InCustomHubIconName + ".bmp", 4);
                }
                else
                {
                    GlobalDefines.IconTextureCustom = Content.MyLoadTexture("Data/Graphics/Icons-custom.bmp", 4);
                }

                if (GlobalDefines.IconTextureCustom == null)
                {
                    GlobalDefines.IconTextureCustom = Content.MyLoadTexture("Data/Graphics/Icons-custom.bmp", 4);
                }

                if (!string.IsNullOrEmpty(Player.CustomMapName))
                {
                    for (var txt2Num = 0; txt2Num <= 8; txt2Num++)
                    {
                        Blitz3D.FreeTexture(WAPlayer.Menu.MenuDefine.MapPieceTexture[txt2Num]);
                        if (File.Exists("UserData/Custom/Maps/" + Player.CustomMapName + "/mappiece" + txt2Num + ".bmp"))
                        {
                            WAPlayer.Menu.MenuDefine.MapPieceTexture[txt2Num] = Blitz3D.LoadTexture("UserData/Custom/Maps/" + Player.CustomMapName + "/mappiece" + txt2Num + ".bmp", 48);
                        }
                        else
                        {
                            WAPlayer.Menu.MenuDefine.MapPieceTexture[txt2Num] = Content.MyLoadTexture("Data/Graphics/logos/AdventureLost.bmp", 4);
                        }
                    }
                }
                else
                {
                    for (var txt2Num = 0; txt2Num <= 8; txt2Num++)
                    {
                        Blitz3D.FreeTexture(WAPlayer.Menu.MenuDefine.MapPieceTexture[txt2Num]);
                        WAPlayer.Menu.MenuDefine.MapPieceTexture[txt2Num] = Content.MyLoadTexture("Data/Graphics/logos/st2.bmp", 1);
                    }
                }
            }

            // Millie_Europe returns here, so the switch below starts a hub level only for the
            // other episodes.
            if (GlobalDefines.WAEpisode == Episodes.Millie_Europe)
            {
                WAPlayer.Menu.MenuManager.SetContent(new WAPlayer.Menu.Gui.GuiCutscene(0));
                return;
            }

            // Sac_Attack and Thru_Space start on hub level -1 at fixed tiles; any other episode
            // uses the start tile from CompleteHubs.
            switch (GlobalDefines.WAEpisode)
            {
                case Episodes.Millie_Europe:
                    StartHubLevel(-9, 13, 7, false);
                    return;

                case Episodes.Sac_Attack:
                    StartHubLevel(-1, 37, 8, false);
                    return;

                case Episodes.Thru_Space:
                    StartHubLevel(-1, 10, 28, false);
                    return;

                default:
                    StartHubLevel(-1, CompleteHubs.CompleteCustomHubStartX, CompleteHubs.CompleteCustomHubStartY, false);
                    break;
            }
        }

        /// <summary>
        /// Starts the custom hub selected in the menu. It closes the menu, shows a loading screen,
        /// copies the hub folder's levels into the profile and creates the player. It then reads
        /// the hub's master.dat, reloads textures, clears all completion records and enters hub
        /// level -1.
        /// </summary>
        public static void StartCustomHub()
        {
            Logger.Info("Starting Custom Hub: " + WAPlayer.Menu.MenuDefine.CustomHubListFileName[WAPlayer.Menu.MenuDefine.CustomLevelListSelected]);

            WAPlayer.Menu.Menu.EndMenu();
            Blitz3D.HideEntity(LevelCursor);
            Blitz3D.HideEntity(MouseCursor);
            Blitz3D.HideEntity(WAPlayer.Menu.MenuDefine.DialogBackgroundEntity);
            Blitz3D.CameraFogMode(GlobalDefines.LevelCamera, 0);
            Blitz3D.CameraClsColor(GlobalDefines.LevelCamera, 0f, 0f, 0f);
            Blitz3D.CameraFogColor(GlobalDefines.LevelCamera, 0f, 0f, 0f);
            Blitz3D.CameraFogRange(GlobalDefines.LevelCamera, 200f, 1000f);
            Blitz3D.CameraRange(GlobalDefines.LevelCamera, .1f, 1000f);
            Blitz3D.EntityAlpha(LevelCursor, .5f);
            Particles.ResetText("Data/Graphics/font.bmp");
            var cube = Blitz3D.CreateCube(GlobalDefines.LevelCamera);
            GlobalDefines.cube2 = Blitz3D.CreateCube(GlobalDefines.LevelCamera);
            Blitz3D.ScaleEntity(GlobalDefines.cube2, .4f, .5f, .5f);
            Blitz3D.PositionEntity(GlobalDefines.cube2, 0f, -1f, 4f);
            Blitz3D.EntityColor(GlobalDefines.cube2, 64f, 64f, 64f);
            Blitz3D.EntityBlend(GlobalDefines.cube2, 2);
            Blitz3D.EntityFX(cube, 1);
            Blitz3D.EntityFX(GlobalDefines.cube2, 1);
            var texture = Content.MyLoadTexture("load.jpg", 1);
            Blitz3D.EntityTexture(cube, texture);
            Blitz3D.PositionEntity(cube, 0f, .1f, 5f);
            Particles.RenderLetters();
            Particles.RenderParticles();
            Blitz3D.UpdateWorld(1f);
            Blitz3D.RenderWorld(1f);
            Blitz3D.Flip(true);
            // The selected hub's Hub folder under GlobalDirName/Custom/Hubs replaces the profile's
            // hub levels.
            Player.CopyDirFilesWithProgress(GlobalDefines.GlobalDirName + "/Custom/Hubs/" + WAPlayer.Menu.MenuDefine.CustomHubListFileName[WAPlayer.Menu.MenuDefine.CustomLevelListSelected] + "/Hub", GlobalDefines.GlobalDirName + "/Player Profiles/" + PlayerName + "/Current/Hub", 0, 1);
            // CreateNewPlayer runs before the InCustomHub fields are set below, so the new player
            // file records no custom hub.
            CreateNewPlayer();
            Blitz3D.PositionEntity(GlobalDefines.cube2, .9f, -1f, 4f);
            Blitz3D.RenderWorld(1f);
            Blitz3D.Flip(true);
            Blitz3D.FreeTexture(texture);
            Blitz3D.FreeEntity(cube);
            Blitz3D.FreeEntity(GlobalDefines.cube2);
            Blitz3D.ShowEntity(LevelCursor);
            Blitz3D.ShowEntity(MouseCursor);
            string iconName;
            // master.dat has the same layout as in StartAdventure, but here the title, texts,
            // exits and won commands are read and discarded.
            using (var binaryReader = new BinaryReader(File.OpenRead(GlobalDefines.GlobalDirName + "/Custom/Hubs/" + WAPlayer.Menu.MenuDefine.CustomHubListFileName[WAPlayer.Menu.MenuDefine.CustomLevelListSelected] + "/Hub/master.dat")))
            {
                _ = binaryReader.ReadBlitzString();
                for (var txt2Num = 0; txt2Num <= 4; txt2Num++)
                {
                    _ = binaryReader.ReadBlitzString();
                }

                _ = binaryReader.ReadBlitzString();
                iconName = binaryReader.ReadBlitzString();
                Player.CustomMapName = binaryReader.ReadBlitzString();
                for (var txt2Num = 0; txt2Num <= 7; txt2Num++)
                {
                    MapPieceFound[txt2Num] = false;
                }

                _ = binaryReader.ReadBlitzString();
                _ = binaryReader.ReadBlitzString();
                _ = binaryReader.ReadBlitzString();
                _ = binaryReader.ReadBlitzString();
                _ = binaryReader.ReadInt32();
                _ = binaryReader.ReadInt32();
                _ = binaryReader.ReadInt32();
                _ = binaryReader.ReadInt32();
                _ = binaryReader.ReadInt32();
                _ = binaryReader.ReadInt32();
                _ = binaryReader.ReadInt32();
                for (var txt2Num = 0; txt2Num <= 2; txt2Num++)
                {
                    for (var txt3 = 0; txt3 <= 5; txt3++)
                    {
                        _ = binaryReader.ReadInt32();
                    }
                }

                AdventureStartX = binaryReader.ReadInt32();
                AdventureStartY = binaryReader.ReadInt32();
                // GateKeyVersion defaults to 1 when the file ends before this field.
                GlobalDefines.GateKeyVersion = 1;
                if (!binaryReader.EndOfFile())
                {
                    GlobalDefines.GateKeyVersion = binaryReader.ReadInt32();
                }

                PlayerLevelStartingYaw = 0;
                if (!binaryReader.EndOfFile())
                {
                    PlayerLevelStartingYaw = binaryReader.ReadInt32();
                }

                // The StarterItems field is skipped for hubs.
                if (!binaryReader.EndOfFile())
                {
                    binaryReader.ReadInt32();
                }

                Player.FitForWidescreenGlobal = false;
                if (!binaryReader.EndOfFile())
                {
                    Player.FitForWidescreenGlobal = binaryReader.ReadInt32() != 0;
                }

                // The hub command tables are cleared, then filled only if data remains.
                Player.CustomShardEnabledHub = 0;
                Player.CustomGlyphEnabledHub = 0;
                for (var txt2Num = 0; txt2Num <= Player.NofShards - 1; txt2Num++)
                {
                    for (var txt3 = 0; txt3 <= 4; txt3++)
                    {
                        Player.CustomShardCMDHub[txt2Num, txt3] = 0;
                    }
                }

                for (var txt2Num = 0; txt2Num <= Player.NofGlyphs - 1; txt2Num++)
                {
                    for (var txt3 = 0; txt3 <= 4; txt3++)
                    {
                        Player.CustomGlyphCMDHub[txt2Num, txt3] = 0;
                    }
                }

                if (!binaryReader.EndOfFile())
                {
                    Player.CustomShardEnabledHub = ReadCommandTable(binaryReader, Player.CustomShardCMDHub);
                    Player.CustomGlyphEnabledHub = ReadCommandTable(binaryReader, Player.CustomGlyphCMDHub);
                }
            }

            GlobalGraphics.ReloadColorTextures();
            Blitz3D.FreeTexture(WAPlayer.Menu.MenuDefine.IconTextureStandard);
            WAPlayer.Menu.MenuDefine.IconTextureStandard = Content.MyLoadTexture("Data/Graphics/Icons-standard" + GlobalDefines.GateKeyVersion + ".bmp", 4);
            Blitz3D.FreeTexture(GlobalDefines.IconTextureCustom);
            GlobalDefines.IconTextureCustom = null;
            if (File.Exists(GlobalDefines.GlobalDirName + "/Custom/Icons/icons " + iconName + ".bmp"))
            {
                GlobalDefines.IconTextureCustom = Blitz3D.LoadTexture(GlobalDefines.GlobalDirName + "/Custom/Icons/icons " + iconName + ".bmp", 4);
            }
            else
            {
                GlobalDefines.IconTextureCustom = Content.MyLoadTexture("Data/Graphics/Icons-custom.bmp", 4);
            }

            if (GlobalDefines.IconTextureCustom == null)
            {
                GlobalDefines.IconTextureCustom = Content.MyLoadTexture("Data/Graphics/Icons-custom.bmp", 4);
            }

            if (!string.IsNullOrEmpty(Player.CustomMapName))
            {
                for (var txt2Num = 0; txt2Num <= 8; txt2Num++)
                {
                    Blitz3D.FreeTexture(WAPlayer.Menu.MenuDefine.MapPieceTexture[txt2Num]);
                    if (File.Exists(GlobalDefines.GlobalDirName + "/Custom/Maps/" + Player.CustomMapName + "/mappiece" + txt2Num + ".bmp"))
                    {
                        WAPlayer.Menu.MenuDefine.MapPieceTexture[txt2Num] = Blitz3D.LoadTexture(GlobalDefines.GlobalDirName + "/Custom/Maps/" + Player.CustomMapName + "/mappiece" + txt2Num + ".bmp", 48);
                    }
                    else
                    {
                        WAPlayer.Menu.MenuDefine.MapPieceTexture[txt2Num] = Content.MyLoadTexture("Data/Graphics/logos/AdventureLost.bmp", 4);
                    }
                }
            }
            else
            {
                for (var txt2Num = 0; txt2Num <= 8; txt2Num++)
                {
                    Blitz3D.FreeTexture(WAPlayer.Menu.MenuDefine.MapPieceTexture[txt2Num]);
                    WAPlayer.Menu.MenuDefine.MapPieceTexture[txt2Num] = Content.MyLoadTexture("Data/Graphics/logos/st2.bmp", 1);
                }
            }

            // All 500 completion records are cleared, so no results from earlier play show in the
            // new hub.
            for (var txt2Num = 0; txt2Num <= 499; txt2Num++)
            {
                AdventureCompleted[txt2Num] = false;
                AdventureCompletedTime[txt2Num] = 0;
                AdventureCompletedGems[txt2Num] = 0;
                AdventureCompletedGemsTotal[txt2Num] = 0;
                AdventureCompletedCoins[txt2Num] = 0;
                AdventureCompletedCoinsTotal[txt2Num] = 0;
                AdventureCompletedScore[txt2Num] = 0;
            }

            WAPlayer.Menu.MenuDefine.InCustomHub = true;
            WAPlayer.Menu.MenuDefine.InCustomHubNameTruncated = WAPlayer.Menu.MenuDefine.CustomHubListFileName[WAPlayer.Menu.MenuDefine.CustomLevelListSelected];
            // InCustomHubName is the full hub path ending in "/". GetHubLevelName strips the base
            // path and that slash to get the title.
            WAPlayer.Menu.MenuDefine.InCustomHubName = GlobalDefines.GlobalDirName + "/Custom/Hubs/" + WAPlayer.Menu.MenuDefine.CustomHubListFileName[WAPlayer.Menu.MenuDefine.CustomLevelListSelected] + "/";
            WAPlayer.Menu.MenuDefine.InCustomHubIconName = iconName;
            StartHubLevel(-1, AdventureStartX, AdventureStartY, false);
        }

        /// <summary>
        /// Counts objects in the adventure copied to Current/Adventure by parsing each of the level
        /// files 1.wlv to 99.wlv just far enough to see each object's type and two data fields. The
        /// reads must match the level file format exactly, since any extra or missing field shifts
        /// every later read.
        /// </summary>
        public static void AnalyzeAdventure()
        {
            NofWeeStinkersInAdventure = 0;
            NofScrittersInAdventure = 0;
            NofGemsInAdventure = 0;
            NofBricksInAdventure = 0;
            NofFireFlowersInAdventure = 0;
            NofCrabsInAdventure = 0;
            NofBabyBoomersInAdventure = 0;
            NofZBotsInAdventure = 0;
            NofZBotNPCsInAdventure = 0;
            AdventureCompletedCoinsTotal[AdventureCurrentNumber] = 0;
            AdventureCompletedGemsTotal[AdventureCurrentNumber] = 0;
            for (var txt2Num = 1; txt2Num <= 99; txt2Num++)
            {
                if (File.Exists(GlobalDefines.GlobalDirName + "/Player Profiles/" + PlayerName + "/Current/Adventure/" + txt2Num + ".wlv"))
                {
                    using (var binaryReader = new BinaryReader(File.OpenRead(GlobalDefines.GlobalDirName + "/Player Profiles/" + PlayerName + "/Current/Adventure/" + txt2Num + ".wlv")))
                    {
                        int width;
                        // Leading -999 values are skipped; then width and height follow.
                        do
                        {
                            width = binaryReader.ReadInt32();
                        }
                        while (width == -999);
                        var height = binaryReader.ReadInt32();
                        // Width may carry offsets: a value of 1000 or more has 1000 removed, then
                        // anything above 121 has 121 removed. Example: 1030 gives 30, and 150
                        // gives 29.
                        if (width >= 1000) width -= 1000;
                        if (width > 121)
                        {
                            width -= 121;
                        }

                        // Each tile has ten values (four ints, three floats, three ints), all
                        // skipped.
                        for (var txt2Num2 = 0; txt2Num2 < height; txt2Num2++)
                        {
                            for (var txt5 = 0; txt5 < width; txt5++)
                            {
                                _ = binaryReader.ReadInt32();
                                _ = binaryReader.ReadInt32();
                                _ = binaryReader.ReadInt32();
                                _ = binaryReader.ReadInt32();
                                _ = binaryReader.ReadSingle();
                                _ = binaryReader.ReadSingle();
                                _ = binaryReader.ReadSingle();
                                _ = binaryReader.ReadInt32();
                                _ = binaryReader.ReadInt32();
                                _ = binaryReader.ReadInt32();
                            }
                        }

                        // Then four values per tile (two ints, two floats), also skipped.
                        for (var txt2Num2 = 0; txt2Num2 < height; txt2Num2++)
                        {
                            for (var txt5 = 0; txt5 < width; txt5++)
                            {
                                _ = binaryReader.ReadInt32();
                                _ = binaryReader.ReadInt32();
                                _ = binaryReader.ReadSingle();
                                _ = binaryReader.ReadSingle();
                            }
                        }

                        // Three ints and two strings come before the object count.
                        _ = binaryReader.ReadInt32();
                        _ = binaryReader.ReadInt32();
                        _ = binaryReader.ReadInt32();
                        _ = binaryReader.ReadBlitzString();
                        _ = binaryReader.ReadBlitzString();
                        var nofObjects = binaryReader.ReadInt32();
                        // Each object record has a fixed layout, and only its type, data 0 and
                        // data 8 are kept.
                        for (var objIndex = 0; objIndex < nofObjects; objIndex++)
                        {
                            for (var txt2Num2 = 1; txt2Num2 <= 2; txt2Num2++)
                            {
                                _ = binaryReader.ReadBlitzString();
                            }

                            for (var txt2Num2 = 1; txt2Num2 <= 27; txt2Num2++)
                            {
                                _ = binaryReader.ReadSingle();
                            }

                            _ = binaryReader.ReadInt32();
                            _ = binaryReader.ReadInt32();
                            _ = binaryReader.ReadSingle();
                            _ = binaryReader.ReadSingle();
                            _ = binaryReader.ReadInt32();
                            _ = binaryReader.ReadInt32();
                            _ = binaryReader.ReadSingle();
                            _ = binaryReader.ReadSingle();
                            _ = binaryReader.ReadInt32();
                            _ = binaryReader.ReadInt32();
                            _ = binaryReader.ReadInt32();
                            _ = binaryReader.ReadInt32();
                            var objType = binaryReader.ReadInt32();
                            _ = binaryReader.ReadInt32();
                            for (var txt2Num2 = 1; txt2Num2 <= 16; txt2Num2++)
                            {
                                _ = binaryReader.ReadInt32();
                            }

                            var objData0 = binaryReader.ReadInt32();
                            for (var txt2Num2 = 1; txt2Num2 <= 7; txt2Num2++)
                            {
                                _ = binaryReader.ReadInt32();
                            }

                            var objData8 = binaryReader.ReadInt32();
                            _ = binaryReader.ReadInt32();
                            for (var txt2Num2 = 1; txt2Num2 <= 4; txt2Num2++)
                            {
                                _ = binaryReader.ReadBlitzString();
                            }

                            _ = binaryReader.ReadInt32();
                            for (var txt2Num2 = 1; txt2Num2 <= 24; txt2Num2++)
                            {
                                _ = binaryReader.ReadInt32();
                            }

                            for (var txt2Num2 = 1; txt2Num2 <= 10; txt2Num2++)
                            {
                                _ = binaryReader.ReadSingle();
                            }

                            for (var txt2Num2 = 1; txt2Num2 <= 2; txt2Num2++)
                            {
                                _ = binaryReader.ReadBlitzString();
                            }

                            // When LevelObjectExtraStrings is set, 31 extra strings follow each
                            // object.
                            if (ObjectsCore.LevelObjectExtraStrings)
                            {
                                for (var txt2Num2 = 0; txt2Num2 <= 30; txt2Num2++)
                                {
                                    _ = binaryReader.ReadBlitzString();
                                }
                            }

                            // Type 171 raises only the coin total. Type 173 counts toward gems
                            // only when data 0 is below 2.
                            switch (objType)
                            {
                                case 120:
                                    NofWeeStinkersInAdventure++;
                                    break;

                                case 150:
                                    NofScrittersInAdventure++;
                                    break;

                                case 171:
                                    AdventureCompletedCoinsTotal[AdventureCurrentNumber]++;
                                    break;

                                case 173:
                                    if (objData0 < 2)
                                    {
                                        NofGemsInAdventure++;
                                        AdventureCompletedGemsTotal[AdventureCurrentNumber]++;
                                    }

                                    break;

                                case 230:
                                    NofFireFlowersInAdventure++;
                                    break;

                                case 242:
                                    NofBricksInAdventure++;
                                    break;

                                case 370:
                                    NofCrabsInAdventure++;
                                    break;

                                case 400:
                                    NofBabyBoomersInAdventure++;
                                    break;

                                default:
                                    // Types 423 and 430 to 433 count toward NofZBotsInAdventure. A
                                    // type 433 with data 8 equal to 0 also counts toward
                                    // NofZBotNPCsInAdventure.
                                    if (objType == 423 || (objType >= 430 && objType <= 433))
                                    {
                                        NofZBotsInAdventure++;
                                        if (objType == 433 && objData8 == 0)
                                        {
                                            NofZBotNPCsInAdventure++;
                                        }
                                    }

                                    break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles the end of a won adventure. It ignores repeat calls and a dead player, computes
        /// time and score, updates best results and the custom score file, and stops the player.
        /// Setting LevelTimer to 1000001000 starts the sequence that AdventureWonUpdate runs.
        /// </summary>
        public static void AdventureWon()
        {
            PlayerLevelStartingYaw = 0;
            // A win sets LevelTimer to 1000001000 and a loss to 1000002000. Any value in
            // [1000001000, 1000003000) means a sequence is already running, so a second win or
            // loss is ignored.
            if (GlobalDefines.LevelTimer >= 1000001000 && GlobalDefines.LevelTimer < 1000003000)
            {
                return;
            }

            // A player whose Dead value is above 0 cannot win; a PlayerObject below 0 skips this
            // test.
            if (PlayerObject >= 0 && ObjectsWOITypeDefine.GameObjects[PlayerObject].Dead > 0)
            {
                return;
            }

            bool recordScore = false;
            // Example: AdventureTimer 7200 gives 120 seconds and adds 1000 - 600 = 400 to the
            // score. From 200 seconds on no bonus is added, and a time of 0 zeroes the score.
            CurrentAdventureTime = AdventureTimer / 60;
            if (CurrentAdventureTime == 0)
            {
                CurrentAdventureScore = 0;
            }
            else if (1000 - 5 * CurrentAdventureTime > 0)
            {
                CurrentAdventureScore += 1000 - 5 * CurrentAdventureTime;
            }

            // The marker starts at 1, no improvement, unless a branch below changes it.
            ReplayAdventureScoreBetter = 1;
            // A first completion records all results, adds the score to PlayerScore and sets the
            // marker to 0.
            if (!AdventureCompleted[AdventureCurrentNumber])
            {
                AdventureCompleted[AdventureCurrentNumber] = true;
                AdventureCompletedTime[AdventureCurrentNumber] = CurrentAdventureTime;
                AdventureCompletedGems[AdventureCurrentNumber] = CurrentAdventureGems;
                AdventureCompletedCoins[AdventureCurrentNumber] = CurrentAdventureCoins;
                PlayerScore += CurrentAdventureScore;
                AdventureCompletedScore[AdventureCurrentNumber] = CurrentAdventureScore;
                recordScore = true;
                ReplayAdventureScoreBetter = 0;
            }
            else
            {
                // A later custom run counts as improved, compared with entry 0, when it has more
                // gems without fewer coins, more coins without fewer gems, or a higher score
                // without fewer of either.
                if (AdventureCurrentStatus == AdventureStates.CustomAdventure)
                {
                    if (CurrentAdventureGems > AdventureCompletedGems[0] && CurrentAdventureCoins >= AdventureCompletedCoins[0])
                    {
                        recordScore = true;
                        ReplayAdventureScoreBetter = 2;
                    }

                    if (CurrentAdventureCoins > AdventureCompletedCoins[0] && CurrentAdventureGems >= AdventureCompletedGems[0])
                    {
                        recordScore = true;
                        ReplayAdventureScoreBetter = 2;
                    }

                    if (CurrentAdventureScore > AdventureCompletedScore[0] && CurrentAdventureGems >= AdventureCompletedGems[0] && CurrentAdventureCoins >= AdventureCompletedCoins[0])
                    {
                        recordScore = true;
                        ReplayAdventureScoreBetter = 2;
                    }
                }

                // Replays keep the best time and record gains as differences. Example: previous
                // coins 5 and now 8 gives ReplayAdventureCoinsBetter 3 and stores 8.
                if (AdventureCurrentStatus == AdventureStates.ReplayAdventure)
                {
                    ReplayAdventureScoreBetter = 0;
                    ReplayAdventureGemsBetter = 0;
                    ReplayAdventureCoinsBetter = 0;
                    if (CurrentAdventureTime < AdventureCompletedTime[AdventureCurrentNumber])
                    {
                        AdventureCompletedTime[AdventureCurrentNumber] = CurrentAdventureTime;
                    }

                    if (CurrentAdventureCoins > AdventureCompletedCoins[AdventureCurrentNumber])
                    {
                        ReplayAdventureCoinsBetter = CurrentAdventureCoins - AdventureCompletedCoins[AdventureCurrentNumber];
                        AdventureCompletedCoins[AdventureCurrentNumber] = CurrentAdventureCoins;
                    }

                    if (CurrentAdventureGems > AdventureCompletedGems[AdventureCurrentNumber])
                    {
                        ReplayAdventureGemsBetter = CurrentAdventureGems - AdventureCompletedGems[AdventureCurrentNumber];
                        AdventureCompletedGems[AdventureCurrentNumber] = CurrentAdventureGems;
                    }

                    if (CurrentAdventureScore > AdventureCompletedScore[AdventureCurrentNumber])
                    {
                        ReplayAdventureScoreBetter = CurrentAdventureScore - AdventureCompletedScore[AdventureCurrentNumber];
                        AdventureCompletedScore[AdventureCurrentNumber] = CurrentAdventureScore;
                    }
                }
            }

            // Nothing is written to the score file in test mode.
            if (recordScore && AdventureCurrentStatus == AdventureStates.CustomAdventure && !Player.TestMode)
            {
                AdventureCompleted[AdventureCurrentNumber] = true;
                AdventureCompletedTime[AdventureCurrentNumber] = CurrentAdventureTime;
                AdventureCompletedGems[AdventureCurrentNumber] = CurrentAdventureGems;
                AdventureCompletedCoins[AdventureCurrentNumber] = CurrentAdventureCoins;
                AdventureCompletedScore[AdventureCurrentNumber] = CurrentAdventureScore;
                // The file is overwritten with this run's results and the totals from entry 0, in
                // the order StartAdventure reads them.
                using (var binaryWriter = new BinaryWriter(File.Create(AdventureCurrentName + "/" + PlayerName + ".score")))
                {
                    binaryWriter.Write(1);
                    binaryWriter.Write(CurrentAdventureTime);
                    binaryWriter.Write(CurrentAdventureGems);
                    binaryWriter.Write(AdventureCompletedGemsTotal[0]);
                    binaryWriter.Write(CurrentAdventureCoins);
                    binaryWriter.Write(AdventureCompletedCoinsTotal[0]);
                    binaryWriter.Write(CurrentAdventureScore);
                }
            }

            WAPlayer.Core.Sound.PlaySoundFX(0, -1, -1);
            // If the player is less than 100 into a move, it is snapped back to its current tile;
            // otherwise it finishes the move to TileX2, TileY2.
            if (ObjectsWOITypeDefine.GameObjects[PlayerObject].MovementTimer < 100)
            {
                ObjectsWOITypeDefine.GameObjects[PlayerObject].MoveXGoal = ObjectsWOITypeDefine.GameObjects[PlayerObject].TileX;
                ObjectsWOITypeDefine.GameObjects[PlayerObject].MoveYGoal = ObjectsWOITypeDefine.GameObjects[PlayerObject].TileY;
                ObjectsWOITypeDefine.GameObjects[PlayerObject].TileX2 = ObjectsWOITypeDefine.GameObjects[PlayerObject].TileX;
                ObjectsWOITypeDefine.GameObjects[PlayerObject].TileY2 = ObjectsWOITypeDefine.GameObjects[PlayerObject].TileY;
                ObjectsWOITypeDefine.GameObjects[PlayerObject].MovementTimer = 0;
            }
            else
            {
                ObjectsWOITypeDefine.GameObjects[PlayerObject].MoveXGoal = ObjectsWOITypeDefine.GameObjects[PlayerObject].TileX2;
                ObjectsWOITypeDefine.GameObjects[PlayerObject].MoveYGoal = ObjectsWOITypeDefine.GameObjects[PlayerObject].TileY2;
            }

            PlayerTalkToGoalObject = -1;
            SpellActive = false;
            for (var txt2Num = 0; txt2Num <= 79; txt2Num++)
            {
                WAPlayer.Menu.MenuIcons.DeactivateIcon(txt2Num);
            }

            // An open dialog is closed before GameMode is set to InGame.
            if (GameMode == GameStates.DialogInterchange)
            {
                WAPlayer.Menu.MenuDialog.EndDialog();
            }

            GameMode = GameStates.InGame;
            GlobalDefines.LevelTimer = 1000001000;
            if (AdventureTitleSprite[0] != null)
            {
                Blitz3D.FreeEntity(AdventureTitleSprite[0]);
            }

            // The result logo is a camera sprite at alpha 0, drawn in front with order -200. The
            // star is shown at scale 0, and the update sets its real scale.
            AdventureTitleSprite[0] = Blitz3D.CreateSprite(GlobalDefines.LevelCamera);
            Blitz3D.ScaleEntity(AdventureTitleSprite[0], 1f, 1f, .01f);
            Blitz3D.EntityAlpha(AdventureTitleSprite[0], 0f);
            Blitz3D.EntityTexture(AdventureTitleSprite[0], AdventureCompletedLogoTex);
            Blitz3D.EntityOrder(AdventureTitleSprite[0], -200);
            Blitz3D.ShowEntity(AdventureTitleStar);
            Blitz3D.PositionEntity(AdventureTitleStar, 0f, .7f, 4.7f);
            Blitz3D.RotateEntity(AdventureTitleStar, -100f, 0f, 0f);
            Blitz3D.ScaleEntity(AdventureTitleStar, 0f, 0f, 0f);
            Blitz3D.EntityAlpha(AdventureTitleStar, 0f);
            Blitz3D.EntityTexture(AdventureTitleStar, AdventureTitleStarTex1);
            Blitz3D.EntityOrder(AdventureTitleStar, -199);
            Blitz3D.EntityFX(AdventureTitleStar, 1);
        }

        /// <summary>
        /// Runs the won sequence, with elapsed time taken as LevelTimer - 1000001000. It fades in
        /// the logo, sends a burst of particles at +100 and shows result text by status at set
        /// thresholds. At +500 it ends the level and routes to the next screen or hub.
        /// </summary>
        public static void AdventureWonUpdate()
        {
            Blitz3D.HideEntity(MouseCursor);
            MouseCursorVisible = false;
            // At +100 the lights go out and 360 particles spray in a ring from just below the
            // star, one per degree, each with a random speed factor from 0.3 to 1.
            if (GlobalDefines.LevelTimer == 1000001100)
            {
                Level.SetLight(0, 0, 0, 1, 0, 0, 0, 1);
                WAPlayer.Core.Sound.PlaySoundFX(1, -1, -1);
                for (var txt2Num = 0; txt2Num <= 359; txt2Num++)
                {
                    var num = GameMath.Rnd(.3f, 1f);
                    Particles.AddParticle(GameMath.Rand(16, 23), Blitz3D.EntityX(AdventureTitleStar), Blitz3D.EntityY(AdventureTitleStar) - .1f, Blitz3D.EntityZ(AdventureTitleStar) - .011f, 0f, .4f, num * .12f * GameMath.Sin(txt2Num), num * .12f * GameMath.Cos(txt2Num), 0f, 5f, .001f, -num * .0021f * GameMath.Sin(txt2Num), -num * .0021f * GameMath.Cos(txt2Num), 0f, 75, 3);
                }
            }

            // From +3 to +99 the logo rises and moves back while fading in, and the star shrinks
            // from scale 6. Example at +50: logo y 0.55, z 2.5, alpha 0.5; star scale 6 - 2.75 =
            // 3.25.
            if (GlobalDefines.LevelTimer > 1000001002 && GlobalDefines.LevelTimer < 1000001100)
            {
                Blitz3D.PositionEntity(AdventureTitleSprite[0], 0f, .2f + (.7f * (GlobalDefines.LevelTimer - 1000001000) / 100f), 1f + (3f * (GlobalDefines.LevelTimer - 1000001000) / 100f));
                Blitz3D.EntityAlpha(AdventureTitleSprite[0], (GlobalDefines.LevelTimer - 1000001000) / 100f);
                Blitz3D.EntityAlpha(AdventureTitleStar, (GlobalDefines.LevelTimer - 1000001000) / 100f);
                Blitz3D.ScaleEntity(AdventureTitleStar, 6f - (5.5f * (GlobalDefines.LevelTimer - 1000001000) / 100f), 6f - (5.5f * (GlobalDefines.LevelTimer - 1000001000) / 100f), 6f - (5.5f * (GlobalDefines.LevelTimer - 1000001000) / 100f));
            }

            Blitz3D.TurnEntity(AdventureTitleStar, 0f, 2f, 0f);
            // Regular adventures show the best results from the completion record. Text is centred
            // on x 25 by subtracting half its length, so a 20-character line starts at x 15.
            if (AdventureCurrentStatus == AdventureStates.RegularAdventure)
            {
                if (GlobalDefines.LevelTimer > 1000001100)
                {
                    Particles.DisplayText("You Have Completed This Adventure!", 8f, 11f, 1f, 1f, 255, 255, 0);
                }

                string txt;
                if (GlobalDefines.LevelTimer > 1000001150)
                {
                    txt = "Time: " + (AdventureCompletedTime[AdventureCurrentNumber] / 60) + " min " + (AdventureCompletedTime[AdventureCurrentNumber] % 60) + " sec";
                    Particles.DisplayText(txt, 25f - (.5f * txt.Length), 14f, 1f, 1f, 255, 255, 255);
                }

                if (GlobalDefines.LevelTimer > 1000001175)
                {
                    if (AdventureCompletedGemsTotal[AdventureCurrentNumber] > 0)
                    {
                        txt = "Gems: " + AdventureCompletedGems[AdventureCurrentNumber] + " of " + AdventureCompletedGemsTotal[AdventureCurrentNumber];
                    }
                    else
                    {
                        txt = "";
                    }

                    if (AdventureCompletedCoinsTotal[AdventureCurrentNumber] > 0)
                    {
                        if (AdventureCompletedGemsTotal[AdventureCurrentNumber] > 0)
                        {
                            txt += "   ";
                        }

                        txt = txt + "Coins: " + AdventureCompletedCoins[AdventureCurrentNumber] + " of " + AdventureCompletedCoinsTotal[AdventureCurrentNumber];
                    }

                    Particles.DisplayText(txt, 25f - (.5f * txt.Length), 15f, 1f, 1f, 255, 255, 255);
                }

                if (GlobalDefines.LevelTimer > 1000001250)
                {
                    txt = "You Have Earned A Star!";
                    Particles.DisplayText(txt, 25f - (.5f * txt.Length) + (.6f * GameMath.Sin(4 * (GlobalDefines.LevelTimer - 1000000000))), 19f + (.6f * GameMath.Cos(4 * (GlobalDefines.LevelTimer - 1000000000))), 1f, 1f, 255, 255, 255);
                }

                if (GlobalDefines.LevelTimer > 1000001300)
                {
                    // Shown as PlayerStars + 1, because the star is only added later, by
                    // AdventureWonCommands.
                    txt = "Total Stars: " + (PlayerStars + 1);
                    Particles.DisplayText(txt, 25f - (.5f * txt.Length) + (.6f * GameMath.Sin(4 * (GlobalDefines.LevelTimer - 1000000000))), 20f + (.6f * GameMath.Cos(4 * (GlobalDefines.LevelTimer - 1000000000))), 1f, 1f, 255, 255, 255);
                }
            }
            else if (AdventureCurrentStatus == AdventureStates.CustomAdventure)
            {
                // Custom adventures show this run's values, and the GOLD line needs the run's gems
                // and coins to equal the totals.
                if (GlobalDefines.LevelTimer > 1000001100)
                {
                    Particles.DisplayText("Custom Adventure Completed!", 11.5f + (.5f * GameMath.Sin((GlobalDefines.LevelTimer * 4) % 360)), 11f, 1f, 1f, 255, 255, 0);
                }

                string txt;
                if (GlobalDefines.LevelTimer > 1000001150)
                {
                    txt = "Time: " + (CurrentAdventureTime / 60) + " min " + (CurrentAdventureTime % 60) + " sec";
                    Particles.DisplayText(txt, 25f - (.5f * txt.Length), 14f, 1f, 1f, 255, 255, 255);
                }

                if (GlobalDefines.LevelTimer > 1000001175)
                {
                    if (AdventureCompletedGemsTotal[AdventureCurrentNumber] > 0)
                    {
                        txt = "Gems: " + CurrentAdventureGems + " of " + AdventureCompletedGemsTotal[AdventureCurrentNumber];
                    }
                    else
                    {
                        txt = "";
                    }

                    if (AdventureCompletedCoinsTotal[AdventureCurrentNumber] > 0)
                    {
                        if (AdventureCompletedGemsTotal[AdventureCurrentNumber] > 0)
                        {
                            txt += "   ";
                        }

                        txt = txt + "Coins: " + CurrentAdventureCoins + " of " + AdventureCompletedCoinsTotal[AdventureCurrentNumber];
                    }

                    Particles.DisplayText(txt, 25f - (.5f * txt.Length), 15f, 1f, 1f, 255, 255, 255);
                }

                if (GlobalDefines.LevelTimer > 1000001200)
                {
                    txt = "Level Score: " + CurrentAdventureScore;
                    Particles.DisplayText(txt, 25f - (.5f * txt.Length), 16f, 1f, 1f, 255, 255, 255);
                }

                if (GlobalDefines.LevelTimer > 1000001250)
                {
                    if (CurrentAdventureGems == AdventureCompletedGemsTotal[AdventureCurrentNumber] && CurrentAdventureCoins == AdventureCompletedCoinsTotal[AdventureCurrentNumber])
                    {
                        txt = "You got GOLD (all gems and coins)!!";
                    }
                    else
                    {
                        txt = "";
                    }

                    Particles.DisplayText(txt, 25f - (.5f * txt.Length) + (.6f * GameMath.Sin(4 * (GlobalDefines.LevelTimer - 1000000000))), 18f + (.6f * GameMath.Cos(4 * (GlobalDefines.LevelTimer - 1000000000))), 1f, 1f, 255, 255, 255);
                    // Text for the marker AdventureWon set: 1 means no improvement, 2 improved,
                    // and 0 (first completion) shows nothing.
                    if (ReplayAdventureScoreBetter == 1)
                    {
                        txt = "(No Improvement over Previous Attempts)";
                    }
                    else if (ReplayAdventureScoreBetter == 2)
                    {
                        txt = "Improved Results - Congratulations!";
                    }
                    else
                    {
                        txt = "";
                    }

                    Particles.DisplayText(txt, 25f - (.5f * txt.Length) + (.6f * GameMath.Sin(4 * (GlobalDefines.LevelTimer - 1000000000))), 19f + (.6f * GameMath.Cos(4 * (GlobalDefines.LevelTimer - 1000000000))), 1f, 1f, 255, 255, 255);
                }
            }
            else if (AdventureCurrentStatus == AdventureStates.ReplayAdventure && GlobalDefines.LevelTimer > 1000001100)
            {
                // Replay results show the gains computed in AdventureWon.
                Particles.DisplayText("Adventure Replay Results:", 12.5f + GameMath.Sin(GlobalDefines.LevelTimer % 360), 11f, 1f, 1f, 255, 255, 0);
                var text = "Time: " + (CurrentAdventureTime / 60) + " min " + (CurrentAdventureTime % 60) + " sec";
                Particles.DisplayText(text, 25f - (.5f * text.Length), 13f, 1f, 1f, 255, 255, 255);
                text = "Gems: " + CurrentAdventureGems + " of " + AdventureCompletedGemsTotal[AdventureCurrentNumber];
                if (ReplayAdventureGemsBetter > 0)
                {
                    text = text + "  (" + ReplayAdventureGemsBetter + " gained)";
                }
                else
                {
                    text += "  (no gain)";
                }

                Particles.DisplayText(text, 25f - (.5f * text.Length), 14f, 1f, 1f, 255, 255, 255);
                text = "Coins: " + CurrentAdventureCoins + " of " + AdventureCompletedCoinsTotal[AdventureCurrentNumber];
                if (ReplayAdventureCoinsBetter > 0)
                {
                    text = text + "  (" + ReplayAdventureCoinsBetter + " gained)";
                }
                else
                {
                    text += "  (no gain)";
                }

                Particles.DisplayText(text, 25f - (.5f * text.Length), 15f, 1f, 1f, 255, 255, 255);
                text = "Score: " + CurrentAdventureScore;
                if (ReplayAdventureScoreBetter > 0)
                {
                    text = text + "  (" + ReplayAdventureScoreBetter + " points gained)";
                }
                else
                {
                    text += "  (no gain)";
                }

                Particles.DisplayText(text, 25f - (.5f * text.Length), 16f, 1f, 1f, 255, 255, 255);
            }

            // At +500 the level and the adventure visuals are torn down and the next screen is
            // chosen.
            if (GlobalDefines.LevelTimer == 1000001500)
            {
                EndLevel();
                EndAdventure();
                if (!Player.FullVersion && GlobalDefines.WAEpisode == Episodes.Millie_Europe && AdventureCurrentNumber == 13)
                {
                    WAPlayer.Menu.MenuManager.SetContent(new WAPlayer.Menu.Gui.GuiTrailer());
                    return;
                }

                // For a replay, restoring the B4 copy undoes the replay's inventory and totals.
                // Light power is kept and the text of item 2001 is updated to it. The replay's
                // gains are then added on top, and the player returns to the pre-replay spot, or
                // to a fixed hub tile in Millie_Europe.
                if (AdventureCurrentStatus == AdventureStates.ReplayAdventure)
                {
                    if (WAPlayer.Menu.MenuDefine.InCustomHub || GlobalDefines.CompleteCustomHub)
                    {
                        Player.FitForWidescreenGlobal = Player.FitForWidescreenGlobalHub;
                    }

                    var currentLightPower = CurrentLightPower;
                    AdventureCancelData();
                    CurrentLightPower = currentLightPower;
                    for (var txt2Num = 0; txt2Num <= 99; txt2Num++)
                    {
                        if (InventoryItem[txt2Num] == 2001)
                        {
                            InventoryHelpText[txt2Num] = "- " + CurrentLightPower + " -";
                        }
                    }

                    PlayerScore += ReplayAdventureScoreBetter;
                    PlayerCoins += ReplayAdventureCoinsBetter;
                    PlayerGems += ReplayAdventureGemsBetter;
                    if (GlobalDefines.WAEpisode == Episodes.Millie_Europe)
                    {
                        StartHubLevel(-23, 27, 13, false);
                        return;
                    }

                    StartHubLevel(PreReplayAdventureLevel, PreReplayAdventureX, PreRePlayAdventureY, false);
                    return;
                }
                else
                {
                    // Custom adventures return either through Player.ExitTestMode in test mode or
                    // to the custom selection menu.
                    if (AdventureCurrentStatus == AdventureStates.CustomAdventure)
                    {
                        if (Player.TestMode)
                        {
                            Player.ExitTestMode();
                            return;
                        }

                        WAPlayer.Menu.MenuManager.SetContent(new WAPlayer.Menu.Gui.GuiCustomSelectMenu());
                        return;
                    }

                    // Regular adventures return to Hub status and apply the won commands, which
                    // also add the star.
                    AdventureCurrentStatus = AdventureStates.Hub;
                    AdventureWonCommands();
                    if (WAPlayer.Menu.MenuDefine.InCustomHub || GlobalDefines.CompleteCustomHub)
                    {
                        Player.FitForWidescreenGlobal = Player.FitForWidescreenGlobalHub;
                    }

                    // Millie_Europe adventure 130 overwrites hub levels 15, 20 and 21 with copies
                    // of 915, 920 and 921 before cutscene 2.
                    if (GlobalDefines.WAEpisode == Episodes.Millie_Europe && AdventureCurrentNumber == 130)
                    {
                        File.Copy(GlobalDefines.GlobalDirName + "/Player Profiles/" + PlayerName + "/Current/Hub/915.wlv", GlobalDefines.GlobalDirName + "/Player Profiles/" + PlayerName + "/Current/Hub/15.wlv", true);
                        File.Copy(GlobalDefines.GlobalDirName + "/Player Profiles/" + PlayerName + "/Current/Hub/920.wlv", GlobalDefines.GlobalDirName + "/Player Profiles/" + PlayerName + "/Current/Hub/20.wlv", true);
                        File.Copy(GlobalDefines.GlobalDirName + "/Player Profiles/" + PlayerName + "/Current/Hub/921.wlv", GlobalDefines.GlobalDirName + "/Player Profiles/" + PlayerName + "/Current/Hub/21.wlv", true);
                        WAPlayer.Menu.MenuManager.SetContent(new WAPlayer.Menu.Gui.GuiCutscene(2));
                        return;
                    }

                    if (GlobalDefines.WAEpisode == Episodes.Thru_Space && AdventureCurrentNumber == 170)
                    {
                        WAPlayer.Menu.WA3EndInclud.DoWA3Ending(0, 0, 0);
                        return;
                    }

                    // In Thru_Space, once adventure 178 is complete, adventures 161 to 164, 167
                    // and 168 return to hub level -43 at (10, 14) instead of their exits.
                    if (GlobalDefines.WAEpisode == Episodes.Thru_Space && AdventureCompleted[178])
                    {
                        switch (AdventureCurrentNumber)
                        {
                            case 161:
                            case 162:
                            case 163:
                            case 164:
                            case 167:
                            case 168:
                                StartHubLevel(-43, 10, 14, false);
                                return;
                        }
                    }

                    if (CutsceneAfterAdventure)
                    {
                        CutsceneAfterAdventure = false;
                        return;
                    }

                    // The exit level is stored as a positive number and negated here.
                    StartHubLevel(-AdventureExitWonLevel, AdventureExitWonX, AdventureExitWonY, false);
                }
            }
        }

        /// <summary>
        /// Adds a star and applies up to three commands to hub level files. Each active row loads
        /// Current/Hub/&lt;column 0&gt;.wlv into Level, copies its light and ambient goals into the
        /// second goal fields, runs the command, and saves the file back unless the command is 103
        /// or 104. Level is left at the last hub level loaded here.
        /// </summary>
        public static void AdventureWonCommands()
        {
            PlayerStars++;
            for (var txt2Num = 0; txt2Num <= 2; txt2Num++)
            {
                if (AdventureWonCommand[txt2Num, 1] > 0)
                {
                    var text = GlobalDefines.GlobalDirName + "/Player Profiles/" + PlayerName + "/Current/Hub/" + AdventureWonCommand[txt2Num, 0] + ".wlv";
                    Level = Level.LoadLevel(text, false, false);
                    Level.LightRedGoal2 = Level.LightRedGoal;
                    Level.LightGreenGoal2 = Level.LightGreenGoal;
                    Level.LightBlueGoal2 = Level.LightBlueGoal;
                    Level.AmbientRedGoal2 = Level.AmbientRedGoal;
                    Level.AmbientGreenGoal2 = Level.AmbientGreenGoal;
                    Level.AmbientBlueGoal2 = Level.AmbientBlueGoal;
                    if (AdventureWonCommand[txt2Num, 1] == 101)
                    {
                        CutsceneAfterAdventure = true;
                    }

                    Commands.ActivateCommand(AdventureWonCommand[txt2Num, 1], AdventureWonCommand[txt2Num, 2], AdventureWonCommand[txt2Num, 3], AdventureWonCommand[txt2Num, 4], AdventureWonCommand[txt2Num, 5]);
                    if (AdventureWonCommand[txt2Num, 1] != 103 && AdventureWonCommand[txt2Num, 1] != 104)
                    {
                        Level.Save(text);
                    }
                }
            }
        }

        /// <summary>
        /// Handles a lost adventure. It uses the same repeat guard as AdventureWon, plays a loss
        /// sound, stops the player, deactivates every icon except 9, and starts the lost sequence
        /// at LevelTimer 1000002000.
        /// </summary>
        public static void AdventureLost()
        {
            PlayerLevelStartingYaw = 0;
            if (GlobalDefines.LevelTimer >= 1000001000 && GlobalDefines.LevelTimer < 1000003000)
            {
                return;
            }

            var zBotPresent = false;
            // An active object of type 433, or any object of type 431, changes the sound choice:
            // sound 158 in about 80 percent of cases, otherwise 148 or 149.
            for (var txt2Num = 0; txt2Num < ObjectsWOITypeDefine.NofObjects; txt2Num++)
            {
                if ((ObjectsWOITypeDefine.GameObjects[txt2Num].ObjType == 433 && ObjectsWOITypeDefine.GameObjects[txt2Num].Active > 0) || ObjectsWOITypeDefine.GameObjects[txt2Num].ObjType == 431)
                {
                    zBotPresent = true;
                }
            }

            if (zBotPresent)
            {
                if (GameMath.Rand(0, 100) < 80)
                {
                    WAPlayer.Core.Sound.PlaySoundFX(158, -1, -1);
                }
                else
                {
                    WAPlayer.Core.Sound.PlaySoundFX(GameMath.Rand(148, 149), -1, -1);
                }
            }
            else if (GameMath.Rand(0, 100) < 50)
            {
                // Without those objects, about half the time any of 160 to 163 plays, otherwise
                // 160 or 161.
                WAPlayer.Core.Sound.PlaySoundFX(GameMath.Rand(160, 163), -1, -1);
            }
            else
            {
                WAPlayer.Core.Sound.PlaySoundFX(GameMath.Rand(160, 161), -1, -1);
            }

            SpellActive = false;
            if (ObjectsWOITypeDefine.GameObjects[PlayerObject].MovementTimer < 100)
            {
                ObjectsWOITypeDefine.GameObjects[PlayerObject].MoveXGoal = ObjectsWOITypeDefine.GameObjects[PlayerObject].TileX;
                ObjectsWOITypeDefine.GameObjects[PlayerObject].MoveYGoal = ObjectsWOITypeDefine.GameObjects[PlayerObject].TileY;
                ObjectsWOITypeDefine.GameObjects[PlayerObject].TileX2 = ObjectsWOITypeDefine.GameObjects[PlayerObject].TileX;
                ObjectsWOITypeDefine.GameObjects[PlayerObject].TileY2 = ObjectsWOITypeDefine.GameObjects[PlayerObject].TileY;
                ObjectsWOITypeDefine.GameObjects[PlayerObject].MovementTimer = 0;
            }
            else
            {
                ObjectsWOITypeDefine.GameObjects[PlayerObject].MoveXGoal = ObjectsWOITypeDefine.GameObjects[PlayerObject].TileX2;
                ObjectsWOITypeDefine.GameObjects[PlayerObject].MoveYGoal = ObjectsWOITypeDefine.GameObjects[PlayerObject].TileY2;
            }

            PlayerTalkToGoalObject = -1;
            // Icon 9, the menu icon that StartLevel creates, stays active.
            for (var txt2Num = 0; txt2Num <= 79; txt2Num++)
            {
                if (txt2Num != 9)
                {
                    WAPlayer.Menu.MenuIcons.DeactivateIcon(txt2Num);
                }
            }

            if (GameMode == GameStates.DialogInterchange)
            {
                WAPlayer.Menu.MenuDialog.EndDialog();
            }

            GameMode = GameStates.InGame;
            GlobalDefines.LevelTimer = 1000002000;
            if (AdventureTitleSprite[0] != null)
            {
                Blitz3D.FreeEntity(AdventureTitleSprite[0]);
            }

            AdventureTitleSprite[0] = Blitz3D.CreateSprite(GlobalDefines.LevelCamera);
            Blitz3D.ScaleEntity(AdventureTitleSprite[0], 1f, 1f, .01f);
            Blitz3D.EntityAlpha(AdventureTitleSprite[0], 0f);
            Blitz3D.EntityTexture(AdventureTitleSprite[0], AdventureLostLogoTex);
            Blitz3D.EntityOrder(AdventureTitleSprite[0], -5);
            Blitz3D.ShowEntity(AdventureTitleStar);
            Blitz3D.PositionEntity(AdventureTitleStar, 0f, 2.4f, 4.7f);
            Blitz3D.RotateEntity(AdventureTitleStar, -100f, 0f, 0f);
            Blitz3D.ScaleEntity(AdventureTitleStar, 0f, 0f, 0f);
            Blitz3D.EntityAlpha(AdventureTitleStar, 1f);
            Blitz3D.EntityTexture(AdventureTitleStar, AdventureTitleStarTex2);
            Blitz3D.EntityOrder(AdventureTitleStar, -4);
            Blitz3D.EntityFX(AdventureTitleStar, 1);
        }

        /// <summary>
        /// Runs the lost sequence, with elapsed time taken as LevelTimer - 1000002000. The logo and
        /// star fade in over 100, the star falls 0.02 and turns 2 degrees each call, the music
        /// fades, and text appears at +100, +120 and +160. At +500 the level ends and play is
        /// routed on.
        /// </summary>
        public static void AdventureLostUpdate()
        {
            if (GlobalDefines.LevelTimer == 1000002100)
            {
                Level.SetLight(0, 0, 0, 1, 0, 0, 0, 1);
            }

            if (GlobalDefines.LevelTimer < 1000002100)
            {
                Blitz3D.PositionEntity(AdventureTitleSprite[0], 0f, .2f + (.7f * (GlobalDefines.LevelTimer - 1000002000) / 100f), 1f + (3f * (GlobalDefines.LevelTimer - 1000002000) / 100f));
                Blitz3D.EntityAlpha(AdventureTitleSprite[0], (GlobalDefines.LevelTimer - 1000002000) / 100f);
                Blitz3D.EntityAlpha(AdventureTitleStar, (GlobalDefines.LevelTimer - 1000002000) / 100f);
                Blitz3D.ScaleEntity(AdventureTitleStar, .9f, .9f, .9f);
            }

            Blitz3D.TranslateEntity(AdventureTitleStar, 0f, -0.02f, 0f);
            Blitz3D.TurnEntity(AdventureTitleStar, 0f, 2f, 0f);
            // Music fades linearly over 500, so at +250 the volume is half the global volume.
            // CurrentMusic becomes 0, so the next StartLevel restarts the music.
            Blitz3D.ChannelVolume(WAPlayer.Core.SoundDefine.MusicChannel, WAPlayer.Core.SoundDefine.GlobalMusicVolume * (1f - (GlobalDefines.LevelTimer - 1000002000) / 500f));
            WAPlayer.Core.SoundDefine.CurrentMusic = 0;
            string txt;
            if (GlobalDefines.LevelTimer > 1000002100)
            {
                txt = "You Have Lost This Adventure!";
                Particles.DisplayText(txt, 25f - (.5f * txt.Length), 11f, 1f, 1f, 255, 255, 0);
            }

            if (GlobalDefines.LevelTimer > 1000002120)
            {
                Particles.DisplayText(AdventureLostReason, 25f - (.5f * AdventureLostReason.Length), 13f, 1f, 1f, 255, 255, 255);
            }

            if (GlobalDefines.LevelTimer > 1000002160)
            {
                txt = "Sorry... Better Luck Next Time!";
                Particles.DisplayText(txt, 25f - (.5f * txt.Length), 18f, 1f, 1f, 255, 255, 255);
            }

            // Losing in a hub goes to the main menu. Otherwise the B4 copy restores inventory and
            // totals before routing.
            if (GlobalDefines.LevelTimer == 1000002500)
            {
                EndLevel();
                if (AdventureCurrentStatus == AdventureStates.Hub)
                {
                    EndAdventure();
                    WAPlayer.Menu.MenuManager.SetContent(new WAPlayer.Menu.Gui.GuiMainMenu());
                    return;
                }

                AdventureCancelData();
                EndAdventure();
                if (AdventureCurrentStatus == AdventureStates.ReplayAdventure)
                {
                    if (WAPlayer.Menu.MenuDefine.InCustomHub || GlobalDefines.CompleteCustomHub)
                    {
                        Player.FitForWidescreenGlobal = Player.FitForWidescreenGlobalHub;
                    }

                    if (GlobalDefines.WAEpisode == Episodes.Millie_Europe)
                    {
                        StartHubLevel(-23, 27, 13, false);
                        return;
                    }

                    StartHubLevel(PreReplayAdventureLevel, PreReplayAdventureX, PreRePlayAdventureY, false);
                    return;
                }
                else
                {
                    // A lost custom adventure restarts at once from its folder.
                    if (AdventureCurrentStatus == AdventureStates.CustomAdventure)
                    {
                        StartAdventure(AdventureCurrentName, AdventureCurrentStatus, AdventureCurrentNumber);
                        return;
                    }

                    if (GlobalDefines.WAEpisode == Episodes.Thru_Space && AdventureCompleted[178])
                    {
                        switch (AdventureCurrentNumber)
                        {
                            case 161:
                            case 162:
                            case 163:
                            case 164:
                            case 167:
                            case 168:
                                StartHubLevel(-43, 10, 14, false);
                                return;
                        }
                    }

                    if (WAPlayer.Menu.MenuDefine.InCustomHub || GlobalDefines.CompleteCustomHub)
                    {
                        Player.FitForWidescreenGlobal = Player.FitForWidescreenGlobalHub;
                    }

                    // Otherwise the player goes to the stored exit-lost hub tile.
                    StartHubLevel(-AdventureExitLostLevel, AdventureExitLostX, AdventureExitLostY, false);
                }
            }
        }

        /// <summary>
        /// Frees the title or result sprite if present, and hides the star only in that case.
        /// Particles are reset either way.
        /// </summary>
        public static void EndAdventure()
        {
            if (AdventureTitleSprite[0] != null)
            {
                Blitz3D.FreeEntity(AdventureTitleSprite[0]);
                AdventureTitleSprite[0] = null;
                Blitz3D.HideEntity(AdventureTitleStar);
            }

            Particles.ResetParticles("Data/Graphics/particles.bmp");
        }

        /// <summary>
        /// Copies back the values StartAdventure saved into the B4 fields.
        /// </summary>
        public static void AdventureCancelData()
        {
            InventorySize = InventorySizeB4;
            NofInventoryItems = NofInventoryItemsB4;
            for (var txt2Num = 0; txt2Num <= 99; txt2Num++)
            {
                InventoryItem[txt2Num] = InventoryItemB4[txt2Num];
                InventoryID[txt2Num] = InventoryIDB4[txt2Num];
                InventoryTexture[txt2Num] = InventoryTextureB4[txt2Num];
                InventorySubText[txt2Num] = InventorySubTextB4[txt2Num];
                InventoryHelpText[txt2Num] = InventoryHelpTextB4[txt2Num];
            }

            PlayerCoins = PlayerCoinsB4;
            PlayerCoinsCollected = PlayerCoinsCollectedB4;
            PlayerGems = PlayerGemsB4;
            PlayerStars = PlayerStarsB4;
            PlayerScore = PlayerScoreB4;
            CurrentLightPower = LightPowerB4;
        }

        /// <summary>
        /// Reads a table prefixed by a row count, with five ints per row. Every row in the stream
        /// is consumed so the reader stays aligned, but only rows that fit in commands are stored.
        /// Example: count 12 with capacity 10 reads 60 ints, stores 10 rows and returns 10.
        /// </summary>
        private static int ReadCommandTable(BinaryReader reader, int[,] commands)
        {
            var count = reader.ReadInt32();
            var capacity = commands.GetLength(0);
            for (var row = 0; row < count; row++)
            {
                for (var col = 0; col <= 4; col++)
                {
                    var entry = reader.ReadInt32();
                    if (row < capacity)
                    {
                        commands[row, col] = entry;
                    }
                }
            }

            return Math.Min(count, capacity);
        }

        /// <summary>
        /// Returns y when the values are equal, and also when either is NaN, since the comparison
        /// is then false.
        /// </summary>
        public static float Minimum2(float x, float y)
        {
            if (x < y)
            {
                return x;
            }

            return y;
        }

        /// <summary>
        /// Returns the first of x, y and z that is no greater than the other three; otherwise
        /// returns w. If any argument is NaN, the result is w.
        /// </summary>
        public static float Minimum4(float x, float y, float z, float w)
        {
            if (x <= y && x <= z && x <= w)
            {
                return x;
            }

            if (y <= x && y <= z && y <= w)
            {
                return y;
            }

            if (z <= x && z <= y && z <= w)
            {
                return z;
            }

            return w;
        }

        /// <summary>
        /// Returns y when the values are equal or when either is NaN.
        /// </summary>
        public static float Maximum2(float x, float y)
        {
            if (x > y)
            {
                return x;
            }

            return y;
        }

        /// <summary>
        /// Builds a number from the decimal digits in text and skips every other character. Each
        /// digit is added and the sum multiplied by 10, so the result is divided by 10 at the end.
        /// Example: "a1b2" gives (0 + 1) * 10 = 10, then (10 + 2) * 10 = 120, and 120 / 10 = 12. An
        /// empty string returns 0, and a minus sign is ignored. Mid is 1-based, so pos starts at 1.
        /// </summary>
        public static int Value(string text)
        {
            var num = 0;
            for (var pos = 1; pos <= text.Length; pos++)
            {
                var digit = Blitz3D.Mid(text, pos, 1)[0] - 48;
                if (digit >= 0 && digit < 10)
                {
                    num = (num + digit) * 10;
                }
            }

            return num / 10;
        }

        /// <summary>
        /// Sets MenuDefine.AdventureTitle4Saving to a name for the current hub. Custom episodes
        /// outside a complete custom hub use the hub folder name. The other episodes map the
        /// negated hub level number to a place name, with a fallback per episode. In Custom with
        /// CompleteCustomHub, the title is left unchanged.
        /// </summary>
        public static void GetHubLevelName()
        {
            if (GlobalDefines.WAEpisode == Episodes.Custom && !GlobalDefines.CompleteCustomHub)
            {
                var txt = WAPlayer.Menu.MenuDefine.InCustomHubName;
                // Removes the base path and the 13-character "/Custom/Hubs/" from InCustomHubName,
                // then the trailing slash.
                txt = Blitz3D.Right(WAPlayer.Menu.MenuDefine.InCustomHubName, WAPlayer.Menu.MenuDefine.InCustomHubName.Length - GlobalDefines.GlobalDirName.Length - 13);
                txt = Blitz3D.Left(txt, txt.Length - 1);
                var length = txt.Length;
                var pos = 1;
                // Cuts the name at the first '#' after the first character; setting pos to 99999
                // ends the loop. Example: "Isle#2" becomes "Isle", while "#Isle" stays unchanged
                // because a '#' at position 1 is ignored.
                while (pos <= length)
                {
                    if (Blitz3D.Mid(txt, pos, 1) == "#" && pos > 1)
                    {
                        txt = Blitz3D.Left(txt, pos - 1);
                        pos = 99999;
                    }

                    pos++;
                }

                WAPlayer.Menu.MenuDefine.AdventureTitle4Saving = txt;
            }

            if (GlobalDefines.WAEpisode == Episodes.Millie_Europe)
            {
                // Hub levels not listed fall through to the episode name set after the switch.
                switch (-AdventureCurrentLevel)
                {
                    case 9:
                    case 10:
                    case 11:
                        WAPlayer.Menu.MenuDefine.AdventureTitle4Saving = "Stinky's Cove";
                        return;

                    case 12:
                    case 13:
                    case 14:
                    case 15:
                    case 16:
                        WAPlayer.Menu.MenuDefine.AdventureTitle4Saving = "Windy Hills";
                        return;

                    case 17:
                    case 18:
                        WAPlayer.Menu.MenuDefine.AdventureTitle4Saving = "Temple Ruins";
                        return;

                    case 19:
                    case 20:
                    case 21:
                    case 22:
                    case 23:
                    case 24:
                    case 25:
                        WAPlayer.Menu.MenuDefine.AdventureTitle4Saving = "WonderTown";
                        return;

                    case 28:
                        WAPlayer.Menu.MenuDefine.AdventureTitle4Saving = "Video Arcade";
                        return;

                    case 35:
                    case 36:
                    case 37:
                        WAPlayer.Menu.MenuDefine.AdventureTitle4Saving = "The Sewers";
                        return;

                    case 40:
                    case 41:
                    case 42:
                    case 43:
                    case 44:
                        WAPlayer.Menu.MenuDefine.AdventureTitle4Saving = "Mushroom Grove";
                        return;

                    case 45:
                        WAPlayer.Menu.MenuDefine.AdventureTitle4Saving = "East of WonderTown";
                        return;

                    case 46:
                        WAPlayer.Menu.MenuDefine.AdventureTitle4Saving = "WonderTown Port";
                        return;

                    case 50:
                        WAPlayer.Menu.MenuDefine.AdventureTitle4Saving = "Creepy Keep Area";
                        return;

                    case 51:
                        WAPlayer.Menu.MenuDefine.AdventureTitle4Saving = "The Labyrinth";
                        return;

                    case 60:
                        WAPlayer.Menu.MenuDefine.AdventureTitle4Saving = "Route To Foggy Mountains Footpath";
                        return;

                    case 61:
                    case 62:
                    case 63:
                        WAPlayer.Menu.MenuDefine.AdventureTitle4Saving = "Foggy Mountains Footpath";
                        return;

                    case 64:
                    case 66:
                    case 67:
                        WAPlayer.Menu.MenuDefine.AdventureTitle4Saving = "Foggy Mountains";
                        return;

                    case 65:
                        WAPlayer.Menu.MenuDefine.AdventureTitle4Saving = "Crystal Lake";
                        return;

                    case 70:
                    case 71:
                    case 73:
                    case 74:
                        WAPlayer.Menu.MenuDefine.AdventureTitle4Saving = "Forever Forest";
                        return;

                    case 72:
                        WAPlayer.Menu.MenuDefine.AdventureTitle4Saving = "Forest's End";
                        return;

                    case 80:
                    case 81:
                    case 82:
                    case 83:
                    case 84:
                    case 85:
                        WAPlayer.Menu.MenuDefine.AdventureTitle4Saving = "Forbidden Forest";
                        return;

                    case 86:
                    case 87:
                    case 88:
                        WAPlayer.Menu.MenuDefine.AdventureTitle4Saving = "Lonely Top";
                        return;

                    case 90:
                    case 91:
                    case 92:
                        WAPlayer.Menu.MenuDefine.AdventureTitle4Saving = "The Wasteland";
                        return;

                    case 93:
                    case 94:
                    case 95:
                        WAPlayer.Menu.MenuDefine.AdventureTitle4Saving = "The Void";
                        return;
                }

                WAPlayer.Menu.MenuDefine.AdventureTitle4Saving = "Wonderland Adventures";
            }

            if (GlobalDefines.WAEpisode == Episodes.Sac_Attack)
            {
                // Hub levels not listed fall through to "Fire Island" after the switch.
                switch (-AdventureCurrentLevel)
                {
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                        WAPlayer.Menu.MenuDefine.AdventureTitle4Saving = "Wonderfalls";
                        return;

                    case 5:
                    case 6:
                    case 7:
                    case 8:
                        WAPlayer.Menu.MenuDefine.AdventureTitle4Saving = "Caves Behind Wonderfalls";
                        return;

                    case 21:
                    case 22:
                    case 25:
                    case 29:
                    case 44:
                    case 48:
                        WAPlayer.Menu.MenuDefine.AdventureTitle4Saving = "Fire Island Beach";
                        return;

                    case 23:
                    case 24:
                    case 27:
                    case 28:
                    case 32:
                        WAPlayer.Menu.MenuDefine.AdventureTitle4Saving = "Fire Island Jungle";
                        return;

                    case 26:
                        WAPlayer.Menu.MenuDefine.AdventureTitle4Saving = "Makeshift Camp";
                        return;

                    case 30:
                    case 31:
                        WAPlayer.Menu.MenuDefine.AdventureTitle4Saving = "Jungle Canyon";
                        return;

                    case 35:
                    case 36:
                    case 37:
                    case 38:
                    case 50:
                        WAPlayer.Menu.MenuDefine.AdventureTitle4Saving = "A Strange Place";
                        return;

                    case 41:
                    case 42:
                        WAPlayer.Menu.MenuDefine.AdventureTitle4Saving = "Kaboom! Village";
                        return;

                    case 43:
                    case 45:
                    case 46:
                    case 47:
                    case 49:
                        WAPlayer.Menu.MenuDefine.AdventureTitle4Saving = "Jungle Temple";
                        return;

                    case 51:
                        WAPlayer.Menu.MenuDefine.AdventureTitle4Saving = "Secret Bonus Area";
                        return;

                    case 56:
                        WAPlayer.Menu.MenuDefine.AdventureTitle4Saving = "A Void In Time";
                        return;

                    case 57:
                    case 58:
                    case 59:
                        WAPlayer.Menu.MenuDefine.AdventureTitle4Saving = "Beneath the Volcano";
                        return;

                    case 61:
                    case 62:
                        WAPlayer.Menu.MenuDefine.AdventureTitle4Saving = "Acid Pools";
                        return;

                    case 63:
                        WAPlayer.Menu.MenuDefine.AdventureTitle4Saving = "Pirate Crew Camp";
                        return;

                    case 66:
                    case 67:
                    case 68:
                        WAPlayer.Menu.MenuDefine.AdventureTitle4Saving = "Sundog Island";
                        return;

                    case 69:
                        WAPlayer.Menu.MenuDefine.AdventureTitle4Saving = "Abandonded Stinker Mine";
                        return;

                    case 70:
                    case 71:
                    case 72:
                    case 73:
                        WAPlayer.Menu.MenuDefine.AdventureTitle4Saving = "Ice Troll Fortress";
                        return;
                }

                WAPlayer.Menu.MenuDefine.AdventureTitle4Saving = "Fire Island";
            }

            if (GlobalDefines.WAEpisode == Episodes.Thru_Space)
            {
                // Hub levels not listed take the default case.
                switch (-AdventureCurrentLevel)
                {
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                    case 5:
                    case 6:
                    case 7:
                    case 8:
                    case 13:
                    case 14:
                        WAPlayer.Menu.MenuDefine.AdventureTitle4Saving = "Planet of the Z-Bots";
                        break;

                    case 9:
                    case 10:
                    case 11:
                    case 12:
                        WAPlayer.Menu.MenuDefine.AdventureTitle4Saving = "Lost in Space";
                        break;

                    case 20:
                    case 21:
                    case 22:
                    case 23:
                    case 24:
                    case 30:
                        WAPlayer.Menu.MenuDefine.AdventureTitle4Saving = "Barren";
                        break;

                    case 25:
                    case 26:
                    case 27:
                    case 28:
                    case 29:
                    case 31:
                        WAPlayer.Menu.MenuDefine.AdventureTitle4Saving = "Barren Underground";
                        break;

                    case 35:
                    case 36:
                    case 38:
                    case 39:
                    case 40:
                    case 41:
                    case 42:
                    case 43:
                    case 44:
                    case 58:
                    case 94:
                    case 95:
                    case 96:
                        WAPlayer.Menu.MenuDefine.AdventureTitle4Saving = "Star's End";
                        break;

                    case 37:
                        WAPlayer.Menu.MenuDefine.AdventureTitle4Saving = "Star Summit";
                        break;

                    case 45:
                    case 46:
                    case 47:
                    case 48:
                        WAPlayer.Menu.MenuDefine.AdventureTitle4Saving = "Wonderland";
                        break;

                    case 49:
                    case 50:
                    case 51:
                    case 52:
                    case 53:
                    case 54:
                    case 55:
                        WAPlayer.Menu.MenuDefine.AdventureTitle4Saving = "Wonderland Academy";
                        break;

                    case 56:
                        WAPlayer.Menu.MenuDefine.AdventureTitle4Saving = "Lost in Space and Time";
                        break;

                    case 59:
                    case 60:
                    case 61:
                    case 62:
                    case 63:
                        WAPlayer.Menu.MenuDefine.AdventureTitle4Saving = "Creepy Keep";
                        break;

                    case 64:
                    case 65:
                    case 66:
                    case 67:
                        WAPlayer.Menu.MenuDefine.AdventureTitle4Saving = "Qwertyx";
                        break;

                    case 68:
                    case 69:
                    case 70:
                    case 71:
                    case 72:
                    case 73:
                        WAPlayer.Menu.MenuDefine.AdventureTitle4Saving = "Jaava";
                        break;

                    case 74:
                    case 75:
                    case 76:
                    case 77:
                    case 78:
                    case 79:
                        WAPlayer.Menu.MenuDefine.AdventureTitle4Saving = "Uo";
                        break;

                    case 80:
                    case 81:
                    case 82:
                    case 83:
                    case 84:
                    case 85:
                    case 86:
                    case 87:
                    case 88:
                    case 89:
                        WAPlayer.Menu.MenuDefine.AdventureTitle4Saving = "Planet of the Z-Bots";
                        break;

                    case 90:
                    case 91:
                    case 92:
                        WAPlayer.Menu.MenuDefine.AdventureTitle4Saving = "Wondertown";
                        break;

                    case 97:
                        WAPlayer.Menu.MenuDefine.AdventureTitle4Saving = "Wonderland Control Centre";
                        break;

                    default:
                        WAPlayer.Menu.MenuDefine.AdventureTitle4Saving = "Somewhere in Space";
                        break;
                }
            }
        }
    }
}
