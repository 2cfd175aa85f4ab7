/*
 * Runs the program. Start reads the launcher, display and global settings from binary .wdf files,
 * opens the 3D window, creates the user folders and shows a loading screen while models preload.
 * It then loops until EndGame; each frame it updates either the GUI menus or the game world, then
 * plays sounds, draws particles and text, renders and flips. GlobalDirName, set first by
 * ReadLauncherOptions, is the root of every later file path in this class, so the read order in
 * Start matters. The static fields hold input, display and per-adventure options shared with the
 * menus and adventure code, and further helpers read saves and option files, track new custom
 * adventures and copy folders.
 */
using System;
using System.IO;
using System.Linq;
using BlitzEngine;
using BlitzEngine.Enums;
using QuaveRia;
using WAPlayer.Adventures;
using WAPlayer.Core;
using WAPlayer.Menu;
using WAPlayer.Menu.Gui;

namespace WAPlayer
{
    public class Player
    {
        /// <summary>
        /// A one-shot click latch: code that handles a click sets NonResponsive, and UpdateGame
        /// returns it to Responsive once both buttons are released.
        /// </summary>
        public enum MouseGameModes { NonResponsive, Responsive }
        /// <summary>
        /// Values 1 and 2 are what global.wdf stores as an int; ReadGlobalFile reads them with a
        /// cast.
        /// </summary>
        public enum KeyboardModes { MouseOnly = 1, MouseAndKeyboard = 2 }

        public const int NofShards = 7;
        public const int NofGlyphs = 10;

        public static int GfxWidth = 800;
        public static int GfxHeight = 600;
        /// <summary>
        /// True while the button is held or was hit since the last check; both flags are refreshed
        /// only by UpdateGame.
        /// </summary>
        public static bool Mouse1;
        public static bool Mouse2;
        public static MouseGameModes MouseGameMode = MouseGameModes.Responsive;
        public static KeyboardModes KeyboardMode = KeyboardModes.MouseOnly;
        /// <summary>
        /// True only on the frame when Escape goes down; _escDown holds the previous frame's key
        /// state.
        /// </summary>
        public static bool EscPressed;
        public static bool MenuKeyDown;
        public static int MenuMusicTrack = 1;
        public static bool FullVersion = false;
        public static int AffiliateID = 0;
        public static bool TrailerAlreadyPlayed;
        public static bool ExitAfterTrailer;
        public static bool ExitAfterThisSave;
        public static int TimeOfLastGameSaved;
        public static bool EndGame;
        public static bool TestMode;
        public static string VersionText = "";
        public static string LogoPath = "";
        public static string LoadScreen = "load.jpg";
        public static string AdvDirPath = "";
        public static Entity WaterPlane;
        public static Entity CloudPlane;
        public static Texture WaterPlaneTexture;
        public static Texture CloudPlaneTexture;
        public static string CustomMapName = "";
        public static bool FitForWidescreen;
        public static bool FitForWidescreenGlobal;
        public static bool FitForWidescreenGlobalHub;
        public static bool LevelFormat104;
        public static int StarterItems = 7;
        public static int CustomShardEnabled;
        public static int CustomGlyphEnabled;
        public static int CustomShardEnabledHub;
        public static int CustomGlyphEnabledHub;
        public static int[,] CustomShardCMD = new int[NofShards, 5];
        public static int[,] CustomGlyphCMD = new int[NofGlyphs, 5];
        public static int[,] CustomShardCMDHub = new int[NofShards, 5];
        public static int[,] CustomGlyphCMDHub = new int[NofGlyphs, 5];
        public static float AltXX;
        public static float AltXY;
        public static float AltXZ;
        public static bool WallBlinking;
        public static bool WidescreenCheat;
        public static bool WideIcons;
        public static int MidnightVault;

        private static int _gfxDepth = 32;
        private static int _windowMode = 2;
        private static bool _vSync = true;
        private static bool _escDown;

