/*
 * Runs the character-creation menu screen. OnInit resets the Player* appearance fields and builds
 * a turning preview figure. OnUpdate then, every frame, animates an episode-specific backdrop and
 * draws the customise rows. It also edits the name from key presses and turns mouse clicks into
 * changes of hat, body texture, glasses, height, width and voice. OnClick and OnEscape leave the
 * screen; Done first hands the Player* fields to CreateNewPlayer. The methods share
 * TitleMenuEntity and TitleMenuTexture slots: 5 is the preview body, 6 the hat and 7 the glasses.
 * OnUpdate relies on OnInit having filled slot 5 first.
 */
using BlitzEngine;
using System.Collections.Generic;
using QuaveRia;
using WAPlayer.Adventures;
using WAPlayer.Core;
using WAPlayer.Menu;
using static BlitzEngine.Blitz3D;
using static QuaveRia.GameMath;
using static QuaveRia.GlobalDefines;
using static QuaveRia.Particles;
using static WAPlayer.Adventures.AdventuresCore;
using static WAPlayer.Core.Sound;
using static WAPlayer.Menu.MenuDefine;

namespace WAPlayer.Menu.Gui
{
    public class GuiCreateCharacter : GuiScreen
    {
        /// <summary>
        /// Only the title, Done and Back are real entries. The seven empty strings hold rows 1 to
        /// 7, so Done and Back land at positions 8 and 9, the values OnClick tests. OnUpdate draws
        /// its own customise text over the blank area.
        /// </summary>
        public override List<string> GetMenuText()
        {
            return WAExtensions.Add(new List<string>(), new[]
            {
                "Create Your Character",
                "",
                "",
                "",
                "",
                "",
                "",
                "",
                "Done",
                "Back"
            });
        }

        public override void OnInit()
        {
            // In the Adventures episode the backdrop plane in slot 0 is built only once, the first
            // time the slot is null. Later visits just show it again.
            if (menuType == Episodes.Adventures)
            {
                if (TitleMenuEntity[0] == null)
                {
                    TitleMenuEntity[0] = CreatePlane();
                    Blitz3D.PositionEntity(TitleMenuEntity[0], 0.0f, -75f, 200f);
                    Blitz3D.RotateEntity(TitleMenuEntity[0], -90f, 0.0f, 0.0f);
                    Blitz3D.TurnEntity(TitleMenuEntity[0], 0.0f, 180f, 0.0f);
                    // The texture is scaled 70 times so that it tiles across the large plane
                    // placed 200 units away.
                    TitleMenuTexture[0] = Content.MyLoadTexture("data/graphics/logos/starpapera.jpg", 1);
                    Blitz3D.ScaleTexture(TitleMenuTexture[0], 70f, 70f);
                    Blitz3D.EntityTexture(TitleMenuEntity[0], TitleMenuTexture[0]);
                    Blitz3D.EntityFX(TitleMenuEntity[0], 1);
                }

                Blitz3D.ShowEntity(TitleMenuEntity[0]);
            }

            // Slot 60 is made fully opaque and lifted slightly higher in every episode except
            // Default.
            Blitz3D.EntityAlpha(TitleMenuEntity[60], 1f);

            if (menuType == Episodes.Default)
            {
                Blitz3D.PositionEntity(TitleMenuEntity[60], 0.0f, 0.3f, 2f);
            }
            else
            {
                Blitz3D.PositionEntity(TitleMenuEntity[60], 0.0f, 0.35f, 2f);
            }

            // Slot 5 gets a fresh copy of the shared figure mesh. Child 3 of that copy carries the
            // body texture and the animation, so both are applied to the child rather than the
            // root.
            MenuActive[0] = 3;
            TitleMenuEntity[5] = Blitz3D.CopyEntity(GlobalGraphicsDefine.StinkerMesh);
            Blitz3D.EntityTexture(Blitz3D.GetChild(TitleMenuEntity[5], 3), GlobalGraphicsDefine.StinkerTexture[0, 0]);
            // Slots 6 and 7 start empty, which means no hat and no glasses. OnUpdate only attaches
            // models to slots that are non-null.
            TitleMenuEntity[6] = null;
            TitleMenuEntity[7] = null;
            // These defaults are the values the rows show first: body texture 1, no accessories,
            // all sizes 0.035 (Medium) and voice 1 ("Stinky").
            PlayerCharacterName = "";
            PlayerTextureBody = 1;
            PlayerAcc1 = 0;
            PlayerTexAcc1 = 0;
            PlayerAcc2 = 0;
            PlayerTexAcc2 = 0;
            PlayerSizeX = 0.035f;
            PlayerSizeY = 0.035f;
            PlayerSizeZ = 0.035f;
            PlayerVoice = 1;
            Blitz3D.PositionEntity(TitleMenuEntity[5], -1f, -0.2f, 5f);
            Blitz3D.Animate(Blitz3D.GetChild(TitleMenuEntity[5], 3), 1, 0.02f, 10);
            // The figure is first aimed at the level camera and then turned 180 degrees, so it
            // faces the viewer.
            Blitz3D.PointEntity(TitleMenuEntity[5], GlobalDefines.LevelCamera);
            Blitz3D.TurnEntity(TitleMenuEntity[5], -45f, 180f, 0.0f);
        }

