/*
 * Runs the confirm-exit screen of the title menu. OnInit prepares shared title-menu entities held
 * in MenuDefine arrays: it builds a textured backdrop plane for Mask of Time the first time and
 * places entity 60 for each episode. OnUpdate is then called each frame to keep the cursor visible
 * and animate that episode's backdrop, with drifting or approaching stars in slots 81 to 99 plus
 * turning or scrolling decor. OnClick turns the chosen line into ending the game, playing the
 * trailer first, or going back to the main menu, and OnEscape also goes back to the main menu.
 */
using System.Collections.Generic;

using QuaveRia;
using BlitzEngine;
using Sound = WAPlayer.Core.Sound;
using static BlitzEngine.Blitz3D;
using static QuaveRia.GameMath;

using WAPlayer.Adventures;
using WAPlayer.Core;

namespace WAPlayer.Menu.Gui
{
    public class GuiExitGame : GuiScreen
    {
        public override List<string> GetMenuText()
        {
            // Exit to Windows
            // Are You Sure?
            // -------------
            // Yes, Please
            // No, Thanks!
            var menuText = new List<string>();
            // 'Yes, Please' sits at index 3 and 'No, Thanks!' at index 4, which are the values
            // OnClick switches on.
            return menuText.Add("Exit to Windows", "Are You Sure?", "-------------", "Yes, Please", "No, Thanks!");
        }

        public override void OnInit()
        {
            if (MenuDefine.menuType == Episodes.WA3_MaskOfTime)
            {
                // The plane is kept in the shared MenuDefine array, so it is only built on the
                // first visit and later visits just show it again.
                if (MenuDefine.TitleMenuEntity[0] == null)
                {
                    MenuDefine.TitleMenuEntity[0] = CreatePlane();
                    PositionEntity(MenuDefine.TitleMenuEntity[0], 0f, -75f, 200f);
                    RotateEntity(MenuDefine.TitleMenuEntity[0], -90f, 0f, 0f);
                    TurnEntity(MenuDefine.TitleMenuEntity[0], 0f, 180f, 0f);
                    MenuDefine.TitleMenuTexture[0] = Content.MyLoadTexture("data/graphics/logos/starpapera.jpg", 1);
                    ScaleTexture(MenuDefine.TitleMenuTexture[0], 70f, 70f);
                    EntityTexture(MenuDefine.TitleMenuEntity[0], MenuDefine.TitleMenuTexture[0]);
                    EntityFX(MenuDefine.TitleMenuEntity[0], 1);
                }
                ShowEntity(MenuDefine.TitleMenuEntity[0]);
            }
            // Entity 60 is made opaque for every episode, and The Cry places it a little lower (y
            // 0.3) than the others (y 0.35).
            EntityAlpha(MenuDefine.TitleMenuEntity[60], 1f);
            if (MenuDefine.menuType == Episodes.WA1_TheCry)
            {
                PositionEntity(MenuDefine.TitleMenuEntity[60], 0f, 0.3f, 2f);
            }
            else
            {
                PositionEntity(MenuDefine.TitleMenuEntity[60], 0f, 0.35f, 2f);
            }
            MenuActive[0] = 3;
            MenuActive[1] = 3;
            MenuActive[2] = 3;
        }

