/*
 * Lets the player type a new profile name, then moves on to character selection. MenuText[2] is
 * the edit field. It always holds the typed name followed by one cursor character, '_' or ' ';
 * OnUpdate swaps that character to make it blink, and every reader strips it off before using the
 * name. Each frame OnUpdate animates the title backdrop, reads one key and edits the field. Enter
 * and the OK line both check the name: an existing profile name goes to GuiProfileNameWarn and a
 * new one to GuiSelectCharacter. Cancel returns to GuiSelectProfile and Escape to GuiMainMenu.
 */
using BlitzEngine;
using Sound = WAPlayer.Core.Sound;
using WAPlayer.Adventures;
using WAPlayer.Core;
using QuaveRia;
using System.Collections.Generic;
using System.IO;

namespace WAPlayer.Menu.Gui
{
    public class GuiEnterProfile : GuiScreen
    {
        /// <summary>
        /// Index 2 is the edit field, index 4 is OK and index 5 is Cancel; OnUpdate and OnClick
        /// rely on these positions.
        /// </summary>
        public override List<string> GetMenuText()
        {
            return new List<string>
            {
                "Please Enter Your Name:",
                "",
                "",
                "",
                "OK",
                "Cancel"
            };
        }

		public override void OnInit()
        {
            if( MenuDefine.menuType == Episodes.TurokMenu )
            {
                if((BBPointer)MenuDefine.TitleMenuEntity[0] == null) // plain background for new game sequence
                {
                    MenuDefine.TitleMenuEntity[0] = Blitz3D.CreatePlane(1);
                    Blitz3D.PositionEntity( MenuDefine.TitleMenuEntity[0], 0, -75, 200 );
                    Blitz3D.RotateEntity( MenuDefine.TitleMenuEntity[0], -90, 0, 0 );
                    Blitz3D.TurnEntity( MenuDefine.TitleMenuEntity[0], 0, 180, 0 );

                    MenuDefine.TitleMenuTexture[0] = Content.MyLoadTexture("data/graphics/logos/starpapera.jpg", 1);
                    Blitz3D.ScaleTexture( MenuDefine.TitleMenuTexture[0], 70.0f, 70.0f );
                    Blitz3D.EntityTexture( MenuDefine.TitleMenuEntity[0], MenuDefine.TitleMenuTexture[0] );
                    Blitz3D.EntityFX( MenuDefine.TitleMenuEntity[0], 1 );
                }

                Blitz3D.ShowEntity( MenuDefine.TitleMenuEntity[0] );
            }

            Blitz3D.EntityAlpha( MenuDefine.TitleMenuEntity[60], 1 );

            if( MenuDefine.menuType == Episodes.Turok3 )
            {
                Blitz3D.PositionEntity( MenuDefine.TitleMenuEntity[60], 0, 0.3f, 2 );
            }
            else
            {
                Blitz3D.PositionEntity( MenuDefine.TitleMenuEntity[60], 0, 0.35f, 2 );
            }

            // set default values
            MenuActive[0] = 3;
            // The header and the edit line get MenuActive 3. The field starts as just the cursor,
            // which stands for an empty name.
            MenuActive[2] = 3;
            MenuText[2] = "_";
		}