        public void Start()
        {
            // The launcher file fixes GlobalDirName, which ReadDisplayFile needs, and the display
            // mode must be known before Graphics3D opens the window.
            ReadLauncherOptions();
            ReadDisplayFile();
            Blitz3D.AppTitle("Wonderland Adventures", "");
            Blitz3D.Graphics3D(GfxWidth, GfxHeight, (BitDepth)_gfxDepth, (WindowMode)_windowMode);

            // The folders are made under GlobalDirName before anything reads or writes there;
            // CreateDirectory does nothing for a folder that already exists.
            foreach (string dir in new[] { "/Player Profiles", "/Custom/Adventures", "/Custom/Hubs", "/Temp" })
            {
                Directory.CreateDirectory(GlobalDefines.GlobalDirName + dir);
            }
            ReadGlobalFile();

            MenuDefine.menuType = GlobalDefines.WAEpisode;
            VersionText = ReadVersion();
            // The episode number is appended to the logo file name (except for the Custom episode)
            // and names the GameData folder; for example, episode 2 gives GameData/WA2.
            LogoPath = "wonderlandadventures" + (GlobalDefines.WAEpisode == Episodes.Custom ? "" : ((int)GlobalDefines.WAEpisode).ToString()) + ".bmp";
            AdvDirPath = "GameData/WA" + (int)GlobalDefines.WAEpisode;
            // A complete custom hub, after SetupCompleteHubs, overrides the menu type, music
            // track, version text and data folder with its own values.
            if (GlobalDefines.CompleteCustomHub)
            {
                CompleteHubs.SetupCompleteHubs();
                MenuDefine.menuType = (Episodes)CompleteHubs.CompleteCustomHubMenuType;
                MenuMusicTrack = CompleteHubs.CompleteCustomHubMenuTrack;
                VersionText = CompleteHubs.CompleteCustomHubVersionString;
                AdvDirPath = GlobalDefines.CompleteCustomHubsDirectory + "/" + GlobalDefines.CompleteCustomHubName;
            }

            Adventures.Level.SetupCamera();
            Adventures.Level.SetupLight();

            // loading screen while the content loads
            Entity cube = Blitz3D.CreateCube(GlobalDefines.LevelCamera);
            // The load-screen cube is rendered for one frame while PreloadModels runs, with cube2
            // as a grey bar. The cube, cube2 and the texture are freed afterwards.
            GlobalDefines.cube2 = Blitz3D.CreateCube(GlobalDefines.LevelCamera);
            Blitz3D.ScaleEntity(GlobalDefines.cube2, .4f, .5f, .5f);
            Blitz3D.PositionEntity(GlobalDefines.cube2, 0f, -1f, 4f);
            Blitz3D.EntityColor(GlobalDefines.cube2, 64f, 64f, 64f);
            Blitz3D.EntityBlend(GlobalDefines.cube2, 2);
            Blitz3D.EntityFX(cube, 1);
            Blitz3D.EntityFX(GlobalDefines.cube2, 1);
            Texture texture = Content.MyLoadTexture(LoadScreen, 1);
            Blitz3D.EntityTexture(cube, texture);
            Blitz3D.PositionEntity(cube, 0f, .1f, 5f);
            Blitz3D.RenderWorld(1f);
            Blitz3D.Flip(_vSync);
            Preload.PreloadModels();
            Blitz3D.FreeTexture(texture);
            Blitz3D.FreeEntity(cube);
            Blitz3D.FreeEntity(GlobalDefines.cube2);

            // The text and particle sheets and the menu scenery must exist before the first
            // GuiTitle frame.
            Particles.ResetText("Data/Graphics/font.bmp");
            Particles.ResetParticles("Data/Graphics/particles.bmp");
            Menu.Menu.SetupMenu();

            MenuManager.SetContent(new GuiTitle());
            while (!EndGame)
            {
                bool esc = Blitz3D.KeyDown(Keys.Escape);
                // Edge detection: holding Escape raises EscPressed on the first frame only.
                EscPressed = esc && !_escDown;
                _escDown = esc;

                if (AdventuresCore.GameMode == AdventuresCore.GameStates.InGameMenus)
                {
                    if (EscPressed)
                    {
                        MenuManager.OnEscape();
                    }
                    // Checked again because OnEscape may change GameMode; if it did, this frame's
                    // menu Update is skipped.
                    if (AdventuresCore.GameMode == AdventuresCore.GameStates.InGameMenus)
                    {
                        MenuManager.Update();
                    }
                }
                else
                {
                    UpdateGame();
                }

                // Whichever branch ran, the sounds queued during the frame are played and the
                // queue cleared, and particles and letters are drawn before the world renders.
                Core.Sound.PlayAllSounds();
                Core.Sound.ResetSounds();
                Particles.RenderParticles();
                Particles.RenderLetters();
                Blitz3D.RenderWorld(1f);
                Blitz3D.Flip(_vSync);
            }
            // Leaving the loop with EndGame stops the music and frees scenery; Blitz3D.End then
            // closes the program.
            CleanUp(false);
            Blitz3D.End();
        }