        public override bool OnUpdate()
        {
            ShowEntity(MouseCursor);
            MouseCursorVisible = true;

            if (menuType == Episodes.Default)
            {
                EntityAlpha(TitleMenuEntity[1], 1f);
                EntityAlpha(TitleMenuEntity[2], 1f);
                Blitz3D.TurnEntity(TitleMenuEntity[1], 0.0f, 0.04f, 0.0f);
                Blitz3D.TurnEntity(TitleMenuEntity[79], 0.0f, 0.0f, 0.006f);
                HideEntity(TitleMenuEntity[1]);
                HideEntity(TitleMenuEntity[2]);

                // Stars in slots 81 to 99 drift down and to the left, and a higher index drifts
                // faster. Slot 81 moves 0.0081 left and 0.0162 down per frame; slot 99 moves
                // 0.0099 and 0.0198.
                for (int index = 81; index <= 99; ++index)
                {
                    Blitz3D.TranslateEntity(TitleMenuEntity[index], -(index / 10000f), -(index * 2 / 10000f), 0.0f);

                    // A star that falls below y = -12 is replaced by a fresh star copy. The new
                    // star starts at the top (y 65, z 145) with a random x between -60 and 90 and
                    // a random scale between 0.8 and 1.
                    if (Blitz3D.EntityY(TitleMenuEntity[index]) < -12.0)
                    {
                        Blitz3D.FreeEntity(TitleMenuEntity[index]);
                        TitleMenuEntity[index] = Blitz3D.CopyEntity(GlobalGraphicsDefine.StarMesh);
                        Blitz3D.RotateEntity(TitleMenuEntity[index], -90f, 0.0f, 0.0f);
                        float num = Rnd(0.8f, 1f);
                        Blitz3D.ScaleEntity(TitleMenuEntity[index], num, num, num);
                        Blitz3D.EntityFX(TitleMenuEntity[index], 1);
                        Blitz3D.PositionEntity(TitleMenuEntity[index], Rnd(-60f, 90f), 65f, 145f);
                    }

                    Blitz3D.TurnEntity(TitleMenuEntity[index], 0.0f, 0.5f, 0.0f);
                }

                Blitz3D.RotateEntity(TitleMenuEntity[60], -90f, 0.0f, 0.0f);
                // The roll is reset to -90 pitch every frame before the turn, so the swing stays
                // bounded at 5 times a sine of the timer and never accumulates.
                Blitz3D.TurnEntity(TitleMenuEntity[60], 0.0f, 5f * Sin((MenuTimer % 360)), 0.0f);
            }

            if (menuType == Episodes.MysteriousIsland)
            {
                // Slot 79 bobs sideways with a sine of MenuTimer and back and forth with a cosine
                // of MenuTime.
                Blitz3D.PositionEntity(TitleMenuEntity[79], 30f + 2f * Sin((MenuTimer / 3 % 360)), -10f, 10f + 6f * Cos((MenuTime / 10 % 360)));

                for (int index = 81; index <= 99; ++index)
                {
                    Blitz3D.TranslateEntity(TitleMenuEntity[index], -(index / 10000f), -(index * 2 / 10000f), 0.0f);

                    if (Blitz3D.EntityY(TitleMenuEntity[index]) < -12.0)
                    {
                        Blitz3D.FreeEntity(TitleMenuEntity[index]);
                        TitleMenuEntity[index] = Blitz3D.CopyEntity(GlobalGraphicsDefine.StarMesh);
                        Blitz3D.RotateEntity(TitleMenuEntity[index], -90f, 0.0f, 0.0f);
                        float num = Rnd(0.8f, 1f);
                        Blitz3D.ScaleEntity(TitleMenuEntity[index], num, num, num);
                        Blitz3D.EntityFX(TitleMenuEntity[index], 1);
                        Blitz3D.PositionEntity(TitleMenuEntity[index], Rnd(-60f, 90f), 65f, 145f);
                    }

                    Blitz3D.TurnEntity(TitleMenuEntity[index], 0.0f, 0.5f, 0.0f);
                }

                Blitz3D.RotateEntity(TitleMenuEntity[60], -90f, 0.0f, 0.0f);
                Blitz3D.TurnEntity(TitleMenuEntity[60], 0.0f, 5f * Sin((MenuTimer % 360)), 0.0f);
            }

            if (menuType == Episodes.Wankumentary)
            {
                // The texture offset scrolls one full texture height every 3600 timer ticks.
                PositionTexture(TitleMenuTexture[79], 0.0f, -(MenuTimer % 3600) / 3600f);

                for (int index = 81; index <= 99; ++index)
                {
                    // In this episode stars fly toward the camera along z, with slot 81 moving
                    // 0.405 per frame. Stars nearer than z 1 or farther than 170 are made
                    // invisible. Any star past z 0.1 is moved back to z 175 at a random x and y.
                    Blitz3D.TranslateEntity(TitleMenuEntity[index], 0.0f, 0.0f, -(index / 200f));

                    if (Blitz3D.EntityZ(TitleMenuEntity[index]) < 1.0f || Blitz3D.EntityZ(TitleMenuEntity[index]) > 170.0f)
                    {
                        Blitz3D.EntityAlpha(TitleMenuEntity[index], 0.0f);
                    }

                    if (Blitz3D.EntityZ(TitleMenuEntity[index]) < 0.100000001490116)
                    {
                        Blitz3D.PositionEntity(TitleMenuEntity[index], Rnd(-50f, 50f), Rnd(-10f, 50f), 175f);
                    }

                    Blitz3D.TurnEntity(TitleMenuEntity[index], 0.0f, 0.5f, 0.0f);
                }

                Blitz3D.TurnEntity(TitleMenuEntity[78], 0.1f, -0.15f, 0.02f);
                Blitz3D.RotateEntity(TitleMenuEntity[60], -90f, 0.0f, 0.0f);
                Blitz3D.TurnEntity(TitleMenuEntity[60], 0.0f, 5f * Sin((MenuTimer % 360)), 0.0f);
            }

            // currentMenuLine is the hovered row from 0 upward; -1 means the pointer is outside
            // the column. Positions are given for an 800x600 screen and scaled to the real size.
            // On a 600-high screen each of the six row bands is 151/6, about 25.17 pixels,
            // starting at y 234. For example, mouse y = 300 gives floor(66 / 25.17) = 2, the
            // Glasses row. A pointer above y 234 gives a negative row, which matches nothing.
            var currentMenuLine = -1;

            if (Blitz3D.MouseX() > 400.0 * Player.GfxWidth / 800.0 && Blitz3D.MouseX() < 720.0 * Player.GfxWidth / 800.0)
            {
                currentMenuLine = (int)Floor((Blitz3D.MouseY() - (234f * Player.GfxHeight / 600f)) / (151f * Player.GfxHeight / 600f / 6f));
            }

            Blitz3D.TurnEntity(TitleMenuEntity[5], 0.0f, 0.5f, 0.0f);
            // The axes are passed as (X, Z, Y), so PlayerSizeZ sets the model's vertical scale.
            // That is why the Height row reads PlayerSizeZ, while width sets both X and Y.
            Blitz3D.ScaleEntity(TitleMenuEntity[5], PlayerSizeX, PlayerSizeZ, PlayerSizeY);
            // PlayerTextureBody runs from 1 to 4, so subtracting 1 picks texture column 0 to 3.
            Blitz3D.EntityTexture(Blitz3D.GetChild(TitleMenuEntity[5], 3), GlobalGraphicsDefine.StinkerTexture[PlayerTextureBody - 1, 0]);

            // The hat (slot 6) and glasses (slot 7) are free entities, not children of the body.
            // Each frame they are copied to the world position and rotation of the body's
            // "hat_bone", so they follow its spin and animation, and they are scaled like the
            // body.
            for (int index = 6; index <= 7; ++index)
            {
                if (TitleMenuEntity[index] != null)
                {
                    var child = Blitz3D.FindChild(TitleMenuEntity[5], "hat_bone");
                    Blitz3D.PositionEntity(TitleMenuEntity[index], Blitz3D.EntityX(child, true), Blitz3D.EntityY(child, true), Blitz3D.EntityZ(child, true));
                    Blitz3D.RotateEntity(TitleMenuEntity[index], Blitz3D.EntityPitch(child, true), Blitz3D.EntityYaw(child, true), Blitz3D.EntityRoll(child, true));
                    Blitz3D.ScaleEntity(TitleMenuEntity[index], PlayerSizeX, PlayerSizeZ, PlayerSizeY);
                }
            }

            var s = "Customize:";
            // The x expression centres the text: 30 minus the length, halved, is added to column
            // 18. It is then divided by 1.5 because this line is drawn at 1.5 times size.
            DisplayText(s, (18f + (30 - s.Length) / 2f) / 1.5f, 14f / 3f, 1.5f, 1f, byte.MaxValue, byte.MaxValue, 0);

            if (GlobalDefines.WAEpisode == Episodes.Default)
            {
                // Both strings have the same length, so the name does not shift. Only the trailing
                // character blinks between a space and "_", each shown for 30 of every 60 timer
                // ticks.
                s = MenuTimer % 60 < 30 ? "Name: " + PlayerCharacterName + " " : "Name: " + PlayerCharacterName + "_";
                DisplayText(s, (18f + (30 - s.Length) / 2f) / 1.5f, 11f / 3f, 1.5f, 1f, byte.MaxValue, byte.MaxValue, 0);
            }

            // The hovered row is drawn with its last colour value set to 0. The value is reset to
            // 255 before the next row.
            short blue = byte.MaxValue;

            if (currentMenuLine == 0)
            {
                blue = 0;
            }

            s = "Hat";
            DisplayText(s, 20f + (30 - s.Length) / 2f, 9f, 1f, 1f, byte.MaxValue, byte.MaxValue, blue);
            blue = byte.MaxValue;

            if (currentMenuLine == 1)
            {
                blue = 0;
            }

            s = "Eyes/Shoes";
            DisplayText(s, 20f + (30 - s.Length) / 2f, 10f, 1f, 1f, byte.MaxValue, byte.MaxValue, blue);
            blue = byte.MaxValue;

            if (currentMenuLine == 2)
            {
                blue = 0;
            }

            s = "Glasses";
            DisplayText(s, 20f + (30 - s.Length) / 2f, 11f, 1f, 1f, byte.MaxValue, byte.MaxValue, blue);
            blue = byte.MaxValue;

            if (currentMenuLine == 3)
            {
                blue = 0;
            }

            // PlayerSizeZ is sorted into five bands with edges at 0.03, 0.033, 0.036 and 0.039.
            // Clicks step it by 0.003 from 0.029, so each band holds about one step.
            if (PlayerSizeZ < 0.03)
            {
                s = "Height: Tiny";
            }
            else if (PlayerSizeZ < 0.033)
            {
                s = "Height: Small";
            }
            else if (PlayerSizeZ < 0.036)
            {
                s = "Height: Medium";
            }
            else if (PlayerSizeZ < 0.039)
            {
                s = "Height: Large";
            }
            else
            {
                s = "Height: Huge";
            }

            DisplayText(s, 20f + (30 - s.Length) / 2f, 12f, 1f, 1f, byte.MaxValue, byte.MaxValue, blue);
            blue = byte.MaxValue;

            if (currentMenuLine == 4)
            {
                blue = 0;
            }

            if (PlayerSizeX < 0.03)
            {
                s = "Width: Tiny";
            } else if (PlayerSizeX < 0.033)
            {
                s = "Width: Small";
            }
            else if (PlayerSizeX < 0.036)
            {
                s = "Width: Medium";
            }
            else if (PlayerSizeX < 0.039)
            {
                s = "Width: Large";
            }
            else
            {
                s = "Width: Huge";
            }

            DisplayText(s, 20f + (30 - s.Length) / 2f, 13f, 1f, 1f, byte.MaxValue, byte.MaxValue, blue);
            blue = byte.MaxValue;

            if (currentMenuLine == 5)
            {
                blue = 0;
            }

            // PlayerVoice stays in 1 to 4 because the click handler wraps it, so one of these four
            // labels is shown.
            switch (PlayerVoice)
            {
                case 1:
                    s = "Voice: Stinky";
                    break;
                case 2:
                    s = "Voice: Loof";
                    break;
                case 3:
                    s = "Voice: Qookie";
                    break;
                case 4:
                    s = "Voice: Peegue";
                    break;
            }

            DisplayText(s, 20f + (30 - s.Length) / 2f, 14f, 1f, 1f, byte.MaxValue, byte.MaxValue, blue);
            blue = byte.MaxValue;

            if (currentMenuLine == 6)
            {
                blue = 0;
            }

            blue = byte.MaxValue;
            s = "(click any above to change)";
            DisplayText(s, 20f + (30 - s.Length) / 2f, 15.5f, 1f, 1f, byte.MaxValue, byte.MaxValue, byte.MaxValue);
            // Backspace (code 8) shortens the name. The else branch covers both one-character and
            // empty names, so Substring is never called with a negative length.
            int key = GetKey();

            if (key == 8)
            {
                if (PlayerCharacterName.Length > 1)
                {
                    PlayerCharacterName = PlayerCharacterName.Substring(0, PlayerCharacterName.Length - 1);
                }
                else
                {
                    PlayerCharacterName = "";
                }
            }
            else if ((key >= 65 && key <= 90) || (key >= 97 && key <= 122) || (key >= 48 && key <= 57) || key == 32)
            {
                // Only ASCII letters, digits and space are added, and the name is capped at 12
                // characters.
                if (PlayerCharacterName.Length < 12)
                {
                    PlayerCharacterName += (char)key;
                }
            }

            if (Player.Mouse1 || Player.Mouse2)
            {
                // A click acts only while the mouse mode is Responsive. It then switches the mode
                // to NonResponsive, so a held button makes a single change until the mode is set
                // back.
                if (Player.MouseGameMode == Player.MouseGameModes.Responsive && currentMenuLine >= 0 && currentMenuLine <= 6)
                {
                    Player.MouseGameMode = Player.MouseGameModes.NonResponsive;

                    switch (currentMenuLine)
                    {
                        // Hat row: Mouse1 steps forward and Mouse2 backward through texture
                        // variants first. A variant's letter is PlayerTexAcc1 + 64, so 1 is 'A'
                        // and 2 is 'B'. Hat numbers are zero-padded to three digits: hat 3 with
                        // variant 2 reads "accessory003B.jpg", and hat 12 reads
                        // "accessory012A.jpg".
                        case 0:
                            PlaySoundFXNow(130);

                            if (Player.Mouse1)
                            {
                                ++PlayerTexAcc1;
                            }
                            else
                            {
                                --PlayerTexAcc1;
                            }

                            var text = PlayerAcc1 > 9 ? "" : "0";

                            // A file type of 0 is treated as "no such file". When the next variant
                            // is missing, the code drops the current hat and moves on to the
                            // neighbouring hat number.
                            if (Content.MyFileType(
                                    "Data/Models/stinker/accessory0" + text + PlayerAcc1 + (char)(PlayerTexAcc1 + 64) +
                                    ".jpg") == 0)
                            {
                                if (TitleMenuEntity[6] != null)
                                {
                                    Blitz3D.FreeEntity(TitleMenuEntity[6]);
                                    Blitz3D.FreeTexture(TitleMenuTexture[6]);
                                    TitleMenuEntity[6] = null;
                                    TitleMenuTexture[6] = null;
                                }

                                PlayerTexAcc1 = 1;

                                if (Player.Mouse1)
                                {
                                    ++PlayerAcc1;
                                }
                                else
                                {
                                    // Stepping backward starts at texture variant 'H' and searches
                                    // downward for the highest variant file that exists, stopping
                                    // at 'A'.
                                    --PlayerAcc1;
                                    PlayerTexAcc1 = 9;

                                    do
                                    {
                                        --PlayerTexAcc1;
                                    }
                                    while (Content.MyFileType("Data/Models/stinker/accessory0" + text + PlayerAcc1 + (char)(PlayerTexAcc1 + 64) + ".jpg") != 1 && PlayerTexAcc1 != 1);
                                }

                                if (PlayerAcc1 > 9)
                                {
                                    text = "";
                                }
                                else
                                {
                                    text = "0";
                                }

                                // Hat numbers wrap. Going past 55 returns to 0 (no hat), going
                                // below 0 gives 55, and 0 leaves slot 6 empty and loads nothing.
                                if (PlayerAcc1 == 56)
                                {
                                    PlayerAcc1 = 0;
                                    break;
                                }

                                if (PlayerAcc1 == 0)
                                {
                                    break;
                                }

                                if (PlayerAcc1 == -1)
                                {
                                    PlayerAcc1 = 55;
                                    text = "";
                                }

                                // Hat models are loaded at 1/100 scale. The per-frame loop then
                                // rescales them to the body size.
                                TitleMenuEntity[6] = Content.MyLoadMesh("Data/Models/stinker/accessory0" + text + PlayerAcc1 + ".3ds");
                                TitleMenuTexture[6] = Content.MyLoadTexture("Data/Models/stinker/accessory0" + text + PlayerAcc1 + (char)(PlayerTexAcc1 + 64) + ".jpg", 4);
                                Blitz3D.EntityTexture(TitleMenuEntity[6], TitleMenuTexture[6]);
                                Blitz3D.ScaleEntity(TitleMenuEntity[6], 0.01f, 0.01f, 0.01f);
                            }
                            else
                            {
                                // The next variant exists, so only the texture on the current hat
                                // is swapped; the mesh stays loaded.
                                Blitz3D.FreeTexture(TitleMenuTexture[6]);
                                TitleMenuTexture[6] = Content.MyLoadTexture("Data/Models/stinker/accessory0" + text + PlayerAcc1 + (char)(PlayerTexAcc1 + 64) + ".jpg", 4);
                                Blitz3D.EntityTexture(TitleMenuEntity[6], TitleMenuTexture[6]);
                            }

                            break;
                        case 1:
                            PlaySoundFXNow(130);
                            // Body texture ignores the mouse button and always moves forward,
                            // wrapping from 4 back to 1.
                            ++PlayerTextureBody;

                            if (PlayerTextureBody == 5)
                            {
                                PlayerTextureBody = 1;
                            }

                            break;
                        case 2:
                            PlaySoundFXNow(130);

                            if (Player.Mouse1)
                            {
                                ++PlayerTexAcc2;
                            }
                            else
                            {
                                --PlayerTexAcc2;
                            }

                            // Glasses use the same variant scheme as hats, but their numbers are
                            // not padded, giving names like "accessory101A.jpg".
                            if (Content.MyFileType("Data/Models/stinker/accessory" + PlayerAcc2 + (char)(PlayerTexAcc2 + 64) + ".jpg") == 0)
                            {
                                if (TitleMenuEntity[7] != null)
                                {
                                    Blitz3D.FreeEntity(TitleMenuEntity[7]);
                                    Blitz3D.FreeTexture(TitleMenuTexture[7]);
                                    TitleMenuEntity[7] = null;
                                    TitleMenuTexture[7] = null;
                                }

                                PlayerTexAcc2 = 1;

                                if (Player.Mouse1)
                                {
                                    ++PlayerAcc2;
                                }
                                else
                                {
                                    --PlayerAcc2;
                                    PlayerTexAcc2 = 9;

                                    do
                                    {
                                        --PlayerTexAcc2;

                                        if (PlayerTexAcc2 == 1)
                                        {
                                            break;
                                        }
                                    }
                                    while (Content.MyFileType("Data/Models/stinker/accessory" + PlayerAcc2 + (char)(PlayerTexAcc2 + 64) + ".jpg") != 1);
                                }

                                // Valid glasses numbers are 101 to 116. Forward from 0 jumps to
                                // 101 (0, then 1, then 101), and past 116 wraps to 0 (no glasses).
                                // Backward from 0 gives 116, and backward from 101 reaches 100,
                                // which becomes 0.
                                if (PlayerAcc2 == 1)
                                {
                                    PlayerAcc2 = 101;
                                }

                                if (PlayerAcc2 == 100)
                                {
                                    PlayerAcc2 = 0;
                                }

                                if (PlayerAcc2 == 117)
                                {
                                    PlayerAcc2 = 0;
                                    break;
                                }

                                if (PlayerAcc2 == 0)
                                {
                                    break;
                                }

                                if (PlayerAcc2 == -1)
                                {
                                    PlayerAcc2 = 116;
                                }

                                TitleMenuEntity[7] = Content.MyLoadMesh("Data/Models/stinker/accessory" + PlayerAcc2 + ".3ds");
                                TitleMenuTexture[7] = Content.MyLoadTexture("Data/Models/stinker/accessory" + PlayerAcc2 + (char)(PlayerTexAcc2 + 64) + ".jpg", 4);
                                Blitz3D.EntityTexture(TitleMenuEntity[7], TitleMenuTexture[7]);
                                Blitz3D.ScaleEntity(TitleMenuEntity[7], 0.01f, 0.01f, 0.01f);
                            }
                            else
                            {
                                Blitz3D.FreeTexture(TitleMenuTexture[7]);
                                TitleMenuTexture[7] = Content.MyLoadTexture("Data/Models/stinker/accessory" + PlayerAcc2 + (char)(PlayerTexAcc2 + 64) + ".jpg", 4);
                                Blitz3D.EntityTexture(TitleMenuEntity[7], TitleMenuTexture[7]);
                            }

                            break;
                        case 3:
                            PlaySoundFXNow(130);
                            // Height cycles upward by 0.003 and wraps to 0.029 once it reaches
                            // 0.041. From the default 0.035 that gives Large, then Tiny, Small and
                            // back to Medium.
                            PlayerSizeZ += 0.003f;

                            if (PlayerSizeZ >= 0.041f)
                            {
                                PlayerSizeZ = 0.029f;
                            }

                            break;
                        case 4:
                            PlaySoundFXNow(130);
                            PlayerSizeX += 0.003f;

                            if (PlayerSizeX >= 0.041f)
                            {
                                PlayerSizeX = 0.029f;
                            }

                            // Width drives both the X and Y scale, so the figure stays round in
                            // the ground plane.
                            PlayerSizeY = PlayerSizeX;
                            break;
                        case 5:
                            // Voice cycles from 1 to 4. Instead of the usual click sound, slot 177
                            // is refilled with that voice's intro.wav from its numbered folder and
                            // played as a preview.
                            ++PlayerVoice;

                            if (PlayerVoice == 5)
                            {
                                PlayerVoice = 1;
                            }

                            Blitz3D.FreeSound(SoundDefine.SoundFX[177]);
                            SoundDefine.SoundFX[177] = Preload.MyLoadSound("Data/sound/voices/" + PlayerVoice + "/intro.wav");
                            PlaySoundFXNow(177);
                            break;
                    }
                }
            }

            // The return value is always true.
            return true;
        }

