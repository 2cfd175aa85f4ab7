/*
 * Plays back a custom cutscene stored as a binary .cut file in the current player profile, for
 * either the hub or an adventure. InitializeCustomCutscene clears the shared tables in
 * MenuCustomCutscenesDefine through CleanupCutscene, reads the header and each event list into
 * them, and copies the first record of every list into working fields. UpdateCustomCutscene then
 * runs once per frame and drives the camera, ambient light, level loading, music, music fades,
 * sounds and on-screen text from MenuDefine.MenuTimer. Each event list has its own cursor that
 * steps to the next record as the timer reaches a record's tick. When the timer equals
 * EndEventTimer the scene is torn down and control passes to the hub, a level, a win, a loss or
 * the menu, chosen by EndType.
 */
namespace WAPlayer.Menu
{
    using Adventures;
    using BlitzEngine;
    using Sound = WAPlayer.Core.Sound;
    using BlitzEngine.Enums;
    using Core;
    using WAPlayer.Menu.Gui;
    using QuaveRia;

    /// <summary>
    /// All state lives in static fields of MenuCustomCutscenesDefine, so only one cutscene is
    /// loaded at a time, and UpdateCustomCutscene relies on InitializeCustomCutscene having filled
    /// those fields first.
    /// </summary>
    public static class MenuCustomCutscenes
    {
        /// <summary>
        /// Zeroes the event tables from index 1 up to each Max constant; slot 0 is never touched.
        /// The zeroed slots matter later: when a cursor steps past the last loaded record it reads
        /// one of them, gets tick 0, and the per-frame checks stop matching. Text strings and the
        /// per-line text tables are not cleared here, only text times and line counts.
        /// </summary>
        public static void CleanupCutscene()
        {
            for (var i = 1; i <= MenuCustomCutscenesDefine.MaxNoOfCamEvents; i++)
            {
                MenuCustomCutscenesDefine.camEventTimers[i] = 0;

                // Each camera record holds 12 floats: three base positions, three per-tick
                // position rates, three base rotations and three per-tick rotation rates.
                for (var k = 1; k <= 12; k++)
                {
                    MenuCustomCutscenesDefine.camPosRot[i, k] = 0;
                }
            }

            for (var i = 1; i <= MenuCustomCutscenesDefine.MaxNoOfLoadLevelEvents; i++)
            {
                MenuCustomCutscenesDefine.loadLevelEvents[i] = 0;
                MenuCustomCutscenesDefine.cut_levs[i] = 0;
            }

            for (var i = 1; i <= MenuCustomCutscenesDefine.MaxNoOfLightEvents; i++)
            {
                MenuCustomCutscenesDefine.CurrentStopLightEvents[i] = 0;

                // Each light record holds 6 floats: three base ambient channels followed by three
                // per-tick rates.
                for (var k = 1; k <= 6; k++)
                {
                    MenuCustomCutscenesDefine.CurrentLights[i, k] = 0;
                }
            }

            for (var i = 1; i <= MenuCustomCutscenesDefine.MaxNoOfMusicEvents; i++)
            {
                MenuCustomCutscenesDefine.CurrentMusicEventTimer[i] = 0;
                MenuCustomCutscenesDefine.CurrentMusicNumber[i] = 0;
            }

            for (var i = 1; i <= MenuCustomCutscenesDefine.MaxNoOfMusicFadeEvents; i++)
            {
                MenuCustomCutscenesDefine.CurrentMusicFadeStartTime[i] = 0;
                MenuCustomCutscenesDefine.CurrentMusicFadeEndTime[i] = 0;
                // Slot 1 is the base volume factor and slot 2 its per-tick rate, used by the fade
                // block in UpdateCustomCutscene.
                MenuCustomCutscenesDefine.CurrentMusicVolume[i, 1] = 0;
                MenuCustomCutscenesDefine.CurrentMusicVolume[i, 2] = 0;
            }

            for (var i = 1; i <= MenuCustomCutscenesDefine.MaxNoOfSoundEvents; i++)
            {
                MenuCustomCutscenesDefine.CurrentSoundEventTime[i] = 0;
                MenuCustomCutscenesDefine.CurrentSoundNumber[i] = 0;
            }

            for (var i = 1; i <= MenuCustomCutscenesDefine.MaxNoOfTextEvents; i++)
            {
                MenuCustomCutscenesDefine.CutTextTime[i] = 0;
                MenuCustomCutscenesDefine.CutTextNoOfLines[i] = 0;
            }
        }