        // the launcher's choice (Loader.WriteOptions): hub mode, episode, hub name; the folder by MainLoader.GetGlobalDir
        private static void ReadLauncherOptions()
        {
            // Without options.wdf the episode stays No_WA and hub mode 0, which leads to the plain
            // UserData folder.
            int hubMode = 0;
            string hubName = "";
            GlobalDefines.WAEpisode = Episodes.No_WA;
            if (File.Exists("options.wdf"))
            {
                using (var br = new BinaryReader(File.OpenRead("options.wdf")))
                {
                    // File layout: int hub mode, int episode, Blitz string hub name.
                    hubMode = br.ReadInt32();
                    GlobalDefines.WAEpisode = (Episodes)br.ReadInt32();
                    hubName = br.ReadBlitzString();
                }
            }

            GlobalDefines.CompleteCustomHubsDirectory = "UserData/Custom/CompleteHubs";
            // Hub mode 1 only counts when the name is not empty.
            GlobalDefines.CompleteCustomHub = hubMode == 1 && hubName != "";
            GlobalDefines.CompleteCustomHubName = GlobalDefines.CompleteCustomHub ? hubName : "";
            GlobalDefines.GlobalDirName = "UserData";
            // A complete hub keeps its user data inside the hub folder. Hub mode 2 uses the
            // episode's GameData folder when localsaveon.txt exists, and otherwise a folder under
            // the user's local application data, with backslashes turned into slashes. Three
            // episodes get their own sub-folder there; the others share the parent.
            if (GlobalDefines.CompleteCustomHub)
            {
                GlobalDefines.GlobalDirName = GlobalDefines.CompleteCustomHubsDirectory + "/" + hubName + "/UserData";
            }
            else if (hubMode == 2 && File.Exists("localsaveon.txt"))
            {
                GlobalDefines.GlobalDirName = "GameData/WA" + (int)GlobalDefines.WAEpisode;
            }
            else if (hubMode == 2)
            {
                string dir = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData).Replace('\\', '/') + "/Example Studios";
                switch (GlobalDefines.WAEpisode)
                {
                    case Episodes.QFTRS:
                        dir += "/WA QFTRS";
                        break;
                    case Episodes.Music_of_Ice:
                        dir += "/WA MOFI";
                        break;
                    case Episodes.Potooie_Zones:
                        dir += "/WA POTZ";
                        break;
                }
                GlobalDefines.GlobalDirName = dir;
            }
        }

        // display.wdf (MainLoader.WriteDisplayFile): count, count x (w, h, depth), chosen mode, window mode, vsync
        public static void ReadDisplayFile()
        {
            if (File.Exists(GlobalDefines.GlobalDirName + "/display.wdf"))
            {
                using (var br = new BinaryReader(File.OpenRead(GlobalDefines.GlobalDirName + "/display.wdf")))
                {
                    // The file starts with a mode count n, then 3n ints. For example, n 2 reads
                    // six ints, and a chosen mode of 1 takes width, height and depth from
                    // positions 3, 4 and 5.
                    int[] modes = new int[br.ReadInt32() * 3];
                    for (int i = 0; i < modes.Length; i++)
                    {
                        modes[i] = br.ReadInt32();
                    }
                    int mode = br.ReadInt32();
                    GfxWidth = modes[mode * 3];
                    GfxHeight = modes[mode * 3 + 1];
                    _gfxDepth = modes[mode * 3 + 2];
                    _windowMode = br.ReadInt32();
                    // The vsync flag is optional; a file without it keeps vsync on.
                    if (!br.EndOfFile())
                    {
                        _vSync = br.ReadBoolean();
                    }
                }
            }
            float ratio = (float)GfxWidth / GfxHeight;
            // Only ratios between 1.77 and 1.78 count as widescreen: 1280x720 and 1920x1080
            // (1.7778) do, 1280x800 (1.6) does not.
            GlobalDefines.Widescreen = ratio > 1.77f && ratio < 1.78f;
        }

