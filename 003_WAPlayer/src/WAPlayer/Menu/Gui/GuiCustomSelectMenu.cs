/*
 * Runs the custom adventure picker: a grid of creator entries, a grid of tag entries, and a
 * fifteen-row list of the adventures chosen from either grid. Update dispatches each call. A set
 * SelectedUser outside tag mode goes to CustomSelectMenuLevels, CustomSelectMenuType 1 goes to
 * CustomArchiveSelectMenu (which hands over to the level list once SelectedCustomTag is set), and
 * otherwise the creator grid is drawn. The views share MenuDefine state: the scroll start
 * CustomLevelListStart, the selected level CustomLevelListSelected (-16 for none) and the 1-based
 * index list SelectedUserAdventures. EndCustomSelectMenu stores the scroll start in
 * CustomAdventureStart, which OnInit reads back.
 */
using WAPlayer.Menu.Gui;

namespace WAPlayer.Menu.Gui
{
    using BlitzEngine;
    using Sound = WAPlayer.Core.Sound;
    using BlitzEngine.Enums;
    using WAPlayer;
    using WAPlayer.Adventures;
    using WAPlayer.Core;
    using QuaveRia;

    public class GuiCustomSelectMenu : GuiBase
    {
        /// <summary>
        /// Init only forwards to OnInit, so both entry points perform exactly the same setup.
        /// </summary>
        public override void Init()
        {
            OnInit();
        }

        /// <summary>
        /// Prepares the scene, music, cursor and level data before the first Update; the lists it
        /// loads are the arrays every grid and list in this class reads.
        /// </summary>
        public override void OnInit()
        {
            // Leaves the custom hub flag off and puts the game into the in-game-menu state, and
            // restarts the frame counter that drives every wobble and colour cycle below.
            MenuDefine.InCustomHub = false;
            AdventuresCore.GameMode = AdventuresCore.GameStates.InGameMenus;
            MenuDefine.MenuTimer = 0;
            // Resets the camera to the origin with no rotation, turns fog off (mode 0) and sets a
            // near/far range of 0.1 to 1000 so the backdrop entities at depth up to 145 stay
            // visible.
            Blitz3D.PositionEntity(GlobalDefines.LevelCamera, 0, 0, 0);
            Blitz3D.RotateEntity(GlobalDefines.LevelCamera, 0, 0, 0);
            // Full white ambient light plus a fixed angle on the level light, so the menu backdrop
            // is lit the same way each time the screen opens.
            Blitz3D.AmbientLight(255, 255, 255);
            Blitz3D.RotateEntity(Level.LevelLight, 35, -35, 0);
            Blitz3D.CameraFogMode(GlobalDefines.LevelCamera, 0);
            Blitz3D.CameraRange(GlobalDefines.LevelCamera, 0.1f, 1000);

            // The music is touched only when something other than the menu track is current, so
            // reopening or refreshing this screen does not restart a track that is already
            // playing.
            if (SoundDefine.CurrentMusic != Player.MenuMusicTrack)
            {
                // With the second music volume at zero nothing is played, and CurrentMusic becomes
                // -99 instead of the menu track, so the track is not recorded as playing.
                if (SoundDefine.GlobalMusicVolume2 > 0)
                {
                    // The running channel is stopped first so two music channels never play at
                    // once; the new track is loaded from Data/music by its number with an .ogg
                    // extension.
                    if (Blitz3D.ChannelPlaying(SoundDefine.MusicChannel))
                        Blitz3D.StopChannel(SoundDefine.MusicChannel);
                    SoundDefine.CurrentMusic = Player.MenuMusicTrack;
                    SoundDefine.MusicChannel = Blitz3D.PlayMusic("Data/music/" + SoundDefine.CurrentMusic + ".ogg");
                    Blitz3D.ChannelVolume(SoundDefine.MusicChannel, SoundDefine.GlobalMusicVolume);
                    // Every (re)start of the menu track also resets the custom level music volume
                    // to 100 and the custom pitch value to 44.
                    SoundDefine.LevelMusicCustomVolume = 100;
                    SoundDefine.LevelMusicCustomPitch = 44;
                }
                else
                    SoundDefine.CurrentMusic = -99;
            }

            // Entities 79 to 99 form the moving backdrop that Update animates each frame;
            // EndCustomSelectMenu hides the same range again on the way out.
            for (int i = 79; i <= 99; i++) Blitz3D.ShowEntity(MenuDefine.TitleMenuEntity[i]);

            // Icons 0 to 79 are removed so nothing from a previous screen is left drawn over the
            // grids.
            for (int i = 0; i <= 79; i++) MenuIcons.DeleteIcon(i);

            // The cursor entity is shown and flagged visible; Update moves it to the mouse
            // position every frame.
            Blitz3D.ShowEntity(AdventuresCore.MouseCursor);
            AdventuresCore.MouseCursorVisible = true;

            // Compiled level checks run before the lists are built, so the loading calls below run
            // after any changes these checks make.
            Player.CheckForNewCompiledLevels(true);
            Player.CheckForOldCompiledLevels(true);

            // Tags and levels are loaded first, then the two progress checks; the grids colour
            // each creator and tag entry from UserProgress and CustomTagProgress.
            Menu.LoadCustomTags();
            Menu.GetCurrentCustomLevels();
            Menu.CheckUserProgress();
            Menu.CheckCustomTagProgress();

            // -16 is the "nothing selected" value tested throughout this class; with it the hover
            // highlight is active and the level list shows the sort, exit and refresh buttons
            // instead of a detail panel.
            MenuDefine.CustomLevelListSelected = -16;
            // Restores the scroll position saved by EndCustomSelectMenu or by the archive and
            // delete buttons, so returning to this screen lands on the same page.
            MenuDefine.CustomLevelListStart = MenuDefine.CustomAdventureStart;
        }

        /// <summary>
        /// Called once per frame for this screen. It either hands off to one of the other two views
        /// or draws and handles the creator grid, and it ends by wrapping the scroll start back
        /// into range.
        /// </summary>
        public override void Update()
        {
            // X rebuilds the screen by ending it and installing a fresh instance; there is no
            // return, so the rest of this frame still runs on the old instance.
            if (Blitz3D.KeyDown(Keys.Key_X))
            {
                EndCustomSelectMenu();
                MenuManager.SetContent(new GuiCustomSelectMenu());
                Sound.PlaySoundFXNow(130);
            }

            // i is the page size and j the last column index: 3 columns of 15 rows (45 entries) on
            // 4:3, 4 columns of 15 (60) in widescreen, so j = 3 gives columns 0 to 3 and 4 × 15 =
            // 60 = i.
            int i = 45;
            int j = 2;
            int k = 0;
            int q = 0;

            if (GlobalDefines.Widescreen)
            {
                i = 60;
                j = 3;
            }

            // A chosen creator switches this screen to the level list; string.IsNullOrEmpty treats
            // null and "" both as "no creator chosen". Tag mode is excluded because there
            // SelectedUser is not the selection.
            if (!string.IsNullOrEmpty(MenuDefine.SelectedUser) && MenuDefine.CustomSelectMenuType != 1)
            {
                CustomSelectMenuLevels();
                return;
            }

            // Tag mode draws the tag grid instead; that method in turn hands over to the level
            // list once a tag is chosen.
            if (MenuDefine.CustomSelectMenuType == 1)
            {
                CustomArchiveSelectMenu();
                return;
            }

            // MenuTimer counts frames; each use below takes it modulo 360 and feeds it to Sin or
            // Cos, giving a repeating cycle for text wobble and the rainbow colour.
            MenuDefine.MenuTimer++;

            // Clicks below are handled only in Responsive mode and switch it to NonResponsive at
            // once; it returns to Responsive only after both buttons are released, so holding a
            // button acts once per press.
            if (!Blitz3D.MouseDown(1) && !Blitz3D.MouseDown(2))
                Player.MouseGameMode = Player.MouseGameModes.Responsive;

            // Maps the mouse to cursor space at depth 20: x runs from -10 to 10 on 4:3 (from
            // -13.28 to about 13.35 in widescreen) and y from 7.5 at the top to -7.5 at the
            // bottom. A mouse at half the screen width gives x = -10 + 10 = 0.
            if (GlobalDefines.Widescreen)
                Blitz3D.PositionEntity(AdventuresCore.MouseCursor, -13.28f + 26.625f * Blitz3D.MouseX() / Player.GfxWidth, 7.5f - 15 * Blitz3D.MouseY() / (float)Player.GfxHeight, 20);
            else
                Blitz3D.PositionEntity(AdventuresCore.MouseCursor, -10 + 20 * Blitz3D.MouseX() / (float)Player.GfxWidth, 7.5f - 15 * Blitz3D.MouseY() / (float)Player.GfxHeight, 20);

            // Entities 1 and 2 are kept hidden on this screen and entity 79 turns by 0.006 around
            // z every frame.
            Blitz3D.HideEntity(MenuDefine.TitleMenuEntity[1]);
            Blitz3D.HideEntity(MenuDefine.TitleMenuEntity[2]);
            Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[79], 0, 0, 0.006f);

