/*
 * Lists up to eight player profile folders from the "Player Profiles" directory and leads on to
 * creating, deleting or loading a profile. OnInit sets up the title scenery for the current
 * episode. It moves the active player and character names into the Old fields and blanks them,
 * then fills menu slots 1–8 from the directory. OnUpdate animates the backdrop every frame.
 * OnClick reads the chosen profile's player file to choose between character selection and the
 * main menu. PostDraw sends Backspace/Delete to a confirmation screen, and OnEscape restores the
 * stashed names.
 */
using System.Collections.Generic;
using System.IO;
using BlitzEngine;
using Sound = WAPlayer.Core.Sound;
using WAPlayer.Adventures;
using WAPlayer.Core;
using QuaveRia;
using Keys = BlitzEngine.Enums.Keys;

namespace WAPlayer.Menu.Gui
{
    public class GuiSelectProfile : GuiScreen
    {
        /// <summary>
        /// Index 0 is the heading, indices 1–8 are blank slots that OnInit fills with folder names,
        /// and index 9 is the create entry, which OnInit rewrites depending on how many profiles it
        /// finds.
        /// </summary>
        public override List<string> GetMenuText()
        {
            return new List<string>
            {
                "Select Player Profile:",
                "",
                "",
                "",
                "",
                "",
                "",
                "",
                "",
                "Create New Profile"
            };
        }

        public override void OnInit()
        {
            // Every episode except WA3DClassic makes title entities 78–99 fully opaque; WA3DAstro
            // then sets entity 79 to half alpha.
            if (MenuDefine.menuType != Episodes.WA3DClassic)
            {
                for (int i = 78; i <= 99; ++i)
                {
                    Blitz3D.EntityAlpha(MenuDefine.TitleMenuEntity[i], 1);
                }
                if (MenuDefine.menuType == Episodes.WA3DAstro)
                {
                    Blitz3D.EntityAlpha(MenuDefine.TitleMenuEntity[79], 0.5f);
                }
            }
            else
            {
                if (MenuDefine.menuType == Episodes.WA3DClassic)
                {
                    // The classic backdrop plane is built only once and kept in slot 0, so later
                    // visits skip creation and only call ShowEntity on it.
                    if (MenuDefine.TitleMenuEntity[0] == null)
                    {
                        MenuDefine.TitleMenuEntity[0] = Blitz3D.CreatePlane(1);
                        Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[0], 0, -75, 200);
                        Blitz3D.RotateEntity(MenuDefine.TitleMenuEntity[0], -90, 0, 0);
                        Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[0], 0, 180, 0);
                        MenuDefine.TitleMenuTexture[0] = Content.MyLoadTexture(@"data/graphics/logos/starpapera.jpg", 1);
                        Blitz3D.ScaleTexture(MenuDefine.TitleMenuTexture[0], 70, 70);
                        Blitz3D.EntityTexture(MenuDefine.TitleMenuEntity[0], MenuDefine.TitleMenuTexture[0]);
                        // In Blitz3D, EntityFX 1 makes the plane full-bright, so scene lighting
                        // does not darken the texture.
                        Blitz3D.EntityFX(MenuDefine.TitleMenuEntity[0], 1);
                    }

                    Blitz3D.ShowEntity(MenuDefine.TitleMenuEntity[0]);
                }
            }