        public override void OnClick(int currentMenuLine)
        {
            // Done: a name that trims to empty becomes "Anonymous" before CreateNewPlayer reads
            // the Player* fields.
            if (currentMenuLine == 8)
            {
                PlayerCharacterName = PlayerCharacterName.Trim();

                if (string.IsNullOrEmpty(PlayerCharacterName))
                {
                    PlayerCharacterName = "Anonymous";
                }

                Menu.EndMenu();
                var startTime = Blitz3D.MilliSecs();
                PlaySoundFXNow(132);
                ResetText("Data/Graphics/font.bmp");
                CreateNewPlayer();

                // The loop spins until at least 600 ms have passed since startTime. The time is
                // taken before the sound plays and before CreateNewPlayer runs, so slow player
                // creation adds no further wait.
                do
                {

                }
                while (Blitz3D.MilliSecs() - startTime <= 600);

                MenuManager.SetContent(new GuiMainMenu());
            }

            // Back plays the click sound and returns to character selection without creating
            // anything.
            if (currentMenuLine == 9)
            {
                PlaySoundFXNow(130);
                Menu.EndMenu();
                MenuManager.SetContent(new GuiSelectCharacter());
            }
        }

        public override void OnEscape()
        {
            // Escape acts like Back but plays no sound.
            Menu.EndMenu();
            MenuManager.SetContent(new GuiSelectCharacter());
        }
    }
}