        /// <summary>
        /// Returns 0 on success and -1 when the file is missing or its version field is not 0. The
        /// file is CurrentCustomCutscene plus .cut under the profile's Current/Hub or
        /// Current/Adventure folder. Every header count decides how many records follow, so the
        /// order of reads below is the file layout itself and nothing can be reordered on one side
        /// alone.
        /// </summary>
        public static int InitializeCustomCutscene()
        {
            var playerDir = "";

            // Only the Hub status reads from the Hub folder; every other status, custom adventures
            // included, reads from Adventure.
            if (AdventuresCore.AdventureCurrentStatus == AdventuresCore.AdventureStates.Hub)
            {
                playerDir = "Hub";
            }
            else
            {
                playerDir = "Adventure";
            }

            if (!System.IO.File.Exists($"{GlobalDefines.GlobalDirName}/Player Profiles/{AdventuresCore.PlayerName}/Current/{playerDir}/{MenuCustomCutscenesDefine.CurrentCustomCutscene}.cut"))
            {
                Blitz3D.Print($"Couldn't Load Cutscene: {GlobalDefines.GlobalDirName}/Player Profiles/{AdventuresCore.PlayerName}/Current/{playerDir}/{MenuCustomCutscenesDefine.CurrentCustomCutscene}.cut");
                // The two-second delay keeps the printed path on screen before -1 is returned.
                Blitz3D.Delay(2000);
                return -1;
            }

            // Clearing before reading makes every slot beyond this file's counts hold 0 rather
            // than values from an earlier cutscene, which the cursor logic in UpdateCustomCutscene
            // depends on.
            CleanupCutscene();

            using (var inFile = new System.IO.BinaryReader(System.IO.File.OpenRead($"{GlobalDefines.GlobalDirName}/Player Profiles/{AdventuresCore.PlayerName}/Current/{playerDir}/{MenuCustomCutscenesDefine.CurrentCustomCutscene}.cut")))
            {
                var fileVersion = inFile.ReadInt32();
                // A nonzero version aborts after the tables were already cleared; the using block
                // still closes the file.
                if (fileVersion != 0) { return -1; }

                // Header order: seven event counts (camera, level load, light, music, music fade,
                // sound, text), then the end tick, end type, three end parameters and the skip
                // flag, all 32-bit integers.
                MenuCustomCutscenesDefine.CamEvents = inFile.ReadInt32();
                MenuCustomCutscenesDefine.LevelLoadEvents = inFile.ReadInt32();
                MenuCustomCutscenesDefine.LightEvents = inFile.ReadInt32();
                MenuCustomCutscenesDefine.MusicEvents = inFile.ReadInt32();
                MenuCustomCutscenesDefine.MusicFadeEvents = inFile.ReadInt32();
                MenuCustomCutscenesDefine.SoundEvents = inFile.ReadInt32();
                MenuCustomCutscenesDefine.TextEvents = inFile.ReadInt32();

                MenuCustomCutscenesDefine.EndEventTimer = inFile.ReadInt32();

                MenuCustomCutscenesDefine.EndType = inFile.ReadInt32();
                // These are passed on by the End Event block; for end type 1 outside the hub they
                // are the adventure level number and the two coordinates given to CreatePlayer.
                MenuCustomCutscenesDefine.d0 = inFile.ReadInt32();
                MenuCustomCutscenesDefine.d1 = inFile.ReadInt32();
                MenuCustomCutscenesDefine.d2 = inFile.ReadInt32();

                // Any nonzero value lets Escape skip to the end.
                MenuCustomCutscenesDefine.CutSceneSkipable = inFile.ReadInt32() != 0;

                // Each camera record is an int tick followed by 12 floats.
                for (var i = 1; i <= MenuCustomCutscenesDefine.CamEvents; i++)
                {
                    MenuCustomCutscenesDefine.camEventTimers[i] = inFile.ReadInt32();

                    for (var k = 1; k <= 12; k++)
                    {
                        MenuCustomCutscenesDefine.camPosRot[i, k] = inFile.ReadSingle();
                    }
                }

                // Cursors start at 1 and the first record is copied into the working fields. With
                // zero camera events these come from the cleared slot, so NextCamEventTimer is 0
                // and the camera block never runs.
                MenuCustomCutscenesDefine.curCamEvent = 1;
                MenuCustomCutscenesDefine.po1 = MenuCustomCutscenesDefine.camPosRot[MenuCustomCutscenesDefine.curCamEvent, 1];
                MenuCustomCutscenesDefine.po2 = MenuCustomCutscenesDefine.camPosRot[MenuCustomCutscenesDefine.curCamEvent, 2];
                MenuCustomCutscenesDefine.po3 = MenuCustomCutscenesDefine.camPosRot[MenuCustomCutscenesDefine.curCamEvent, 3];
                MenuCustomCutscenesDefine.q1 = MenuCustomCutscenesDefine.camPosRot[MenuCustomCutscenesDefine.curCamEvent, 4];
                MenuCustomCutscenesDefine.q2 = MenuCustomCutscenesDefine.camPosRot[MenuCustomCutscenesDefine.curCamEvent, 5];
                MenuCustomCutscenesDefine.q3 = MenuCustomCutscenesDefine.camPosRot[MenuCustomCutscenesDefine.curCamEvent, 6];
                MenuCustomCutscenesDefine.r1 = MenuCustomCutscenesDefine.camPosRot[MenuCustomCutscenesDefine.curCamEvent, 7];
                MenuCustomCutscenesDefine.r2 = MenuCustomCutscenesDefine.camPosRot[MenuCustomCutscenesDefine.curCamEvent, 8];
                MenuCustomCutscenesDefine.r3 = MenuCustomCutscenesDefine.camPosRot[MenuCustomCutscenesDefine.curCamEvent, 9];
                MenuCustomCutscenesDefine.s1 = MenuCustomCutscenesDefine.camPosRot[MenuCustomCutscenesDefine.curCamEvent, 10];
                MenuCustomCutscenesDefine.s2 = MenuCustomCutscenesDefine.camPosRot[MenuCustomCutscenesDefine.curCamEvent, 11];
                MenuCustomCutscenesDefine.s3 = MenuCustomCutscenesDefine.camPosRot[MenuCustomCutscenesDefine.curCamEvent, 12];
                MenuCustomCutscenesDefine.NextCamEventTimer = MenuCustomCutscenesDefine.camEventTimers[MenuCustomCutscenesDefine.curCamEvent];

                // Each level-load record is the tick to load at and the level number that forms
                // the .wlv file name.
                for (var i = 1; i <= MenuCustomCutscenesDefine.LevelLoadEvents; i++)
                {
                    MenuCustomCutscenesDefine.loadLevelEvents[i] = inFile.ReadInt32();
                    MenuCustomCutscenesDefine.cut_levs[i] = inFile.ReadInt32();
                }

                MenuCustomCutscenesDefine.curLoadLevel = 1;
                // With no level-load events NextLoadLevelEvent is 0, which the timer never equals
                // after the below-98 jump, so no level is loaded.
                MenuCustomCutscenesDefine.NextLoadLevelEvent = MenuCustomCutscenesDefine.loadLevelEvents[MenuCustomCutscenesDefine.curLoadLevel];
                MenuCustomCutscenesDefine.cut_lev = MenuCustomCutscenesDefine.cut_levs[MenuCustomCutscenesDefine.curLoadLevel];

                // Each light record is the tick at which it stops applying, then base and rate
                // values for the ambient colour.
                for (var i = 1; i <= MenuCustomCutscenesDefine.LightEvents; i++)
                {
                    MenuCustomCutscenesDefine.CurrentStopLightEvents[i] = inFile.ReadInt32();

                    for (var k = 1; k <= 6; k++)
                    {
                        MenuCustomCutscenesDefine.CurrentLights[i, k] = inFile.ReadSingle();
                    }
                }

                MenuCustomCutscenesDefine.curLightEvent = 1;
                MenuCustomCutscenesDefine.alx1 = MenuCustomCutscenesDefine.CurrentLights[MenuCustomCutscenesDefine.curLightEvent, 1];
                MenuCustomCutscenesDefine.alx2 = MenuCustomCutscenesDefine.CurrentLights[MenuCustomCutscenesDefine.curLightEvent, 2];
                MenuCustomCutscenesDefine.alx3 = MenuCustomCutscenesDefine.CurrentLights[MenuCustomCutscenesDefine.curLightEvent, 3];
                MenuCustomCutscenesDefine.aly1 = MenuCustomCutscenesDefine.CurrentLights[MenuCustomCutscenesDefine.curLightEvent, 4];
                MenuCustomCutscenesDefine.aly2 = MenuCustomCutscenesDefine.CurrentLights[MenuCustomCutscenesDefine.curLightEvent, 5];
                MenuCustomCutscenesDefine.aly3 = MenuCustomCutscenesDefine.CurrentLights[MenuCustomCutscenesDefine.curLightEvent, 6];
                MenuCustomCutscenesDefine.NextLightEvent = MenuCustomCutscenesDefine.CurrentStopLightEvents[MenuCustomCutscenesDefine.curLightEvent];

                // Each music record is a tick and a music number; number 0 stops music without
                // starting another track.
                for (var i = 1; i <= MenuCustomCutscenesDefine.MusicEvents; i++)
                {
                    MenuCustomCutscenesDefine.CurrentMusicEventTimer[i] = inFile.ReadInt32();
                    MenuCustomCutscenesDefine.CurrentMusicNumber[i] = inFile.ReadInt32();
                }

                MenuCustomCutscenesDefine.curMusicEvent = 1;
                MenuCustomCutscenesDefine.NextMusicEvent = MenuCustomCutscenesDefine.CurrentMusicEventTimer[MenuCustomCutscenesDefine.curMusicEvent];
                MenuCustomCutscenesDefine.cur_mus = MenuCustomCutscenesDefine.CurrentMusicNumber[MenuCustomCutscenesDefine.curMusicEvent];

                // Each fade record is a start tick, an end tick, a base volume factor and a
                // per-tick rate.
                for (var i = 1; i <= MenuCustomCutscenesDefine.MusicFadeEvents; i++)
                {
                    MenuCustomCutscenesDefine.CurrentMusicFadeStartTime[i] = inFile.ReadInt32();
                    MenuCustomCutscenesDefine.CurrentMusicFadeEndTime[i] = inFile.ReadInt32();
                    MenuCustomCutscenesDefine.CurrentMusicVolume[i, 1] = inFile.ReadSingle();
                    MenuCustomCutscenesDefine.CurrentMusicVolume[i, 2] = inFile.ReadSingle();
                }

                MenuCustomCutscenesDefine.curMusicFadeEvent = 1;
                MenuCustomCutscenesDefine.NextMusicFadeEventStart = MenuCustomCutscenesDefine.CurrentMusicFadeStartTime[MenuCustomCutscenesDefine.curMusicFadeEvent];
                MenuCustomCutscenesDefine.NextMusicFadeEventEnd = MenuCustomCutscenesDefine.CurrentMusicFadeEndTime[MenuCustomCutscenesDefine.curMusicFadeEvent];
                MenuCustomCutscenesDefine.mv1 = MenuCustomCutscenesDefine.CurrentMusicVolume[MenuCustomCutscenesDefine.curMusicFadeEvent, 1];
                MenuCustomCutscenesDefine.mv2 = MenuCustomCutscenesDefine.CurrentMusicVolume[MenuCustomCutscenesDefine.curMusicFadeEvent, 2];

                // Each sound record is a tick and a sound effect number; several records may share
                // a tick.
                for (var i = 1; i <= MenuCustomCutscenesDefine.SoundEvents; i++)
                {
                    MenuCustomCutscenesDefine.CurrentSoundEventTime[i] = inFile.ReadInt32();
                    MenuCustomCutscenesDefine.CurrentSoundNumber[i] = inFile.ReadInt32();
                }

                MenuCustomCutscenesDefine.curSoundEvent = 1;
                MenuCustomCutscenesDefine.NextSoundEvent = MenuCustomCutscenesDefine.CurrentSoundEventTime[MenuCustomCutscenesDefine.curSoundEvent];
                MenuCustomCutscenesDefine.cur_snd = MenuCustomCutscenesDefine.CurrentSoundNumber[MenuCustomCutscenesDefine.curSoundEvent];

                // Each text record is the tick until which it is shown and a line count, followed
                // by that many line records; the count bounds the inner read, so a wrong count
                // shifts every later field.
                for (var i = 1; i <= MenuCustomCutscenesDefine.TextEvents; i++)
                {
                    MenuCustomCutscenesDefine.CutTextTime[i] = inFile.ReadInt32();
                    MenuCustomCutscenesDefine.CutTextNoOfLines[i] = inFile.ReadInt32();

                    for (var k = 1; k <= MenuCustomCutscenesDefine.CutTextNoOfLines[i]; k++)
                    {
                        MenuCustomCutscenesDefine.CutText[i, k] = inFile.ReadBlitzString();
                        MenuCustomCutscenesDefine.CutTextX[i, k] = inFile.ReadSingle();
                        MenuCustomCutscenesDefine.CutTextY[i, k] = inFile.ReadSingle();
                        MenuCustomCutscenesDefine.CutTextSize[i, k] = inFile.ReadSingle();
                        MenuCustomCutscenesDefine.CutTextSpacing[i, k] = inFile.ReadSingle();
                        MenuCustomCutscenesDefine.CutSceneRed[i, k] = inFile.ReadInt32();
                        MenuCustomCutscenesDefine.CutSceneGreen[i, k] = inFile.ReadInt32();
                        MenuCustomCutscenesDefine.CutSceneBlue[i, k] = inFile.ReadInt32();
                        MenuCustomCutscenesDefine.CutSceneRedRand[i, k, 1] = inFile.ReadInt32();
                        MenuCustomCutscenesDefine.CutSceneRedRand[i, k, 2] = inFile.ReadInt32();
                        MenuCustomCutscenesDefine.CutSceneGreenRand[i, k, 1] = inFile.ReadInt32();
                        MenuCustomCutscenesDefine.CutSceneGreenRand[i, k, 2] = inFile.ReadInt32();
                        MenuCustomCutscenesDefine.CutSceneBlueRand[i, k, 1] = inFile.ReadInt32();
                        MenuCustomCutscenesDefine.CutSceneBlueRand[i, k, 2] = inFile.ReadInt32();
                        MenuCustomCutscenesDefine.CutSceneRedV[i, k] = inFile.ReadSingle();
                        MenuCustomCutscenesDefine.CutSceneGreenV[i, k] = inFile.ReadSingle();
                        MenuCustomCutscenesDefine.CutSceneBlueV[i, k] = inFile.ReadSingle();
                    }
                }

                MenuCustomCutscenesDefine.curTextEvent = 1;
                // With no text events NextTextEvent is 0 and the text block never draws.
                MenuCustomCutscenesDefine.NextTextEvent = MenuCustomCutscenesDefine.CutTextTime[MenuCustomCutscenesDefine.curTextEvent];
            }

            // Starts from full white ambient light; light events in UpdateCustomCutscene replace
            // it once they run.
            Blitz3D.AmbientLight(255, 255, 255);
            return 0;
        }

