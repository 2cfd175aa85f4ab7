/*
 * Runs the pre-launch screen. It picks a renderer, works out the user data folder for the current
 * hub mode, then loads or detects display modes and shows a 640x480 window where clicks cycle
 * resolution, window mode, VSync, hub mode and the hub or episode. Start must call LoadGfxModes
 * before StartLoader, which draws the screen and enters GameLoop. The loop reads GameSwitch and
 * changes shared static state in Loader, CustomHubs and GlobalDefines. Changing hub mode, hub or
 * episode, or pressing Ctrl+R, closes the window and returns at once without saving; Accept or
 * Escape saves display.wdf and the options, Accept also launches wg.exe, and both set Loader.End.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BlitzEngine;
using BlitzEngine.Enums;
using QuaveRia;
using QuaveRia.Util;
using Logger = QuaveRia.Util.Logger;

namespace WALauncher
{
    /// <summary>
    /// Each instance works out its user data folder in the constructor and gets its display choices
    /// from Start.
    /// </summary>
    public class MainLoader
    {
        // Set to true to force the Direct3D 7 renderer when it is available
        private static bool ForceDX7 = true;

        private GFXMode _gfxMode = new GFXMode(800, 600, BitDepth._32, false);
        /// <summary>
        /// Overwritten by LoadGfxModes, either from the file or with FullScreen in the fallback.
        /// </summary>
        private WindowMode _gfxWindowed = WindowMode.FullScreen;
        /// <summary>
        /// Stays true unless display.wdf stores a VSync value.
        /// </summary>
        private bool _useVSync = true;
        /// <summary>
        /// Nothing in this class changes it. If it were false, 16:9 modes would be neither detected
        /// nor flagged wide when read from display.wdf.
        /// </summary>
        private bool _gfxWidescreen = true;
        private readonly string _globalDirName;
        /// <summary>
        /// Index into _myGfxModes of the chosen mode. -1 means none was found, which LoadGfxModes
        /// treats as a fatal driver problem.
        /// </summary>
        private int _myGfxMode;
        private readonly List<GFXMode> _myGfxModes = new List<GFXMode>();
        /// <summary>
        /// Only set when the hub mode is CompleteHubs and a custom hub exists. Each use below sits
        /// behind that same check.
        /// </summary>
        private readonly CustomHubs.CompleteHub _currentHub = null;

        public MainLoader()
        {
            if (Loader.HubMode == Loader.HubModes.CompleteHubs && CustomHubs.CustomHub)
            {
                // CustomHubID is taken as a valid index into CompleteHubs; GameLoop keeps it in
                // range by wrapping.
                _currentHub = CustomHubs.CompleteHubs[CustomHubs.CustomHubID];
            }
            // Runs after _currentHub is set, because the complete hub folder is built from that
            // hub's name.
            _globalDirName = GetGlobalDir();
        }

        public void Start()
        {
            // Seeds the random generator from the millisecond clock so each run gets a different
            // sequence.
            Blitz3D.SeedRnd(Blitz3D.MilliSecs());

            Logger.Info("Starting main loader instance...");

            // Force the Direct3D 7 renderer if it is available
            if (ForceDX7)
            {
                // Renderer numbers run from zero to one below the count, and the first one whose
                // name matches exactly is chosen.
                for (int renderer = 0; renderer < Blitz3D.CountGfxRenderers(); renderer++)
                {
                    if (Blitz3D.GfxRendererName(renderer) == "Direct3D 7")
                    {
                        Blitz3D.SetGfxRenderer(renderer);
                        break;
                    }
                }
            }

            // GameLoop sets No_WA for both the editor and complete hubs, so both of those modes
            // get the editor title.
            if (GlobalDefines.WAEpisode == Episodes.No_WA)
            {
                Blitz3D.AppTitle("Wonderland Adventures Editor", "");
            }
            else
            {
                Blitz3D.AppTitle("Wonderland Adventures", "");
            }

            // create a "Temp" directory for temporary files
            Directory.CreateDirectory(_globalDirName + "/Temp");

            // check for and load video modes
            LoadGfxModes();

            // start loader
            StartLoader();
        }

        /// <summary>
        /// Draws the static parts of the loader screen once, then hands control to GameLoop. The
        /// display list and index must already be loaded, since the settings panel reads them.
        /// </summary>
        private void StartLoader()
        {
            Logger.Info("Starting Loader...");

            // load in version information, for later
            LoadVersionInfo();

            // set up the graphics window
            Blitz3D.Graphics(640, 480, BitDepth._0, WindowMode.Windowed, 0);

            // load in our loader bitmap and draw it
            Image loaderImage = null;

            // For Vanilla Hubs
            if (Loader.HubMode == Loader.HubModes.Editor)
            {
                // Editor mode loads the base logo without checking that the file exists; a null
                // result is only logged below.
                loaderImage = Blitz3D.LoadImage("Data/Graphics/logos/mpbefs.wdf");
            }
            // For Complete Hubs
            else if (Loader.HubMode == Loader.HubModes.CompleteHubs && (CustomHubs.CustomHub && File.Exists(_currentHub.Dir + "/Data/Graphics/logos/mpbefs.wdf")))
            {
                // A complete hub uses its own logo only when the file exists in its folder;
                // otherwise no image is drawn.
                loaderImage = Blitz3D.LoadImage(_currentHub.Dir + "/Data/Graphics/logos/mpbefs.wdf");
            }
            // For WA Series Games
            else if (Loader.HubMode == Loader.HubModes.OfficialHubs && GameSwitch.AllowGameSwitch)
            {
                // Each official episode has its own logo file named by its episode number, e.g.
                // episode 2 reads mpbefs2.wdf.
                if (File.Exists("Data/Graphics/logos/mpbefs" + ((int) GlobalDefines.WAEpisode) + ".wdf"))
                {
                    loaderImage = Blitz3D.LoadImage("Data/Graphics/logos/mpbefs" + ((int)GlobalDefines.WAEpisode) + ".wdf");
                }
            }

            // draw image
            if (loaderImage == null)
            {
                // A missing logo is not fatal; the screen is drawn without it.
                Logger.Warn("Failed to load data/graphics/logos/loader.bmp");
            }
            else
            {
                Blitz3D.DrawImage(loaderImage, 0, 0, 0);
            }

            // print current user settings
            string myGfxModeString = _myGfxModes[_myGfxMode].ToString();
            string gfxWindowedString =_gfxWindowed.ToString();

            Logger.Debug("Using: " + myGfxModeString + " - " + gfxWindowedString);

            Blitz3D.Color(0, 0, 0);
            // Black panel behind the settings text. Its rows at y 300, 320 and 340 line up with
            // the click boxes that GameLoop tests.
            Blitz3D.Rect(210, 265, 220, 75, true);

            Blitz3D.Color(255, 255, 255);
            Blitz3D.Text(320, 270, "DISPLAY SETTINGS", true, false);
            Blitz3D.Text(320, 275, "________________", true, false);
            Blitz3D.Text(320, 300, myGfxModeString, true, false);
            Blitz3D.Text(320, 320, gfxWindowedString, true, false);
            Blitz3D.Text(320, 340, (_useVSync) ? "VSync: On" : "VSync: Off", true, false);

            // print hub mode info
            Blitz3D.Color(150, 150, 150);
            // The hub mode block is shown only when there is something to switch to: a custom hub
            // or an installed official episode.
            if (CustomHubs.CustomHub || GameSwitch.AllowGameSwitch)
            {
                if (GameSwitch.AllowGameSwitch)
                {
                    // The "g" format prints the enum member's name.
                    Blitz3D.Text(0, 435, "Show: " + Loader.HubMode.ToString("g"), false, false);
                }

                if (Loader.HubMode == Loader.HubModes.CompleteHubs && CustomHubs.CustomHub && Loader.AllowSwitch)
                {
                    Blitz3D.Text(0, 450, "Hub: " + _currentHub.Name, false, false);
                }
                else if (Loader.HubMode == Loader.HubModes.OfficialHubs && GameSwitch.AllowGameSwitch && Loader.AllowSwitch)
                {
                    Blitz3D.Text(0, 450, "WA Episode: " + GameSwitch.Names[(int)GlobalDefines.WAEpisode], false, false);
                }

                // The click hint appears whenever switching is allowed, matching the hit boxes
                // that GameLoop checks between y 435 and 480.
                if (Loader.AllowSwitch)
                {
                    Blitz3D.Text(0, 465, "(Click To Change)", false, false);
                }

                if (Loader.HubMode == Loader.HubModes.OfficialHubs && GlobalDefines.WAEpisode != Episodes.No_WA && Loader.AllowSwitch)
                {
                    // The version text is what GameSwitch.FindEpisodes read for this episode, e.g.
                    // "0.99" when the episode folder has no version.wdf.
                    Blitz3D.Text(588, 466, "v" + GameSwitch.Versions[(int)GlobalDefines.WAEpisode], false, false);
                }
            }

            // show mouse cursor
            Blitz3D.ShowPointer();

            // run the loader's game loop
            GameLoop();
        }

        /// <summary>
        /// Polls input on each pass until Accept or Escape. Redrawing, sounds and the 200 ms delay
        /// happen only while a mouse button is held, so a held button repeats its action at most
        /// about five times a second.
        /// </summary>
        private void GameLoop()
        {
            bool start = false;
            // Set after a hub mode, hub or episode change, and tells the loop to close the window
            // and return instead of carrying on.
            bool fixWA = false;

            // let's loop!
            do
            {
                // check for mouse input
                int mouseX = Blitz3D.MouseX();
                int mouseY = Blitz3D.MouseY();
                bool mouseDownLeft = false;
                bool mouseDownRight = false;

                if (Blitz3D.MouseDown((int)MouseButton.Left))
                {
                    mouseDownLeft = true;
                }
                if (Blitz3D.MouseDown((int)MouseButton.Right))
                {
                    mouseDownRight = true;
                }

                // play highlight / no highlight
                if (mouseX > 230 && mouseY > 390 && mouseX < 410 && mouseY < 470)
                {
                    // hover
                    Blitz3D.Color(255, 255, 0);
                }
                else
                {
                    // Outside the Accept box the underline is drawn black, hiding the yellow one
                    // left by an earlier hover.
                    Blitz3D.Color(0, 0, 0);
                }
                Blitz3D.Text(320, 438, "____________", true, false);

                // check for exit
                if (Blitz3D.KeyDown(Keys.R))
                {
                    // Ctrl+R deletes display.wdf, so the next LoadGfxModes finds no file and
                    // detects modes from the driver again. It returns without saving anything or
                    // calling End.
                    if (Blitz3D.KeyDown(Keys.LControl) || Blitz3D.KeyDown(Keys.RControl))
                    {
                        File.Delete(_globalDirName + "/display.wdf");
                        Blitz3D.EndGraphics();
                        Logger.Info("Ending current loader instance...");
                        return;
                    }
                }

                // check for mouse clicks
                if (mouseDownLeft || mouseDownRight)
                {
                    // custom gfx mode
                    if (mouseX > 210 && mouseX < 430 && mouseY > 298 && mouseY < 318)
                    {
                        // increment / decrement
                        if (mouseDownLeft)
                        {
                            // A left click moves to the next mode and a right click to the
                            // previous one. Both wrap, e.g. with 4 modes, index 3 goes to 0 and
                            // index 0 goes to 3.
                            _myGfxMode++;

                            // wrap around
                            if (_myGfxMode >= _myGfxModes.Count)
                            {
                                _myGfxMode = 0;
                            }
                            Blitz3D.PlaySound(Loader.SoundFX1);

                        }
                        else
                        {
                            _myGfxMode--;

                            // wrap around
                            if (_myGfxMode < 0)
                            {
                                _myGfxMode = _myGfxModes.Count - 1;
                            }
                            Blitz3D.PlaySound(Loader.SoundFX1);

                        }
                    }

                    // window mode
                    if (mouseX > 210 && mouseX < 430 && mouseY > 318 && mouseY < 338)
                    {
                        // increment / decrement
                        if (mouseDownLeft)
                        {
                            // Steps through window modes from FullScreen to WindowedMaximized and
                            // wraps at both ends, relying on the enum values being consecutive.
                            _gfxWindowed++;

                            // wrap around
                            if (_gfxWindowed > WindowMode.WindowedMaximized)
                            {
                                _gfxWindowed = WindowMode.FullScreen;
                            }

                        }
                        else if (mouseDownRight)
                        {
                            _gfxWindowed--;

                            // wrap around
                            if (_gfxWindowed < WindowMode.FullScreen)
                            {
                                _gfxWindowed = WindowMode.WindowedMaximized;
                            }
                        }

                        // This sound plays for either button, unlike the mode row, where each
                        // branch plays its own.
                        Blitz3D.PlaySound(Loader.SoundFX1);
                    }

                    // toggle vertical syncing
                    if (mouseX > 210 && mouseX < 430 && mouseY > 338 && mouseY < 358)
                    {
                        // Each click flips VSync, and a held button flips it again after every
                        // delay.
                        _useVSync = !_useVSync;
                        Blitz3D.PlaySound(Loader.SoundFX1);
                    }


                    // toggle mutual exclusivity mode
                    if (mouseX >= 0 && mouseX <= 100 && mouseY >= 435 && mouseY <= 449)
                    {
                        // The hub mode changes only when switching is allowed and a custom hub or
                        // official episode exists, the same test that shows the row.
                        if (Loader.AllowSwitch)
                        {
                            if (CustomHubs.CustomHub || GameSwitch.AllowGameSwitch)
                            {
                                // increment / decrement
                                if (mouseDownLeft)
                                {
                                    // Forward order is Editor, CompleteHubs, OfficialHubs, then
                                    // back to Editor, skipping modes that have nothing to show.
                                    // E.g. with episodes installed but no custom hub, Editor steps
                                    // to CompleteHubs, which is then skipped to OfficialHubs.
                                    Loader.HubMode++;

                                    // wrap around
                                    if (Loader.HubMode > Loader.HubModes.OfficialHubs)
                                    {
                                        Loader.HubMode = Loader.HubModes.Editor;
                                    }

                                    // quick fix for complete hubs
                                    if (Loader.HubMode == Loader.HubModes.CompleteHubs && !CustomHubs.CustomHub)
                                    {
                                        Loader.HubMode = Loader.HubModes.OfficialHubs;
                                    }

                                    // quick fix for official hubs
                                    if (Loader.HubMode == Loader.HubModes.OfficialHubs && !GameSwitch.AllowGameSwitch)
                                    {
                                        Loader.HubMode = Loader.HubModes.Editor;
                                    }
                                }
                                else if (mouseDownRight)
                                {
                                    // Stepping back below the first mode wraps to OfficialHubs.
                                    // The two checks run in reverse order here, so a skipped
                                    // OfficialHubs can still fall to CompleteHubs and then to
                                    // Editor.
                                    Loader.HubMode--;

                                    // wrap around
                                    if (Loader.HubMode < 0)
                                    {
                                        Loader.HubMode = Loader.HubModes.OfficialHubs;
                                    }

                                    // quick fix for official hubs
                                    if (Loader.HubMode == Loader.HubModes.OfficialHubs && !GameSwitch.AllowGameSwitch)
                                    {
                                        Loader.HubMode = Loader.HubModes.CompleteHubs;
                                    }

                                    // quick fix for complete hubs
                                    if (Loader.HubMode == Loader.HubModes.CompleteHubs && !CustomHubs.CustomHub)
                                    {
                                        Loader.HubMode = Loader.HubModes.Editor;
                                    }
                                }


                                // actual mutual exclusive game/hub choice code
                                if (Loader.HubMode == Loader.HubModes.Editor) // WA Scene Editor
                                {
                                    // The editor uses no episode and no hub; -1 marks that no hub
                                    // is selected.
                                    GlobalDefines.WAEpisode = Episodes.No_WA;
                                    CustomHubs.CustomHubID = -1;
                                }
                                else if (Loader.HubMode == Loader.HubModes.CompleteHubs) // Complete User Hubs
                                {
                                    GlobalDefines.WAEpisode = Episodes.No_WA;
                                    CustomHubs.CustomHubID = -1;
                                    // Entering complete hubs selects the first hub; with an empty
                                    // list the mode falls back to the editor.
                                    if (CustomHubs.CompleteHubs.Count > 0)
                                    {
                                        CustomHubs.CustomHubID = 0;
                                    }
                                    else
                                    {
                                        Loader.HubMode = Loader.HubModes.Editor;
                                    }
                                }
                                else // official wa series game - so require a switch
                                {
                                    // Find First Valid Instance
                                    GlobalDefines.WAEpisode = Episodes.No_WA;
                                    CustomHubs.CustomHubID = -1;

                                    // Picks the lowest installed episode according to
                                    // GameSwitch.WA.
                                    for (int e = (int)Episodes.QFTRS; e <= (int)Episodes.Potooie_Zones; e++)
                                    {
                                        if (GameSwitch.WA[e])
                                        {
                                            GlobalDefines.WAEpisode = (Episodes)e;
                                            break;
                                        }
                                    }

                                    // for some reason, there are no supported games
                                    // so fall back on the editor
                                    if (GlobalDefines.WAEpisode == Episodes.No_WA)
                                    {
                                        Loader.HubMode = Loader.HubModes.Editor;
                                    }
                                }
                                // Set even when the mode lands back where it started, so any click
                                // that passes the checks above restarts the window.
                                fixWA = true;
                            }
                        }
                    }

                    // change episode
                    if (mouseX >= 0 && mouseX <= 135 && mouseY >= 450 && mouseY <= 480 && Loader.HubMode > Loader.HubModes.Editor && Loader.AllowSwitch)
                    {
                        // increment / decrement
                        if (Loader.HubMode == Loader.HubModes.CompleteHubs && CustomHubs.CustomHub)
                        {
                            // Cycles through complete hubs by index and wraps, e.g. with 3 hubs, a
                            // left click from 2 gives 0 and a right click from 0 gives 2.
                            if (mouseDownLeft)
                            {
                                CustomHubs.CustomHubID++;

                                // wrap around
                                if (CustomHubs.CustomHubID >= CustomHubs.CompleteHubs.Count)
                                {
                                    CustomHubs.CustomHubID = 0;
                                }
                            }
                            else if (mouseDownRight)
                            {
                                CustomHubs.CustomHubID--;

                                // wrap around
                                if (CustomHubs.CustomHubID < 0)
                                {
                                    CustomHubs.CustomHubID = CustomHubs.CompleteHubs.Count - 1;
                                }
                            }
                            // Any click on this row restarts the window, even with a single hub,
                            // where the index does not change.
                            fixWA = true;
                        }
                        
                        // else we're going through the WA episode switch
                        if (Loader.HubMode == Loader.HubModes.OfficialHubs && GameSwitch.AllowGameSwitch)
                        {
                            // epTemp walks episode numbers: 0 stands for No_WA, and one past
                            // Potooie_Zones marks the end of the list.
                            int epTemp = (int)GlobalDefines.WAEpisode;

                            if (mouseDownLeft)
                            {
                                // Steps up to the next installed episode. The end test comes
                                // first, so WA is never indexed past its last slot. E.g. with only
                                // QFTRS and Potooie_Zones installed, QFTRS skips Music_of_Ice and
                                // lands on Potooie_Zones, while Potooie_Zones runs off the end and
                                // wraps to QFTRS below.
                                do
                                {
                                    epTemp++;
                                } while (epTemp != ((int)Episodes.Potooie_Zones+1) && !GameSwitch.WA[epTemp]);

                                // For the last game, switch to game 1 - or the editor
                                if (epTemp == ((int)Episodes.Potooie_Zones+1))
                                {
                                    for (int e = (int)Episodes.QFTRS; e <= (int)Episodes.Potooie_Zones; e++)
                                    {
                                        if (GameSwitch.WA[e])
                                        {
                                            epTemp = e;
                                            break;
                                        }
                                    }

                                    // if no supported games changes the above episode selector
                                    // then the game temp is still for loop.
                                    if (epTemp == ((int)Episodes.Potooie_Zones+1))
                                    {
                                        // Reached only when no episode is installed, which sends
                                        // the screen back to the editor below.
                                        epTemp = 0;
                                    }
                                }
                            }
                            else if (mouseDownRight)
                            {
                                // Steps down to the previous installed episode and stops at 0.
                                // FindEpisodes never sets WA[0], so reaching 0 means no installed
                                // episode was found below the current one.
                                do
                                {
                                    epTemp--;
                                } while (!GameSwitch.WA[epTemp] && epTemp > 0);

                                if (epTemp <= 0)
                                {
                                    // Wraps to the highest installed episode.
                                    for (int e = (int)Episodes.Potooie_Zones; e >= (int)Episodes.QFTRS; e--)
                                    {
                                        if (GameSwitch.WA[e])
                                        {
                                            epTemp = e;
                                            break;
                                        }
                                    }

                                    // if no supported games changes the above episode selector
                                    // then the game temp is still for loop.
                                    if (epTemp <= 0)
                                    {
                                        epTemp = 0;
                                    }
                                }

                            }
                            // Only a real change restarts the window. With one installed episode,
                            // a click wraps back to that same episode and nothing happens.
                            if (epTemp != (int)GlobalDefines.WAEpisode)
                            {
                                if (epTemp == (int)Episodes.No_WA)
                                {
                                    GlobalDefines.WAEpisode = Episodes.No_WA;
                                    // With no episode left, the mode drops to Editor so the
                                    // episode and hub mode agree.
                                    Loader.HubMode = Loader.HubModes.Editor;
                                }
                                else
                                {
                                    GlobalDefines.WAEpisode = (Episodes)epTemp;
                                }
                                fixWA = true;


                            }
                        }
                    }

                    // update stuff
                    if (fixWA)
                    {
                        // Restarts without saving: display.wdf and the options are not written on
                        // this path, and End is not called, so Loader.End keeps its value. The new
                        // hub or episode survives only in the static Loader, CustomHubs and
                        // GlobalDefines state.
                        fixWA = false;

                        // fix other stuff / re-init
                        Blitz3D.PlaySound(Loader.SoundFX1);
                        Blitz3D.EndGraphics();
                        Logger.Info("Ending current loader instance...");
                        return;
                    }

                    // update settings
                    Blitz3D.Color(0, 0, 0);
                    // This panel is taller than the first one and covers all three setting rows
                    // before the new values are printed.
                    Blitz3D.Rect(210, 265, 220, 95, true);

                    Blitz3D.Color(255, 255, 255);

                    string myGfxModeString = _myGfxModes[_myGfxMode].ToString();
                    string gfxWindowedString =_gfxWindowed.ToString();

                    Logger.Debug("Using: " + myGfxModeString + " - " + gfxWindowedString);

                    Blitz3D.Text(320, 270, "DISPLAY SETTINGS", true, false);
                    Blitz3D.Text(320, 275, "________________", true, false);
                    Blitz3D.Text(320, 300, myGfxModeString, true, false);
                    Blitz3D.Text(320, 320, gfxWindowedString, true, false);
                    Blitz3D.Text(320, 340, (_useVSync) ? "VSync: On" : "VSync: Off", true, false);

                    // check for 'Accept'
                    if (mouseX > 230 && mouseY > 390 && mouseX < 410 && mouseY < 470)
                    {
                        // The Accept box does not overlap any other box, so a click here only
                        // starts the game, and the loop ends at its next condition check.
                        start = true;
                        Blitz3D.PlaySound(Loader.SoundFX1);
                        Blitz3D.PlaySound(Loader.SoundFX2);
                    }

                    // prevent mouse button spam
                    Blitz3D.Delay(200);
                }

                // press escape to quit
            } while (!start && !Blitz3D.KeyDown(Keys.Escape));

            // close the graphics window
            Blitz3D.EndGraphics();

            // Save user graphics settings
            Logger.Info("Saving Display Settings...");
            // Reached by both Accept and Escape, so display choices are saved even when the game
            // is not started.
            WriteDisplayFile();

            // Save Settings File
            Loader.WriteOptions();

            // start the game?
            if (start)
            {
                Blitz3D.Delay(810);
                Logger.Info("Starting Game...");
                // A result of 0 is treated as a failed launch, which is logged and raised as a
                // runtime error.
                int exec = Blitz3D.ExecFile("wg.exe");
                if (exec == 0)
                {
                    Logger.Error("Failed to open wg.exe");
                    Blitz3D.RuntimeError("Failed to open wg.exe");
                }
            }

            // Sets Loader.End; only the Accept and Escape paths get here.
            End();
        }

        /// <summary>
        /// Fills _myGfxModes and picks the mode, window mode and VSync, first from display.wdf and,
        /// if the file is missing or fails a check, from the driver's 3D modes. The file layout
        /// matches WriteDisplayFile: an int count, then width, height and depth ints for each mode,
        /// then the chosen index, the window mode and an optional VSync bool.
        /// </summary>
        private void LoadGfxModes()
        {
            _myGfxMode = -1;

            bool foundInvalidModes = false;

            // validate our display.wdf settings file
            if (File.Exists(_globalDirName + "/display.wdf"))
            {
                using (BinaryReader br = new BinaryReader(File.OpenRead(_globalDirName + "/display.wdf")))
                {
                    _myGfxModes.Clear();

                    Logger.Debug("Loading GFX Modes...");

                    // read in the number of modes we have
                    int count = br.ReadInt32();
                    for (int i = 0; i < count; i++)
                    {
                        int width = br.ReadInt32();
                        int height = br.ReadInt32();
                        BitDepth depth = (BitDepth)br.ReadInt32();
                        float ratio = (float)width / (float)height;
                        // The wide flag is worked out from the size, not read from the file. E.g.
                        // 1920x1080 gives 1.777..., inside the range, while 1024x768 gives
                        // 1.333... and is not wide.
                        bool wide = ratio > 1.77f && ratio < 1.78f && _gfxWidescreen;
                        _myGfxModes.Add(new GFXMode(width, height, depth, wide));
                        Logger.Debug("Found: " + _myGfxModes[_myGfxModes.Count - 1]);
                    }

                    _myGfxMode = br.ReadInt32();
                    _gfxWindowed = (WindowMode)br.ReadInt32();

                    // A file that ends after the window mode leaves VSync at its default of true.
                    if (!br.EndOfFile())
                    {
                        _useVSync = br.ReadBoolean();
                    }

                    // validate our settings
                    if (_myGfxMode < 0 || _myGfxMode >= _myGfxModes.Count)
                    {
                        // Only the chosen mode is checked against the driver; the other entries
                        // read from the file are kept as they are.
                        foundInvalidModes = true;
                    }
                    else if (!Blitz3D.GfxMode3DExists(_myGfxModes[_myGfxMode].Width, _myGfxModes[_myGfxMode].Height, _myGfxModes[_myGfxMode].Depth))
                    {
                        Logger.Debug("Found invalid gfx mode...Re-testing...");
                        foundInvalidModes = true;
                    }
                    else if (_gfxWindowed > WindowMode.WindowedMaximized || _gfxWindowed < WindowMode.FullScreen)
                    {
                        Logger.Debug("Found invalid gfx window mode...Re-testing...");
                        foundInvalidModes = true;
                    }
                }
            }
            else
            {
                foundInvalidModes = true;
            }

            // if we can't find custom graphic modes
            // check for suitable game display modes
            if (foundInvalidModes)
            {
                // Rebuilds the list from the driver, dropping everything read from the file.
                _myGfxModes.Clear();
                Logger.Debug("Checking Supported GFX Modes...");

                // 3D modes are numbered from 1 up to the count, inclusive.
                for (int i = 1; i <= Blitz3D.CountGfxModes3D(); i++)
                {
                    float ratio = (float)Blitz3D.GfxModeWidth(i) / (float)Blitz3D.GfxModeHeight(i);

                    // standard
                    if (ratio > 1.33f && ratio < 1.34f && Blitz3D.GfxModeWidth(i) >= 640)
                    {
                        // Keeps 4:3 modes that are at least 640 wide. E.g. 800x600 gives 1.333...
                        // and is kept, while 1280x1024 gives 1.25 and matches neither range.
                        _myGfxModes.Add(new GFXMode(Blitz3D.GfxModeWidth(i), Blitz3D.GfxModeHeight(i), (BitDepth)Blitz3D.GfxModeDepth(i), false));
                        Logger.Debug("Detected: " + _myGfxModes[_myGfxModes.Count - 1] + " (Standard)");
                    }
                    // wide
                    else if (ratio > 1.77f && ratio < 1.78f && Blitz3D.GfxModeWidth(i) >= 640 && _gfxWidescreen)
                    {
                        // 16:9 modes are kept only when widescreen is on.
                        _myGfxModes.Add(new GFXMode(Blitz3D.GfxModeWidth(i), Blitz3D.GfxModeHeight(i), (BitDepth)Blitz3D.GfxModeDepth(i), true));
                        Logger.Debug("Detected: " + _myGfxModes[_myGfxModes.Count - 1] + " (Wide)");
                    }
                }

                // attempt to find a 32-bit render mode first
                _myGfxMode = -1;
                if (_myGfxMode == -1)
                {
                    // The loop keeps overwriting the index, so the chosen mode is the last 32-bit
                    // mode in driver order.
                    for (int i = 0; i < _myGfxModes.Count; i++)
                    {
                        if (_myGfxModes[i].Depth == BitDepth._32)
                        {
                            _myGfxMode = i;
                        }
                    }
                }

                // attempt to find a 16-bit render mode next
                if (_myGfxMode == -1)
                {
                    // Works the same way for 16-bit modes and runs only when no 32-bit mode was
                    // found. Modes of other depths stay in the list but are never chosen here.
                    for (int i = 0; i < _myGfxModes.Count; i++)
                    {
                        if (_myGfxModes[i].Depth == BitDepth._16)
                        {
                            _myGfxMode = i;
                        }
                    }
                }

                // use default window mode
                _gfxWindowed = WindowMode.FullScreen;

            }

            // error out and end
            if (_myGfxMode == -1)
            {
                // Reached when the driver offers no 32-bit or 16-bit mode of a kept shape, because
                // a file that passes validation always leaves a valid index.
                MainScript.PrintAndLog("Note:");
                MainScript.PrintAndLog("-----");
                MainScript.PrintAndLog("Your Computer's 3D Graphics Drivers appear");
                MainScript.PrintAndLog("to not be functioning properly.");
                MainScript.PrintAndLog("");
                MainScript.PrintAndLog("If this is your first time running");
                MainScript.PrintAndLog("Wonderland Adventures, please ensure");
                MainScript.PrintAndLog("that you update your video card drivers");
                MainScript.PrintAndLog("to the latest version.");
                MainScript.PrintAndLog("");
                MainScript.PrintAndLog("If you have run the game before without");
                MainScript.PrintAndLog("difficulties, and are now receiving this");
                MainScript.PrintAndLog("error, you may wish to also run a virus");
                MainScript.PrintAndLog("and spyware check to ensure that no other");
                MainScript.PrintAndLog("program is interfering with your computer.");
                MainScript.PrintAndLog("You may also wish to delete 'display.wdf'");
                MainScript.PrintAndLog("in the Wonderland Adventure's directory");
                MainScript.PrintAndLog("in order to attempt a restore.");
                MainScript.PrintAndLog("");
                MainScript.PrintAndLog("Aborting... Press any Key.");
                Blitz3D.WaitKey();
                Blitz3D.End();
            }
        }

        /// <summary>
        /// Overwrites display.wdf in the layout LoadGfxModes reads, always including VSync. The
        /// whole mode list is saved, so the next run reuses it without asking the driver, as long
        /// as the chosen mode still exists.
        /// </summary>
        private void WriteDisplayFile()
        {
            using (var fileStream = File.Open(_globalDirName + "/display.wdf", FileMode.Create))
            {
                using (var binaryWriter = new BinaryWriter(fileStream))
                {
                    binaryWriter.Write(_myGfxModes.Count);
                    for (var i = 0; i < _myGfxModes.Count; i++)
                    {
                        var gfxMode = _myGfxModes[i];
                        binaryWriter.Write(gfxMode.Width);
                        binaryWriter.Write(gfxMode.Height);
                        binaryWriter.Write((int)gfxMode.Depth);
                    }
                    binaryWriter.Write(_myGfxMode);
                    binaryWriter.Write((int)_gfxWindowed);
                    binaryWriter.Write(_useVSync);
                }
            }
        }

        /// <summary>
        /// Reads three ints from version.wdf in the working directory and logs them. The last two
        /// are joined without a separator, so the defaults 0, 9, 9 log as "0.99" and 1, 2, 5 would
        /// log as "1.25".
        /// </summary>
        private Tuple<int, int, int> LoadVersionInfo()
        {
            Logger.Info("Loading Version Info...");

            int v1 = 0;
            int v2 = 9;
            int v3 = 9;

            if (File.Exists("version.wdf"))
            {
                using (BinaryReader br = new BinaryReader(File.OpenRead("version.wdf")))
                {
                    v1 = br.ReadInt32();
                    v2 = br.ReadInt32();
                    v3 = br.ReadInt32();
                }
            }
            Logger.Info("Version is: " + v1 + "." + v2 + v3);
            return new Tuple<int, int, int>(v1, v2, v3);
        }

        /// <summary>
        /// Chooses the user data folder for the current hub mode; the editor and any case matched
        /// by no branch use UserData.
        /// </summary>
        private string GetGlobalDir()
        {
            // SCENE EDITOR
            string dir = "UserData";

            if (Loader.HubMode == Loader.HubModes.Editor)
            {
                dir = "UserData";
            }
            else if (Loader.HubMode == Loader.HubModes.CompleteHubs && CustomHubs.CustomHub)
            {
                // Each complete hub keeps its own UserData folder under its name.
                dir = "UserData/Custom/CompleteHubs/" + _currentHub.Name + "/UserData";
            }
            else if (Loader.HubMode == Loader.HubModes.OfficialHubs && GameSwitch.AllowGameSwitch)
            {
                // LOCAL SAVE
                if (File.Exists("localsaveon.txt"))
                {
                    // If localsaveon.txt exists in the working directory, saves go in the
                    // episode's game data folder, the same folder FindEpisodes looks for.
                    dir = "GameData/WA" + (int)GlobalDefines.WAEpisode;
                }
                else // USER APP DIRECTORY
                {
                    // Otherwise saves go under the user's local application data folder, with
                    // backslashes turned to slashes to match the other paths.
                    dir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
                    dir = dir.Replace('\\', '/');
                    dir += "/Example Studios";
                    if (!Directory.Exists(dir))
                    {
                        Directory.CreateDirectory(dir);
                    }

                    // No_WA matches no case and keeps the parent folder. The episode subfolder is
                    // not created here, but Start's CreateDirectory for Temp creates every missing
                    // folder on the path.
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
                }
            }
            return dir;
        }

        /// <summary>
        /// Tells the caller through the static Loader.End flag that this loader is done.
        /// </summary>
        private void End()
        {
            Logger.Info("Ending loader...");
            Loader.End = true;
        }

    }
}
