/*
 * Runs the end-of-demo trailer screen. OnInit builds four picture panels attached to the level
 * camera and resets the shared menu timer. Each OnUpdate call then animates background entities
 * for the current menuType. At set MenuTimer thresholds it slides the pictures in, prints the
 * promotional text and finally offers two mouse choices. All of this state lives in static holders
 * such as MenuDefine.TitleMenuEntity, TitleMenuTexture and MenuTimer, and OnUpdate reads MenuTimer
 * without advancing it. The final click launches an ordering page and ends the program, ends the
 * program, or returns to the main menu.
 */
using QuaveRia;
using WAPlayer.Adventures;
using BlitzEngine;
using WAPlayer.Core;

namespace WAPlayer.Menu.Gui
{
    public class GuiTrailer : GuiScreen
    {
        public override void OnInit()
        {
            // The trailer is flagged as played as soon as the screen is set up, before any of it
            // is shown.
            Player.TrailerAlreadyPlayed = true;

            // Slots 5 to 8 receive the images demo1 to demo4, since i - 4 maps 5 to 1 and 8 to 4.
            // Each image goes on a cube flattened to 1% depth and parented to the level camera, so
            // it stays fixed in view.
            for (int i = 5; i <= 8; i++)
            {
                MenuDefine.TitleMenuTexture[i] = Content.MyLoadTexture("Data/Graphics/demo" + (i - 4) + ".jpg", 1);
                MenuDefine.TitleMenuEntity[i] = Blitz3D.CreateCube(GlobalDefines.LevelCamera);
                Blitz3D.ScaleEntity(MenuDefine.TitleMenuEntity[i], 1, 1, .01F, false);
                Blitz3D.EntityTexture(MenuDefine.TitleMenuEntity[i], MenuDefine.TitleMenuTexture[i], 0, 0);
            }

            // Restarting MenuTimer at 0 makes every timed threshold in OnUpdate count from the
            // moment this screen was initialised.
            MenuDefine.MenuTimer = 0;
        }

        public override bool OnUpdate()
        {
            Blitz3D.ShowEntity(AdventuresCore.MouseCursor);
            AdventuresCore.MouseCursorVisible = true;

            int i;

            // The background animation depends on MenuDefine.menuType; only the matching block
            // runs, and for any other value none of them does.
            if (MenuDefine.menuType == Episodes.Bonus11)
            {
                Blitz3D.EntityAlpha(MenuDefine.TitleMenuEntity[1], 1);
                Blitz3D.EntityAlpha(MenuDefine.TitleMenuEntity[2], 1);

                Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[1], 0, .04F, 0, false);
                Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[79], 0, 0, .006F, false);
                Blitz3D.HideEntity(MenuDefine.TitleMenuEntity[1]);
                Blitz3D.HideEntity(MenuDefine.TitleMenuEntity[2]);