            // Each backdrop star 81 to 99 drifts left and down by its own index over 10000, y
            // twice as fast as x, so higher indices fall faster: star 81 moves (-0.0081, -0.0162)
            // per frame, star 99 (-0.0099, -0.0198).
            for (int i2 = 81; i2 <= 99; i2++)
            {
                Blitz3D.TranslateEntity(MenuDefine.TitleMenuEntity[i2], -(i2 / 10000f), -(i2 * 2 / 10000f), 0);
                // Once a star drops below y -12 it is freed and replaced by a fresh copy of
                // StarMesh, laid flat, scaled between 0.8 and 1, set to EntityFX 1 (full-bright),
                // and placed at a random x from -60 to 90 at height 65 and depth 145.
                if (Blitz3D.EntityY(MenuDefine.TitleMenuEntity[i2]) < -12)
                {
                    Blitz3D.FreeEntity(MenuDefine.TitleMenuEntity[i2]);
                    MenuDefine.TitleMenuEntity[i2] = Blitz3D.CopyEntity(GlobalGraphicsDefine.StarMesh);
                    Blitz3D.RotateEntity(MenuDefine.TitleMenuEntity[i2], -90, 0, 0);
                    float scale = GameMath.Rnd(0.8f, 1);
                    Blitz3D.ScaleEntity(MenuDefine.TitleMenuEntity[i2], scale, scale, scale);
                    Blitz3D.EntityFX(MenuDefine.TitleMenuEntity[i2], 1);
                    Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[i2], GameMath.Rnd(-60, 90), 65, 145);
                }
                // Every star also spins 0.5 around its y axis per frame, whether or not it was
                // just respawned.
                Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[i2], 0, 0.5f, 0);
            }

            // Resetting the rotation first makes the turn that follows absolute, so entity 60
            // sways between -5 and +5 around pitch -90 instead of accumulating a turn each frame.
            Blitz3D.RotateEntity(MenuDefine.TitleMenuEntity[60], -90, 0, 0);
            Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[60], 0, 5 * GameMath.Sin(MenuDefine.MenuTimer % 360), 0);

            Particles.DisplayText("Sort Custom Adventures By Creators:", 7.5f, 0.7f, 1, 1, 255, 255, 0);

            // The widescreen separator is longer and starts further left (x -12) because the
            // widescreen layout spans a wider range of text coordinates.
            if (GlobalDefines.Widescreen)
                Particles.DisplayText("-----------------------------------------------------------------------------------------------", -12, 3.6f, 0.7f, 1, 255, 255, 0);
            else
                Particles.DisplayText("-----------------------------------------------------------------------", 0, 3.6f, 0.7f, 1, 255, 255, 0);

            // j2 is the column and j3 the row; the entry drawn is q = j2 * 15 + j3 + start. For
            // example with start 46, column 1, row 2 gives 15 + 2 + 46 = 63.
            for (int j2 = 0; j2 <= j; j2++)
            {
                for (int j3 = 0; j3 <= 14; j3++)
                {
                    q = j2 * 15 + j3 + MenuDefine.CustomLevelListStart;

                    // The creator list is treated as 1-based, so a start of 0 (what every
                    // selection and the wrap at the end set) is turned into 1 here; the click test
                    // later compares against UsernameCount with <=, consistent with 1-based
                    // entries.
                    if (MenuDefine.CustomLevelListStart == 0)
                        MenuDefine.CustomLevelListStart = 1;

                    // A negative q is wrapped forward by one page: with start -5 on 4:3, the first
                    // cell reads entry -5 + 45 = 40.
                    if (q < 0)
                        q += i;

                    // Empty names are skipped, so cells past the last creator stay blank rather
                    // than drawing placeholders.
                    if (!string.IsNullOrEmpty(MenuDefine.Usernames[q]))
                    {
                        float r = 0f;
                        float r2 = 0f;
                        float r3 = 0f;

                        // Entry colour from its progress value: 0 grey, 1 green, 2 yellow, 3 a
                        // colour cycle where each channel stays within 96 ± 90, that is between 6
                        // and 186; other values leave it black (0, 0, 0).
                        switch (MenuDefine.UserProgress[q])
                        {
                            case 0:
                                r = 200;
                                r2 = 200;
                                r3 = 200;
                                break;
                            case 1:
                                r = 0;
                                r2 = 200;
                                r3 = 0;
                                break;
                            case 2:
                                r = 200;
                                r2 = 200;
                                r3 = 0;
                                break;
                            case 3:
                                r = 96 + 90 * GameMath.Sin(MenuDefine.MenuTimer % 360);
                                r2 = 96 + 90 * GameMath.Cos(MenuDefine.MenuTimer % 360);
                                r3 = 96 - 90 * GameMath.Sin(MenuDefine.MenuTimer % 360);
                                break;
                        }

                        // r4 is the radius of the circular wobble applied to the text; it stays 0
                        // unless the cell is hovered.
                        float r4 = 0f;

                        // Hover test, active only while no level is selected. Rows are 26.5 units
                        // tall starting at 90 in a 600-high reference and columns 176 wide
                        // starting at 12.8 in an 800-wide reference, both scaled to the real
                        // resolution; row 0 spans 90 to 116.5, row 14 spans 461 to 487.5.
                        if (MenuDefine.CustomLevelListSelected == -16 && Blitz3D.MouseY() >= (90 + j3 * 26.5f) * Player.GfxHeight / 600 && Blitz3D.MouseY() < (90 + (j3 + 1) * 26.5f) * Player.GfxHeight / 600
                            && Blitz3D.MouseX() > (0.016f + j2 * 0.22f) * 800 * Player.GfxWidth / 800d && Blitz3D.MouseX() < (0.016f + (j2 + 1) * 0.22f) * 800 * Player.GfxWidth / 800f)
                        {
                            // The hovered palette is brighter versions of the same colours: grey
                            // becomes pale yellow (255, 255, 150), green and yellow go to full
                            // 255, and the cycle widens to 128 ± 120 (8 to 248).
                            switch (MenuDefine.UserProgress[q])
                            {
                                case 0:
                                    r = 255;
                                    r2 = 255;
                                    r3 = 150;
                                    break;
                                case 1:
                                    r = 0;
                                    r2 = 255;
                                    r3 = 0;
                                    break;
                                case 2:
                                    r = 255;
                                    r2 = 255;
                                    r3 = 0;
                                    break;
                                case 3:
                                    r = 128 + 120 * GameMath.Sin(MenuDefine.MenuTimer % 360);
                                    r2 = 128 + 120 * GameMath.Cos(MenuDefine.MenuTimer % 360);
                                    r3 = 128 - 120 * GameMath.Sin(MenuDefine.MenuTimer % 360);
                                    break;
                            }
                            // A wobble radius of 0.2 makes the hovered name circle its position by
                            // 0.2 units as MenuTimer advances.
                            r4 = 0.2f;
                        }

                        k = 0;

                        // Text x is -11 (widescreen) or 1 plus 21 per column, and y is 4.5 plus
                        // 1.5 per row: on 4:3 column 2, row 3 lands at (43, 9).
                        if (GlobalDefines.Widescreen)
                            Particles.DisplayText(MenuDefine.Usernames[q], -11 + r4 * GameMath.Sin(MenuDefine.MenuTimer % 360) + j2 * 21, 4.5f + r4 * GameMath.Cos(MenuDefine.MenuTimer % 360) + j3 * 1.5f, 0.7f, 1, (int)r, (int)r2, (int)r3);
                        else
                            Particles.DisplayText(MenuDefine.Usernames[q], 1 + r4 * GameMath.Sin(MenuDefine.MenuTimer % 360) + j2 * 21, 4.5f + r4 * GameMath.Cos(MenuDefine.MenuTimer % 360) + j3 * 1.5f, 0.7f, 1, (int)r, (int)r2, (int)r3);
                    }
                }
            }

            // Page arrows are drawn only when the creators do not fit on one page; k shifts the
            // arrow column from 67 to 79 in widescreen to follow the wider layout.
            if (MenuDefine.UsernameCount > i)
            {
                k = 0;

                if (GlobalDefines.Widescreen)
                    k = 12;

                for (int j2 = 0; j2 <= 14; j2++)
                    Particles.DisplayText(":  :", 67 + k, 4.5f + j2 * 1.5f, 0.7f, 1, 255, 255, 0);

                // The Pg Up zone is the right-hand strip past 750 of 800 across, between 82 and
                // 142 of 600 down; the click code below uses the same zone, so the highlight and
                // the action match.
                if (Blitz3D.MouseX() > 750 * Player.GfxWidth / 800f && Blitz3D.MouseY() > 82 * Player.GfxHeight / 600f && Blitz3D.MouseY() < 142 * Player.GfxHeight / 600f)
                {
                    Particles.DisplayText("Pg", 68 + k + 0.1f * GameMath.Sin(MenuDefine.MenuTimer % 360), 4.5f + 0.1f * GameMath.Cos(MenuDefine.MenuTimer % 360), 0.7f, 1, 255, 255, 155);
                    Particles.DisplayText("Up", 68 + k + 0.1f * GameMath.Sin(MenuDefine.MenuTimer % 360), 6 + 0.1f * GameMath.Cos(MenuDefine.MenuTimer % 360), 0.7f, 1, 255, 255, 155);
                }
                else
                {
                    Particles.DisplayText("Pg", 68 + k, 4.5f, 0.7f, 1, 200, 200, 200);
                    Particles.DisplayText("Up", 68 + k, 6, 0.7f, 1, 200, 200, 200);
                }

                // Short dividers frame the arrow column at y 6.9 and 23.1, between the Pg Up and
                // Pg Dn labels.
                Particles.DisplayText("--", 68 + k, 6.9f, 0.7f, 1, 255, 255, 0);
                Particles.DisplayText("--", 68 + k, 23.1f, 0.7f, 1, 255, 255, 0);

                // The Pg Dn zone is the same right-hand strip between 422 and 482 of 600 down.
                if (Blitz3D.MouseX() > 750 * Player.GfxWidth / 800f && Blitz3D.MouseY() > 422 * Player.GfxHeight / 600f && Blitz3D.MouseY() < 482 * Player.GfxHeight / 600f)
                {
                    Particles.DisplayText("Pg", 68 + k + 0.1f * GameMath.Sin(MenuDefine.MenuTimer % 360), 24 + 0.1f * GameMath.Cos(MenuDefine.MenuTimer % 360), 0.7f, 1, 255, 255, 155);
                    Particles.DisplayText("Dn", 68 + k + 0.1f * GameMath.Sin(MenuDefine.MenuTimer % 360), 25.5f + 0.1f * GameMath.Cos(MenuDefine.MenuTimer % 360), 0.7f, 1, 255, 255, 155);
                }
                else
                {
                    Particles.DisplayText("Pg", 68 + k, 24, 0.7f, 1, 200, 200, 200);
                    Particles.DisplayText("Dn", 68 + k, 25.5f, 0.7f, 1, 200, 200, 200);
                }
            }

            if (GlobalDefines.Widescreen)
                Particles.DisplayText("-----------------------------------------------------------------------------------------------", -12, 26.3f, 0.7f, 1, 255, 255, 0);
            else
                Particles.DisplayText("-----------------------------------------------------------------------", 0, 26.3f, 0.7f, 1, 255, 255, 0);

            // On the first page (start 1) a column of colons is drawn on all 15 rows at x 20, or
            // at x 8 in widescreen.
            k = 0;
            if (GlobalDefines.Widescreen) k = 12;

            if (MenuDefine.CustomLevelListStart == 1)
                for (int j2 = 0; j2 <= 14; j2++)
                    Particles.DisplayText(":", 20 - k, 4.5f + j2 * 1.5f, 0.7f, 1, 255, 255, 0);
            // The label is centred by its length: x = 25 - 0.5 × 14 = 18 for "All Adventures". The
            // hovered form adds ">" and "<" and starts one unit further left (24 instead of 25) to
            // keep the same centre.
            string tmpName = "All Adventures";

            // The All Adventures zone is 500 to 530 of 600 down and 150 to 660 of 800 across; the
            // click handler further down tests the same rectangle.
            if (Blitz3D.MouseY() > 500 * Player.GfxHeight / 600f && Blitz3D.MouseY() < 530 * Player.GfxHeight / 600f && Blitz3D.MouseX() > 150 * Player.GfxWidth / 800f && Blitz3D.MouseX() < 660 * Player.GfxWidth / 800f)
                Particles.DisplayText(">" + tmpName + "<", 24 - 0.5f * tmpName.Length + 0.1f * GameMath.Sin(MenuDefine.MenuTimer % 360), 20 + 0.1f * GameMath.Cos(MenuDefine.MenuTimer % 360), 1, 1, 255, 255, 100);
            else
                Particles.DisplayText(tmpName, 25 - 0.5f * tmpName.Length, 20, 1, 1, 200, 200, 200);

            // The EXIT zone is anything below 540 of 600 between 350 and 460 of 800 across.
            if (Blitz3D.MouseY() > 540 * Player.GfxHeight / 600f && Blitz3D.MouseX() > 350 * Player.GfxWidth / 800f && Blitz3D.MouseX() < 460 * Player.GfxWidth / 800f)
                Particles.DisplayText(" >EXIT<", 21 + 0.1f * GameMath.Sin(MenuDefine.MenuTimer % 360), 22 + 0.1f * GameMath.Cos(MenuDefine.MenuTimer % 360), 1, 1, 255, 255, 100);
            else
                Particles.DisplayText(" EXIT", 22, 22, 1, 1, 200, 200, 200);

            // REFRESH uses the same click zone (660 to 790 across, below 540 down) in both
            // layouts; only the text position differs, 47.5/48.5 in widescreen and 40.5/41.5
            // otherwise.
            if (GlobalDefines.Widescreen)
            {
                if (Blitz3D.MouseY() > 540 * Player.GfxHeight / 600f && Blitz3D.MouseX() > 660 * Player.GfxWidth / 800f && Blitz3D.MouseX() < 790 * Player.GfxWidth / 800f)
                    Particles.DisplayText(">REFRESH<", 47.5f + 0.1f * GameMath.Sin(MenuDefine.MenuTimer % 360), 22 + 0.1f * GameMath.Cos(MenuDefine.MenuTimer % 360), 1, 1, 255, 255, 100);
                else
                    Particles.DisplayText("REFRESH", 48.5f, 22, 1, 1, 200, 200, 200);
            }
            else if (Blitz3D.MouseY() > 540 * Player.GfxHeight / 600f && Blitz3D.MouseX() > 660 * Player.GfxWidth / 800f && Blitz3D.MouseX() < 790 * Player.GfxWidth / 800f)
                Particles.DisplayText(">REFRESH<", 40.5f + 0.1f * GameMath.Sin(MenuDefine.MenuTimer % 360), 22 + 0.1f * GameMath.Cos(MenuDefine.MenuTimer % 360), 1, 1, 255, 255, 100);
            else
                Particles.DisplayText("REFRESH", 41.5f, 22, 1, 1, 200, 200, 200);

            // Button states are written to Player.Mouse1 and Mouse2 every frame, not just on
            // clicks.
            Player.Mouse1 = Blitz3D.MouseDown(1);
            Player.Mouse2 = Blitz3D.MouseDown(2);

            // The wheel value is compared only with -1 and 1 below, so any other wheel value
            // causes no scrolling.
            int MouseScroll = Blitz3D.MouseZSpeed();
            bool tmpMouse = Player.Mouse1 || Player.Mouse2;

            // Actions fire only for the first frame of a press or wheel step: entering here flips
            // the mode to NonResponsive, and it returns to Responsive only once both buttons are
            // up.
            if (tmpMouse || MouseScroll != 0)
            {
                if (Player.MouseGameMode == Player.MouseGameModes.Responsive)
                {
                    Player.MouseGameMode = Player.MouseGameModes.NonResponsive;

                    // Pg Up moves the start back a whole page; a start that goes negative is
                    // wrapped to the last page at the end of this method.
                    if (Blitz3D.MouseX() > 750 * Player.GfxWidth / 800f && Blitz3D.MouseY() > 82 * Player.GfxHeight / 600f && Blitz3D.MouseY() < 142 * Player.GfxHeight / 600f)
                    {
                        MenuDefine.CustomLevelListStart -= i;
                        Sound.PlaySoundFXNow(130);
                    }

                    if (Blitz3D.MouseX() > 750 * Player.GfxWidth / 800f && Blitz3D.MouseY() > 422 * Player.GfxHeight / 600f && Blitz3D.MouseY() < 482 * Player.GfxHeight / 600f)
                    {
                        // Pg Dn moves the start forward a page; a start past UsernameCount is
                        // reset to 0 at the end of this method.
                        MenuDefine.CustomLevelListStart += i;
                        Sound.PlaySoundFXNow(130);
                    }

                    // Wheel down (-1) pages forward and wheel up (1) pages back, a full page per
                    // step like the arrows.
                    if (MouseScroll == -1)
                    {
                        MenuDefine.CustomLevelListStart += i;
                        Sound.PlaySoundFXNow(130);
                    }

                    if (MouseScroll == 1)
                    {
                        MenuDefine.CustomLevelListStart -= i;
                        Sound.PlaySoundFXNow(130);
                    }

                    // q here is one less than the clicked entry, a 0-based position that is kept
                    // as PreviousListPos; the level list later uses it to return to the same page.
                    // Clicks on cells past UsernameCount are ignored by the last condition.
                    if (tmpMouse)
                    {
                        for (int j2 = 0; j2 <= j; j2++)
                        {
                            for (int j3 = 0; j3 <= 14; j3++)
                            {
                                q = j2 * 15 + j3 + MenuDefine.CustomLevelListStart - 1;

                                if (Blitz3D.MouseY() >= (90 + j3 * 26.5f) * Player.GfxHeight / 600 && Blitz3D.MouseY() < (90 + (j3 + 1) * 26.5f) * Player.GfxHeight / 600
                                    && Blitz3D.MouseX() > (0.016f + j2 * 0.22f) * 800 * Player.GfxWidth / 800f && Blitz3D.MouseX() < (0.016f + (j2 + 1) * 0.22f) * 800 * Player.GfxWidth / 800f
                                    && j3 + j2 * 15 + MenuDefine.CustomLevelListStart <= MenuDefine.UsernameCount)
                                {
                                    // The start is saved before being reset to 0 because the
                                    // UserBegin test below still needs the absolute index of the
                                    // clicked entry.
                                    int tmpTag2 = MenuDefine.CustomLevelListStart;
                                    Sound.PlaySoundFXNow(130);

                                    // A row reading "Archives:" is not taken as a creator: for it
                                    // SelectedUser, the start and the selection list are left as
                                    // they were.
                                    if (MenuDefine.Usernames[j3 + j2 * 15 + MenuDefine.CustomLevelListStart] != "Archives:")
                                    {
                                        // Choosing an entry resets the selection to -16 and the
                                        // start to 0, then clears SelectedUserAdventures slots 0
                                        // to the old count to -1, so no index from an earlier list
                                        // survives past the new count.
                                        MenuDefine.SelectedUser = MenuDefine.Usernames[j3 + j2 * 15 + MenuDefine.CustomLevelListStart];
                                        MenuDefine.CustomLevelListSelected = -16;
                                        MenuDefine.CustomLevelListStart = 0;
                                        MenuDefine.PreviousListPos = q;
                                        q = 0;

                                        for (int j4 = 0; j4 <= MenuDefine.NofSelectedUserAdventures; j4++) MenuDefine.SelectedUserAdventures[j4] = -1;
                                        MenuDefine.NofSelectedUserAdventures = 0;
                                    }

                                    // Entries at or after UserBegin are creator names: every level
                                    // whose creator matches, ignoring case, is appended. The
                                    // counter is raised before each write, so the list starts at
                                    // slot 1; matches at levels 2 and 7 give slot 1 = 2, slot 2 =
                                    // 7 and a count of 2.
                                    if (j3 + j2 * 15 + tmpTag2 >= MenuDefine.UserBegin)
                                    {
                                        MenuDefine.NofSelectedUserAdventures = 0;
                                        int j4 = 0;
                                        while (j4 < MenuDefine.NofCustomLevels)
                                        {
                                            if (MenuDefine.SelectedUser.ToLower() == MenuDefine.CustomLevelListCreator[j4].ToLower())
                                            {
                                                MenuDefine.NofSelectedUserAdventures++;
                                                MenuDefine.SelectedUserAdventures[MenuDefine.NofSelectedUserAdventures] = j4;
                                            }
                                            j4++;
                                        }
                                    }
                                    else if (MenuDefine.SelectedUser == "All" || MenuDefine.SelectedUser == "All Levels")
                                    {
                                        MenuDefine.NofSelectedUserAdventures = 0;
                                        int j4 = 0;
                                        while (j4 < MenuDefine.NofCustomLevels)
                                        {
                                            MenuDefine.NofSelectedUserAdventures++;
                                            MenuDefine.SelectedUserAdventures[MenuDefine.NofSelectedUserAdventures] = j4;
                                            j4++;
                                        }
                                    }

                                    // The named filters below are separate ifs that test
                                    // SelectedUser and rebuild the list from scratch: "Gold" keeps
                                    // levels with completion 2, "Completed" those with 1, "Gold
                                    // and Completed" anything above 0, "Not Completed" those with
                                    // 0.
                                    if (MenuDefine.SelectedUser == "Gold")
                                    {
                                        MenuDefine.NofSelectedUserAdventures = 0;
                                        int j4 = 0;
                                        while (j4 < MenuDefine.NofCustomLevels)
                                        {
                                            if (MenuDefine.CustomLevelListCompleted[j4] == 2)
                                            {
                                                MenuDefine.NofSelectedUserAdventures++;
                                                MenuDefine.SelectedUserAdventures[MenuDefine.NofSelectedUserAdventures] = j4;
                                            }
                                            j4++;
                                        }
                                    }

                                    if (MenuDefine.SelectedUser == "Completed")
                                    {
                                        MenuDefine.NofSelectedUserAdventures = 0;
                                        int j4 = 0;
                                        while (j4 < MenuDefine.NofCustomLevels)
                                        {
                                            if (MenuDefine.CustomLevelListCompleted[j4] == 1)
                                            {
                                                MenuDefine.NofSelectedUserAdventures++;
                                                MenuDefine.SelectedUserAdventures[MenuDefine.NofSelectedUserAdventures] = j4;
                                            }
                                            j4++;
                                        }
                                    }

                                    if (MenuDefine.SelectedUser == "Gold and Completed")
                                    {
                                        MenuDefine.NofSelectedUserAdventures = 0;
                                        int j4 = 0;
                                        while (j4 < MenuDefine.NofCustomLevels)
                                        {
                                            if (MenuDefine.CustomLevelListCompleted[j4] > 0)
                                            {
                                                MenuDefine.NofSelectedUserAdventures++;
                                                MenuDefine.SelectedUserAdventures[MenuDefine.NofSelectedUserAdventures] = j4;
                                            }
                                            j4++;
                                        }
                                    }

                                    if (MenuDefine.SelectedUser == "Not Completed")
                                    {
                                        MenuDefine.NofSelectedUserAdventures = 0;
                                        int j4 = 0;
                                        while (j4 < MenuDefine.NofCustomLevels)
                                        {
                                            if (MenuDefine.CustomLevelListCompleted[j4] == 0)
                                            {
                                                MenuDefine.NofSelectedUserAdventures++;
                                                MenuDefine.SelectedUserAdventures[MenuDefine.NofSelectedUserAdventures] = j4;
                                            }
                                            j4++;
                                        }
                                    }

                                    // "New" matches each of the NofNewAdventures entries (read
                                    // from index 1) against every level's file name, by the
                                    // entry's string form; an entry that matches no file name adds
                                    // nothing.
                                    if (MenuDefine.SelectedUser == "New")
                                    {
                                        MenuDefine.NofSelectedUserAdventures = 0;

                                        if (MenuDefine.NofNewAdventures != 0)
                                        {
                                            j2 = 1;
                                            while (j2 <= MenuDefine.NofNewAdventures)
                                            {
                                                int j4 = 0;
                                                while (j4 < MenuDefine.NofCustomLevels)
                                                {
                                                    if (MenuDefine.NewAdventures[j2].ToString() == MenuDefine.CustomLevelListFileName[j4])
                                                    {
                                                        MenuDefine.NofSelectedUserAdventures++;
                                                        MenuDefine.SelectedUserAdventures[MenuDefine.NofSelectedUserAdventures] = j4;
                                                    }
                                                    j4++;
                                                }
                                                j2++;
                                            }
                                        }
                                    }

                                    // "Random" never shows a list: it gathers levels where gems or
                                    // coins fall short of their totals or that are not completed,
                                    // counting with the local j4 while NofSelectedUserAdventures
                                    // stays 0.
                                    if (MenuDefine.SelectedUser == "Random")
                                    {
                                        int j4 = 0;
                                        MenuDefine.NofSelectedUserAdventures = 0;
                                        int j5 = 0;
                                        while (j5 < MenuDefine.NofCustomLevels)
                                        {
                                            if (MenuDefine.CustomLevelListGems[j5] != MenuDefine.CustomLevelListGemsTotal[j5] || MenuDefine.CustomLevelListCoins[j5] != MenuDefine.CustomLevelListCoinsTotal[j5]
                                                || MenuDefine.CustomLevelListCompleted[j5] == 0)
                                            {
                                                j4++;
                                                MenuDefine.SelectedUserAdventures[j4] = j5;
                                            }
                                            j5++;
                                        }

                                        // If every level is fully done, the pool falls back to all
                                        // levels, so j4 is zero only when there are no custom
                                        // levels at all.
                                        if (j4 == 0)
                                        {
                                            int j6 = 0;
                                            while (j6 < MenuDefine.NofCustomLevels)
                                            {
                                                j4++;
                                                MenuDefine.SelectedUserAdventures[j4] = j6;
                                                j6++;
                                            }
                                        }

                                        // Launches one pooled level picked by Rand between 1 and
                                        // j4, clears SelectedUser, and resets the used slots to
                                        // -1; break leaves only the row loop, so the column loop
                                        // and the buttons below still run this frame.
                                        if (j4 != 0)
                                        {
                                            EndCustomSelectMenu();
                                            string tmpDir2 = GlobalDefines.GlobalDirName + "/Custom/Adventures/";
                                            AdventuresCore.StartAdventure(tmpDir2 + MenuDefine.CustomLevelListFileName[MenuDefine.SelectedUserAdventures[QuaveRia.GameMath.Rand(1, j4)]], AdventuresCore.AdventureStates.CustomAdventure);
                                            MenuDefine.SelectedUser = "";

                                            j5 = 1;
                                            while (j5 <= j4)
                                            {
                                                MenuDefine.SelectedUserAdventures[j5] = -1;
                                                j5++;
                                            }
                                            break;
                                        }
                                    }

                                    // "Sort by Tags" switches to tag mode with a cleared tag and
                                    // user, start 0 and no selection, so the next Update draws the
                                    // tag grid.
                                    if (MenuDefine.SelectedUser == "Sort by Tags")
                                    {
                                        MenuDefine.SelectedCustomTag = "";
                                        MenuDefine.SelectedUser = "";
                                        Sound.PlaySoundFXNow(130);
                                        MenuDefine.CustomLevelListSelected = -16;
                                        MenuDefine.CustomLevelListStart = 0;
                                        MenuDefine.PreviousListPos = q;
                                        q = 0;
                                        MenuDefine.CustomSelectMenuType = 1;
                                    }
                                }
                            }
                        }

                        // The All Adventures button fills the list with every level and sets
                        // SelectedUser to "All Levels", which makes the next Update open the level
                        // list.
                        if (Blitz3D.MouseY() > 500 * Player.GfxHeight / 600f && Blitz3D.MouseY() < 530 * Player.GfxHeight / 600f && Blitz3D.MouseX() > 150 * Player.GfxWidth / 800f && Blitz3D.MouseX() < 660 * Player.GfxWidth / 800f)
                        {
                            MenuDefine.SelectedUser = "All Levels";
                            Sound.PlaySoundFXNow(130);
                            MenuDefine.CustomLevelListSelected = -16;
                            MenuDefine.CustomLevelListStart = 0;
                            MenuDefine.PreviousListPos = q;
                            q = 0;

                            MenuDefine.NofSelectedUserAdventures = 0;
                            int j2 = 0;
                            while (j2 < MenuDefine.NofCustomLevels)
                            {
                                MenuDefine.NofSelectedUserAdventures++;
                                MenuDefine.SelectedUserAdventures[MenuDefine.NofSelectedUserAdventures] = j2;
                                j2++;
                            }
                        }

                        // EXIT plays sound 132 (the other buttons here use 130) and returns to the
                        // main menu after hiding the backdrop.
                        if (Blitz3D.MouseY() > 540 * Player.GfxHeight / 600f && Blitz3D.MouseX() > 350 * Player.GfxWidth / 800f && Blitz3D.MouseX() < 460 * Player.GfxWidth / 800f)
                        {
                            Sound.PlaySoundFXNow(132);
                            EndCustomSelectMenu();
                            MenuManager.SetContent(new GuiMainMenu());
                        }

                        // REFRESH replaces this screen with a new instance of the same menu, the
                        // same as pressing X.
                        if (Blitz3D.MouseY() > 540 * Player.GfxHeight / 600f && Blitz3D.MouseX() > 660 * Player.GfxWidth / 800f && Blitz3D.MouseX() < 790 * Player.GfxWidth / 800f)
                        {
                            EndCustomSelectMenu();
                            MenuManager.SetContent(new GuiCustomSelectMenu());
                            Sound.PlaySoundFXNow(130);
                        }
                    }
                }
            }

            // Paging past the end wraps to the first page: start 0, which the grid turns into 1 on
            // the next draw.
            if (MenuDefine.CustomLevelListStart > MenuDefine.UsernameCount)
                MenuDefine.CustomLevelListStart = 0;

            // Paging before the start wraps to the last page: tmpTag steps 1, 1 + i, 1 + 2i, and
            // so on until it reaches UsernameCount, then backs off one page. With 100 creators on
            // 4:3, 1 → 46 → 91 → 136 gives a start of 91, showing entries 91 to 100.
            if (MenuDefine.CustomLevelListStart < 0)
            {
                int tmpTag = 1;
                while (tmpTag < MenuDefine.UsernameCount)
                    tmpTag += i;

                MenuDefine.CustomLevelListStart = tmpTag - i;
            }
        }

        /// <summary>
        /// Tag version of the creator grid: it draws CustomTag entries coloured by
        /// CustomTagProgress, pages through NofCustomTags, and hands over to the level list once
        /// SelectedCustomTag is set. Layout, hover, paging and button zones match Update.
        /// </summary>
        public void CustomArchiveSelectMenu()
        {
            // Same page size and last column as in Update: 45 entries in 3 columns on 4:3, 60 in 4
            // columns in widescreen.
            int i = 45;
            int j = 2;
            int k = 0;
            int q = 0;

            if (GlobalDefines.Widescreen)
            {
                i = 60;
                j = 3;
            }

            // Only SelectedCustomTag is checked here; SelectedUser plays no part while the menu is
            // in tag mode.
            if (!string.IsNullOrEmpty(MenuDefine.SelectedCustomTag))
            {
                CustomSelectMenuLevels();
                return;
            }

            // Frame counter, cursor mapping and backdrop animation repeat the Update code step for
            // step, so the backdrop keeps moving the same way in tag mode.
            MenuDefine.MenuTimer++;

            if (!Blitz3D.MouseDown(1) && !Blitz3D.MouseDown(2))
                Player.MouseGameMode = Player.MouseGameModes.Responsive;

            if (GlobalDefines.Widescreen)
                Blitz3D.PositionEntity(AdventuresCore.MouseCursor, -13.28f + 26.625f * Blitz3D.MouseX() / Player.GfxWidth, 7.5f - 15 * Blitz3D.MouseY() / (float)Player.GfxHeight, 20);
            else
                Blitz3D.PositionEntity(AdventuresCore.MouseCursor, -10 + 20 * Blitz3D.MouseX() / (float)Player.GfxWidth, 7.5f - 15 * Blitz3D.MouseY() / (float)Player.GfxHeight, 20);

            Blitz3D.HideEntity(MenuDefine.TitleMenuEntity[1]);
            Blitz3D.HideEntity(MenuDefine.TitleMenuEntity[2]);
            Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[79], 0, 0, 0.006f);

            for (int i2 = 81; i2 <= 99; i2++)
            {
                Blitz3D.TranslateEntity(MenuDefine.TitleMenuEntity[i2], -(i2 / 10000f), -(i2 * 2 / 10000f), 0);
                if (Blitz3D.EntityY(MenuDefine.TitleMenuEntity[i2]) < -12)
                {
                    Blitz3D.FreeEntity(MenuDefine.TitleMenuEntity[i2]);
                    MenuDefine.TitleMenuEntity[i2] = Blitz3D.CopyEntity(GlobalGraphicsDefine.StarMesh);
                    Blitz3D.RotateEntity(MenuDefine.TitleMenuEntity[i2], -90, 0, 0);
                    float scale = GameMath.Rnd(0.8f, 1);
                    Blitz3D.ScaleEntity(MenuDefine.TitleMenuEntity[i2], scale, scale, scale);
                    Blitz3D.EntityFX(MenuDefine.TitleMenuEntity[i2], 1);
                    Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[i2], GameMath.Rnd(-60, 90), 65, 145);
                }
                Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[i2], 0, 0.5f, 0);
            }

            Blitz3D.RotateEntity(MenuDefine.TitleMenuEntity[60], -90, 0, 0);
            Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[60], 0, 5 * GameMath.Sin(MenuDefine.MenuTimer % 360), 0);

            Particles.DisplayText("Sort Custom Adventures By Tags:", 9.5f, 0.7f, 1, 1, 255, 255, 0);

            if (GlobalDefines.Widescreen)
                Particles.DisplayText("-----------------------------------------------------------------------------------------------", -12, 3.6f, 0.7f, 1, 255, 255, 0);
            else
                Particles.DisplayText("-----------------------------------------------------------------------", 0, 3.6f, 0.7f, 1, 255, 255, 0);

            for (int j2 = 0; j2 <= j; j2++)
            {
                for (int j3 = 0; j3 <= 14; j3++)
                {
                    // Same cell indexing as the creator grid: q = column × 15 + row + start, with
                    // start 0 turned into 1 and negative q wrapped by one page.
                    q = j2 * 15 + j3 + MenuDefine.CustomLevelListStart;

                    if (MenuDefine.CustomLevelListStart == 0)
                        MenuDefine.CustomLevelListStart = 1;

                    if (q < 0)
                        q += i;

                    // Empty tag names are skipped, so cells past the last tag stay blank.
                    if (!string.IsNullOrEmpty(MenuDefine.CustomTag[q]))
                    {
                        float r = 0f;
                        float r2 = 0f;
                        float r3 = 0f;

                        // Tag colours follow the same scheme as creators: 0 grey, 1 green, 2
                        // yellow, 3 a colour cycle, read from CustomTagProgress.
                        switch (MenuDefine.CustomTagProgress[q])
                        {
                            case 0:
                                r = 200;
                                r2 = 200;
                                r3 = 200;
                                break;
                            case 1:
                                r = 0;
                                r2 = 200;
                                r3 = 0;
                                break;
                            case 2:
                                r = 200;
                                r2 = 200;
                                r3 = 0;
                                break;
                            case 3:
                                r = 96 + 90 * GameMath.Sin(MenuDefine.MenuTimer % 360);
                                r2 = 96 + 90 * GameMath.Cos(MenuDefine.MenuTimer % 360);
                                r3 = 96 - 90 * GameMath.Sin(MenuDefine.MenuTimer % 360);
                                break;
                        }

                        float r4 = 0f;

                        // Same hover rectangle as the creator grid; it only applies while no level
                        // is selected.
                        if (MenuDefine.CustomLevelListSelected == -16 && Blitz3D.MouseY() >= (90 + j3 * 26.5f) * Player.GfxHeight / 600 && Blitz3D.MouseY() < (90 + (j3 + 1) * 26.5f) * Player.GfxHeight / 600
                            && Blitz3D.MouseX() > (0.016f + j2 * 0.22f) * 800 * Player.GfxWidth / 800d && Blitz3D.MouseX() < (0.016f + (j2 + 1) * 0.22f) * 800 * Player.GfxWidth / 800f)
                        {
                            switch (MenuDefine.CustomTagProgress[q])
                            {
                                case 0:
                                    r = 255;
                                    r2 = 255;
                                    r3 = 150;
                                    break;
                                case 1:
                                    r = 0;
                                    r2 = 255;
                                    r3 = 0;
                                    break;
                                case 2:
                                    r = 255;
                                    r2 = 255;
                                    r3 = 0;
                                    break;
                                case 3:
                                    r = 128 + 120 * GameMath.Sin(MenuDefine.MenuTimer % 360);
                                    r2 = 128 + 120 * GameMath.Cos(MenuDefine.MenuTimer % 360);
                                    r3 = 128 - 120 * GameMath.Sin(MenuDefine.MenuTimer % 360);
                                    break;
                            }
                            r4 = 0.2f;
                        }

                        k = 0;

                        if (GlobalDefines.Widescreen)
                            Particles.DisplayText(MenuDefine.CustomTag[q], -11 + r4 * GameMath.Sin(MenuDefine.MenuTimer % 360) + j2 * 21, 4.5f + r4 * GameMath.Cos(MenuDefine.MenuTimer % 360) + j3 * 1.5f, 0.7f, 1, (int)r, (int)r2, (int)r3);
                        else
                            Particles.DisplayText(MenuDefine.CustomTag[q], 1 + r4 * GameMath.Sin(MenuDefine.MenuTimer % 360) + j2 * 21, 4.5f + r4 * GameMath.Cos(MenuDefine.MenuTimer % 360) + j3 * 1.5f, 0.7f, 1, (int)r, (int)r2, (int)r3);
                    }
                }
            }

            // Page arrows appear only when there are more tags than fit on one page.
            if (MenuDefine.NofCustomTags > i)
            {
                k = 0;

                if (GlobalDefines.Widescreen)
                    k = 12;

                for (int j2 = 0; j2 <= 14; j2++)
                    Particles.DisplayText(":  :", 67 + k, 4.5f + j2 * 1.5f, 0.7f, 1, 255, 255, 0);

                if (Blitz3D.MouseX() > 750 * Player.GfxWidth / 800f && Blitz3D.MouseY() > 82 * Player.GfxHeight / 600f && Blitz3D.MouseY() < 142 * Player.GfxHeight / 600f)
                {
                    Particles.DisplayText("Pg", 68 + k + 0.1f * GameMath.Sin(MenuDefine.MenuTimer % 360), 4.5f + 0.1f * GameMath.Cos(MenuDefine.MenuTimer % 360), 0.7f, 1, 255, 255, 155);
                    Particles.DisplayText("Up", 68 + k + 0.1f * GameMath.Sin(MenuDefine.MenuTimer % 360), 6 + 0.1f * GameMath.Cos(MenuDefine.MenuTimer % 360), 0.7f, 1, 255, 255, 155);
                }
                else
                {
                    Particles.DisplayText("Pg", 68 + k, 4.5f, 0.7f, 1, 200, 200, 200);
                    Particles.DisplayText("Up", 68 + k, 6, 0.7f, 1, 200, 200, 200);
                }

                Particles.DisplayText("--", 68 + k, 6.9f, 0.7f, 1, 255, 255, 0);
                Particles.DisplayText("--", 68 + k, 23.1f, 0.7f, 1, 255, 255, 0);

                if (Blitz3D.MouseX() > 750 * Player.GfxWidth / 800f && Blitz3D.MouseY() > 422 * Player.GfxHeight / 600f && Blitz3D.MouseY() < 482 * Player.GfxHeight / 600f)
                {
                    Particles.DisplayText("Pg", 68 + k + 0.1f * GameMath.Sin(MenuDefine.MenuTimer % 360), 24 + 0.1f * GameMath.Cos(MenuDefine.MenuTimer % 360), 0.7f, 1, 255, 255, 155);
                    Particles.DisplayText("Dn", 68 + k + 0.1f * GameMath.Sin(MenuDefine.MenuTimer % 360), 25.5f + 0.1f * GameMath.Cos(MenuDefine.MenuTimer % 360), 0.7f, 1, 255, 255, 155);
                }
                else
                {
                    Particles.DisplayText("Pg", 68 + k, 24, 0.7f, 1, 200, 200, 200);
                    Particles.DisplayText("Dn", 68 + k, 25.5f, 0.7f, 1, 200, 200, 200);
                }
            }

            if (GlobalDefines.Widescreen)
                Particles.DisplayText("-----------------------------------------------------------------------------------------------", -12, 26.3f, 0.7f, 1, 255, 255, 0);
            else
                Particles.DisplayText("-----------------------------------------------------------------------", 0, 26.3f, 0.7f, 1, 255, 255, 0);

            k = 0;
            if (GlobalDefines.Widescreen) k = 12;

            // As in the creator grid, a column of colons is drawn only on the first page.
            if (MenuDefine.CustomLevelListStart == 1)
                for (int j2 = 0; j2 <= 14; j2++)
                    Particles.DisplayText(":", 20 - k, 4.5f + j2 * 1.5f, 0.7f, 1, 255, 255, 0);
            // The All Adventures button sits in the same zone as in Update; here a click stores
            // "All Levels" in SelectedCustomTag rather than SelectedUser.
            string tmpName = "All Adventures";

            if (Blitz3D.MouseY() > 500 * Player.GfxHeight / 600f && Blitz3D.MouseY() < 530 * Player.GfxHeight / 600f && Blitz3D.MouseX() > 150 * Player.GfxWidth / 800f && Blitz3D.MouseX() < 660 * Player.GfxWidth / 800f)
                Particles.DisplayText(">" + tmpName + "<", 24 - 0.5f * tmpName.Length + 0.1f * GameMath.Sin(MenuDefine.MenuTimer % 360), 20 + 0.1f * GameMath.Cos(MenuDefine.MenuTimer % 360), 1, 1, 255, 255, 100);
            else
                Particles.DisplayText(tmpName, 25 - 0.5f * tmpName.Length, 20, 1, 1, 200, 200, 200);

            if (Blitz3D.MouseY() > 540 * Player.GfxHeight / 600f && Blitz3D.MouseX() > 350 * Player.GfxWidth / 800f && Blitz3D.MouseX() < 460 * Player.GfxWidth / 800f)
                Particles.DisplayText(" >EXIT<", 21 + 0.1f * GameMath.Sin(MenuDefine.MenuTimer % 360), 22 + 0.1f * GameMath.Cos(MenuDefine.MenuTimer % 360), 1, 1, 255, 255, 100);
            else
                Particles.DisplayText(" EXIT", 22, 22, 1, 1, 200, 200, 200);

            if (GlobalDefines.Widescreen)
            {
                if (Blitz3D.MouseY() > 540 * Player.GfxHeight / 600f && Blitz3D.MouseX() > 660 * Player.GfxWidth / 800f && Blitz3D.MouseX() < 790 * Player.GfxWidth / 800f)
                    Particles.DisplayText(">REFRESH<", 47.5f + 0.1f * GameMath.Sin(MenuDefine.MenuTimer % 360), 22 + 0.1f * GameMath.Cos(MenuDefine.MenuTimer % 360), 1, 1, 255, 255, 100);
                else
                    Particles.DisplayText("REFRESH", 48.5f, 22, 1, 1, 200, 200, 200);
            }
            else if (Blitz3D.MouseY() > 540 * Player.GfxHeight / 600f && Blitz3D.MouseX() > 660 * Player.GfxWidth / 800f && Blitz3D.MouseX() < 790 * Player.GfxWidth / 800f)
                Particles.DisplayText(">REFRESH<", 40.5f + 0.1f * GameMath.Sin(MenuDefine.MenuTimer % 360), 22 + 0.1f * GameMath.Cos(MenuDefine.MenuTimer % 360), 1, 1, 255, 255, 100);
            else
                Particles.DisplayText("REFRESH", 41.5f, 22, 1, 1, 200, 200, 200);

            Player.Mouse1 = Blitz3D.MouseDown(1);
            Player.Mouse2 = Blitz3D.MouseDown(2);

            int MouseScroll = Blitz3D.MouseZSpeed();
            bool tmpMouse = Player.Mouse1 || Player.Mouse2;

            // Same one-shot click gate as in Update: acting flips the mode to NonResponsive until
            // both buttons are released.
            if (tmpMouse || MouseScroll != 0)
            {
                if (Player.MouseGameMode == Player.MouseGameModes.Responsive)
                {
                    Player.MouseGameMode = Player.MouseGameModes.NonResponsive;

                    // Arrows and wheel move a whole page at a time, as in the creator grid; the
                    // range is fixed at the end of the method.
                    if (Blitz3D.MouseX() > 750 * Player.GfxWidth / 800f && Blitz3D.MouseY() > 82 * Player.GfxHeight / 600f && Blitz3D.MouseY() < 142 * Player.GfxHeight / 600f)
                    {
                        MenuDefine.CustomLevelListStart -= i;
                        Sound.PlaySoundFXNow(130);
                    }

                    if (Blitz3D.MouseX() > 750 * Player.GfxWidth / 800f && Blitz3D.MouseY() > 422 * Player.GfxHeight / 600f && Blitz3D.MouseY() < 482 * Player.GfxHeight / 600f)
                    {
                        MenuDefine.CustomLevelListStart += i;
                        Sound.PlaySoundFXNow(130);
                    }

                    if (MouseScroll == -1)
                    {
                        MenuDefine.CustomLevelListStart += i;
                        Sound.PlaySoundFXNow(130);
                    }

                    if (MouseScroll == 1)
                    {
                        MenuDefine.CustomLevelListStart -= i;
                        Sound.PlaySoundFXNow(130);
                    }

                    if (tmpMouse)
                    {
                        for (int j2 = 0; j2 <= j; j2++)
                        {
                            for (int j3 = 0; j3 <= 14; j3++)
                            {
                                // q is the 0-based position of the clicked tag, kept as
                                // PreviousListPos; cells past NofCustomTags are ignored.
                                q = j2 * 15 + j3 + MenuDefine.CustomLevelListStart - 1;

                                if (Blitz3D.MouseY() >= (90 + j3 * 26.5f) * Player.GfxHeight / 600 && Blitz3D.MouseY() < (90 + (j3 + 1) * 26.5f) * Player.GfxHeight / 600
                                    && Blitz3D.MouseX() > (0.016f + j2 * 0.22f) * 800 * Player.GfxWidth / 800f && Blitz3D.MouseX() < (0.016f + (j2 + 1) * 0.22f) * 800 * Player.GfxWidth / 800f
                                    && j3 + j2 * 15 + MenuDefine.CustomLevelListStart <= MenuDefine.NofCustomTags)
                                {
                                    // The start is saved before being reset to 0 because the
                                    // CustomTagBegin test below needs the absolute index of the
                                    // clicked tag.
                                    int tmpTag2 = MenuDefine.CustomLevelListStart;
                                    Sound.PlaySoundFXNow(130);

                                    // Unlike the creator grid, every tag row is taken as a
                                    // selection; the previous list is cleared to -1 up to its old
                                    // count and the count set to 0.
                                    MenuDefine.SelectedCustomTag = MenuDefine.CustomTag[j3 + j2 * 15 + MenuDefine.CustomLevelListStart];
                                    MenuDefine.CustomLevelListSelected = -16;
                                    MenuDefine.CustomLevelListStart = 0;
                                    MenuDefine.PreviousListPos = q;
                                    q = 0;

                                    for (int j4 = 0; j4 <= MenuDefine.NofSelectedUserAdventures; j4++) MenuDefine.SelectedUserAdventures[j4] = -1;
                                    MenuDefine.NofSelectedUserAdventures = 0;

                                    // Real tags (at or after CustomTagBegin) collect each level
                                    // for which Menu.CheckForCustomTag accepts the tag and the
                                    // level's file name; "Not Archived" is excluded here because
                                    // it has its own scan below.
                                    if (j3 + j2 * 15 + tmpTag2 >= MenuDefine.CustomTagBegin && MenuDefine.SelectedCustomTag != "Not Archived")
                                    {
                                        MenuDefine.NofSelectedUserAdventures = 0;
                                        int j4 = 0;
                                        while (j4 < MenuDefine.NofCustomLevels)
                                        {
                                            if (Menu.CheckForCustomTag(MenuDefine.SelectedCustomTag, MenuDefine.CustomLevelListFileName[j4]))
                                            {
                                                MenuDefine.NofSelectedUserAdventures++;
                                                MenuDefine.SelectedUserAdventures[MenuDefine.NofSelectedUserAdventures] = j4;
                                            }
                                            j4++;
                                        }

                                        // If no level carries the tag, RemoveCurrentCustomTag is
                                        // called and the tag cleared, so the screen stays on the
                                        // tag grid instead of opening an empty list.
                                        if (MenuDefine.NofSelectedUserAdventures == 0)
                                        {
                                            Menu.RemoveCurrentCustomTag();
                                            MenuDefine.SelectedCustomTag = "";
                                        }
                                    }
                                    else if (MenuDefine.SelectedCustomTag == "Sort By Creators")
                                    {
                                        MenuDefine.SelectedCustomTag = "";
                                        MenuDefine.SelectedUser = "";
                                        Sound.PlaySoundFXNow(130);
                                        MenuDefine.CustomLevelListSelected = -16;
                                        MenuDefine.CustomLevelListStart = 0;
                                        MenuDefine.PreviousListPos = q;
                                        q = 0;
                                        MenuDefine.CustomSelectMenuType = 0;
                                    }

                                    // The named tag filters below work like their creator-grid
                                    // counterparts, each rebuilding the list from slot 1.
                                    if (MenuDefine.SelectedCustomTag == "All")
                                    {
                                        MenuDefine.NofSelectedUserAdventures = 0;
                                        int j4 = 0;
                                        while (j4 < MenuDefine.NofCustomLevels)
                                        {
                                            MenuDefine.NofSelectedUserAdventures++;
                                            MenuDefine.SelectedUserAdventures[MenuDefine.NofSelectedUserAdventures] = j4;
                                            j4++;
                                        }
                                    }

                                    // "Not Archived" reads each level's folder under
                                    // Custom/Adventures and counts the level as archived if any
                                    // file name ends in .TAG, in any letter case; the loop stops
                                    // when NextFile returns an empty name.
                                    if (MenuDefine.SelectedCustomTag == "Not Archived")
                                    {
                                        MenuDefine.NofSelectedUserAdventures = 0;
                                        int j4 = 0;
                                        while (j4 < MenuDefine.NofCustomLevels)
                                        {
                                            bool notArchived = true;
                                            Dir tmpFileDir = Blitz3D.ReadDir(GlobalDefines.GlobalDirName + "/Custom/Adventures/" + MenuDefine.CustomLevelListFileName[j4]);

                                            string tmpFileName;
                                            do
                                            {
                                                tmpFileName = Blitz3D.NextFile(tmpFileDir);
                                                if (Blitz3D.Right(tmpFileName, 4).ToUpper() == ".TAG") notArchived = false;
                                            } while (!string.IsNullOrEmpty(tmpFileName));

                                            // The directory handle is closed for every level
                                            // before moving on, since one is opened per level in
                                            // this loop.
                                            Blitz3D.CloseDir(tmpFileDir);

                                            // Only levels with no .TAG file are appended, keeping
                                            // the 1-based slot order.
                                            if (notArchived)
                                            {
                                                MenuDefine.NofSelectedUserAdventures++;
                                                MenuDefine.SelectedUserAdventures[MenuDefine.NofSelectedUserAdventures] = j4;
                                            }
                                            j4++;
                                        }
                                    }

                                    // "Gold" keeps completion 2, "Completed" 1, "Gold and
                                    // Completed" anything above 0 and "Not Completed" 0.
                                    if (MenuDefine.SelectedCustomTag == "Gold")
                                    {
                                        MenuDefine.NofSelectedUserAdventures = 0;
                                        int j4 = 0;
                                        while (j4 < MenuDefine.NofCustomLevels)
                                        {
                                            if (MenuDefine.CustomLevelListCompleted[j4] == 2)
                                            {
                                                MenuDefine.NofSelectedUserAdventures++;
                                                MenuDefine.SelectedUserAdventures[MenuDefine.NofSelectedUserAdventures] = j4;
                                            }
                                            j4++;
                                        }
                                    }

                                    if (MenuDefine.SelectedCustomTag == "Completed")
                                    {
                                        MenuDefine.NofSelectedUserAdventures = 0;
                                        int j4 = 0;
                                        while (j4 < MenuDefine.NofCustomLevels)
                                        {
                                            if (MenuDefine.CustomLevelListCompleted[j4] == 1)
                                            {
                                                MenuDefine.NofSelectedUserAdventures++;
                                                MenuDefine.SelectedUserAdventures[MenuDefine.NofSelectedUserAdventures] = j4;
                                            }
                                            j4++;
                                        }
                                    }

                                    if (MenuDefine.SelectedCustomTag == "Gold and Completed")
                                    {
                                        MenuDefine.NofSelectedUserAdventures = 0;
                                        int j4 = 0;
                                        while (j4 < MenuDefine.NofCustomLevels)
                                        {
                                            if (MenuDefine.CustomLevelListCompleted[j4] > 0)
                                            {
                                                MenuDefine.NofSelectedUserAdventures++;
                                                MenuDefine.SelectedUserAdventures[MenuDefine.NofSelectedUserAdventures] = j4;
                                            }
                                            j4++;
                                        }
                                    }

                                    if (MenuDefine.SelectedCustomTag == "Not Completed")
                                    {
                                        MenuDefine.NofSelectedUserAdventures = 0;
                                        int j4 = 0;
                                        while (j4 < MenuDefine.NofCustomLevels)
                                        {
                                            if (MenuDefine.CustomLevelListCompleted[j4] == 0)
                                            {
                                                MenuDefine.NofSelectedUserAdventures++;
                                                MenuDefine.SelectedUserAdventures[MenuDefine.NofSelectedUserAdventures] = j4;
                                            }
                                            j4++;
                                        }
                                    }

                                    // "New" compares the string form of each of the
                                    // NofNewAdventures entries, read from index 1, with every
                                    // level file name.
                                    if (MenuDefine.SelectedCustomTag == "New")
                                    {
                                        MenuDefine.NofSelectedUserAdventures = 0;

                                        if (MenuDefine.NofNewAdventures != 0)
                                        {
                                            j2 = 1;
                                            while (j2 <= MenuDefine.NofNewAdventures)
                                            {
                                                int j4 = 0;
                                                while (j4 < MenuDefine.NofCustomLevels)
                                                {
                                                    if (MenuDefine.NewAdventures[j2].ToString() == MenuDefine.CustomLevelListFileName[j4])
                                                    {
                                                        MenuDefine.NofSelectedUserAdventures++;
                                                        MenuDefine.SelectedUserAdventures[MenuDefine.NofSelectedUserAdventures] = j4;
                                                    }
                                                    j4++;
                                                }
                                                j2++;
                                            }
                                        }
                                    }

                                    // "Random" works as in the creator grid: a pool of unfinished
                                    // levels (all levels if none are unfinished), one launched at
                                    // random, then the used slots reset to -1.
                                    if (MenuDefine.SelectedCustomTag == "Random")
                                    {
                                        int j4 = 0;
                                        MenuDefine.NofSelectedUserAdventures = 0;
                                        int j5 = 0;
                                        while (j5 < MenuDefine.NofCustomLevels)
                                        {
                                            if (MenuDefine.CustomLevelListGems[j5] != MenuDefine.CustomLevelListGemsTotal[j5] || MenuDefine.CustomLevelListCoins[j5] != MenuDefine.CustomLevelListCoinsTotal[j5]
                                                || MenuDefine.CustomLevelListCompleted[j5] == 0)
                                            {
                                                j4++;
                                                MenuDefine.SelectedUserAdventures[j4] = j5;
                                            }
                                            j5++;
                                        }

                                        if (j4 == 0)
                                        {
                                            int j6 = 0;
                                            while (j6 < MenuDefine.NofCustomLevels)
                                            {
                                                j4++;
                                                MenuDefine.SelectedUserAdventures[j4] = j6;
                                                j6++;
                                            }
                                        }

                                        if (j4 != 0)
                                        {
                                            EndCustomSelectMenu();
                                            string tmpDir2 = GlobalDefines.GlobalDirName + "/Custom/Adventures/";
                                            AdventuresCore.StartAdventure(tmpDir2 + MenuDefine.CustomLevelListFileName[MenuDefine.SelectedUserAdventures[QuaveRia.GameMath.Rand(1, j4)]], AdventuresCore.AdventureStates.CustomAdventure);
                                            // SelectedCustomTag is cleared here rather than
                                            // SelectedUser, since that is what routes tag mode
                                            // into the level list.
                                            MenuDefine.SelectedCustomTag = "";

                                            j5 = 1;
                                            while (j5 <= j4)
                                            {
                                                MenuDefine.SelectedUserAdventures[j5] = -1;
                                                j5++;
                                            }
                                            break;
                                        }
                                    }
                                }
                            }
                        }

                        // All Adventures fills the list with every level and sets the tag to "All
                        // Levels", so the next frame shows the full list through
                        // CustomSelectMenuLevels.
                        if (Blitz3D.MouseY() > 500 * Player.GfxHeight / 600f && Blitz3D.MouseY() < 530 * Player.GfxHeight / 600f && Blitz3D.MouseX() > 150 * Player.GfxWidth / 800f && Blitz3D.MouseX() < 660 * Player.GfxWidth / 800f)
                        {
                            MenuDefine.SelectedCustomTag = "All Levels";
                            Sound.PlaySoundFXNow(130);
                            MenuDefine.CustomLevelListSelected = -16;
                            MenuDefine.CustomLevelListStart = 0;
                            MenuDefine.PreviousListPos = q;
                            q = 0;

                            MenuDefine.NofSelectedUserAdventures = 0;
                            int j2 = 0;
                            while (j2 < MenuDefine.NofCustomLevels)
                            {
                                MenuDefine.NofSelectedUserAdventures++;
                                MenuDefine.SelectedUserAdventures[MenuDefine.NofSelectedUserAdventures] = j2;
                                j2++;
                            }
                        }

                        if (Blitz3D.MouseY() > 540 * Player.GfxHeight / 600f && Blitz3D.MouseX() > 350 * Player.GfxWidth / 800f && Blitz3D.MouseX() < 460 * Player.GfxWidth / 800f)
                        {
                            Sound.PlaySoundFXNow(132);
                            EndCustomSelectMenu();
                            MenuManager.SetContent(new GuiMainMenu());
                        }

                        if (Blitz3D.MouseY() > 540 * Player.GfxHeight / 600f && Blitz3D.MouseX() > 660 * Player.GfxWidth / 800f && Blitz3D.MouseX() < 790 * Player.GfxWidth / 800f)
                        {
                            EndCustomSelectMenu();
                            MenuManager.SetContent(new GuiCustomSelectMenu());
                            Sound.PlaySoundFXNow(130);
                        }
                    }
                }
            }

            // Same wrap rules as in Update, measured against NofCustomTags: past the end goes to 0
            // and below 0 goes to the last page start.
            if (MenuDefine.CustomLevelListStart > MenuDefine.NofCustomTags)
                MenuDefine.CustomLevelListStart = 0;

            if (MenuDefine.CustomLevelListStart < 0)
            {
                int tmpTag = 1;
                while (tmpTag < MenuDefine.NofCustomTags)
                    tmpTag += i;

                MenuDefine.CustomLevelListStart = tmpTag - i;
            }
        }

        /// <summary>
        /// Shows 15 rows of the list in SelectedUserAdventures (name, creator, completion),
        /// scrolling in a circle when there are more than 15. With no level picked it offers Sort
        /// Adventures, EXIT and REFRESH; with one picked, a detail panel with PLAY, CANCEL, ARCHIVE
        /// and DELETE.
        /// </summary>
        public void CustomSelectMenuLevels()
        {
            // i holds the 0-based list position of the current row; after a Sort Adventures click
            // it is set to PreviousListPos, and the code at the end uses it to find the grid page
            // to return to.
            int i = 0;
            // Frame counter, cursor mapping and backdrop animation match the two grid views.
            MenuDefine.MenuTimer++;

            if (!Blitz3D.MouseDown(1) && !Blitz3D.MouseDown(2))
                Player.MouseGameMode = Player.MouseGameModes.Responsive;

            if (GlobalDefines.Widescreen)
                Blitz3D.PositionEntity(AdventuresCore.MouseCursor, -13.28f + 26.625f * Blitz3D.MouseX() / Player.GfxWidth, 7.5f - 15 * Blitz3D.MouseY() / (float)Player.GfxHeight, 20);
            else
                Blitz3D.PositionEntity(AdventuresCore.MouseCursor, -10 + 20 * Blitz3D.MouseX() / (float)Player.GfxWidth, 7.5f - 15 * Blitz3D.MouseY() / (float)Player.GfxHeight, 20);

            Blitz3D.HideEntity(MenuDefine.TitleMenuEntity[1]);
            Blitz3D.HideEntity(MenuDefine.TitleMenuEntity[2]);
            Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[79], 0, 0, 0.006f);

            for (int i2 = 81; i2 <= 99; i2++)
            {
                Blitz3D.TranslateEntity(MenuDefine.TitleMenuEntity[i2], -(i2 / 10000f), -(i2 * 2 / 10000f), 0);
                if (Blitz3D.EntityY(MenuDefine.TitleMenuEntity[i2]) < -12)
                {
                    Blitz3D.FreeEntity(MenuDefine.TitleMenuEntity[i2]);
                    MenuDefine.TitleMenuEntity[i2] = Blitz3D.CopyEntity(GlobalGraphicsDefine.StarMesh);
                    Blitz3D.RotateEntity(MenuDefine.TitleMenuEntity[i2], -90, 0, 0);
                    float scale = GameMath.Rnd(0.8f, 1);
                    Blitz3D.ScaleEntity(MenuDefine.TitleMenuEntity[i2], scale, scale, scale);
                    Blitz3D.EntityFX(MenuDefine.TitleMenuEntity[i2], 1);
                    Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[i2], GameMath.Rnd(-60, 90), 65, 145);
                }
                Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[i2], 0, 0.5f, 0);
            }

            Blitz3D.RotateEntity(MenuDefine.TitleMenuEntity[60], -90, 0, 0);
            Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[60], 0, 5 * GameMath.Sin(MenuDefine.MenuTimer % 360), 0);

            Particles.DisplayText("Select A Custom Adventure:", 12, 0.7f, 1, 1, 255, 255, 0);

            // Column headings for name, creator and completion; the widescreen versions are longer
            // and start further left.
            if (GlobalDefines.Widescreen)
            {
                Particles.DisplayText("Adventure Name                                         Creator                    Complete", -11, 3, 0.7f, 1, 255, 255, 0);
                Particles.DisplayText("-----------------------------------------------------------------------------------------------", -12, 3.6f, 0.7f, 1, 255, 255, 0);
            }
            else
            {
                Particles.DisplayText("Adventure Name                         Creator            Complete", 1, 3, 0.7f, 1, 255, 255, 0);
                Particles.DisplayText("-----------------------------------------------------------------------", 0, 3.6f, 0.7f, 1, 255, 255, 0);
            }

            // Row j shows list position i = j + start, so the start can be any value, including
            // negative ones.
            for (int j = 0; j <= 14; j++)
            {
                int k = 0;
                i = j + MenuDefine.CustomLevelListStart;

                // With more than 15 entries the list wraps in a circle. When wrapping past the end
                // lands on position 0, k = 1 draws a line above that row; when wrapping before the
                // start lands on the last position, k = 2 draws a line below it.
                if (MenuDefine.NofSelectedUserAdventures > 15)
                {
                    // Example with 20 entries and start 10: rows 0 to 9 show positions 10 to 19;
                    // row 10 gives 20 - 20 = 0, sets k = 1, and a line is drawn at y 3.7 + 15 =
                    // 18.7, just above that row's text at 19.5.
                    if (i > MenuDefine.NofSelectedUserAdventures - 1)
                    {
                        i -= MenuDefine.NofSelectedUserAdventures;
                        if (i == 0) k = 1;
                    }

                    if (i < 0)
                    {
                        i += MenuDefine.NofSelectedUserAdventures;
                        if (i == MenuDefine.NofSelectedUserAdventures - 1) k = 2;
                    }
                }

                // The list is 1-based, hence slot i + 1. A row is drawn only when its slot holds a
                // level index (not -1) and that level has a non-empty name.
                if (MenuDefine.SelectedUserAdventures[i + 1] != -1 && !string.IsNullOrEmpty(MenuDefine.CustomLevelListName[MenuDefine.SelectedUserAdventures[i + 1]]))
                {
                    int r = 200;
                    int r2 = 200;
                    int r3 = 200;

                    float r4 = 0f;

                    // Hover highlight only while nothing is selected, and only left of x 750 of
                    // 800 so the arrow column does not light up rows. Once a level is selected,
                    // its own row is drawn in pale yellow (255, 255, 200) without wobble.
                    if (MenuDefine.CustomLevelListSelected == -16)
                    {
                        if (Blitz3D.MouseY() >= (90 + j * 26.5f) * Player.GfxHeight / 600 && Blitz3D.MouseY() < (90 + (j + 1) * 26.5f) * Player.GfxHeight / 600 && Blitz3D.MouseX() < 750 * Player.GfxWidth / 800f)
                        {
                            r = 255;
                            r2 = 255;
                            r3 = 150;
                            r4 = 0.2f;
                        }
                    }
                    else if (MenuDefine.CustomLevelListSelected == MenuDefine.SelectedUserAdventures[i + 1])
                    {
                        r = 255;
                        r2 = 255;
                        r4 = 0;
                    }


                    // l shifts the completion column 12 units right in widescreen, matching its
                    // wider heading.
                    int l = 0;

                    if (GlobalDefines.Widescreen)
                    {
                        // Name and creator share the row's colour and wobble; the creator column
                        // starts at x 44 in widescreen and at x 40 otherwise.
                        Particles.DisplayText(MenuDefine.CustomLevelListName[MenuDefine.SelectedUserAdventures[i + 1]], -11 + r4 * GameMath.Sin(MenuDefine.MenuTimer % 360), 4.5f + r4 * GameMath.Cos(MenuDefine.MenuTimer % 360) + j * 1.5f, 0.7f, 1, r, r2, r3);
                        Particles.DisplayText(MenuDefine.CustomLevelListCreator[MenuDefine.SelectedUserAdventures[i + 1]], 44 + r4 * GameMath.Sin(MenuDefine.MenuTimer % 360), 4.5f + r4 * GameMath.Cos(MenuDefine.MenuTimer % 360) + j * 1.5f, 0.7f, 1, r, r2, r3);
                        l = 12;

                        if (k == 1)
                            Particles.DisplayText("------------------------------------------------------------------------------------------", -11, 3.7f + j * 1.5f, 0.7f, 1, 255, 255, 0);

                        if (k == 2)
                            Particles.DisplayText("------------------------------------------------------------------------------------------", -11, 5.3f + j * 1.5f, 0.7f, 1, 255, 255, 0);
                    }
                    else
                    {
                        Particles.DisplayText(MenuDefine.CustomLevelListName[MenuDefine.SelectedUserAdventures[i + 1]], 1 + r4 * GameMath.Sin(MenuDefine.MenuTimer % 360), 4.5f + r4 * GameMath.Cos(MenuDefine.MenuTimer % 360) + j * 1.5f, 0.7f, 1, r, r2, r3);
                        Particles.DisplayText(MenuDefine.CustomLevelListCreator[MenuDefine.SelectedUserAdventures[i + 1]], 40 + r4 * GameMath.Sin(MenuDefine.MenuTimer % 360), 4.5f + r4 * GameMath.Cos(MenuDefine.MenuTimer % 360) + j * 1.5f, 0.7f, 1, r, r2, r3);

                        if (k == 1)
                            Particles.DisplayText("------------------------------------------------------------------", 1, 3.7f + j * 1.5f, 0.7f, 1, 255, 255, 0);

                        if (k == 2)
                            Particles.DisplayText("------------------------------------------------------------------", 1, 5.3f + j * 1.5f, 0.7f, 1, 255, 255, 0);
                    }

                    // Completion 0 prints NO in red, 1 YES in green, 2 GOLD in yellow; each starts
                    // half a unit further left than the shorter word, so the three end at about
                    // the same place. Other values print nothing.
                    switch (MenuDefine.CustomLevelListCompleted[MenuDefine.SelectedUserAdventures[i + 1]])
                    {
                        case 0:
                            Particles.DisplayText("NO", 62 + l + r4 * GameMath.Sin(MenuDefine.MenuTimer % 360), 4.5f + r4 * GameMath.Cos(MenuDefine.MenuTimer % 360) + j * 1.5f, 0.7f, 1, 255, 100, 100);
                            continue;
                        case 1:
                            Particles.DisplayText("YES", 61.5f + l + r4 * GameMath.Sin(MenuDefine.MenuTimer % 360), 4.5f + r4 * GameMath.Cos(MenuDefine.MenuTimer % 360) + j * 1.5f, 0.7f, 1, 0, 255, 0);
                            continue;
                        case 2:
                            Particles.DisplayText("GOLD", 61 + l + r4 * GameMath.Sin(MenuDefine.MenuTimer % 360), 4.5f + r4 * GameMath.Cos(MenuDefine.MenuTimer % 360) + j * 1.5f, 0.7f, 1, 255, 255, 0);
                            continue;
                    }
                }

            }

            // Scrolling arrows appear only when the list is longer than one 15-row screen.
            if (MenuDefine.NofSelectedUserAdventures > 15)
            {
                int m = 0;
                if (GlobalDefines.Widescreen)
                    m = 12;

                for (int j2 = 0; j2 <= 14; j2++)
                    Particles.DisplayText(":  :", 67 + m, 4.5f + j2 * 1.5f, 0.7f, 1, 255, 255, 0);

                if (Blitz3D.MouseX() > 750 * Player.GfxWidth / 800f && Blitz3D.MouseY() > 82 * Player.GfxHeight / 600f && Blitz3D.MouseY() < 142 * Player.GfxHeight / 600f)
                {
                    Particles.DisplayText("Pg", 68 + m + 0.1f * GameMath.Sin(MenuDefine.MenuTimer % 360), 4.5f + 0.1f * GameMath.Cos(MenuDefine.MenuTimer % 360), 0.7f, 1, 255, 255, 155);
                    Particles.DisplayText("Up", 68 + m + 0.1f * GameMath.Sin(MenuDefine.MenuTimer % 360), 6 + 0.1f * GameMath.Cos(MenuDefine.MenuTimer % 360), 0.7f, 1, 255, 255, 155);
                }
                else
                {
                    Particles.DisplayText("Pg", 68 + m, 4.5f, 0.7f, 1, 200, 200, 200);
                    Particles.DisplayText("Up", 68 + m, 6, 0.7f, 1, 200, 200, 200);
                }

                Particles.DisplayText("--", 68 + m, 6.9f, 0.7f, 1, 255, 255, 0);
                Particles.DisplayText("--", 68 + m, 23.1f, 0.7f, 1, 255, 255, 0);

                if (Blitz3D.MouseX() > 750 * Player.GfxWidth / 800d && Blitz3D.MouseY() > 422 * Player.GfxHeight / 600f && Blitz3D.MouseY() < 482 * Player.GfxHeight / 600f)
                {
                    Particles.DisplayText("Pg", 68 + m + 0.1f * GameMath.Sin(MenuDefine.MenuTimer % 360), 24 + 0.1f * GameMath.Cos(MenuDefine.MenuTimer % 360), 0.7f, 1, 255, 255, 155);
                    Particles.DisplayText("Dn", 68 + m + 0.1f * GameMath.Sin(MenuDefine.MenuTimer % 360), 25.5f + 0.1f * GameMath.Cos(MenuDefine.MenuTimer % 360), 0.7f, 1, 255, 255, 155);
                }
                else
                {
                    Particles.DisplayText("Pg", 68 + m, 24, 0.7f, 1, 200, 200, 200);
                    Particles.DisplayText("Dn", 68 + m, 25.5f, 0.7f, 1, 200, 200, 200);
                }
            }

            if (GlobalDefines.Widescreen)
                Particles.DisplayText("-----------------------------------------------------------------------------------------------", -12, 26.3f, 0.7f, 1, 255, 255, 0);
            else
                Particles.DisplayText("-----------------------------------------------------------------------", 0, 26.3f, 0.7f, 1, 255, 255, 0);

            // With a level selected, its name is centred at y 19.3 and a summary line below:
            // either a not-completed notice or score, gems and coins against their totals. A
            // 10-character name sits at x 25 - 5 = 20.
            if (MenuDefine.CustomLevelListSelected != -16)
            {
                Particles.DisplayText(MenuDefine.CustomLevelListName[MenuDefine.CustomLevelListSelected], 25 - 0.5f * MenuDefine.CustomLevelListName[MenuDefine.CustomLevelListSelected].Length, 19.3f, 1, 1, 255, 255, 255);

                string tmpName;
                if (MenuDefine.CustomLevelListCompleted[MenuDefine.CustomLevelListSelected] == 0)
                    tmpName = "This Adventure Has Not Been Completed.";
                else
                    tmpName = "Score: " + MenuDefine.CustomLevelListScore[MenuDefine.CustomLevelListSelected] + "  Gems: " + MenuDefine.CustomLevelListGems[MenuDefine.CustomLevelListSelected] + " of " + MenuDefine.CustomLevelListGemsTotal[MenuDefine.CustomLevelListSelected] + "  Coins: " + MenuDefine.CustomLevelListCoins[MenuDefine.CustomLevelListSelected] + " of " + MenuDefine.CustomLevelListCoinsTotal[MenuDefine.CustomLevelListSelected];
                Particles.DisplayText(tmpName, 25 - 0.5f * tmpName.Length, 20.3f, 1, 1, 255, 255, 255);

                // PLAY, CANCEL, ARCHIVE and DELETE use the same click zones in both layouts
                // (110-210, 270-370, 430-530 and 590-690 of 800 across, below 540 down); only the
                // text positions differ.
                if (GlobalDefines.Widescreen)
                {
                    if (Blitz3D.MouseY() > 540 * Player.GfxHeight / 600f && Blitz3D.MouseX() > 110 * Player.GfxWidth / 800f && Blitz3D.MouseX() < 210 * Player.GfxWidth / 800f)
                        Particles.DisplayText(">PLAY<", 2 + 0.1f * GameMath.Sin(MenuDefine.MenuTimer % 360), 22 + 0.1f * GameMath.Cos(MenuDefine.MenuTimer % 360), 1, 1, 255, 255, 100);
                    else
                        Particles.DisplayText("PLAY", 3, 22, 1, 1, 200, 200, 200);

                    if (Blitz3D.MouseY() > 540 * Player.GfxHeight / 600f && Blitz3D.MouseX() > 270 * Player.GfxWidth / 800f && Blitz3D.MouseX() < 370 * Player.GfxWidth / 800f)
                        Particles.DisplayText(">CANCEL<", 14 + 0.1f * GameMath.Sin(MenuDefine.MenuTimer % 360), 22 + 0.1f * GameMath.Cos(MenuDefine.MenuTimer % 360), 1, 1, 255, 255, 100);
                    else
                        Particles.DisplayText("CANCEL", 15, 22, 1, 1, 200, 200, 200);

                    if (Blitz3D.MouseY() > 540 * Player.GfxHeight / 600f && Blitz3D.MouseX() > 430 * Player.GfxWidth / 800f && Blitz3D.MouseX() < 530 * Player.GfxWidth / 800f)
                        Particles.DisplayText(">ARCHIVE<", 27.5f + 0.1f * GameMath.Sin(MenuDefine.MenuTimer % 360), 22 + 0.1f * GameMath.Cos(MenuDefine.MenuTimer % 360), 1, 1, 255, 255, 100);
                    else
                        Particles.DisplayText("ARCHIVE", 28.5f, 22, 1, 1, 200, 200, 200);

                    if (Blitz3D.MouseY() > 540 * Player.GfxHeight / 600f && Blitz3D.MouseX() > 590 * Player.GfxWidth / 800f && Blitz3D.MouseX() < 690 * Player.GfxWidth / 800f)
                        Particles.DisplayText(">DELETE<", 41.5f + 0.1f * GameMath.Sin(MenuDefine.MenuTimer % 360), 22 + 0.1f * GameMath.Cos(MenuDefine.MenuTimer % 360), 1, 1, 255, 255, 100);
                    else
                        Particles.DisplayText("DELETE", 42.5f, 22, 1, 1, 200, 200, 200);
                }
                else
                {
                    if (Blitz3D.MouseY() > 540 * Player.GfxHeight / 600f && Blitz3D.MouseX() > 110 * Player.GfxWidth / 800f && Blitz3D.MouseX() < 210 * Player.GfxWidth / 800f)
                        Particles.DisplayText(">PLAY<", 7 + 0.1f * GameMath.Sin(MenuDefine.MenuTimer % 360), 22 + 0.1f * GameMath.Cos(MenuDefine.MenuTimer % 360), 1, 1, 255, 255, 100);
                    else
                        Particles.DisplayText("PLAY", 8, 22, 1, 1, 200, 200, 200);

                    if (Blitz3D.MouseY() > 540 * Player.GfxHeight / 600f && Blitz3D.MouseX() > 270 * Player.GfxWidth / 800f && Blitz3D.MouseX() < 370 * Player.GfxWidth / 800f)
                        Particles.DisplayText(">CANCEL<", 16 + 0.1f * GameMath.Sin(MenuDefine.MenuTimer % 360), 22 + 0.1f * GameMath.Cos(MenuDefine.MenuTimer % 360), 1, 1, 255, 255, 100);
                    else
                        Particles.DisplayText("CANCEL", 17, 22, 1, 1, 200, 200, 200);

                    if (Blitz3D.MouseY() > 540 * Player.GfxHeight / 600f && Blitz3D.MouseX() > 430 * Player.GfxWidth / 800f && Blitz3D.MouseX() < 530 * Player.GfxWidth / 800f)
                        Particles.DisplayText(">ARCHIVE<", 25.5f + 0.1f * GameMath.Sin(MenuDefine.MenuTimer % 360), 22 + 0.1f * GameMath.Cos(MenuDefine.MenuTimer % 360), 1, 1, 255, 255, 100);
                    else
                        Particles.DisplayText("ARCHIVE", 26.5f, 22, 1, 1, 200, 200, 200);

                    if (Blitz3D.MouseY() > 540 * Player.GfxHeight / 600f && Blitz3D.MouseX() > 590 * Player.GfxWidth / 800f && Blitz3D.MouseX() < 690 * Player.GfxWidth / 800f)
                        Particles.DisplayText(">DELETE<", 36.5f + 0.1f * GameMath.Sin(MenuDefine.MenuTimer % 360), 22 + 0.1f * GameMath.Cos(MenuDefine.MenuTimer % 360), 1, 1, 255, 255, 100);
                    else
                        Particles.DisplayText("DELETE", 37.5f, 22, 1, 1, 200, 200, 200);
                }
            }
            else
            {
                // With nothing selected the bottom row offers Sort Adventures in the All
                // Adventures zone, plus EXIT and REFRESH in the same zones as in the grids.
                string tmpName = "Sort Adventures";

                if (Blitz3D.MouseY() > 500 * Player.GfxHeight / 600f && Blitz3D.MouseY() < 530 * Player.GfxHeight / 600f && Blitz3D.MouseX() > 150 * Player.GfxWidth / 800f && Blitz3D.MouseX() < 660 * Player.GfxWidth / 800f)
                    Particles.DisplayText(">" + tmpName + "<", 24 - 0.5f * tmpName.Length + 0.1f * GameMath.Sin(MenuDefine.MenuTimer % 360), 20 + 0.1f * GameMath.Cos(MenuDefine.MenuTimer % 360), 1, 1, 255, 255, 100);
                else
                    Particles.DisplayText(tmpName, 25 - 0.5f * tmpName.Length, 20, 1, 1, 200, 200, 200);

                if (Blitz3D.MouseY() > 540 * Player.GfxHeight / 600f && Blitz3D.MouseX() > 350 * Player.GfxWidth / 800f && Blitz3D.MouseX() < 460 * Player.GfxWidth / 800f)
                    Particles.DisplayText(" >EXIT<", 21 + 0.1f * GameMath.Sin(MenuDefine.MenuTimer % 360), 22 + 0.1f * GameMath.Cos(MenuDefine.MenuTimer % 360), 1, 1, 255, 255, 100);
                else
                    Particles.DisplayText(" EXIT", 22, 22, 1, 1, 200, 200, 200);

                if (GlobalDefines.Widescreen)
                {
                    if (Blitz3D.MouseY() > 540 * Player.GfxHeight / 600f && Blitz3D.MouseX() > 660 * Player.GfxWidth / 800f && Blitz3D.MouseX() < 790 * Player.GfxWidth / 800f)
                        Particles.DisplayText(">REFRESH<", 47.5f + 0.1f * GameMath.Sin(MenuDefine.MenuTimer % 360), 22 + 0.1f * GameMath.Cos(MenuDefine.MenuTimer % 360), 1, 1, 255, 255, 100);
                    else
                        Particles.DisplayText("REFRESH", 48.5f, 22, 1, 1, 200, 200, 200);
                }
                else if (Blitz3D.MouseY() > 540 * Player.GfxHeight / 600f && Blitz3D.MouseX() > 660 * Player.GfxWidth / 800f && Blitz3D.MouseX() < 790 * Player.GfxWidth / 800f)
                    Particles.DisplayText(">REFRESH<", 40.5f + 0.1f * GameMath.Sin(MenuDefine.MenuTimer % 360), 22 + 0.1f * GameMath.Cos(MenuDefine.MenuTimer % 360), 1, 1, 255, 255, 100);
                else
                    Particles.DisplayText("REFRESH", 41.5f, 22, 1, 1, 200, 200, 200);
            }

            Player.Mouse1 = Blitz3D.MouseDown(1);
            Player.Mouse2 = Blitz3D.MouseDown(2);

            int MouseScroll = Blitz3D.MouseZSpeed();
            // ClickOverride set to 1 discards this frame's buttons and wheel, then resets itself
            // to 0, so it suppresses exactly one frame of input.
            if (MenuDefine.ClickOverride == 1)
            {
                Player.Mouse1 = false;
                Player.Mouse2 = false;
                MouseScroll = 0;
                MenuDefine.ClickOverride = 0;
            }
            bool tmpMouse = Player.Mouse1 || Player.Mouse2;

            if (tmpMouse || MouseScroll != 0)
            {
                if (Player.MouseGameMode == Player.MouseGameModes.Responsive)
                {
                    Player.MouseGameMode = Player.MouseGameModes.NonResponsive;

                    // Arrows move 15 rows (one screen) and each wheel step 3 rows; all four act
                    // only when the list is longer than 15, so a short list never scrolls.
                    if (Blitz3D.MouseX() > 750 * Player.GfxWidth / 800f && Blitz3D.MouseY() > 82 * Player.GfxHeight / 600f && Blitz3D.MouseY() < 142 * Player.GfxHeight / 600f && MenuDefine.NofSelectedUserAdventures > 15)
                    {
                        MenuDefine.CustomLevelListStart -= 15;
                        Sound.PlaySoundFXNow(130);
                    }

                    if (Blitz3D.MouseX() > 750 * Player.GfxWidth / 800f && Blitz3D.MouseY() > 422 * Player.GfxHeight / 600f && Blitz3D.MouseY() < 482 * Player.GfxHeight / 600f && MenuDefine.NofSelectedUserAdventures > 15)
                    {
                        MenuDefine.CustomLevelListStart += 15;
                        Sound.PlaySoundFXNow(130);
                    }

                    if (MouseScroll == -1 && MenuDefine.NofSelectedUserAdventures > 15)
                    {
                        MenuDefine.CustomLevelListStart += 3;
                        Sound.PlaySoundFXNow(130);
                    }

                    if (MouseScroll == 1 && MenuDefine.NofSelectedUserAdventures > 15)
                    {
                        MenuDefine.CustomLevelListStart -= 3;
                        Sound.PlaySoundFXNow(130);
                    }

                    if (tmpMouse)
                    {
                        // Each row maps to a list position with the same wrapping as the drawing
                        // code, so a click lands on the row the player sees.
                        for (int j = 0; j <= 14; j++)
                        {
                            i = j + MenuDefine.CustomLevelListStart;

                            if (MenuDefine.NofSelectedUserAdventures > 15)
                            {
                                if (i > MenuDefine.NofSelectedUserAdventures - 1)
                                    i -= MenuDefine.NofSelectedUserAdventures;

                                if (i < 0)
                                    i += MenuDefine.NofSelectedUserAdventures;
                            }

                            if (Blitz3D.MouseY() >= (90 + j * 26.5f) * Player.GfxHeight / 600 && Blitz3D.MouseY() < (90 + (j + 1) * 26.5f) * Player.GfxHeight / 600 && Blitz3D.MouseX() < 750 * Player.GfxWidth / 800f)
                            {
                                // The selection stores the level index held in the slot, not the
                                // row, so it stays valid while scrolling. The click sound plays
                                // even on an empty row, which selects nothing.
                                if (MenuDefine.SelectedUserAdventures[i + 1] != -1 && !string.IsNullOrEmpty(MenuDefine.CustomLevelListName[MenuDefine.SelectedUserAdventures[i + 1]]))
                                    MenuDefine.CustomLevelListSelected = MenuDefine.SelectedUserAdventures[i + 1];
                                Sound.PlaySoundFXNow(130);
                            }
                        }

                        // Buttons for the selected level. PLAY ends this screen and starts the
                        // level from its folder under Custom/Adventures; CANCEL goes back to -16.
                        if (MenuDefine.CustomLevelListSelected != -16)
                        {
                            if (Blitz3D.MouseY() > 540 * Player.GfxHeight / 600f && Blitz3D.MouseX() > 110 * Player.GfxWidth / 800f && Blitz3D.MouseX() < 210 * Player.GfxWidth / 800f)
                            {
                                Sound.PlaySoundFXNow(131);
                                EndCustomSelectMenu();
                                AdventuresCore.StartAdventure(GlobalDefines.GlobalDirName + "/Custom/Adventures/" + MenuDefine.CustomLevelListFileName[MenuDefine.CustomLevelListSelected], AdventuresCore.AdventureStates.CustomAdventure);
                            }

                            if (Blitz3D.MouseY() > 540 * Player.GfxHeight / 600f && Blitz3D.MouseX() > 270 * Player.GfxWidth / 800f && Blitz3D.MouseX() < 370 * Player.GfxWidth / 800f)
                            {
                                Sound.PlaySoundFXNow(132);
                                MenuDefine.CustomLevelListSelected = -16;
                            }

                            // ARCHIVE and DELETE save the list start into CustomAdventureStart
                            // before switching screens; OnInit reads that value back as the start.
                            if (Blitz3D.MouseY() > 540 * Player.GfxHeight / 600f && Blitz3D.MouseX() > 430 * Player.GfxWidth / 800f && Blitz3D.MouseX() < 530 * Player.GfxWidth / 800f)
                            {
                                Sound.PlaySoundFXNow(132);
                                MenuDefine.CustomAdventureStart = MenuDefine.CustomLevelListStart;
                                MenuManager.SetContent(new GuiCustomArchiveMenu());
                            }

                            if (Blitz3D.MouseY() > 540 * Player.GfxHeight / 600f && Blitz3D.MouseX() > 590 * Player.GfxWidth / 800f && Blitz3D.MouseX() < 690 * Player.GfxWidth / 800f)
                            {
                                Sound.PlaySoundFXNow(135);
                                MenuDefine.CustomAdventureStart = MenuDefine.CustomLevelListStart;
                                MenuManager.SetContent(new GuiCustomDeleteMenu());
                            }
                        }
                        else
                        {
                            // Sort Adventures clears both user and tag, so the next Update shows a
                            // grid again, and loads PreviousListPos into i for the page
                            // calculation at the end of this method.
                            if (Blitz3D.MouseY() > 500 * Player.GfxHeight / 600f && Blitz3D.MouseY() < 530 * Player.GfxHeight / 600f && Blitz3D.MouseX() > 150 * Player.GfxWidth / 800f && Blitz3D.MouseX() < 660 * Player.GfxWidth / 800f)
                            {
                                Sound.PlaySoundFXNow(132);
                                MenuDefine.SelectedUser = "";
                                MenuDefine.SelectedCustomTag = "";

                                i = MenuDefine.PreviousListPos;

                                // The progress pass for the grid being returned to is re-run; any
                                // menu type other than 0 or 1 leaves for the main menu instead.
                                if (MenuDefine.CustomSelectMenuType == 0)
                                    Menu.CheckUserProgress();
                                else if (MenuDefine.CustomSelectMenuType == 1)
                                    Menu.CheckCustomTagProgress();
                                else
                                {
                                    Menu.EndMenu();
                                    MenuManager.SetContent(new GuiMainMenu());
                                }

                                // The list is cleared to -1 up to its old count and the count set
                                // to 0, so the next pick starts from an empty list.
                                for (int j = 0; j <= MenuDefine.NofSelectedUserAdventures; j++) MenuDefine.SelectedUserAdventures[j] = -1;
                                MenuDefine.NofSelectedUserAdventures = 0;
                            }

                            if (Blitz3D.MouseY() > 540 * Player.GfxHeight / 600f && Blitz3D.MouseX() > 350 * Player.GfxWidth / 800f && Blitz3D.MouseX() < 460 * Player.GfxWidth / 800f)
                            {
                                Sound.PlaySoundFXNow(132);
                                EndCustomSelectMenu();
                                MenuManager.SetContent(new GuiMainMenu());
                            }

                            if (Blitz3D.MouseY() > 540 * Player.GfxHeight / 600f && Blitz3D.MouseX() > 660 * Player.GfxWidth / 800f && Blitz3D.MouseX() < 790 * Player.GfxWidth / 800f)
                            {
                                EndCustomSelectMenu();
                                MenuManager.SetContent(new GuiCustomSelectMenu());
                                Sound.PlaySoundFXNow(130);
                            }
                        }
                    }
                }
            }

            // Keeps the start within about one list length in each direction. With 20 entries, a
            // start of 25 becomes 5 and a start of -15 becomes 5.
            if (MenuDefine.CustomLevelListStart > MenuDefine.NofSelectedUserAdventures)
                MenuDefine.CustomLevelListStart -= MenuDefine.NofSelectedUserAdventures;

            if (MenuDefine.CustomLevelListStart < -14)
                MenuDefine.CustomLevelListStart += MenuDefine.NofSelectedUserAdventures;

            // When entered from Update or CustomArchiveSelectMenu, which call this while a user or
            // tag is set, these branches match on the frame the Sort button cleared them. They
            // rebuild the grid start from position i so the clicked entry's page is shown again.
            if (string.IsNullOrEmpty(MenuDefine.SelectedUser) && MenuDefine.CustomSelectMenuType == 0)
            {
                int j;
                if (GlobalDefines.Widescreen)
                    j = 60;
                else
                    j = 45;

                // k steps by page size until it passes i, then backs off one page; a nonzero
                // result gets 1 added to match the 1-based grid. On 4:3 with i = 50: 0 → 45 → 90,
                // start 45 + 1 = 46, the page showing entries 46 to 90. For i below 45 the start
                // is 0, which the grid turns into 1.
                int k = 0;
                while (k <= i)
                    k += j;

                MenuDefine.CustomLevelListStart = k - j;
                if (MenuDefine.CustomLevelListStart != 0)
                    MenuDefine.CustomLevelListStart++;
            }
            else if (string.IsNullOrEmpty(MenuDefine.SelectedCustomTag) && MenuDefine.CustomSelectMenuType == 1)
            {
                int j;
                if (GlobalDefines.Widescreen)
                    j = 60;
                else
                    j = 45;

                int k = 0;
                while (k <= i)
                    k += j;

                MenuDefine.CustomLevelListStart = k - j;

                if (MenuDefine.CustomLevelListStart != 0)
                    MenuDefine.CustomLevelListStart++;
            }
        }

        /// <summary>
        /// Called before this screen is replaced: it hides the backdrop entities 79 to 99 that
        /// OnInit showed and keeps the current start so the next OnInit reopens at that position.
        /// </summary>
        public void EndCustomSelectMenu()
        {
            for (int i = 79; i <= 99; i++) Blitz3D.HideEntity(MenuDefine.TitleMenuEntity[i]);
            MenuDefine.CustomAdventureStart = MenuDefine.CustomLevelListStart;
        }

        /// <summary>
        /// Escape works like EXIT without the sound. Leaving the mouse mode NonResponsive means
        /// that, under this class's logic, no click is handled until both buttons have been
        /// released.
        /// </summary>
        public override void OnEscape()
        {
            EndCustomSelectMenu();
            MenuManager.SetContent(new GuiMainMenu());
            Player.MouseGameMode = Player.MouseGameModes.NonResponsive;
        }
    }
}
