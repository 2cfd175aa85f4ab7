/*
 * Shows a notice that the chosen profile name is taken, with one OK line that returns to profile
 * selection. GuiScreen supplies the shared menu setup, OnInit prepares title entities, and
 * OnUpdate animates a backdrop chosen by MenuDefine.menuType every frame. Most branches share one
 * pattern: entities 81 to 99 drift each frame and are rebuilt or moved back once they leave a
 * range, while entity 60 sways around a fixed pose. OK and Escape both close the menu and open
 * GuiSelectProfile.
 */
using BlitzEngine;
using Sound = WAPlayer.Core.Sound;
using System.Collections.Generic;
using QuaveRia;
using WAPlayer.Adventures;
using WAPlayer.Core;

namespace WAPlayer.Menu.Gui
{
    public class GuiProfileNameWarn : GuiScreen
    {
        public override List<string> GetMenuText()
        {
            return new List<string>().Add("This Profile", "Already Exists!", "", "Please Enter", "A Different Name.", "",
                "OK");
        }

        public override void OnInit()
        {
            // For TurokMenu, the title plane in slot 0 is built only while that slot is null, and
            // it is shown on every init.
            if (MenuDefine.menuType == Episodes.TurokMenu)
            {
                if (MenuDefine.TitleMenuEntity[0] == null)
                {
                    // The plane is placed 75 units down and 200 ahead, then pitched -90 and turned
                    // 180 in yaw. Its texture is scaled by 70 on both axes, and EntityFX 1 draws
                    // it full-bright.
                    MenuDefine.TitleMenuEntity[0] = Blitz3D.CreatePlane(1, null);
                    Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[0], 0f, -75f, 200f, false);
                    Blitz3D.RotateEntity(MenuDefine.TitleMenuEntity[0], -90f, 0f, 0f, false);
                    Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[0], 0f, 180f, 0f, false);
                    MenuDefine.TitleMenuTexture[0] =
                        Content.MyLoadTexture("data/graphics/logos/starpapera.jpg", 1);
                    Blitz3D.ScaleTexture(MenuDefine.TitleMenuTexture[0], 70f, 70f);
                    Blitz3D.EntityTexture(MenuDefine.TitleMenuEntity[0],
                        MenuDefine.TitleMenuTexture[0], 0, 0);
                    Blitz3D.EntityFX(MenuDefine.TitleMenuEntity[0], 1);
                }

                Blitz3D.ShowEntity(MenuDefine.TitleMenuEntity[0]);
            }

            // Entity 60 is made opaque and placed 2 units ahead, at height 0.3 for Turok3 and 0.35
            // for every other type.
            Blitz3D.EntityAlpha(MenuDefine.TitleMenuEntity[60], 1f);