        // global.wdf: the mirror of what GuiMainMenu.OnInit writes
        private static void ReadGlobalFile()
        {
            if (File.Exists(GlobalDefines.GlobalDirName + "/global.wdf"))
            {
                using (var br = new BinaryReader(File.OpenRead(GlobalDefines.GlobalDirName + "/global.wdf")))
                {
                    AdventuresCore.PlayerName = br.ReadBlitzString();
                    AdventuresCore.PlayerCharacterName = br.ReadBlitzString();
                    // Volumes are stored as whole steps, and multiplying by 0.2 turns step 5 into
                    // 1.0. Without the file, the current step values are used.
                    SoundDefine.GlobalSoundVolume2 = br.ReadInt32();
                    SoundDefine.GlobalMusicVolume2 = br.ReadInt32();
                    KeyboardMode = (KeyboardModes)br.ReadInt32();
                    MenuDefine.DialogContrast = br.ReadInt32();
                }
            }
            SoundDefine.GlobalSoundVolume = SoundDefine.GlobalSoundVolume2 * 0.2f;
            SoundDefine.GlobalMusicVolume = SoundDefine.GlobalMusicVolume2 * 0.2f;
        }

        private static string ReadVersion()
        {
            // Defaults used when version.wdf is missing.
            int v1 = 0, v2 = 9, v3 = 9;
            if (File.Exists("version.wdf"))
            {
                using (var br = new BinaryReader(File.OpenRead("version.wdf")))
                {
                    v1 = br.ReadInt32();
                    v2 = br.ReadInt32();
                    v3 = br.ReadInt32();
                }
            }
            // The second and third numbers are joined without a dot: the defaults give "v0.99",
            // and 1, 0, 4 gives "v1.04".
            return "v" + v1 + "." + v2 + v3;
        }

        // one frame of the game world (GameMode is not InGameMenus)
        private static void UpdateGame()
        {
            Blitz3D.UpdateWorld(1f);
            // A button that is held or newly hit counts as pressed.
            Mouse1 = Blitz3D.MouseDown(1) || Blitz3D.MouseHit(1);
            Mouse2 = Blitz3D.MouseDown(2) || Blitz3D.MouseHit(2);
            // Releasing both buttons reopens the click latch for the next click.
            if (!Mouse1 && !Mouse2)
            {
                MouseGameMode = MouseGameModes.Responsive;
            }
            // The cursor maps the window onto x -10..10 (-13.28..13.345 in widescreen) and y
            // 7.5..-7.5 at z 20. For example, the centre of an 800x600 window gives (0, 0).
            float left = GlobalDefines.Widescreen ? -13.28f : -10f, width = GlobalDefines.Widescreen ? 26.625f : 20f;
            Blitz3D.PositionEntity(AdventuresCore.MouseCursor, left + width * Blitz3D.MouseX() / GfxWidth, 7.5f - 15f * Blitz3D.MouseY() / GfxHeight, 20f);
            // -1 marks no pick. Only a hit on MousePickPlane sets a position, with the level's y
            // taken from the negated z.
            AdventuresCore.MousePickX = -1f;
            AdventuresCore.MousePickY = -1f;
            Blitz3D.CameraPick(GlobalDefines.LevelCamera, Blitz3D.MouseX(), Blitz3D.MouseY());
            if (AdventuresCore.MousePickPlane != null && Blitz3D.PickedEntity() == AdventuresCore.MousePickPlane)
            {
                AdventuresCore.MousePickX = Blitz3D.PickedX();
                AdventuresCore.MousePickY = -Blitz3D.PickedZ();
            }

            // The adventure title screen replaces the whole frame: objects, camera, dialogs and
            // icons are not updated while it shows.
            if (AdventuresCore.GameMode == AdventuresCore.GameStates.StartAdventureScreen)
            {
                UpdateStartAdventureScreen();
                GlobalDefines.LevelTimer++;
                return;
            }

            // Objects move first, then particles, camera and light follow them; dialogs are
            // handled before icons.
            ObjectsCore.ControlObjects(AdventuresCore.Level);
            Particles.ControlParticles();
            Adventures.Level.ControlCamera();
            Adventures.Level.ControlLight();
            AdventuresCore.Level.UpdateWater((int)Blitz3D.EntityX(GlobalDefines.LevelCamera), (int)(-Blitz3D.EntityZ(GlobalDefines.LevelCamera) - 10f), 20);
            MenuDialog.ControlDialog();
            MenuIcons.ControlIcons();

            // A message line counts down by one per frame, and both lines are centred on column
            // 25; for example, a 10-letter line starts at 20.
            if (MenuDefine.MessageLineTimer > 0)
            {
                MenuDefine.MessageLineTimer--;
                Particles.DisplayText(MenuDefine.MessageLineText1, 25f - .5f * MenuDefine.MessageLineText1.Length, 21f, 1f, 1f, 255, 255, 255);
                Particles.DisplayText(MenuDefine.MessageLineText2, 25f - .5f * MenuDefine.MessageLineText2.Length, 22f, 1f, 1f, 255, 255, 255);
            }

            // Two LevelTimer windows run the win and loss sequences: 1000001000..1000001999 calls
            // AdventureWonUpdate, and 1000002000..1000002999 calls AdventureLostUpdate. Outside
            // them, AdventureTimer counts play frames.
            if (GlobalDefines.LevelTimer >= 1000001000 && GlobalDefines.LevelTimer < 1000002000)
            {
                AdventuresCore.AdventureWonUpdate();
            }
            else if (GlobalDefines.LevelTimer >= 1000002000 && GlobalDefines.LevelTimer < 1000003000)
            {
                AdventuresCore.AdventureLostUpdate();
            }
            else
            {
                AdventuresCore.AdventureTimer++;
            }
            GlobalDefines.LevelTimer++;

            // Escape opens the game menu from any game state that reaches this point, rucksack
            // included.
            if (EscPressed && AdventuresCore.GameMode != AdventuresCore.GameStates.InGameMenus)
            {
                MenuManager.SetContent(new GuiGameMenu());
            }
        }

