/*
 * Asks for confirmation before deleting the player profile named in MenuDefine.Profile2BDeleted.
 * OnInit builds the same title backdrop as the other profile screens and writes the profile name
 * into the header. OnClick either deletes the profile folder and falls back to the "Default"
 * player, or restores the names saved in AdventuresCore.OldPlayerName and OldPlayerCharacterName.
 * Escape behaves like the "No" answer but plays no sound. Every exit path ends the menu and
 * returns to GuiMainMenu.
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
    public class GuiDeleteProfileWarn : GuiScreen
    {
        /// <summary>
        /// Line indices matter: OnInit overwrites index 0, and OnClick reacts to index 3 ("Yes")
        /// and index 4 ("No").
        /// </summary>
        public override List<string> GetMenuText()
        {
            return new List<string>
            {
                "Delete Player Profile",
                "Are You Sure?",
                "-------------",
                "Yes, Please",
                "No, Thanks!"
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

            // The generic header at index 0 is replaced with the name of the profile being
            // deleted.
            MenuText[0] = "Delete: " + MenuDefine.Profile2BDeleted;

            MenuActive[0] = 3;
            MenuActive[1] = 3;
            MenuActive[2] = 3;
        }

        public override void OnClick(int currentMenuLine)
        {
            switch (currentMenuLine)
            {
                case 3:
                    // The profile folder is deleted recursively with all its contents. This runs
                    // before EndMenu, so if Directory.Delete throws, for example because the
                    // folder is missing, none of the resets below happen.
                    Directory.Delete(GlobalDefines.GlobalDirName + "/Player Profiles/" + MenuDefine.Profile2BDeleted, true);
                    Menu.EndMenu();
                    Sound.PlaySoundFXNow(130);
                    // After deletion the active player becomes "Default" with character "Stinky",
                    // whether or not the deleted profile was the active one.
                    AdventuresCore.PlayerName = "Default";
                    AdventuresCore.PlayerCharacterName = "Stinky";
                    // A Default player is created only when its folder is absent; an existing
                    // Default profile keeps its own settings.
                    if (!Directory.Exists(GlobalDefines.GlobalDirName + "/Player Profiles/Default"))
                    {
                        // Stinky's looks, as GuiSelectCharacter gives them
                        AdventuresCore.PlayerTextureBody = 1;
                        AdventuresCore.PlayerAcc1 = 1;
                        AdventuresCore.PlayerTexAcc1 = 1;
                        AdventuresCore.PlayerAcc2 = 0;
                        AdventuresCore.PlayerTexAcc2 = 0;
                        AdventuresCore.PlayerSizeX = AdventuresCore.PlayerSizeY = AdventuresCore.PlayerSizeZ = 0.035f;
                        AdventuresCore.PlayerVoice = 1;
                        AdventuresCore.CreateNewPlayer();
                    }
                    MenuManager.SetContent(new GuiMainMenu());
                    break;

                case 4:
                    Menu.EndMenu();
                    Sound.PlaySoundFXNow(130);
                    // "No" restores the names saved before the profile menus were entered, so the
                    // active player is unchanged.
                    AdventuresCore.PlayerName = AdventuresCore.OldPlayerName;
                    AdventuresCore.PlayerCharacterName = AdventuresCore.OldPlayerCharacterName;
                    MenuManager.SetContent(new GuiMainMenu());
                    break;
            }
        }

        public override void OnEscape()
        {
            // Escape does the same as "No" but plays no sound.
            Menu.EndMenu();
            AdventuresCore.PlayerName = AdventuresCore.OldPlayerName;
            AdventuresCore.PlayerCharacterName = AdventuresCore.OldPlayerCharacterName;
            MenuManager.SetContent(new GuiMainMenu());
        }
    }
}