            // Entity 60 is made opaque and placed at height 0.3 for Other and 0.35 for every other
            // episode.
            Blitz3D.EntityAlpha(MenuDefine.TitleMenuEntity[60], 1);
            if (MenuDefine.menuType == Episodes.Other)
            {
                Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[60], 0, 0.3f, 2);
            }
            else
            {
                Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[60], 0, 0.35f, 2);
            }

            // The current names are stashed only when a player name is set, so an empty name never
            // overwrites an earlier stash that OnEscape relies on.
            if (!string.IsNullOrEmpty(AdventuresCore.PlayerName))
            {
                AdventuresCore.OldPlayerName    = AdventuresCore.PlayerName;
                AdventuresCore.OldPlayerCharacterName = AdventuresCore.PlayerCharacterName;
                AdventuresCore.PlayerName           = "";
                AdventuresCore.PlayerCharacterName  = "";
            }

            MenuActive[0] = (int)MenuType.GreenBox;
            // Slots 1–8 are cleared first so names from an earlier visit, or from a profile
            // deleted since, do not linger.
            for (int i = 1; i <= 8; ++i)
            {
                MenuText[i] = "";
            }

            // ind is the next free slot. Example: three folders fill slots 1–3 and leave ind at 4.
            // The loop stops after the eighth folder, so ind == 9 means every slot is full and any
            // further folders are not listed.
            int ind = 1;
            foreach (string file in Directory.EnumerateDirectories(GlobalDefines.GlobalDirName + "/Player Profiles"))
            {
                MenuText[ind] = Path.GetFileName(file);
                ind += 1;
                if (ind == 9)
                {
                    break;
                }
            }

            // With eight profiles listed, slot 9 is blanked and given the GreenBox type like the
            // heading, in place of the create entry.
            if (ind == 9)
            {
                MenuText[9] = "";
                MenuActive[9] = (int)MenuType.GreenBox;
            }
            else
            {
                MenuText[9] = "Create New Profile";
                MenuActive[9] = (int)MenuType.Line;
            }

            // ind still at 1 means no profile folders exist, so the screen goes straight to
            // profile entry.
            if (ind == 1)
            {
                MenuManager.SetContent(new GuiEnterProfile());
            }
        }

        public override bool OnUpdate()
        {
            Blitz3D.ShowEntity(AdventuresCore.MouseCursor);
            AdventuresCore.MouseCursorVisible = true;
            // For Other, entities 1 and 2 are set opaque and turned, then hidden in the same
            // frame.
            if (MenuDefine.menuType == Episodes.Other)
            {
                Blitz3D.EntityAlpha(MenuDefine.TitleMenuEntity[1], 1);
                Blitz3D.EntityAlpha(MenuDefine.TitleMenuEntity[2], 1);
                Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[1], 0, 0.04f, 0);
                Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[79], 0, 0, 0.006f);
                Blitz3D.HideEntity(MenuDefine.TitleMenuEntity[1]);
                Blitz3D.HideEntity(MenuDefine.TitleMenuEntity[2]);
                
                for (int i = 81; i <= 99; ++i)
                {
                    // Stars 81–99 drift down and left at a speed that grows with their index.
                    // Example: star 90 moves -0.009 in x and -0.018 in y per frame.
                    Blitz3D.TranslateEntity(MenuDefine.TitleMenuEntity[i], -i / 10000f, -i * 2 / 10000f, 0);
                    if (Blitz3D.EntityY(MenuDefine.TitleMenuEntity[i]) < -12)
                    {
                        // A star below y = -12 is freed and replaced by a new copy of StarMesh.
                        // The copy gets a random scale of 0.8–1 and a random x of -60 to 90, and
                        // starts at y 65, z 145.
                        Blitz3D.FreeEntity(MenuDefine.TitleMenuEntity[i]);
                        MenuDefine.TitleMenuEntity[i] = Blitz3D.CopyEntity(GlobalGraphicsDefine.StarMesh);
                        Blitz3D.RotateEntity(MenuDefine.TitleMenuEntity[i], -90, 0, 0);
                        float scale = GameMath.Rnd(0.8f, 1f);
                        Blitz3D.ScaleEntity(MenuDefine.TitleMenuEntity[i], scale, scale, scale);
                        Blitz3D.EntityFX(MenuDefine.TitleMenuEntity[i], 1);
                        Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[i], GameMath.Rnd(-60f, 90f), 65, 145);
                    }

                    Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[i], 0, 0.5f, 0);
                }

                // RotateEntity resets entity 60 before the turn, so its rocking angle is 5·Sin of
                // MenuTimer mod 360 each frame rather than a sum that builds up.
                Blitz3D.RotateEntity(MenuDefine.TitleMenuEntity[60], -90, 0, 0);
                Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[60], 0, 5 * GameMath.Sin((float)(MenuDefine.MenuTimer % 360)),
                                   0);
            }

            if (MenuDefine.menuType == Episodes.WA3D)
            {
                // Entity 79 bobs around x = 30 and z = 10, offset by 2·Sin of MenuTimer/3 and
                // 6·Cos of MenuTime/10; these are two different timer fields.
                Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[79],
                            30 + 2 * GameMath.Sin((float)(MenuDefine.MenuTimer / 3 % 360)), -10,
                            10 + 6 * GameMath.Cos((float)(MenuDefine.MenuTime / 10 % 360)));
                for (int i = 81; i <= 99; ++i)
                {
                    Blitz3D.TranslateEntity(MenuDefine.TitleMenuEntity[i], -i / 10000f, -i * 2 / 10000f, 0);
                    if (Blitz3D.EntityY(MenuDefine.TitleMenuEntity[i]) < -12)
                    {
                        Blitz3D.FreeEntity(MenuDefine.TitleMenuEntity[i]);
                        MenuDefine.TitleMenuEntity[i] = Blitz3D.CopyEntity(GlobalGraphicsDefine.StarMesh);
                        Blitz3D.RotateEntity(MenuDefine.TitleMenuEntity[i], -90, 0, 0);
                        float scale = GameMath.Rnd(0.8f, 1f);
                        Blitz3D.ScaleEntity(MenuDefine.TitleMenuEntity[i], scale, scale, scale);
                        Blitz3D.EntityFX(MenuDefine.TitleMenuEntity[i], 1);
                        Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[i], GameMath.Rnd(-60f, 90f), 65, 145);
                    }

                    Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[i], 0, 0.5f, 0);
                }

                Blitz3D.RotateEntity(MenuDefine.TitleMenuEntity[60], -90, 0, 0);
                Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[60], 0, 5 * GameMath.Sin((float)(MenuDefine.MenuTimer % 360)), 0);
            }

            if (MenuDefine.menuType == Episodes.WA3DAstro)
            {
                // The texture scrolls once every 3600 timer ticks. Example: at MenuTimer 1800 the
                // offset is -0.5.
                Blitz3D.PositionTexture(MenuDefine.TitleMenuTexture[79], 0, -(MenuDefine.MenuTimer % 3600) / 3600f);
                for (int i = 81; i <= 99; ++i)
                {
                    // Astro stars fly toward the camera along -z at index/200 per frame; star 99
                    // moves 0.495 per frame. Their alpha is set to 0 while z is outside 1 to 170.
                    Blitz3D.TranslateEntity(MenuDefine.TitleMenuEntity[i], 0, 0, -i / 200f);
                    if (Blitz3D.EntityZ(MenuDefine.TitleMenuEntity[i]) < 1 ||
                        Blitz3D.EntityZ(MenuDefine.TitleMenuEntity[i]) > 170)
                    {
                        Blitz3D.EntityAlpha(MenuDefine.TitleMenuEntity[i], 0);
                    }

                    // Once z drops below 0.1, the star jumps back to z = 175 at a random x of -50
                    // to 50 and y of -10 to 50.
                    if (Blitz3D.EntityZ(MenuDefine.TitleMenuEntity[i]) < 0.1f)
                    {
                        Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[i], GameMath.Rnd(-50f, 50f),
                                    GameMath.Rnd(-10f, 50f), 175);
                    }

                    Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[i], 0, 0.5f, 0);
                }

                // Entity 78 tumbles slowly on all three axes.
                Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[78], 0.1f, -0.15f, 0.02f);
                Blitz3D.RotateEntity(MenuDefine.TitleMenuEntity[60], -90, 0, 0);
                Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[60], 0, 5 * GameMath.Sin((float)(MenuDefine.MenuTimer % 360)), 0);
            }

            
            // Slots fill in order from 1, so a name in slot 2 means at least two profiles exist
            // and there is one besides Default that can be deleted.
            if (!string.IsNullOrEmpty(MenuText[2]))
            {
                Particles.DisplayText("To Delete a Profile (other than Default):", 4.5f, 22, 1, 1, 200, 200, 0);
                Particles.DisplayText("Highlight with Mouse,then press DELETE key.", 3.5f, 23, 1, 1, 200, 200, 0);
            }

            return true;
        }

        public override void PostDraw(int currentMenuLine)
        {
            // PostDraw runs every frame, so holding either key is enough; no key-press event is
            // needed.
            if (!Blitz3D.KeyDown(Keys.Back) && !Blitz3D.KeyDown(Keys.Delete))
            {
                return;
            }

            // Only a filled profile slot 1–8 qualifies, and Default can never be deleted.
            if (currentMenuLine >= 1 && currentMenuLine <= 8 && !string.IsNullOrEmpty(MenuText[currentMenuLine]) &&
                MenuText[currentMenuLine] != "Default" && MenuText[currentMenuLine] != "Create New Profile")
            {
                // The name is kept in Profile2BDeleted so the warning screen knows which profile
                // to remove.
                MenuDefine.Profile2BDeleted = MenuText[currentMenuLine];
                Sound.PlaySoundFXNow(131);
                Sound.PlaySoundFXNow(135);
                Menu.EndMenu();
                MenuManager.SetContent(new GuiDeleteProfileWarn());
            }
        }

        public override void OnClick(int currentMenuLine)
        {
            if (currentMenuLine >= 1 && currentMenuLine <= 8)
            {
                // Clicking an empty slot does nothing, and the return below still stops it from
                // reaching the slot 9 branch.
                if (!string.IsNullOrEmpty(MenuText[currentMenuLine]))
                {
                    AdventuresCore.PlayerCharacterName    = "";
                    // PlayerName is set to the folder name first so the player file path can be
                    // built. It is then replaced by the name stored inside the file.
                    AdventuresCore.PlayerName           = MenuText[currentMenuLine];
                    if (File.Exists(GlobalDefines.GlobalDirName + "/Player Profiles/" + AdventuresCore.PlayerName + "/Current/playerfile.wpf"))
                    {
                        using (var dat = new BinaryReader(
                                   File.OpenRead(GlobalDefines.GlobalDirName + "/Player Profiles/" +
                                                 AdventuresCore.PlayerName + "/Current/playerfile.wpf")))
                        {
                            // For Other, the file starts with an int, three strings and an int,
                            // which are skipped before the name pair.
                            if (GlobalDefines.WAEpisode == Episodes.Other)
                            {
                                dat.ReadInt32();
                                dat.ReadBlitzString();
                                dat.ReadBlitzString();
                                dat.ReadBlitzString();
                                dat.ReadInt32();
                            }

                            AdventuresCore.PlayerName        = dat.ReadBlitzString();
                            AdventuresCore.PlayerCharacterName = dat.ReadBlitzString();
                        }
                    }
                    else
                    {
                        AdventuresCore.PlayerCharacterName = "";
                    }

                    Menu.EndMenu();
                    // An empty character name sends the player to character selection with sound
                    // 131. Otherwise the whole player file is loaded with sound 132 and the main
                    // menu opens.
                    if (string.IsNullOrEmpty(AdventuresCore.PlayerCharacterName))
                    {
                        Sound.PlaySoundFXNow(131);
                        MenuManager.SetContent(new GuiSelectCharacter());
                    }
                    else
                    {
                        Sound.PlaySoundFXNow(132);
                        AdventuresCore.LoadPlayer(GlobalDefines.GlobalDirName + "/Player Profiles/" +
                                                         AdventuresCore.PlayerName    + "/Current/playerfile.wpf");
                        MenuManager.SetContent(new GuiMainMenu());
                    }
                }

                return;
            }

            // Slot 9 always opens profile entry here, whatever MenuActive type OnInit gave it.
            if (currentMenuLine == 9)
            {
                Menu.EndMenu();
                Sound.PlaySoundFXNow(131);
                MenuManager.SetContent(new GuiEnterProfile());
            }
        }

        public override void OnEscape()
        {
            // Escape returns to the main menu only when both stashed names exist, meaning a player
            // was active before this screen. Otherwise Escape does nothing here.
            if (!string.IsNullOrEmpty(AdventuresCore.OldPlayerName) &&
                !string.IsNullOrEmpty(AdventuresCore.OldPlayerCharacterName))
            {
                AdventuresCore.PlayerName = AdventuresCore.OldPlayerName;
                AdventuresCore.PlayerCharacterName  = AdventuresCore.OldPlayerCharacterName;
                Menu.EndMenu();
                MenuManager.SetContent(new GuiMainMenu());
            }
        }
    }
}