        public override bool OnUpdate()
        {
            // Unlike the cutscene screen, this screen shows the mouse cursor and marks it visible
            // on every frame.
            Blitz3D.ShowEntity( AdventuresCore.MouseCursor );
            AdventuresCore.MouseCursorVisible = true;

            // The backdrop animation matches the cutscene screen's scene 0. These are separate
            // ifs, but menuType can equal at most one of the three episodes, so at most one branch
            // runs.
            if( MenuDefine.menuType == Episodes.Turok3 )
            {
                Blitz3D.EntityAlpha( MenuDefine.TitleMenuEntity[1], 1 );
                Blitz3D.EntityAlpha( MenuDefine.TitleMenuEntity[2], 1 );

                Blitz3D.TurnEntity( MenuDefine.TitleMenuEntity[1], 0, 0.04f, 0 );

                Blitz3D.TurnEntity( MenuDefine.TitleMenuEntity[79], 0, 0, 0.006f );

                Blitz3D.HideEntity( MenuDefine.TitleMenuEntity[1] );
                Blitz3D.HideEntity( MenuDefine.TitleMenuEntity[2] );

                // position clouds and stars
                for( int z = 81; z <= 99; z++ )
                {
                    Blitz3D.TranslateEntity( MenuDefine.TitleMenuEntity[z], -(z / 10000.0f), -(z * 2.0f / 10000.0f), 0 );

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
                Blitz3D.RotateEntity( MenuDefine.TitleMenuEntity[60], -90, 0, 0 );
                Blitz3D.TurnEntity( MenuDefine.TitleMenuEntity[60], 0 , 5 * GameMath.Sin( MenuDefine.MenuTimer % 360 ), 0 );
            }
            // The WAUT backdrop moves entity 79 around (30, -10, 10) and recycles stars exactly as
            // the Turok3 branch does.
            if( MenuDefine.menuType == Episodes.WAUT )
            {

                Blitz3D.PositionEntity( MenuDefine.TitleMenuEntity[79], 30 + 2 * GameMath.Sin( MenuDefine.MenuTimer / 3 % 360 ), -10, 10 + 6 * GameMath.Cos( (MenuDefine.MenuTime / 10) % 360 ) );

                // position clouds and stars
                for (int z = 81; z <= 99; z++)
                {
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
            if( MenuDefine.menuType == Episodes.WAUCT )
            {
                // The WAUCT backdrop scrolls texture 79 over a 3600-tick cycle and flies stars
                // toward the viewer, respawning each at z 175.
                Blitz3D.PositionTexture( MenuDefine.TitleMenuTexture[79], 0, -(MenuDefine.MenuTimer % 3600) / 3600.0f );

                // star movement
                for (int z = 81; z <= 99; z++)
                    {
                    Blitz3D.TranslateEntity( MenuDefine.TitleMenuEntity[z], 0, 0, -(z / 200.0f) );

                    if( Blitz3D.EntityZ( MenuDefine.TitleMenuEntity[z] ) < 1 || Blitz3D.EntityZ( MenuDefine.TitleMenuEntity[z] ) > 170 )
                        Blitz3D.EntityAlpha( MenuDefine.TitleMenuEntity[z], 0 );

                    if( Blitz3D.EntityZ( MenuDefine.TitleMenuEntity[z] ) < 0.1f )
                        Blitz3D.PositionEntity( MenuDefine.TitleMenuEntity[z], GameMath.Rnd( -50.0f, 50.0f ), GameMath.Rnd( -10.0f, 50.0f ), 175 );

                    Blitz3D.TurnEntity( MenuDefine.TitleMenuEntity[z], 0, 0.5f, 0 );
                    }

                Blitz3D.TurnEntity( MenuDefine.TitleMenuEntity[78], 0.1f, -0.15f, 0.02f );

                Blitz3D.RotateEntity( MenuDefine.TitleMenuEntity[60], -90, 0, 0 );
                Blitz3D.TurnEntity( MenuDefine.TitleMenuEntity[60], 0, 5 * GameMath.Sin( MenuDefine.MenuTimer % 360 ), 0 );
            }

            // cursor
            if( MenuDefine.MenuTimer % 60 < 30 )
            {
                // The cursor blinks over a 60-tick period, showing a space for the first 30 ticks
                // and '_' for the rest; MenuTimer 75 gives 15, so a space. Replacing the last
                // character works only because every edit leaves at least the cursor in the field.
                MenuText[2] = MenuText[2].Substring(0, MenuText[2].Length-1 ) + " ";
            }
            else
            {
                MenuText[2] = MenuText[2].Substring(0, MenuText[2].Length - 1) + "_";
            }	

			// ENTER PROFILE NAME
	        int MKey= Blitz3D.GetKey();
	        // Blitz3D GetKey returns the ASCII code of a key pressed since the last call, or 0 if
	        // none, so at most one character is handled per frame. Code 13 is Enter.
	        if( MKey == 13 )
	        {
                // The cursor is dropped and surrounding spaces are trimmed, so an all-space name
                // becomes empty and Enter is ignored. OnClick's OK case repeats this logic, so the
                // two must be changed together.
                AdventuresCore.PlayerName = MenuText[2].Substring( 0, MenuText[2].Length-1 ).Trim();
                if( !string.IsNullOrEmpty(AdventuresCore.PlayerName ) )
                {
                    // An existing profile name leads to the warning screen; no folder is created
                    // on this screen in either case.
                    if( Directory.Exists( GlobalDefines.GlobalDirName + "/Player Profiles/" + AdventuresCore.PlayerName ) )
                    {
                        // -> dont create folder
                        Menu.EndMenu();
                        MenuManager.SetContent( new GuiProfileNameWarn() );
                    }
                    else
                    {
                        Menu.EndMenu();
                        Sound.PlaySoundFXNow(131);
                        MenuManager.SetContent( new GuiSelectCharacter() );
                    }
                }
            }
	        else if( MKey == 8 )
	        {
                // Backspace (8) removes the last name character along with the cursor and appends
                // a new '_': "AB_" becomes "A_", and "A_" or "_" resets to "_".
                if (MenuText[2].Length > 2)
                {
                    MenuText[2] = MenuText[2].Substring(0, MenuText[2].Length - 2) + "_";
                }
                else
                {
                    MenuText[2] = "_";
                }
	        }
	        else if( (MKey >= 65 && MKey <= 90) || (MKey >= 97 && MKey <= 122) || (MKey >= 48 && MKey <= 57 ) || MKey == 32 )
	        {
                // Only A to Z, a to z, 0 to 9 and space are accepted. The length limit of 21
                // includes the cursor, so a name holds at most 20 characters; at 20 characters
                // plus the cursor, further keys are ignored.
                if( MenuText[2].Length < 21 )
                {
                    // The new character goes between the name and a fresh '_', replacing whichever
                    // cursor character was showing.
                    MenuText[2] = MenuText[2].Substring(0, MenuText[2].Length - 1) + (char)MKey + "_";
                }
	        }

            return true;
        }

        public override void OnClick(int currentMenuLine)
        {
            switch (currentMenuLine)
            {
                case 4:
                    // The OK line repeats the Enter handling from OnUpdate: it strips the cursor,
                    // trims, ignores an empty name and routes on whether the profile folder
                    // exists.
                    AdventuresCore.PlayerName = MenuText[2].Substring(0, MenuText[2].Length - 1).Trim();
                    if( !string.IsNullOrEmpty(AdventuresCore.PlayerName) )
                    {
                        if (Directory.Exists(GlobalDefines.GlobalDirName + "/Player Profiles/" + AdventuresCore.PlayerName))
                        {
                            // -> dont create folder
                            Menu.EndMenu();
                            MenuManager.SetContent(new GuiProfileNameWarn());
                        }
                        else
                        {
                            Menu.EndMenu();
                            Sound.PlaySoundFXNow(131);
                            MenuManager.SetContent(new GuiSelectCharacter());
                        }
                    }
                    break;

                // Cancel returns to the profile list with sound 130 and leaves PlayerName
                // unchanged.
                case 5: // back
                    Menu.EndMenu();
                    Sound.PlaySoundFXNow(130);
                    MenuManager.SetContent(new GuiSelectProfile());
                    break;
            }
        }

        public override void OnEscape()
        {
            // Escape leaves only when both saved names are non-empty, restoring them and returning
            // to the main menu; otherwise Escape does nothing and the player must use OK or
            // Cancel.
            if ( !string.IsNullOrEmpty(AdventuresCore.OldPlayerName) &&
                !string.IsNullOrEmpty(AdventuresCore.OldPlayerCharacterName) )
            {
                AdventuresCore.PlayerName = AdventuresCore.OldPlayerName;
                AdventuresCore.PlayerCharacterName = AdventuresCore.OldPlayerCharacterName;
                Menu.EndMenu();
                MenuManager.SetContent(new GuiMainMenu());
            }
        }
    }
}