            if (MenuDefine.menuType == Episodes.Turok3)
            {
                Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[60], 0f, 0.3f, 2f, false);
            }
            else
            {
                Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[60], 0f, 0.35f, 2f, false);
            }

            for (int i1 = 0; i1 <= 5; i1++)
            {
                MenuActive[i1] = 3;
            }
        }

        public override bool OnUpdate()
        {
            Blitz3D.ShowEntity(AdventuresCore.MouseCursor);
            AdventuresCore.MouseCursorVisible = true;
            if (MenuDefine.menuType == Episodes.Turok3)
            {
                // Entities 1 and 2 get full alpha and entity 1 turns slightly, but both are hidden
                // again within this same frame.
                Blitz3D.EntityAlpha(MenuDefine.TitleMenuEntity[1], 1f);
                Blitz3D.EntityAlpha(MenuDefine.TitleMenuEntity[2], 1f);
                Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[1], 0f, 0.04f, 0f, false);
                Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[79], 0f, 0f, 0.006f, false);
                Blitz3D.HideEntity(MenuDefine.TitleMenuEntity[1]);
                Blitz3D.HideEntity(MenuDefine.TitleMenuEntity[2]);
                int hung1;
                // Each of the 19 entities 81 to 99 moves by -i/10000 in x and -2i/10000 in y per
                // frame, so higher indices fall faster: entity 81 moves (-0.0081, -0.0162) and
                // entity 99 moves (-0.0099, -0.0198).
                for (hung1 = 81; hung1 <= 99; ++hung1)
                {
                    Blitz3D.TranslateEntity(MenuDefine.TitleMenuEntity[hung1],
                        (float) (hung1 * -1) / 10000f, (float) (hung1 * 2 * -1) / 10000f, 0f, false);
                    // Below y = -12 the star is freed and its slot is immediately refilled with a
                    // new StarMesh copy. The copy is pitched -90, scaled uniformly by a random 0.8
                    // to 1, set full-bright and placed at random x -60 to 90, y 65, z 145, so the
                    // slot never keeps a freed handle.
                    if (Blitz3D.EntityY(MenuDefine.TitleMenuEntity[hung1], false) < -12f)
                    {
                        Blitz3D.FreeEntity(MenuDefine.TitleMenuEntity[hung1]);
                        MenuDefine.TitleMenuEntity[hung1] =
                            Blitz3D.CopyEntity(GlobalGraphicsDefine.StarMesh, null);
                        Blitz3D.RotateEntity(MenuDefine.TitleMenuEntity[hung1], -90f, 0f, 0f, false);
                        float sf = GameMath.Rnd(0.8f, 1f);
                        Blitz3D.ScaleEntity(MenuDefine.TitleMenuEntity[hung1], sf, sf, sf, false);
                        Blitz3D.EntityFX(MenuDefine.TitleMenuEntity[hung1], 1);
                        Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[hung1],
                            GameMath.Rnd(-60f, 90f), 65f, 145f, false);
                    }

                    // Every star spins 0.5 in yaw per frame, whether or not it was just respawned.
                    Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[hung1], 0f, 0.5f, 0f, false);
                }

                // The rotation is reset before the turn so that the yaw is 5 times sin(MenuTimer
                // mod 360) from the base pose. It therefore swings between -5 and 5 instead of
                // adding up over frames.
                Blitz3D.RotateEntity(MenuDefine.TitleMenuEntity[60], -90f, 0f, 0f, false);
                Blitz3D.TurnEntity(
                    MenuDefine.TitleMenuEntity[60],
                    0f,
                    5f * GameMath.Sin(MenuDefine.MenuTimer % 360),
                    0f,
                    false);
            }

            if (MenuDefine.menuType == Episodes.T2Classic)
            {
                // Entity 79 moves around the point (30, -10, 10): x varies by up to 2 units driven
                // by MenuTimer/3, and z by up to 6 units driven by MenuTime/10.
                Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[79],
                    30f + 2f * GameMath.Sin(MenuDefine.MenuTimer / 3 % 360),
                    -10f,
                    10f + 6f * GameMath.Cos(MenuDefine.MenuTime / 10 % 360),
                    false);
                int hung1;
                
                // These stars use the same falling speeds, threshold and respawn range as the
                // Turok3 branch.
                for (hung1 = 81; hung1 <= 99; ++hung1)
                {
                    Blitz3D.TranslateEntity(
                        MenuDefine.TitleMenuEntity[hung1],
                        (float) (hung1 * -1) / 10000f,
                        (float) (hung1 * 2 * -1) / 10000f,
                        0f,
                        false);
                    if (Blitz3D.EntityY(MenuDefine.TitleMenuEntity[hung1], false) < -12f)
                    {
                        Blitz3D.FreeEntity(MenuDefine.TitleMenuEntity[hung1]);
                        MenuDefine.TitleMenuEntity[hung1] =
                            Blitz3D.CopyEntity(
                                GlobalGraphicsDefine.StarMesh, null);
                        Blitz3D.RotateEntity(MenuDefine.TitleMenuEntity[hung1], -90f, 0f, 0f, false);
                        float sf = GameMath.Rnd(0.8f, 1f);
                        Blitz3D.ScaleEntity(
                            MenuDefine.TitleMenuEntity[hung1],
                            sf,
                            sf,
                            sf,
                            false);
                        Blitz3D.EntityFX(MenuDefine.TitleMenuEntity[hung1], 1);
                        Blitz3D.PositionEntity(
                            MenuDefine.TitleMenuEntity[hung1],
                            GameMath.Rnd(-60f, 90f),
                            65f,
                            145f,
                            false);
                    }

                    Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[hung1], 0f, 0.5f, 0f,
                        false);
                }

                Blitz3D.RotateEntity(MenuDefine.TitleMenuEntity[60], -90f, 0f, 0f, false);
                Blitz3D.TurnEntity(
                    MenuDefine.TitleMenuEntity[60],
                    0f,
                    5f * GameMath.Sin(MenuDefine.MenuTimer % 360),
                    0f,
                    false);
            }

            if (MenuDefine.menuType == Episodes.TCCampaign)
            {
                // The texture in slot 79 scrolls in v from 0 toward -1 and wraps every 3600
                // MenuTimer ticks. At 1800 ticks, for example, the offset is -0.5.
                Blitz3D.PositionTexture(
                    MenuDefine.TitleMenuTexture[79],
                    0f,
                    (float) (MenuDefine.MenuTimer % 3600) / 3600f * -1f);
                int hung1;
                for (hung1 = 81; hung1 <= 99; ++hung1)
                {
                    // Stars here move toward the camera along z by i/200 per frame: entity 81
                    // moves 0.405 and entity 99 moves 0.495.
                    Blitz3D.TranslateEntity(
                        MenuDefine.TitleMenuEntity[hung1],
                        0f,
                        0f,
                        (float) hung1 / 200f * -1f,
                        false);
                    // Outside the z range 1 to 170, a star's alpha is set to 0.
                    if (Blitz3D.EntityZ(MenuDefine.TitleMenuEntity[hung1], false) < 1f ||
                        Blitz3D.EntityZ(MenuDefine.TitleMenuEntity[hung1], false) > 170f)
                    {
                        Blitz3D.EntityAlpha(MenuDefine.TitleMenuEntity[hung1], 0f);
                    }

                    // Below z = 0.1 the same entity is moved back to z 175 at random x -50 to 50
                    // and y -10 to 50, rather than being freed and copied.
                    if (Blitz3D.EntityZ(MenuDefine.TitleMenuEntity[hung1], false) < 0.1f)
                    {
                        Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[hung1],
                            GameMath.Rnd(-50f, 50f), GameMath.Rnd(-10f, 50f),
                            175f, false);
                    }

                    Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[hung1], 0f, 0.5f, 0f,
                        false);
                }

                // Entity 78 tumbles slowly on all three axes.
                Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[78], 0.1f, -0.15f, 0.02f, false);
                Blitz3D.RotateEntity(MenuDefine.TitleMenuEntity[60], -90f, 0f, 0f, false);
                Blitz3D.TurnEntity(
                    MenuDefine.TitleMenuEntity[60],
                    0f,
                    5f * GameMath.Sin(MenuDefine.MenuTimer % 360),
                    0f,
                    false);
            }

            return true;
        }

        public override void OnClick(int currentMenuLine)
        {
            if (currentMenuLine == 6)
            {
                Menu.EndMenu();
                Sound.PlaySoundFXNow(131);
                MenuManager.SetContent(new GuiSelectProfile());
            }
        }

        public override void OnEscape()
        {
            // Escape leads to the same screen as OK but plays no sound.
            Menu.EndMenu();
            MenuManager.SetContent(new GuiSelectProfile());
        }
    }
}
