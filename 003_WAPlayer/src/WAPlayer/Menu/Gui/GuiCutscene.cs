/*
 * Plays a full-screen cutscene chosen by a scene number that is fixed at construction. OnInit
 * prepares shared menu state once. It may build the title backdrop, resets MenuTimer for some
 * scenes, closes an open rucksack, and switches AdventuresCore into the in-game menu mode after
 * saving the previous mode. OnUpdate then runs each frame. For scene 0 it animates the title
 * backdrop that matches the menu type. For every handled scene it hides the cursors and the dialog
 * background, counts frames in MenuDefine.DialogTimer and calls the WA1, WA2 or custom cutscene
 * routine for that scene and episode. All of this state lives in static MenuDefine and
 * AdventuresCore fields that the other menu screens also use.
 */
using BlitzEngine;
using WAPlayer.Adventures;
using QuaveRia;

namespace WAPlayer.Menu.Gui
{
    public class GuiCutscene : GuiBase
    {
        /// <summary>
        /// Scene index 0 to 3 selects both the setup in OnInit and the per-frame routine in
        /// OnUpdate; any other value makes OnUpdate do nothing except return true.
        /// </summary>
        private int _scene;
        public int Scene { get {return _scene; } }

        public GuiCutscene( int scene )
        {
            _scene = scene;
        }

        public override void OnInit()
        {
            // Only scene 0 prepares the title backdrop and entity 60; the other scenes leave them
            // as they are.
            if( _scene == 0 )
            {
                if( MenuDefine.menuType == Episodes.TurokMenu )
                {
                    // The plane is created lazily and kept in TitleMenuEntity[0], so it is built
                    // at most once and afterwards only shown again; the profile screens check and
                    // fill the same slot.
                    if( (BBPointer)MenuDefine.TitleMenuEntity[0] == null )	// plain background for new game sequence
                    {
                        MenuDefine.TitleMenuEntity[0] = Blitz3D.CreatePlane(1);
                        Blitz3D.PositionEntity( MenuDefine.TitleMenuEntity[0], 0, -75, 200 );
                        Blitz3D.RotateEntity( MenuDefine.TitleMenuEntity[0], -90, 0, 0 );
                        Blitz3D.TurnEntity( MenuDefine.TitleMenuEntity[0], 0, 180, 0 );

                        MenuDefine.TitleMenuTexture[0] = Content.MyLoadTexture("data/graphics/logos/starpapera.jpg", 1);
                        Blitz3D.ScaleTexture( MenuDefine.TitleMenuTexture[0], 70.0f, 70.0f );
                        Blitz3D.EntityTexture( MenuDefine.TitleMenuEntity[0], MenuDefine.TitleMenuTexture[0] );
                        // EntityFX 1 makes the plane full-bright, so its texture shows regardless
                        // of scene lighting.
                        Blitz3D.EntityFX( MenuDefine.TitleMenuEntity[0], 1 );
                    }

                    Blitz3D.ShowEntity( MenuDefine.TitleMenuEntity[0] );
                }

                Blitz3D.EntityAlpha( MenuDefine.TitleMenuEntity[60], 1 );

                // Entity 60 sits slightly lower for Turok3 (y 0.3) than for every other menu type
                // (y 0.35); OnUpdate later rocks it in place.
                if( MenuDefine.menuType == Episodes.Turok3 )
                {
                    Blitz3D.PositionEntity( MenuDefine.TitleMenuEntity[60], 0, 0.3f, 2 );
                }
                else
                {
                    Blitz3D.PositionEntity( MenuDefine.TitleMenuEntity[60], 0, 0.35f, 2 );
                }
            }

            // Both cursors are hidden as soon as the cutscene starts; OnUpdate hides them again on
            // every frame.
            Blitz3D.HideEntity( AdventuresCore.MouseCursor );
            Blitz3D.HideEntity( AdventuresCore.LevelCursor );

            // MenuTimer is reset only for WA2 scenes 0 and 2 and for scene 3 in any episode; scene
            // 1, and WA1 scenes 0 and 2, keep the running timer value.
            if( _scene == 0 && GlobalDefines.WAEpisode == Episodes.WA2 )
            {
                MenuDefine.MenuTimer = 0;
            }
            else if( _scene == 2 && GlobalDefines.WAEpisode == Episodes.WA2 )
            {
                MenuDefine.MenuTimer = 0;
                // WA2 scene 2 replaces AdventuresCore.Level with hub level 6 from the adventure
                // directory and creates it before the first update.
                AdventuresCore.Level = Level.LoadLevel(Player.AdvDirPath + "/Hub/6.wlv");
                AdventuresCore.Level.Create();
            }
            else if( _scene == 3 )
            {
                MenuDefine.MenuTimer = 0;
            }

            // The rucksack is closed and GameMode set to InGame before the mode is saved, so
            // OldGameMode records InGame rather than a rucksack state.
            if( AdventuresCore.GameMode == AdventuresCore.GameStates.RucksackOpen || AdventuresCore.GameMode == AdventuresCore.GameStates.RucksackSwap )
            {
                AdventuresCore.GameMode = AdventuresCore.GameStates.InGame;
                MenuIcons.CloseRucksack(8);
            }

            // The previous mode must be saved before switching to InGameMenus; swapping these two
            // lines would store InGameMenus and lose the original mode.
            AdventuresCore.OldGameMode = AdventuresCore.GameMode;
            AdventuresCore.GameMode = AdventuresCore.GameStates.InGameMenus;

            // Icon slot 9 is given size 1 and the help text "Close". DialogTimer restarts at 0, so
            // OnUpdate's first increment makes it 1.
            MenuDefine.IconSize[9] = 1;

            MenuDefine.DialogTimer = 0;
            MenuDefine.IconHelpText[9] = "Close";

            float extraWidth = 0;
            // rucksack dialog background plane
            Surface surface = Blitz3D.GetSurface(MenuDefine.DialogBackgroundEntity, 1);
            // The background plane's height grows with CurrentMenuNofItems (n): its top edge is at
            // 0.2 + 0.16n and its bottom at -0.16n, with a half-width of 2.2 plus extraWidth,
            // which is 0 here. With 5 items the corners span y from -0.8 to 1.0 and x from -2.2 to
            // 2.2, all at z 5; vertices 0 and 1 form the top edge and 2 and 3 the bottom.
            Blitz3D.VertexCoords(surface, 0, -2.2f - extraWidth, 0.2f + 0.16f * MenuDefine.CurrentMenuNofItems, 5);
            Blitz3D.VertexCoords(surface, 1, 2.2f + extraWidth, 0.2f + 0.16f * MenuDefine.CurrentMenuNofItems, 5);
            Blitz3D.VertexCoords(surface, 2, -2.2f - extraWidth, -0.16f * MenuDefine.CurrentMenuNofItems, 5);
            Blitz3D.VertexCoords(surface, 3, 2.2f + extraWidth, -0.16f * MenuDefine.CurrentMenuNofItems, 5);
            MenuDefine.DialogBackgroundSize = 70;
        }