        // the adventure's title screen (after StartAdventure); a click loads level 1 and places the player
        private static void UpdateStartAdventureScreen()
        {
            // The title fades in over the first 100 frames while the sprite moves from (0, 0.2, 1)
            // to (0, 0.9, 4). The texts and the click wait until the fade is complete.
            float t = Math.Min(GlobalDefines.LevelTimer, 100) / 100f;
            Blitz3D.EntityAlpha(AdventuresCore.AdventureTitleBackground, t);
            Blitz3D.EntityAlpha(AdventuresCore.AdventureTitleSprite[0], t);
            Blitz3D.PositionEntity(AdventuresCore.AdventureTitleSprite[0], 0f, .2f + .7f * t, 1f + 3f * t);
            if (t < 1f)
            {
                return;
            }
            Particles.DisplayText(AdventuresCore.AdventureTitle, 25f - .5f * AdventuresCore.AdventureTitle.Length, 10f, 1f, 1f, 255, 255, 0);
            for (int i = 0; i <= 4; i++)
            {
                Particles.DisplayText(AdventuresCore.AdventureTextLine[i], 25f - .5f * AdventuresCore.AdventureTextLine[i].Length, 12f + i, 1f, 1f, 255, 255, 255);
            }
            Particles.DisplayText("(Click to start)", 17f, 19f, 1f, 1f, 200, 200, 200);

            // A click frees the title entities, loads the current level from the profile's
            // adventure copy and places the player at the centre of the start tile (+0.5).
            if (Mouse1 && MouseGameMode == MouseGameModes.Responsive)
            {
                Blitz3D.FreeEntity(AdventuresCore.AdventureTitleBackground);
                AdventuresCore.AdventureTitleBackground = null;
                Blitz3D.FreeEntity(AdventuresCore.AdventureTitleSprite[0]);
                AdventuresCore.AdventureTitleSprite[0] = null;
                AdventuresCore.StartLevel(GlobalDefines.GlobalDirName + "/Player Profiles/" + AdventuresCore.PlayerName + "/Current/Adventure/" + AdventuresCore.AdventureCurrentLevel + ".wlv", false);
                Objects_EngineBase.CreatePlayer(AdventuresCore.Level, AdventuresCore.AdventureStartX + 0.5f, AdventuresCore.AdventureStartY + 0.5f);
                // Closing the latch keeps the starting click from acting in the level on the next
                // frame.
                MouseGameMode = MouseGameModes.NonResponsive;
                Particles.ResetParticles("Data/Graphics/particles.bmp");
                Blitz3D.ScaleEntity(AdventuresCore.LevelCursor, 1f, 1f, 1f);
                Blitz3D.RotateEntity(AdventuresCore.LevelCursor, 0f, 0f, 0f);
                Blitz3D.EntityAlpha(AdventuresCore.LevelCursor, .5f);
                Blitz3D.ShowEntity(AdventuresCore.MouseCursor);
                AdventuresCore.MouseCursorVisible = true;
                AdventuresCore.GameMode = AdventuresCore.GameStates.InGame;
            }
        }