                // Stars 81 to 99 drift down and left by an amount proportional to their index.
                // Star 81 moves by (-0.0081, -0.0162) per call and star 99 by (-0.0099, -0.0198),
                // so higher indices fall faster.
                for (i = 81; i <= 99; i++)
                {
                    Blitz3D.TranslateEntity(MenuDefine.TitleMenuEntity[i], -(i / 10000F), -(i * 2 / 10000F), 0, false);

                    // A star that falls below y = -12 is freed and replaced by a new copy of the
                    // star mesh. The copy lies flat, gets a random scale between 0.8 and 1 and a
                    // random x between -60 and 90, and is placed back at height 65 and depth 145,
                    // which keeps the field recycling.
                    if (Blitz3D.EntityY(MenuDefine.TitleMenuEntity[i], false) < -12)
                    {
                        Blitz3D.FreeEntity(MenuDefine.TitleMenuEntity[i]);
                        MenuDefine.TitleMenuEntity[i] = Blitz3D.CopyEntity(GlobalGraphicsDefine.StarMesh, null);
                        Blitz3D.RotateEntity(MenuDefine.TitleMenuEntity[i], -90, 0, 0, false);
                        float rndScale = GameMath.Rnd(.8F, 1);
                        Blitz3D.ScaleEntity(MenuDefine.TitleMenuEntity[i], rndScale, rndScale, rndScale, false);
                        Blitz3D.EntityFX(MenuDefine.TitleMenuEntity[i], 1);
                        Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[i], GameMath.Rnd(-60F, 90F), 65, 145, false);
                    }

                    Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[i], 0, .5F, 0, false);
                }

                // Resetting the rotation before the relative TurnEntity keeps the title entity
                // swinging within ±5 degrees of its base pose; without the reset the turns would
                // add up on every call.
                Blitz3D.RotateEntity(MenuDefine.TitleMenuEntity[60], -90, 0, 0, false);
                Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[60], 0, 5 * GameMath.Sin(MenuDefine.MenuTimer % 360), 0, false);
            }

            if (MenuDefine.menuType == Episodes.Title)
            {
                Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[79], 30 + 2 * GameMath.Sin((MenuDefine.MenuTimer / 3) % 360), -10, 10 + 6 * GameMath.Cos((MenuDefine.MenuTime / 10) % 360), false);

                // Same drifting and recycling of stars 81 to 99 as in the Bonus11 branch.
                for (i = 81; i <= 99; i++)
                {
                    Blitz3D.TranslateEntity(MenuDefine.TitleMenuEntity[i], -(i / 10000F), -(i * 2 / 10000F), 0, false);

                    if (Blitz3D.EntityY(MenuDefine.TitleMenuEntity[i], false) < -12)
                    {
                        Blitz3D.FreeEntity(MenuDefine.TitleMenuEntity[i]);
                        MenuDefine.TitleMenuEntity[i] = Blitz3D.CopyEntity(GlobalGraphicsDefine.StarMesh, null);
                        Blitz3D.RotateEntity(MenuDefine.TitleMenuEntity[i], -90, 0, 0, false);
                        float rndScale = GameMath.Rnd(.8F, 1);
                        Blitz3D.ScaleEntity(MenuDefine.TitleMenuEntity[i], rndScale, rndScale, rndScale, false);
                        Blitz3D.EntityFX(MenuDefine.TitleMenuEntity[i], 1);
                        Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[i], GameMath.Rnd(-60F, 90F), 65, 145, false);
                    }

                    Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[i], 0, .5F, 0, false);
                }

                Blitz3D.RotateEntity(MenuDefine.TitleMenuEntity[60], -90, 0, 0, false);
                Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[60], 0, 5 * GameMath.Sin(MenuDefine.MenuTimer % 360), 0, false);
            }

            if (MenuDefine.menuType == Episodes.Hype)
            {
                // Scrolls texture 79 vertically by one full repeat every 3600 timer ticks; at
                // MenuTimer 900 the offset is -0.25.
                Blitz3D.PositionTexture(MenuDefine.TitleMenuTexture[79], 0, -(MenuDefine.MenuTimer % 3600) / 3600F);

                for (i = 81; i <= 99; i++)
                {
                    // In this mode stars fly toward the camera along z at i / 200 per call, so
                    // star 81 moves 0.405 and star 99 moves 0.495.
                    Blitz3D.TranslateEntity(MenuDefine.TitleMenuEntity[i], 0, 0, -(i / 200F), false);

                    // Stars nearer than z = 1 or farther than z = 170 are made fully transparent.
                    // Any star that passes z = 0.1 jumps back to z = 175 at a random x in [-50,
                    // 50] and y in [-10, 50].
                    if ((Blitz3D.EntityZ(MenuDefine.TitleMenuEntity[i], false) < 1) || (Blitz3D.EntityZ(MenuDefine.TitleMenuEntity[i], false) > 170))
                    {
                        Blitz3D.EntityAlpha(MenuDefine.TitleMenuEntity[i], 0);
                    }

                    if (Blitz3D.EntityZ(MenuDefine.TitleMenuEntity[i], false) < .1F)
                    {
                        Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[i], GameMath.Rnd(-50F, 50F), GameMath.Rnd(-10F, 50F), 175, false);
                    }

                    Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[i], 0, .5F, 0, false);
                }

                Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[78], .1F, -.15F, .02F, false);
                Blitz3D.RotateEntity(MenuDefine.TitleMenuEntity[60], -90, 0, 0, false);
                Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[60], 0, 5 * GameMath.Sin(MenuDefine.MenuTimer % 360), 0, false);
            }

            // Pictures 5 to 8 rock about their z axis by up to 15 degrees, each 60 degrees out of
            // phase with the one before.
            for (i = 0; i <= 3; i++)
            {
                Blitz3D.RotateEntity(MenuDefine.TitleMenuEntity[i + 5], 0, 0, 15 * GameMath.Sin((MenuDefine.MenuTimer + i * 60) % 360), false);
            }

            string s;

            // ExitAfterTrailer chooses which header is shown. (50 - length) / 2 places a string in
            // the middle of a 50-unit line; "Congratulations!" has 16 characters, so x = 17. A
            // cosine or sine sway of at most one unit is then added.
            if (Player.ExitAfterTrailer)
            {
                s = "Thank you for playing the demo version of";
                Particles.DisplayText(s, ((50 - s.Length) / 2F) + GameMath.Cos(MenuDefine.MenuTimer % 360), .5F, 1, 1, 255, 255, 0);

                s = "Wonderland Adventures: Mysteries of Fire Island.";
                Particles.DisplayText(s, ((50 - s.Length) / 2F) + GameMath.Sin(MenuDefine.MenuTimer % 360), 1.5F, 1, 1, 255, 255, 0);
            }
            else
            {
                s = "Congratulations!";
                Particles.DisplayText(s, ((50 - s.Length) / 2F) + GameMath.Cos(MenuDefine.MenuTimer % 360), .5F, 1, 1, 255, 255, 0);

                // The second congratulation line waits until MenuTimer passes 60.
                if (MenuDefine.MenuTimer > 60)
                {
                    s = "You have reached the end of the demo version.";
                    Particles.DisplayText(s, ((50 - s.Length) / 2F) + GameMath.Sin(MenuDefine.MenuTimer % 360), 1.5F, 1, 1, 255, 255, 0);
                }
            }

            if (MenuDefine.MenuTimer > 120)
            {
                s = "Your journey has only begun!";

                // Between ticks 121 and 175 the phrase is typed out at one character per two
                // ticks, using integer division in j = (MenuTimer - 110) / 2. Tick 121 shows 5
                // characters and tick 166 shows all 28. The clamp keeps Substring from reading
                // past the end of the string, which would throw.
                if (MenuDefine.MenuTimer < 176)
                {
                    int j = (MenuDefine.MenuTimer - 110) / 2;

                    if (j > s.Length)
                    {
                        j = s.Length;
                    }

                    s = s.Substring(0, j);
                }

                Particles.DisplayText(s, 4, 2, 1.4F, 1, 255, 255, 255);
            }

            // Each picture enters the same way: during a 49-tick window it moves from close to the
            // camera out to about 8 units deep. Here (MenuTimer - 250) / 6 runs from 0.17 at tick
            // 251 to 8.17 at tick 299, and the picture stays at its last position afterwards.
            if (MenuDefine.MenuTimer > 250 && MenuDefine.MenuTimer < 300)
            {
                Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[5], -1.2f, 1.3f, (MenuDefine.MenuTimer - 250) / 6F, false);
            }

            // Each caption appears 20 ticks after its picture starts moving and stays for the rest
            // of the trailer. The next pairs follow 400 ticks apart (650/670, 1050/1070,
            // 1450/1470), bringing in pictures 6, 8 and 7 in that order, each with a slightly
            // different depth offset.
            if (MenuDefine.MenuTimer > 270)
            {
                s = "Explore a vast new world,";
                Particles.DisplayText(s, 24, 5, 1, 1, 255, 255, 255);

                s = " filled with adventure,";
                Particles.DisplayText(s, 24, 6, 1, 1, 255, 255, 255);

                s = " excitement, and fun.";
                Particles.DisplayText(s, 24, 7, 1, 1, 255, 255, 255);
            }

            if (MenuDefine.MenuTimer > 650 && MenuDefine.MenuTimer < 700)
            {
                Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[6], -3, .5f, ((MenuDefine.MenuTimer - 650) / 6F) - .1f, false);
            }

            if (MenuDefine.MenuTimer > 670)
            {
                s = "Discover new magic powers,";
                Particles.DisplayText(s, 24, 8.5f, 1, 1, 255, 255, 255);

                s = " make new friends,";
                Particles.DisplayText(s, 24, 9.5f, 1, 1, 255, 255, 255);

                s = " and save Wonderland!";
                Particles.DisplayText(s, 24, 10.5f, 1, 1, 255, 255, 255);
            }

            if (MenuDefine.MenuTimer > 1050 && MenuDefine.MenuTimer < 1100)
            {
                Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[8], -1.1f, -.5f, ((MenuDefine.MenuTimer - 1050) / 6F) - .2f, false);
            }

            if (MenuDefine.MenuTimer > 1070)
            {
                s = "Exercise your mind,";
                Particles.DisplayText(s, 24, 12, 1, 1, 255, 255, 255);

                s = " solve clever puzzles";
                Particles.DisplayText(s, 24, 13, 1, 1, 255, 255, 255);

                s = " and devious challenges.";
                Particles.DisplayText(s, 24, 14, 1, 1, 255, 255, 255);
            }

            if (MenuDefine.MenuTimer > 1450 && MenuDefine.MenuTimer < 1500)
            {
                Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[7], -3, -1.2f, ((MenuDefine.MenuTimer - 1450) / 6F) - .3f, false);
            }

            if (MenuDefine.MenuTimer > 1470)
            {
                s = "Reveal ancient secrets,";
                Particles.DisplayText(s, 24, 15.5f, 1, 1, 255, 255, 255);

                s = " and unlock the Mysteries";
                Particles.DisplayText(s, 24, 16.5f, 1, 1, 255, 255, 255);

                s = " of Fire Island.";
                Particles.DisplayText(s, 24, 17.5f, 1, 1, 255, 255, 255);
            }

            // The closing question appears after tick 1800 and the two choices after tick 1860.
            if (MenuDefine.MenuTimer > 1800)
            {
                s = "Wonderland needs your help! Are you ready?";
                Particles.DisplayText(s, ((50 - s.Length) / 2F) + GameMath.Cos(MenuDefine.MenuTimer % 360), 19.5F, 1, 1, 255, 255, 0);
            }

            if (MenuDefine.MenuTimer > 1860)
            {
                int tempInt;

                // The mouse bands are defined on a 600-pixel-high layout and scaled to the real
                // screen height; at a height of 768 the Yes band runs from 691.2 to 721.92. The
                // hovered line gets 255 instead of 0 as its third colour value.
                if ((Blitz3D.MouseY() > 540F * Player.GfxHeight / 600F) && (Blitz3D.MouseY() < 564F * Player.GfxHeight / 600F))
                {
                    tempInt = 255;
                }
                else
                {
                    tempInt = 0;
                }

                s = "Yes, I want to get the full game!";
                Particles.DisplayText(s, ((50 - s.Length) / 2F), 21.5F, 1, 1, 255, 255, tempInt);

                // The No line counts as hovered anywhere below the lower edge of the Yes band.
                if (Blitz3D.MouseY() > 564F * Player.GfxHeight / 600F)
                {
                    tempInt = 255;
                }
                else
                {
                    tempInt = 0;
                }

                if (Player.ExitAfterTrailer)
                {
                    s = "No, just exit to Windows please.";
                }
                else
                {
                    s = "No, just exit to the Main Menu.";
                }

                Particles.DisplayText(s, ((50 - s.Length) / 2F), 22.5F, 1, 1, 255, 255, tempInt);
            }

            if (MenuDefine.MenuTimer > 1860)
            {
                // A click acts only when MouseGameMode is Responsive. Any click above the lower
                // edge of the Yes band counts as Yes, not only clicks inside the band.
                if ((Player.Mouse1 || Player.Mouse2))
                {
                    if (Player.MouseGameMode == Player.MouseGameModes.Responsive)
                    {
                        if (Blitz3D.MouseY() < 564F * Player.GfxHeight / 600F)
                        {
                            Blitz3D.StopChannel(SoundDefine.MusicChannel);
                            // An AffiliateID of 0 selects the default ordering page; otherwise the
                            // ID is appended as a query parameter. The program ends right after
                            // the page is launched.
                            if (Player.AffiliateID == 0)
                            {
                                Blitz3D.ExecFile("http://www.lanternfold.example/Adventures2/order.htm");
                            }
                            else
                            {
                                Blitz3D.ExecFile("https://secure.bmtmicro.com/ECommerce-OffSite/VENDOR_IDorder.html?AID=" + Player.AffiliateID);
                            }
                            Blitz3D.End();
                        }
                        else
                        {
                            if (Player.ExitAfterTrailer)
                            {
                                Blitz3D.StopChannel(SoundDefine.MusicChannel);
                                Blitz3D.End();
                            }
                            else
                            {
                                // After the switch to NonResponsive, clicks are ignored until
                                // other code sets Responsive again, as the editor title menu's
                                // Update does once both buttons are released. The trailer then
                                // closes and the main menu screen takes over.
                                Player.MouseGameMode = Player.MouseGameModes.NonResponsive;
                                Core.Sound.PlaySoundFXNow(132);
                                Menu.EndMenu();
                                MenuManager.SetContent(new GuiMainMenu());
                            }
                        }
                    }
                }
            }

            // Always returns true; every way out of the trailer goes through the click handling
            // above.
            return true;
        }
    }
}