        /// <summary>
        /// Runs one frame. It never increments MenuDefine.MenuTimer; it only reads it, or sets it
        /// on a skip or when it is below 98. Camera, light and fade values are linear in the
        /// absolute timer, not in time since the record began: value = base + MenuTimer * rate.
        /// </summary>
        public static void UpdateCustomCutscene()
        {
            // Escape does nothing unless the skip flag was set. A skip moves the timer to
            // EndEventTimer, so the End Event block at the bottom fires in this same call,
            // provided that tick is not below 98.
            if (Blitz3D.KeyDown(Keys.Escape))
            {
                if (MenuCustomCutscenesDefine.CutSceneSkipable)
                {
                    MenuDefine.MenuTimer = MenuCustomCutscenesDefine.EndEventTimer;
                    Blitz3D.Delay(200);
                }
            }

            // Both lights are set black every frame, so the ambient light driven by the light
            // events is the lighting this code controls.
            Blitz3D.LightColor(Level.SpotLight, 0, 0, 0);
            Blitz3D.LightColor(Level.LevelLight, 0, 0, 0);
            AdventuresCore.Level.UpdateWater(48, 83, 20);
            Particles.ControlParticles();
            ObjectsCore.ControlObjects(AdventuresCore.Level);
            GlobalDefines.LevelTimer++;

            // Cam Event...
            if (MenuDefine.MenuTimer < MenuCustomCutscenesDefine.NextCamEventTimer)
            {
                // Example: po1 = 10 and q1 = 0.5 at MenuTimer 120 put the camera at x = 70. A
                // record stays active while the timer is below its tick.
                Blitz3D.PositionEntity(GlobalDefines.LevelCamera, MenuCustomCutscenesDefine.po1 + (MenuDefine.MenuTimer * MenuCustomCutscenesDefine.q1), MenuCustomCutscenesDefine.po2 + (MenuDefine.MenuTimer * MenuCustomCutscenesDefine.q2), MenuCustomCutscenesDefine.po3 + (MenuDefine.MenuTimer * MenuCustomCutscenesDefine.q3));
                Blitz3D.RotateEntity(GlobalDefines.LevelCamera, MenuCustomCutscenesDefine.r1 + (MenuDefine.MenuTimer * MenuCustomCutscenesDefine.s1), MenuCustomCutscenesDefine.r2 + (MenuDefine.MenuTimer * MenuCustomCutscenesDefine.s2), MenuCustomCutscenesDefine.r3 + (MenuDefine.MenuTimer * MenuCustomCutscenesDefine.s3));

                // The switch happens on the last tick of the current record, so new values apply
                // from the next frame. The last record is never advanced past; once the timer
                // reaches its tick the camera is left where it was.
                if (MenuDefine.MenuTimer == MenuCustomCutscenesDefine.NextCamEventTimer - 1 && MenuCustomCutscenesDefine.curCamEvent < MenuCustomCutscenesDefine.CamEvents)
                {
                    MenuCustomCutscenesDefine.curCamEvent++;
                    MenuCustomCutscenesDefine.po1 = MenuCustomCutscenesDefine.camPosRot[MenuCustomCutscenesDefine.curCamEvent, 1];
                    MenuCustomCutscenesDefine.po2 = MenuCustomCutscenesDefine.camPosRot[MenuCustomCutscenesDefine.curCamEvent, 2];
                    MenuCustomCutscenesDefine.po3 = MenuCustomCutscenesDefine.camPosRot[MenuCustomCutscenesDefine.curCamEvent, 3];
                    MenuCustomCutscenesDefine.q1 = MenuCustomCutscenesDefine.camPosRot[MenuCustomCutscenesDefine.curCamEvent, 4];
                    MenuCustomCutscenesDefine.q2 = MenuCustomCutscenesDefine.camPosRot[MenuCustomCutscenesDefine.curCamEvent, 5];
                    MenuCustomCutscenesDefine.q3 = MenuCustomCutscenesDefine.camPosRot[MenuCustomCutscenesDefine.curCamEvent, 6];
                    MenuCustomCutscenesDefine.r1 = MenuCustomCutscenesDefine.camPosRot[MenuCustomCutscenesDefine.curCamEvent, 7];
                    MenuCustomCutscenesDefine.r2 = MenuCustomCutscenesDefine.camPosRot[MenuCustomCutscenesDefine.curCamEvent, 8];
                    MenuCustomCutscenesDefine.r3 = MenuCustomCutscenesDefine.camPosRot[MenuCustomCutscenesDefine.curCamEvent, 9];
                    MenuCustomCutscenesDefine.s1 = MenuCustomCutscenesDefine.camPosRot[MenuCustomCutscenesDefine.curCamEvent, 10];
                    MenuCustomCutscenesDefine.s2 = MenuCustomCutscenesDefine.camPosRot[MenuCustomCutscenesDefine.curCamEvent, 11];
                    MenuCustomCutscenesDefine.s3 = MenuCustomCutscenesDefine.camPosRot[MenuCustomCutscenesDefine.curCamEvent, 12];
                    MenuCustomCutscenesDefine.NextCamEventTimer = MenuCustomCutscenesDefine.camEventTimers[MenuCustomCutscenesDefine.curCamEvent];
                }
            }

            // LoadLevel Event...
            var skipTimedEvents = false;
            // Any timer below 98 is moved to 99, and this frame skips the level-load, light, music
            // and fade blocks. The camera block above used the old value, while the sound, text
            // and end checks below see 99.
            if (MenuDefine.MenuTimer < 98)
            {
                MenuDefine.MenuTimer = 99;
                skipTimedEvents = true;
            }

            if (!skipTimedEvents && MenuDefine.MenuTimer == MenuCustomCutscenesDefine.NextLoadLevelEvent)
            {
                // The first load creates the translucent water plane; later loads end the current
                // level first. The plane is freed only in the End Event block.
                if (MenuCustomCutscenesDefine.curLoadLevel > 1)
                {
                    AdventuresCore.EndLevel();
                }
                else
                {
                    Player.WaterPlane = Blitz3D.CreatePlane(1);
                    Blitz3D.EntityColor(Player.WaterPlane, 0, 0, 255);
                    Blitz3D.EntityAlpha(Player.WaterPlane, 0.6f);
                    Blitz3D.PositionEntity(Player.WaterPlane, 0, -0.2f, 0);
                }

                // Levels come from the same Hub or Adventure folder rule used for the .cut file.
                if (AdventuresCore.AdventureCurrentStatus == AdventuresCore.AdventureStates.Hub)
                {
                    AdventuresCore.Level = Level.LoadLevel($"{GlobalDefines.GlobalDirName}/Player Profiles/{AdventuresCore.PlayerName}/Current/Hub/{MenuCustomCutscenesDefine.cut_lev}.wlv", false, true);
                }
                else
                {
                    AdventuresCore.Level = Level.LoadLevel($"{GlobalDefines.GlobalDirName}/Player Profiles/{AdventuresCore.PlayerName}/Current/Adventure/{MenuCustomCutscenesDefine.cut_lev}.wlv", false, true);
                }

                // The new level is built only after the previous one has been ended above.
                AdventuresCore.Level.Create();

                // The cursor can reach LevelLoadEvents + 1, one past the last record; that slot
                // was zeroed by CleanupCutscene, so NextLoadLevelEvent becomes 0 and no further
                // load matches a timer of 98 or more.
                if (MenuCustomCutscenesDefine.curLoadLevel < MenuCustomCutscenesDefine.LevelLoadEvents + 1)
                {
                    MenuCustomCutscenesDefine.curLoadLevel++;
                    MenuCustomCutscenesDefine.NextLoadLevelEvent = MenuCustomCutscenesDefine.loadLevelEvents[MenuCustomCutscenesDefine.curLoadLevel];
                    MenuCustomCutscenesDefine.cut_lev = MenuCustomCutscenesDefine.cut_levs[MenuCustomCutscenesDefine.curLoadLevel];
                }
            }

            // Light Event...
            if (!skipTimedEvents && MenuDefine.MenuTimer < MenuCustomCutscenesDefine.NextLightEvent)
            {
                // Example: alx1 = 50 and aly1 = 0.5 at tick 200 give a red ambient value of 150.
                Blitz3D.AmbientLight(MenuCustomCutscenesDefine.alx1 + (MenuDefine.MenuTimer * MenuCustomCutscenesDefine.aly1), MenuCustomCutscenesDefine.alx2 + (MenuDefine.MenuTimer * MenuCustomCutscenesDefine.aly2), MenuCustomCutscenesDefine.alx3 + (MenuDefine.MenuTimer * MenuCustomCutscenesDefine.aly3));

                // Same handover as the camera: the next record is loaded on the last tick of the
                // current one, and the last record is held.
                if (MenuDefine.MenuTimer == MenuCustomCutscenesDefine.NextLightEvent - 1 && MenuCustomCutscenesDefine.curLightEvent < MenuCustomCutscenesDefine.LightEvents)
                {
                    MenuCustomCutscenesDefine.curLightEvent++;
                    MenuCustomCutscenesDefine.alx1 = MenuCustomCutscenesDefine.CurrentLights[MenuCustomCutscenesDefine.curLightEvent, 1];
                    MenuCustomCutscenesDefine.alx2 = MenuCustomCutscenesDefine.CurrentLights[MenuCustomCutscenesDefine.curLightEvent, 2];
                    MenuCustomCutscenesDefine.alx3 = MenuCustomCutscenesDefine.CurrentLights[MenuCustomCutscenesDefine.curLightEvent, 3];
                    MenuCustomCutscenesDefine.aly1 = MenuCustomCutscenesDefine.CurrentLights[MenuCustomCutscenesDefine.curLightEvent, 4];
                    MenuCustomCutscenesDefine.aly2 = MenuCustomCutscenesDefine.CurrentLights[MenuCustomCutscenesDefine.curLightEvent, 5];
                    MenuCustomCutscenesDefine.aly3 = MenuCustomCutscenesDefine.CurrentLights[MenuCustomCutscenesDefine.curLightEvent, 6];
                    MenuCustomCutscenesDefine.NextLightEvent = MenuCustomCutscenesDefine.CurrentStopLightEvents[MenuCustomCutscenesDefine.curLightEvent];
                }
            }

            // Music Event...
            if (!skipTimedEvents && MenuDefine.MenuTimer == MenuCustomCutscenesDefine.NextMusicEvent)
            {
                // The running track is stopped whenever a music event fires, so a record with
                // number 0 simply silences music.
                if (Blitz3D.ChannelPlaying(SoundDefine.MusicChannel)) { Blitz3D.StopChannel(SoundDefine.MusicChannel); }
                if (MenuCustomCutscenesDefine.cur_mus > 0)
                {
                    SoundDefine.MusicChannel = Blitz3D.PlayMusic($"Data/music/{MenuCustomCutscenesDefine.cur_mus}.ogg", 1);
                    Blitz3D.ChannelVolume(SoundDefine.MusicChannel, SoundDefine.GlobalMusicVolume);
                }

                // CurrentMusic takes the number even when it is 0.
                SoundDefine.CurrentMusic = MenuCustomCutscenesDefine.cur_mus;

                // This cursor advances with no bound; past the last record it reads a zeroed slot
                // with tick 0, which the timer, at least 98 here, never equals.
                MenuCustomCutscenesDefine.curMusicEvent++;
                MenuCustomCutscenesDefine.NextMusicEvent = MenuCustomCutscenesDefine.CurrentMusicEventTimer[MenuCustomCutscenesDefine.curMusicEvent];
                MenuCustomCutscenesDefine.cur_mus = MenuCustomCutscenesDefine.CurrentMusicNumber[MenuCustomCutscenesDefine.curMusicEvent];
            }

            // Music Fade Event...
            if (!skipTimedEvents && MenuDefine.MenuTimer < MenuCustomCutscenesDefine.NextMusicFadeEventEnd)
            {
                // Volume applies only strictly after the start tick and before the end tick.
                // Example: GlobalMusicVolume 1, mv1 = 2 and mv2 = -0.01 at tick 150 give 2 - 1.5 =
                // 0.5.
                if (MenuDefine.MenuTimer > MenuCustomCutscenesDefine.NextMusicFadeEventStart)
                {
                    Blitz3D.ChannelVolume(SoundDefine.MusicChannel, SoundDefine.GlobalMusicVolume *
                        (MenuCustomCutscenesDefine.mv1 + (MenuDefine.MenuTimer * MenuCustomCutscenesDefine.mv2)));
                }

                // Advances on the tick before the end, up to one past the last record, whose
                // zeroed end tick of 0 then keeps this block from running again.
                if (MenuDefine.MenuTimer == MenuCustomCutscenesDefine.NextMusicFadeEventEnd - 1 &&
                    MenuCustomCutscenesDefine.curMusicFadeEvent < MenuCustomCutscenesDefine.MusicFadeEvents + 1)
                {
                    MenuCustomCutscenesDefine.curMusicFadeEvent++;
                    MenuCustomCutscenesDefine.NextMusicFadeEventStart =
                        MenuCustomCutscenesDefine.CurrentMusicFadeStartTime[MenuCustomCutscenesDefine.curMusicFadeEvent];
                    MenuCustomCutscenesDefine.NextMusicFadeEventEnd =
                        MenuCustomCutscenesDefine.CurrentMusicFadeEndTime[MenuCustomCutscenesDefine.curMusicFadeEvent];
                    MenuCustomCutscenesDefine.mv1 =
                        MenuCustomCutscenesDefine.CurrentMusicVolume[MenuCustomCutscenesDefine.curMusicFadeEvent, 1];
                    MenuCustomCutscenesDefine.mv2 =
                        MenuCustomCutscenesDefine.CurrentMusicVolume[MenuCustomCutscenesDefine.curMusicFadeEvent, 2];
                }
            }

            // Sound Event...
            while (MenuDefine.MenuTimer == MenuCustomCutscenesDefine.NextSoundEvent)
            {
                // Sound events use a loop rather than an if, so every record sharing the current
                // tick plays in this frame; the zeroed slot after the last record ends the loop.
                // This block is not gated by skipTimedEvents.
                Sound.PlaySoundFXNow(MenuCustomCutscenesDefine.cur_snd);
                MenuCustomCutscenesDefine.curSoundEvent++;
                MenuCustomCutscenesDefine.NextSoundEvent =
                    MenuCustomCutscenesDefine.CurrentSoundEventTime[MenuCustomCutscenesDefine.curSoundEvent];
                MenuCustomCutscenesDefine.cur_snd =
                    MenuCustomCutscenesDefine.CurrentSoundNumber[MenuCustomCutscenesDefine.curSoundEvent];
            }

            // Text Event...
            if (MenuDefine.MenuTimer < MenuCustomCutscenesDefine.NextTextEvent)
            {
                // Every line of the current text record is drawn again on each frame while the
                // timer is below its tick.
                for (var i = 1;
                    i <= MenuCustomCutscenesDefine.CutTextNoOfLines[MenuCustomCutscenesDefine.curTextEvent];
                    i++)
                {
                    Particles.DisplayText(
                        MenuCustomCutscenesDefine.CutText[MenuCustomCutscenesDefine.curTextEvent, i],
                        MenuCustomCutscenesDefine.CutTextX[MenuCustomCutscenesDefine.curTextEvent, i],
                        MenuCustomCutscenesDefine.CutTextY[MenuCustomCutscenesDefine.curTextEvent, i],
                        MenuCustomCutscenesDefine.CutTextSize[MenuCustomCutscenesDefine.curTextEvent, i],
                        MenuCustomCutscenesDefine.CutTextSpacing[MenuCustomCutscenesDefine.curTextEvent, i],
                        MenuCustomCutscenesDefine.CutSceneRed[MenuCustomCutscenesDefine.curTextEvent, i],
                        MenuCustomCutscenesDefine.CutSceneGreen[MenuCustomCutscenesDefine.curTextEvent, i],
                        MenuCustomCutscenesDefine.CutSceneBlue[MenuCustomCutscenesDefine.curTextEvent, i]);
                }

                // This cursor is bounded by MaxNoOfTextEvents rather than the loaded count.
                // Example: two records with ticks 200 and 400 show record 1 until tick 199, record
                // 2 until 399, then move to slot 3, whose cleared tick 0 stops all text.
                if (MenuDefine.MenuTimer == MenuCustomCutscenesDefine.NextTextEvent - 1 &&
                    MenuCustomCutscenesDefine.curTextEvent < MenuCustomCutscenesDefine.MaxNoOfTextEvents)
                {
                    MenuCustomCutscenesDefine.curTextEvent++;
                    MenuCustomCutscenesDefine.NextTextEvent =
                        MenuCustomCutscenesDefine.CutTextTime[MenuCustomCutscenesDefine.curTextEvent];
                }
            }

            // End Event...
            if (MenuDefine.MenuTimer == MenuCustomCutscenesDefine.EndEventTimer)
            {
                // Teardown comes before the branch below: the water plane from the first level
                // load is freed, the level and menu end, and camera fog is switched off.
                if (Player.WaterPlane != null) Blitz3D.FreeEntity(Player.WaterPlane);
                Player.WaterPlane = null;

                AdventuresCore.EndLevel();
                Menu.EndMenu();
                Blitz3D.CameraFogMode(GlobalDefines.LevelCamera, 0);

                // && binds tighter than ||, so this is (type 0 outside a custom adventure) or
                // (type 1 in the hub); both start the hub with d0 negated and d1, d2 unchanged.
                if (MenuCustomCutscenesDefine.EndType == 0 && AdventuresCore.AdventureCurrentStatus != AdventuresCore.AdventureStates.CustomAdventure || MenuCustomCutscenesDefine.EndType == 1 && AdventuresCore.AdventureCurrentStatus == AdventuresCore.AdventureStates.Hub)
                {
                    AdventuresCore.StartHubLevel(-MenuCustomCutscenesDefine.d0, MenuCustomCutscenesDefine.d1,
                        MenuCustomCutscenesDefine.d2, false);
                }
                else
                {
                    // Type 1 outside the hub loads adventure level d0, creates the player at d1
                    // and d2 each offset by 0.5, then resets the level cursor and shows the mouse
                    // cursor.
                    if (MenuCustomCutscenesDefine.EndType == 1)
                    {
                        AdventuresCore.StartLevel($"{GlobalDefines.GlobalDirName}/Player Profiles/{AdventuresCore.PlayerName}/Current/Adventure/{MenuCustomCutscenesDefine.d0}.wlv", false);
                        AdventuresCore.AdventureCurrentLevel = MenuCustomCutscenesDefine.d0;
                        Objects_EngineBase.CreatePlayer(AdventuresCore.Level, MenuCustomCutscenesDefine.d1 + 0.5f, MenuCustomCutscenesDefine.d2 + 0.5f);
                        Player.MouseGameMode = Player.MouseGameModes.NonResponsive;
                        Particles.ResetParticles("Data/Graphics/particles.bmp");
                        Blitz3D.ScaleEntity(AdventuresCore.LevelCursor, 1, 1, 1);
                        Blitz3D.RotateEntity(AdventuresCore.LevelCursor, 0, 0, 0);
                        Blitz3D.EntityAlpha(AdventuresCore.LevelCursor, 0.5f);
                        Blitz3D.ShowEntity(AdventuresCore.MouseCursor);
                        AdventuresCore.MouseCursorVisible = true;
                    }
                    else
                    {
                        // Type 2 outside a custom adventure starts nothing after the teardown
                        // above.
                        if (MenuCustomCutscenesDefine.EndType == 2 && AdventuresCore.AdventureCurrentStatus != AdventuresCore.AdventureStates.CustomAdventure)
                        {
                        }
                        else
                        {
                            // Type 3 outside the hub plays sound effect 0 and counts as a win.
                            if (MenuCustomCutscenesDefine.EndType == 3 && AdventuresCore.AdventureCurrentStatus != AdventuresCore.AdventureStates.Hub)
                            {
                                Sound.PlaySoundFXNow(0);
                                AdventuresCore.AdventureWon();
                            }
                            else
                            {
                                // Type 4 counts as a loss in any status, after a random sound
                                // effect from one of two number ranges picked by GameMath.Rand(0,
                                // 100) < 50.
                                if (MenuCustomCutscenesDefine.EndType == 4)
                                {
                                    if (GameMath.Rand(0, 100) < 50)
                                    {
                                        Sound.PlaySoundFXNow(GameMath.Rand(160, 163));
                                    }
                                    else
                                    {
                                        Sound.PlaySoundFXNow(GameMath.Rand(160, 161));
                                    }

                                    AdventuresCore.AdventureLost();
                                }
                                else
                                {
                                    // Every remaining case lands here, such as type 0 or 2 in a
                                    // custom adventure, type 3 in the hub, or any unlisted type.
                                    // Menu.EndMenu runs a second time, then test mode is exited or
                                    // the main menu is shown.
                                    Menu.EndMenu();

                                    if (Player.TestMode)
                                    {
                                        Player.ExitTestMode();
                                    }
                                    else
                                    {
                                        MenuManager.SetContent(new GuiMainMenu());
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