        public override bool OnUpdate()
        {
            ShowEntity(AdventuresCore.MouseCursor);
            AdventuresCore.MouseCursorVisible = true;

            // WHEEL 1
            if (MenuDefine.menuType == Episodes.WA1_TheCry)
            {
                EntityAlpha(MenuDefine.TitleMenuEntity[1], 1f);
                EntityAlpha(MenuDefine.TitleMenuEntity[2], 1f);
                TurnEntity(MenuDefine.TitleMenuEntity[1], 0f, 0.04f, 0f);
                // WHEEL 3
                TurnEntity(MenuDefine.TitleMenuEntity[79], 0f, 0f, 0.006f);

                HideEntity(MenuDefine.TitleMenuEntity[1]);
                HideEntity(MenuDefine.TitleMenuEntity[2]);

                // Stars drift left and down at a speed scaled by their slot number: slot 81 moves
                // by (-0.0081, -0.0162) per update and slot 99 by (-0.0099, -0.0198), so they fall
                // at different rates.
                for (var i = 81; i <= 99; i++)
                {
                    TranslateEntity(MenuDefine.TitleMenuEntity[i], -(i / 10000f), -(i * 2 / 10000f), 0f);
                    // A star that falls below y -12 is freed and replaced by a new copy of the
                    // star mesh, which gets a random scale from 0.8 to 1 and respawns at y 65, z
                    // 145 with a random x between -60 and 90.
                    if (EntityY(MenuDefine.TitleMenuEntity[i]) < -12f)
                    {
                        FreeEntity(MenuDefine.TitleMenuEntity[i]);
                        MenuDefine.TitleMenuEntity[i] = CopyEntity(GlobalGraphicsDefine.StarMesh);
                        RotateEntity(MenuDefine.TitleMenuEntity[i], -90f, 0f, 0f);
                        var scalesize = Rnd(0.8f, 1f);
                        ScaleEntity(MenuDefine.TitleMenuEntity[i], scalesize, scalesize, scalesize);
                        EntityFX(MenuDefine.TitleMenuEntity[i], 1);
                        PositionEntity(MenuDefine.TitleMenuEntity[i], Rnd(-60f, 90f), 65f, 145f);
                    }
                    TurnEntity(MenuDefine.TitleMenuEntity[i], 0f, 0.5f, 0f);
                }

                // The rotation is reset to a -90 pitch before the turn, so the yaw does not build
                // up; the sway stays within ±5 because it is 5 times a sine.
                RotateEntity(MenuDefine.TitleMenuEntity[60], -90f, 0f, 0f);
                TurnEntity(MenuDefine.TitleMenuEntity[60], 0f, 5f * Sin(MenuDefine.MenuTimer % 360), 0f);
            }
            if (MenuDefine.menuType == Episodes.WA2_TheEyesOfTheDevil)
            {
                // Entity 79 bobs around (30, -10, 10), with x swinging by up to 2 and z by up to 6
                // as the menu timers advance.
                PositionEntity(MenuDefine.TitleMenuEntity[79], 30 + (2 * Sin(MenuDefine.MenuTimer / 3 % 360)), -10, 10 + (6 * Cos(MenuDefine.MenuTime / 10 % 360)));
                for (var i = 81; i <= 99; i++)
                {
                    TranslateEntity(MenuDefine.TitleMenuEntity[i], -(i / 10000f), -(i * 2 / 10000f), 0f);
                    if (EntityY(MenuDefine.TitleMenuEntity[i]) < -12f)
                    {
                        FreeEntity(MenuDefine.TitleMenuEntity[i]);
                        MenuDefine.TitleMenuEntity[i] = CopyEntity(GlobalGraphicsDefine.StarMesh);
                        RotateEntity(MenuDefine.TitleMenuEntity[i], -90f, 0f, 0f);
                        var scalesize = Rnd(0.8f, 1f);
                        ScaleEntity(MenuDefine.TitleMenuEntity[i], scalesize, scalesize, scalesize);
                        EntityFX(MenuDefine.TitleMenuEntity[i], 1);
                        PositionEntity(MenuDefine.TitleMenuEntity[i], Rnd(-60f, 90f), 65f, 145f);
                    }
                    TurnEntity(MenuDefine.TitleMenuEntity[i], 0f, 0.5f, 0f);
                }
                RotateEntity(MenuDefine.TitleMenuEntity[60], -90f, 0f, 0f);
                TurnEntity(MenuDefine.TitleMenuEntity[60], 0f, 5f * Sin(MenuDefine.MenuTimer % 360), 0f);
            }
            if (MenuDefine.menuType == Episodes.WA3_TheEpisode)
            {
                // Scrolls texture 79 vertically; the offset moves from 0 toward -1 over each 3600
                // timer units and then wraps.
                PositionTexture(MenuDefine.TitleMenuTexture[79], 0f, -(MenuDefine.MenuTimer % 3600) / 3600f);
                for (var i = 81; i <= 99; i++)
                {
                    // Here the stars fly toward the viewer along z instead: slot 81 moves 0.405
                    // per update and slot 99 moves 0.495.
                    TranslateEntity(MenuDefine.TitleMenuEntity[i], 0f, 0f, -(i / 200f));
                    // Stars nearer than z 1 or farther than z 170 are made fully transparent.
                    if (EntityZ(MenuDefine.TitleMenuEntity[i]) < 1 || EntityZ(MenuDefine.TitleMenuEntity[i]) > 170)
                    {
                        EntityAlpha(MenuDefine.TitleMenuEntity[i], 0f);
                    }
                    // A star that passes z 0.1 is moved back to z 175 at a random x in -50..50 and
                    // y in -10..50, so the entity is reused rather than freed.
                    if (EntityZ(MenuDefine.TitleMenuEntity[i]) < 0.1f)
                    {
                        PositionEntity(MenuDefine.TitleMenuEntity[i], Rnd(-50, 50), Rnd(-10, 50), 175f);
                    }
                    TurnEntity(MenuDefine.TitleMenuEntity[i], 0f, 0.5f, 0f);
                }
                TurnEntity(MenuDefine.TitleMenuEntity[78], 0.1f, -0.15f, 0.02f);

                RotateEntity(MenuDefine.TitleMenuEntity[60], -90f, 0f, 0f);
                TurnEntity(MenuDefine.TitleMenuEntity[60], 0f, 5f * Sin(MenuDefine.MenuTimer % 360), 0f);
            }
            return true;
        }

        public override void OnClick(int currentMenuLine)
        {
            switch (currentMenuLine)
            {
                case 3:
                    // Unless this is the full version, the trailer must already have played before
                    // the game can end.
                    if (Player.FullVersion || Player.TrailerAlreadyPlayed)
                    {
                        Player.EndGame = true;
                        Player.CleanUp(false);
                        End();
                    }
                    else
                    {
                        // Otherwise the trailer screen replaces this menu, and the
                        // ExitAfterTrailer flag is raised when it is opened from here.
                        Menu.EndMenu();
                        MenuManager.SetContent(new GuiTrailer());
                        Player.ExitAfterTrailer = true;
                    }
                    break;
                case 4:
                    Menu.EndMenu();
                    // The No choice plays sound effect 130 on the way back; OnEscape takes the
                    // same route without the sound.
                    Sound.PlaySoundFXNow(130);
                    MenuManager.SetContent(new GuiMainMenu());
                    break;
            }
        }

        public override void OnEscape()
        {
            Menu.EndMenu();
            MenuManager.SetContent(new GuiMainMenu());
        }
    }
}