        // the adventure's options file (Current/Adventure/options.ose): lines "Name=value"
        public static void ReadConfig()
        {
            // Reset first, so names missing from the file fall back to off or 0.
            ResetConfig();
            foreach (string line in File.ReadAllLines(GlobalDefines.GlobalDirName + "/Player Profiles/" + AdventuresCore.PlayerName + "/Current/Adventure/options.ose"))
            {
                // A line without exactly one '=' gets value 0: "WideIcons=1" turns WideIcons on,
                // "WideIcons" alone turns it off, and unknown names are ignored. The file must
                // exist, since File.ReadAllLines throws otherwise.
                string[] pair = line.Split('=');
                int.TryParse(pair.Length == 2 ? pair[1] : "", out int value);
                switch (pair[0].Trim())
                {
                    case "WallBlinking": WallBlinking = value != 0; break;
                    case "WideIcons": WideIcons = value != 0; break;
                    case "WidescreenCheat": WidescreenCheat = value != 0; break;
                    case "MidnightVault": MidnightVault = value; break;
                }
            }
        }

        public static void ResetConfig()
        {
            WallBlinking = false;
            WideIcons = false;
            WidescreenCheat = false;
            MidnightVault = 0;
        }

        // the save slots: wla = date/time, level name, millisecs (the thumbnail's name); slot 0 is the automatic backup
        public static void GetAllSaves(bool backup)
        {
            // Slot 0 is read only on request. Each slot's texts are cleared first, so an empty
            // slot shows nothing.
            for (int i = backup ? 0 : 1; i <= 9; i++)
            {
                string dir = GlobalDefines.GlobalDirName + "/Player Profiles/" + AdventuresCore.PlayerName + "/SaveFiles/" + i;
                MenuDefine.SaveSlotDateTime[i] = "";
                MenuDefine.SaveSlotLevelName[i] = "";
                if (File.Exists(dir + "/wla"))
                {
                    using (var br = new BinaryReader(File.OpenRead(dir + "/wla")))
                    {
                        MenuDefine.SaveSlotDateTime[i] = br.ReadBlitzString();
                        MenuDefine.SaveSlotLevelName[i] = br.ReadBlitzString();
                        // The previous thumbnail is freed before the new one is loaded; its file
                        // name is the int stored after the two strings.
                        if (MenuDefine.SaveSlotTexture[i] != null)
                        {
                            Blitz3D.FreeTexture(MenuDefine.SaveSlotTexture[i]);
                        }
                        MenuDefine.SaveSlotTexture[i] = Blitz3D.LoadTexture(dir + "/" + br.ReadInt32() + ".bmp", 1);
                        Blitz3D.EntityTexture(MenuDefine.SaveSlotEntity[i], MenuDefine.SaveSlotTexture[i]);
                    }
                }
                // Slot 0's entity is never shown here.
                if (i > 0)
                {
                    Blitz3D.ShowEntity(MenuDefine.SaveSlotEntity[i]);
                }
            }
        }