        /// <summary>
        /// Called once per frame and always returns true. Scene 0 first animates the backdrop for
        /// Turok3, WAUT or WAUCT (other menu types get no animation) and then does the same shared
        /// work as the other scenes.
        /// </summary>
        public override bool OnUpdate()
        {
            if( _scene == 0 )
            {
                if( MenuDefine.menuType == Episodes.Turok3 )
                {
                    // Entities 1 and 2 are made opaque and entity 1 is turned, but both are hidden
                    // again within the same frame.
                    Blitz3D.EntityAlpha( MenuDefine.TitleMenuEntity[1], 1 );
                    Blitz3D.EntityAlpha( MenuDefine.TitleMenuEntity[2], 1 );

                    Blitz3D.TurnEntity( MenuDefine.TitleMenuEntity[1], 0, 0.04f, 0 );

                    Blitz3D.TurnEntity( MenuDefine.TitleMenuEntity[79], 0, 0, 0.006f );

                    Blitz3D.HideEntity( MenuDefine.TitleMenuEntity[1] );
                    Blitz3D.HideEntity( MenuDefine.TitleMenuEntity[2] );

                    // position clouds and stars
                    for( int z = 81; z <= 99; z++ )
                    {
                        // Each of the 19 slots 81 to 99 drifts down and left by an amount
                        // proportional to its index, so higher slots fall faster: slot 81 moves by
                        // (-0.0081, -0.0162) per frame and slot 99 by (-0.0099, -0.0198).
                        Blitz3D.TranslateEntity( MenuDefine.TitleMenuEntity[z], -(z / 10000.0f), -(z * 2.0f / 10000.0f), 0 );

                        // Below y -12 the entity is freed and its slot refilled with a new
                        // StarMesh copy, placed at y 65, z 145 with a random x from -60 to 90 and
                        // a random scale from 0.8 to 1. The slot must take the new handle because
                        // the freed one is no longer usable.
                        if( Blitz3D.EntityY( MenuDefine.TitleMenuEntity[z] ) < -12 )
                        {
                            Blitz3D.FreeEntity( MenuDefine.TitleMenuEntity[z] );
                            MenuDefine.TitleMenuEntity[z] = Blitz3D.CopyEntity( GlobalGraphicsDefine.StarMesh );
                            Blitz3D.RotateEntity( MenuDefine.TitleMenuEntity[z], -90, 0, 0 );
                            float scale = GameMath.Rnd(0.8f, 1);
                            Blitz3D.ScaleEntity( MenuDefine.TitleMenuEntity[z], scale, scale, scale );

                            Blitz3D.EntityFX( MenuDefine.TitleMenuEntity[z], 1 );

                            Blitz3D.PositionEntity( MenuDefine.TitleMenuEntity[z], GameMath.Rnd( -60.0f, 90.0f ), 65, 145 );
                        }

                        Blitz3D.TurnEntity( MenuDefine.TitleMenuEntity[z], 0, 0.5f, 0 );
                    }
                    // RotateEntity sets an absolute orientation before TurnEntity adds the swing,
                    // so entity 60 rocks by at most 5 either way instead of accumulating rotation
                    // over frames.
                    Blitz3D.RotateEntity( MenuDefine.TitleMenuEntity[60], -90, 0, 0 );
                    Blitz3D.TurnEntity( MenuDefine.TitleMenuEntity[60], 0 , 5 * GameMath.Sin( MenuDefine.MenuTimer % 360 ), 0 );
                }
                else if( MenuDefine.menuType == Episodes.WAUT )
                {
                    // Entity 79 circles around (30, -10, 10): x swings by ±2 driven by
                    // MenuTimer/3, and z swings by ±6 driven by MenuTime/10.
                    Blitz3D.PositionEntity( MenuDefine.TitleMenuEntity[79], 30 + 2 * GameMath.Sin( MenuDefine.MenuTimer / 3 % 360 ), -10, 10 + 6 * GameMath.Cos( (MenuDefine.MenuTime / 10) % 360 ) );

                    // position clouds and stars
                    for( int z = 81; z <= 99; z++ )
                    {
                        // This is the same drift-and-respawn loop as in the Turok3 branch, with
                        // identical speeds and respawn area.
                        Blitz3D.TranslateEntity( MenuDefine.TitleMenuEntity[z], -(z / 10000.0f), -(z * 2.0f / 10000.0f), 0 );

                        if( Blitz3D.EntityY( MenuDefine.TitleMenuEntity[z] ) < -12 )
                        {
                            Blitz3D.FreeEntity( MenuDefine.TitleMenuEntity[z] );
                            MenuDefine.TitleMenuEntity[z] = Blitz3D.CopyEntity( GlobalGraphicsDefine.StarMesh );
                            Blitz3D.RotateEntity( MenuDefine.TitleMenuEntity[z], -90, 0, 0 );
                            float scale = GameMath.Rnd( 0.8f, 1 );
                            Blitz3D.ScaleEntity( MenuDefine.TitleMenuEntity[z], scale, scale, scale );

                            Blitz3D.EntityFX( MenuDefine.TitleMenuEntity[z], 1 );
                            Blitz3D.PositionEntity( MenuDefine.TitleMenuEntity[z], GameMath.Rnd( -60.0f, 90.0f ), 65, 145 );
                        }

                        Blitz3D.TurnEntity( MenuDefine.TitleMenuEntity[z], 0, 0.5f, 0 );
                    }

                    Blitz3D.RotateEntity( MenuDefine.TitleMenuEntity[60], -90, 0, 0 );
                    Blitz3D.TurnEntity( MenuDefine.TitleMenuEntity[60], 0, 5 * GameMath.Sin( MenuDefine.MenuTimer % 360 ), 0 );
                }
                else if( MenuDefine.menuType == Episodes.WAUCT )
                {
                    // The texture scrolls vertically and its offset repeats every 3600 ticks;
                    // MenuTimer 900 gives an offset of -0.25.
                    Blitz3D.PositionTexture( MenuDefine.TitleMenuTexture[79], 0, -(MenuDefine.MenuTimer % 3600) / 3600.0f );
                    
                    // star movement
                    for (int z = 81; z <= 99; z++)
                    {
                        // Stars move toward the viewer along z by index/200 per frame: 0.405 for
                        // slot 81 and 0.495 for slot 99.
                        Blitz3D.TranslateEntity( MenuDefine.TitleMenuEntity[z], 0, 0, -(z / 200.0f) );

                        // Stars nearer than z 1 or farther than z 170 are made fully transparent.
                        if( Blitz3D.EntityZ( MenuDefine.TitleMenuEntity[z] ) < 1 || Blitz3D.EntityZ( MenuDefine.TitleMenuEntity[z] ) > 170 )
                            Blitz3D.EntityAlpha( MenuDefine.TitleMenuEntity[z], 0 );

                        // Once a star passes z 0.1 it jumps back to z 175 at a random x from -50
                        // to 50 and y from -10 to 50.
                        if( Blitz3D.EntityZ( MenuDefine.TitleMenuEntity[z] ) < 0.1f )
                            Blitz3D.PositionEntity( MenuDefine.TitleMenuEntity[z], GameMath.Rnd( -50.0f, 50.0f ), GameMath.Rnd( -10.0f, 50.0f ), 175 );

                        Blitz3D.TurnEntity( MenuDefine.TitleMenuEntity[z], 0, 0.5f, 0 );
                    }

                    // Entity 78 tumbles slowly on all three axes every frame.
                    Blitz3D.TurnEntity( MenuDefine.TitleMenuEntity[78], 0.1f, -0.15f, 0.02f );

                    Blitz3D.RotateEntity( MenuDefine.TitleMenuEntity[60], -90, 0, 0 );
                    Blitz3D.TurnEntity( MenuDefine.TitleMenuEntity[60], 0, 5 * GameMath.Sin( MenuDefine.MenuTimer % 360 ), 0 );
                }

                // The cursors and the dialog background are hidden on every frame of every scene,
                // not only in OnInit, and MouseCursorVisible is kept false alongside them.
                Blitz3D.HideEntity( AdventuresCore.MouseCursor );
                AdventuresCore.MouseCursorVisible = false;
			    Blitz3D.HideEntity( AdventuresCore.LevelCursor );
			    Blitz3D.HideEntity( MenuDefine.DialogBackgroundEntity );

                // DialogTimer counts the frames since OnInit. It is incremented before the
                // cutscene routine runs, so that routine sees 1 on the first frame.
                MenuDefine.DialogTimer += 1;

                // Any episode other than WA1, not only WA2, uses the WA2 cutscene routines.
                if( GlobalDefines.WAEpisode == Episodes.WA1 )
                {
                    MenuWA1Cutscenes.WA1StartNewGameEffect();
                }
                else
                {
                    MenuWA2Cutscenes.UpdateCutscene1();
                }
            }
            else if( _scene == 1 )
            {
                Blitz3D.HideEntity( AdventuresCore.MouseCursor );
                AdventuresCore.MouseCursorVisible = false;
                Blitz3D.HideEntity( AdventuresCore.LevelCursor );
                Blitz3D.HideEntity( MenuDefine.DialogBackgroundEntity );

                MenuDefine.DialogTimer += 1;

                if( GlobalDefines.WAEpisode == Episodes.WA1 )
                {
                    MenuWA1Cutscenes.WA1UpdateCutscene2();
                }
                else
                {
                    MenuWA2Cutscenes.UpdateCutscene2();
                }
            }
            else if( _scene == 2 )
            {
                Blitz3D.HideEntity( AdventuresCore.MouseCursor );
                AdventuresCore.MouseCursorVisible = false;
                Blitz3D.HideEntity( AdventuresCore.LevelCursor );
                Blitz3D.HideEntity( MenuDefine.DialogBackgroundEntity );

                MenuDefine.DialogTimer += 1;

                if( GlobalDefines.WAEpisode == Episodes.WA1 )
                {
                    MenuWA1Cutscenes.WA1UpdateCutscene3();
                }
                else
                {
                    MenuWA2Cutscenes.UpdateCutscene3();
                }
            }
            else if( _scene == 3 )
            {
                Blitz3D.HideEntity( AdventuresCore.MouseCursor );
                AdventuresCore.MouseCursorVisible = false;
                Blitz3D.HideEntity( AdventuresCore.LevelCursor );
                Blitz3D.HideEntity( MenuDefine.DialogBackgroundEntity );

                MenuDefine.DialogTimer += 1;

                // Scene 3 ignores the episode and always runs the custom cutscene routine.
                MenuCustomCutscenes.UpdateCustomCutscene();
            }

            return true;
        }
    }
}