        // adventures that appeared in Custom/Adventures since the last look (the "New" list)
        public static void CheckForNewCompiledLevels(bool remember)
        {
            string known = GlobalDefines.GlobalDirName + "/Custom/Adventures/known.txt";
            // Folder names not listed in known.txt count as new. For example, with A and B known
            // and folders A, B and C present, C is added.
            string[] seen = File.Exists(known) ? File.ReadAllLines(known) : new string[0];
            string[] all = Directory.GetDirectories(GlobalDefines.GlobalDirName + "/Custom/Adventures").Select(Path.GetFileName).ToArray();
            foreach (string name in all.Except(seen))
            {
                // The list is 1-based, because the count rises before the store, and capped two
                // below its length. Names already listed are not added twice.
                if (MenuDefine.NofNewAdventures < MenuDefine.NewAdventures.Length - 2 && !MenuDefine.NewAdventures.Contains(name))
                {
                    MenuDefine.NofNewAdventures++;
                    MenuDefine.NewAdventures[MenuDefine.NofNewAdventures] = name;
                }
            }
            // Writing the current folder list means the next call reports none of them again.
            if (remember)
            {
                File.WriteAllLines(known, all);
            }
        }

        // drop from the "New" list the adventures whose folder is gone
        public static void CheckForOldCompiledLevels(bool remember)
        {
            // Walking backwards lets a removal shift later entries down without skipping any.
            for (int i = MenuDefine.NofNewAdventures; i >= 1; i--)
            {
                if (!Directory.Exists(GlobalDefines.GlobalDirName + "/Custom/Adventures/" + MenuDefine.NewAdventures[i]))
                {
                    for (int j = i; j <= MenuDefine.NofNewAdventures; j++)
                    {
                        MenuDefine.NewAdventures[j] = MenuDefine.NewAdventures[j + 1];
                    }
                    MenuDefine.NofNewAdventures--;
                }
            }
        }

        // copies a folder with its sub-folders; the loading bar (cube2) moves along (mode 1); returns the running file count
        public static int CopyDirFilesWithProgress(string source, string destination, int files, int mode)
        {
            // A missing source copies nothing and passes the count through unchanged.
            if (!Directory.Exists(source))
            {
                return files;
            }
            Directory.CreateDirectory(destination);
            foreach (string file in Directory.GetFiles(source))
            {
                // Existing files are overwritten.
                File.Copy(file, destination + "/" + Path.GetFileName(file), true);
                // Every tenth file renders a frame so the window keeps updating. In mode 1 the
                // bar's x is files/100, capped at 0.9; for example, 40 files put it at 0.4.
                if (++files % 10 == 0)
                {
                    if (mode == 1)
                    {
                        Blitz3D.PositionEntity(GlobalDefines.cube2, Math.Min(files, 90) / 100f, -1f, 4f);
                    }
                    Blitz3D.RenderWorld(1f);
                    Blitz3D.Flip(_vSync);
                }
            }
            foreach (string dir in Directory.GetDirectories(source))
            {
                // The running count goes into each sub-folder and comes back out, so the bar keeps
                // moving across the whole tree.
                files = CopyDirFilesWithProgress(dir, destination + "/" + Path.GetFileName(dir), files, mode);
            }
            return files;
        }

        public static void CopyDirFilesWithoutProgress(string source, string destination)
        {
            if (!Directory.Exists(source))
            {
                return;
            }
            Directory.CreateDirectory(destination);
            foreach (string file in Directory.GetFiles(source))
            {
                File.Copy(file, destination + "/" + Path.GetFileName(file), true);
            }
            foreach (string dir in Directory.GetDirectories(source))
            {
                CopyDirFilesWithoutProgress(dir, destination + "/" + Path.GetFileName(dir));
            }
        }

        // stops the music and frees the cutscene scenery; the callers end the graphics themselves (endGraphics false)
        public static void CleanUp(bool endGraphics)
        {
            // Each resource is checked and then nulled, so a second call leaves it alone.
            if (SoundDefine.MusicChannel != null)
            {
                Blitz3D.StopChannel(SoundDefine.MusicChannel);
            }
            if (WaterPlane != null)
            {
                Blitz3D.FreeEntity(WaterPlane);
                WaterPlane = null;
            }
            if (CloudPlane != null)
            {
                Blitz3D.FreeEntity(CloudPlane);
                CloudPlane = null;
            }
            if (endGraphics)
            {
                Blitz3D.EndGraphics();
            }
        }

        // the editor's test run ends the program
        public static void ExitTestMode()
        {
            // EndGame is set before cleanup, and CleanUp(true) also ends graphics before the
            // program quits.
            EndGame = true;
            CleanUp(true);
            Blitz3D.End();
        }
    }
}
