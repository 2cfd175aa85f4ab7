/*
 * Builds and tears down the 3D menu scene, and also runs the custom-adventure browser and the
 * equipped spell and charm. SetupMenu creates camera-parented dialog panels, per-episode title
 * props, save-slot quads and map pieces, and stores them in MenuDefine arrays at fixed indices.
 * EndMenu later frees or hides those same indices. GetCurrentCustomLevels scans adventure folders
 * into parallel MenuDefine lists. On the first pass GetUsers builds the creator list; on later
 * passes UpdateAdventures filters the levels by creator, status or tag into the 1-based
 * SelectedUserAdventures list. Tag lists are loaded from and saved to Current.tags, and
 * SelectSpell and SelectCharm swap the equipped item with an inventory slot.
 */
using BlitzEngine;
using System;
using System.IO;
using System.Linq;
using QuaveRia;
using WAPlayer.Adventures;
using WAPlayer.Menu;
using QuaveRia.Util;
using Level = WAPlayer.Adventures.Level;
using static WAPlayer.Adventures.AdventuresCore;

namespace WAPlayer.Menu;
/// <summary>
/// Holds no state of its own: every method reads and writes static fields on MenuDefine,
/// AdventuresCore, GlobalDefines and related types, so each call depends on what earlier calls left
/// in them.
/// </summary>
public static class Menu {

    /// <summary>
    /// Must run after LevelCamera, StarMesh, ObstacleMesh and MapPieceTexture exist, because it
    /// parents meshes to the camera, copies those meshes and binds those textures. Title-prop slots
    /// are assigned only inside the branch whose menu type matches, so slots used by other menu
    /// types keep whatever they held before.
    /// </summary>
    public static void SetupMenu()
    {

        // The main dialog panel is a quad parented to the camera, 4 units wide (x -2 to 2) and
        // running from y 1.3 down to -0.5 at z 5. EndMenu later moves its two lower vertices to
        // fit the number of replies.
        MenuDefine.DialogBackgroundEntity = Blitz3D.CreateMesh(GlobalDefines.LevelCamera);
        Surface surf = Blitz3D.CreateSurface(MenuDefine.DialogBackgroundEntity);

        // Each AddVertex gives x, y, z and then u, v, w, so the four corners map to texture
        // corners (0,0), (1,0), (0,1) and (1,1).
        Blitz3D.AddVertex(surf, -2, 1.3f, 5, 0, 0, 1);
        Blitz3D.AddVertex(surf, 2, 1.3f, 5, 1, 0, 1);
        Blitz3D.AddVertex(surf, -2, -0.5f, 5, 0, 1, 1);
        Blitz3D.AddVertex(surf, 2, -0.5f, 5, 1, 1, 1);

        // Vertex 0 is top-left, 1 top-right, 2 bottom-left and 3 bottom-right; the two triangles
        // share the 1 to 2 diagonal and together cover the rectangle.
        Blitz3D.AddTriangle(surf, 0, 1, 2);
        Blitz3D.AddTriangle(surf, 2, 1, 3);
        for (int vert = 0; vert <= 3; vert++)
        {
            Blitz3D.VertexColor(surf, vert, 0, 0, 0, 1);
        }
        // These colour and alpha values are the same as case 0 of SetDialogContrast. That method
        // runs at the end of this block and overrides them for any other contrast setting.
        Blitz3D.EntityColor(MenuDefine.DialogBackgroundEntity, 200, 50, 30);
        Blitz3D.EntityAlpha(MenuDefine.DialogBackgroundEntity, 0.5f);
        // Both dialog panels use order -9, save slots use -10 and map pieces -100. In Blitz3D a
        // nonzero order takes an entity out of normal depth buffering, so changing these values
        // changes which layer draws over which.
        Blitz3D.EntityOrder(MenuDefine.DialogBackgroundEntity, -9);
        // Only the main panel starts hidden; the lower strip stays visible.
        Blitz3D.HideEntity(MenuDefine.DialogBackgroundEntity);

        // The second panel is a thin strip from y -1.9 to -2.3 at z 5. It is 8 units wide on
        // widescreen and 6 otherwise, so it spans more of the wider view.
        MenuDefine.DialogBackgroundEntity2 = Blitz3D.CreateMesh(GlobalDefines.LevelCamera);
        surf = Blitz3D.CreateSurface(MenuDefine.DialogBackgroundEntity2);
        if (GlobalDefines.Widescreen)
        {
            Blitz3D.AddVertex(surf, -4, -1.9f, 5, 0, 0, 1);
            Blitz3D.AddVertex(surf, 4, -1.9f, 5, 1, 0, 1);
            Blitz3D.AddVertex(surf, -4, -2.3f, 5, 0, 1, 1);
            Blitz3D.AddVertex(surf, 4, -2.3f, 5, 1, 1, 1);
        }
        else {
            Blitz3D.AddVertex(surf, -3, -1.9f, 5, 0, 0, 1);
            Blitz3D.AddVertex(surf, 3, -1.9f, 5, 1, 0, 1);
            Blitz3D.AddVertex(surf, -3, -2.3f, 5, 0, 1, 1);
            Blitz3D.AddVertex(surf, 3, -2.3f, 5, 1, 1, 1);
        }

        // Same triangle layout as the main panel.
        Blitz3D.AddTriangle(surf, 0, 1, 2);
        Blitz3D.AddTriangle(surf, 2, 1, 3);
        for (int vert = 0; vert <= 3; vert++)
        {
            Blitz3D.VertexColor(surf, vert, 0, 0, 0, 1);
        }
        Blitz3D.EntityColor(MenuDefine.DialogBackgroundEntity2, 120, 100, 80);
        Blitz3D.EntityAlpha(MenuDefine.DialogBackgroundEntity2, 0.5f);
        Blitz3D.EntityOrder(MenuDefine.DialogBackgroundEntity2, -9);

        // Applies the saved contrast choice right after both panels are built. It must come after
        // both meshes exist, because it changes both.
        SetDialogContrast();

        // Title props use fixed slots: 1 is a sphere, 2 and 60 are textured squares, 61 is a
        // further square, 78 to 80 are backdrop pieces and 81 to 99 are stars. EndMenu frees slots
        // 0 to 10 and hides 60 and 78 to 99, so new props need to follow the same numbering.
        if (MenuDefine.menuType == Episodes.Turok3)
        {

            // A 64-segment sphere parented to the camera. Widescreen moves it from x 6.2 to 8.2,
            // two units further right.
            MenuDefine.TitleMenuEntity[1] = Blitz3D.CreateSphere(64, GlobalDefines.LevelCamera);
            MenuDefine.TitleMenuTexture[1] = Content.MyLoadTexture("Data/Graphics/logos/moon.jpg", 1);
            Blitz3D.EntityTexture(MenuDefine.TitleMenuEntity[1], MenuDefine.TitleMenuTexture[1]);
            Blitz3D.ScaleEntity(MenuDefine.TitleMenuEntity[1], 1, 1, 1);
            if (GlobalDefines.Widescreen)
            {
                Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[1], 8.2f, 4.2f, 15);
            }
            else {
                Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[1], 6.2f, 4.2f, 15);
            }
            Blitz3D.EntityAlpha(MenuDefine.TitleMenuEntity[1], 0);

            // Slot 2 goes to x -7.9 on widescreen and -5.9 otherwise, mirroring the sphere's shift
            // on the opposite side.
            MenuDefine.TitleMenuEntity[2] = CreateSquare();
            MenuDefine.TitleMenuTexture[2] = Content.MyLoadTexture("Data/Graphics/logos/synergy.jpg", 4);
            Blitz3D.EntityTexture(MenuDefine.TitleMenuEntity[2], MenuDefine.TitleMenuTexture[2]);
            // CreateSquare builds its quad flat in the XZ plane, so pitching by -90 stands it
            // upright before scaling by 3.
            Blitz3D.RotateEntity(MenuDefine.TitleMenuEntity[2], -90, 0, 0);
            Blitz3D.ScaleEntity(MenuDefine.TitleMenuEntity[2], 3, 3, 3);
            if (GlobalDefines.Widescreen) {
                Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[2], -7.9f, 4.8f, 15);
            }
            else {
                Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[2], -5.9f, 4.8f, 15);
            }
            Blitz3D.EntityAlpha(MenuDefine.TitleMenuEntity[2], 0);
            Blitz3D.EntityFX(MenuDefine.TitleMenuEntity[2], 1);

            MenuDefine.TitleMenuEntity[60] = CreateSquare();
            // The logo texture file name comes from Player.LogoPath. The square sits at z 1, very
            // close to the camera, and starts hidden and fully transparent.
            MenuDefine.TitleMenuTexture[60] = Content.MyLoadTexture("Data/Graphics/logos/" + Player.LogoPath, 4);
            Blitz3D.EntityTexture(MenuDefine.TitleMenuEntity[60], MenuDefine.TitleMenuTexture[60]);
            Blitz3D.RotateEntity(MenuDefine.TitleMenuEntity[60], -90, 0, 0);
            Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[60], 0, 0.15f, 1);
            Blitz3D.ScaleEntity(MenuDefine.TitleMenuEntity[60], 1, 1, 1);
            Blitz3D.EntityFX(MenuDefine.TitleMenuEntity[60], 1);
            Blitz3D.HideEntity(MenuDefine.TitleMenuEntity[60]);
            Blitz3D.EntityAlpha(MenuDefine.TitleMenuEntity[60], 0);

            // Slot 61 is placed slightly right of centre at z 2.1, 0.2 further right on
            // widescreen, and starts hidden.
            MenuDefine.TitleMenuEntity[61] = CreateSquare();
            MenuDefine.TitleMenuTexture[61] = Content.MyLoadTexture("Data/Graphics/logos/pj4.jpg", 1);
            Blitz3D.EntityTexture(MenuDefine.TitleMenuEntity[61], MenuDefine.TitleMenuTexture[61]);
            Blitz3D.RotateEntity(MenuDefine.TitleMenuEntity[61], -90, 0, 0);
            if (GlobalDefines.Widescreen) {
                Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[61], 0.592f, 0.053f, 2.1f);
            }
            else {
                Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[61], 0.392f, 0.053f, 2.1f);
            }
            Blitz3D.ScaleEntity(MenuDefine.TitleMenuEntity[61], 1, 1, 1);
            Blitz3D.EntityFX(MenuDefine.TitleMenuEntity[61], 1);
            Blitz3D.HideEntity(MenuDefine.TitleMenuEntity[61]);

            // Turok3's slot 78 is a small cube parked at x -1000, far from the camera's view, but
            // it still exists so that EndMenu's hide loop over 78 to 99 finds an entity.
            MenuDefine.TitleMenuEntity[78] = Blitz3D.CreateCube();
            Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[78], -1000, 0, 0);
            Blitz3D.ScaleEntity(MenuDefine.TitleMenuEntity[78], 0.07f, 0.07f, 0.07f);
            Blitz3D.EntityColor(MenuDefine.TitleMenuEntity[78], 10, 0, 30);

            MenuDefine.TitleMenuEntity[79] = Blitz3D.CreateCube();
            // Slot 79 is a flat textured cube at z 151, scaled to 115.5 units square on widescreen
            // and 100 otherwise.
            Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[79], 0, 0, 151f);
            if (GlobalDefines.Widescreen)
            {
                Blitz3D.ScaleEntity(MenuDefine.TitleMenuEntity[79], 115.5f, 115.5f, 0.1f);
            }
            else {
                Blitz3D.ScaleEntity(MenuDefine.TitleMenuEntity[79], 100, 100, 0.1f);
            }
            MenuDefine.TitleMenuTexture[79] = Content.MyLoadTexture("Data/Graphics/logos/starpaper.jpg", 1);
            Blitz3D.EntityTexture(MenuDefine.TitleMenuEntity[79], MenuDefine.TitleMenuTexture[79]);

            MenuDefine.TitleMenuEntity[80] = Blitz3D.CreateCube();
            // Slot 80 is another flat cube, lower and nearer at (0, -30, 130), scaled 88 by 52 on
            // widescreen and 65 by 40 otherwise.
            Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[80], 0, -30, 130);
            if (GlobalDefines.Widescreen)
            {
                Blitz3D.ScaleEntity(MenuDefine.TitleMenuEntity[80], 88, 52, 0.1f);
            }
            else {
                Blitz3D.ScaleEntity(MenuDefine.TitleMenuEntity[80], 65, 40, 0.1f);
            }
            MenuDefine.TitleMenuTexture[80] = Content.MyLoadTexture("Data/Graphics/logos/end1.jpg", 4);
            Blitz3D.EntityTexture(MenuDefine.TitleMenuEntity[80], MenuDefine.TitleMenuTexture[80]);

            // Nineteen stars, slots 81 to 99, are copies of StarMesh with a random uniform scale
            // from 0.8 to 1. They get random x from -60 to 90 and y from 0 to 50 on the plane z
            // 145, so each run of SetupMenu places them differently.
            for (int star = 81; star <= 99; star++)
            {
                MenuDefine.TitleMenuEntity[star] = Blitz3D.CopyEntity(GlobalGraphicsDefine.StarMesh);
                Blitz3D.RotateEntity(MenuDefine.TitleMenuEntity[star], -90, 0, 0);
                float myScl = GameMath.Rnd(0.8f, 1);
                Blitz3D.ScaleEntity(MenuDefine.TitleMenuEntity[star], myScl, myScl, myScl);
                Blitz3D.EntityFX(MenuDefine.TitleMenuEntity[star], 1);
                Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[star], GameMath.Rnd(-60, 90), GameMath.Rnd(0f, 50), 145);
                Blitz3D.EntityAlpha(MenuDefine.TitleMenuEntity[star], 0);

            }

        }

        // TurokMenu creates only the logo in slot 60, which is why EndMenu skips hiding slots 78
        // to 99 for this menu type.
        if (MenuDefine.menuType == Episodes.TurokMenu)
        {

            MenuDefine.TitleMenuEntity[60] = CreateSquare();
            MenuDefine.TitleMenuTexture[60] = Content.MyLoadTexture("Data/Graphics/logos/" + Player.LogoPath, 4);
            Blitz3D.EntityTexture(MenuDefine.TitleMenuEntity[60], MenuDefine.TitleMenuTexture[60]);
            Blitz3D.RotateEntity(MenuDefine.TitleMenuEntity[60], -90, 0, 0);
            Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[60], 0, 0.15f, 1);
            Blitz3D.ScaleEntity(MenuDefine.TitleMenuEntity[60], 1, 1, 1);
            Blitz3D.EntityFX(MenuDefine.TitleMenuEntity[60], 1);
            Blitz3D.HideEntity(MenuDefine.TitleMenuEntity[60]);
            Blitz3D.EntityAlpha(MenuDefine.TitleMenuEntity[60], 0);

        }

        if (MenuDefine.menuType == Episodes.T2Classic)
        {
            // Uses the same sphere texture as Turok3 but at half size and at a fixed position,
            // with no widescreen adjustment.
            MenuDefine.TitleMenuEntity[1] = Blitz3D.CreateSphere(64, GlobalDefines.LevelCamera);
            MenuDefine.TitleMenuTexture[1] = Content.MyLoadTexture("Data/Graphics/logos/moon.jpg", 1);
            Blitz3D.EntityTexture(MenuDefine.TitleMenuEntity[1], MenuDefine.TitleMenuTexture[1]);
            Blitz3D.ScaleEntity(MenuDefine.TitleMenuEntity[1], 0.5f, 0.5f, 0.5f);
            Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[1], -0.9f, 1.1f, 5);
            Blitz3D.EntityAlpha(MenuDefine.TitleMenuEntity[1], 0);

            // Here the square is left unscaled at (0, 0.3, 1.5).
            MenuDefine.TitleMenuEntity[2] = CreateSquare();
            MenuDefine.TitleMenuTexture[2] = Content.MyLoadTexture("Data/Graphics/logos/synergy.jpg", 4);
            Blitz3D.EntityTexture(MenuDefine.TitleMenuEntity[2], MenuDefine.TitleMenuTexture[2]);
            Blitz3D.RotateEntity(MenuDefine.TitleMenuEntity[2], -90, 0, 0);
            Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[2], 0, 0.3f, 1.5f);
            Blitz3D.EntityAlpha(MenuDefine.TitleMenuEntity[2], 0);
            Blitz3D.EntityFX(MenuDefine.TitleMenuEntity[2], 1);

            MenuDefine.TitleMenuEntity[60] = CreateSquare();
            MenuDefine.TitleMenuTexture[60] = Content.MyLoadTexture("Data/Graphics/logos/" + Player.LogoPath, 4);
            Blitz3D.EntityTexture(MenuDefine.TitleMenuEntity[60], MenuDefine.TitleMenuTexture[60]);
            Blitz3D.RotateEntity(MenuDefine.TitleMenuEntity[60], -90, 0, 0);
            // The logo sits at z 2 and is scaled to 0.8, instead of z 1 at full size as in Turok3.
            Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[60], 0, 0.35f, 2);
            Blitz3D.ScaleEntity(MenuDefine.TitleMenuEntity[60], 0.8f, 0.8f, 0.8f);
            Blitz3D.EntityFX(MenuDefine.TitleMenuEntity[60], 1);
            Blitz3D.HideEntity(MenuDefine.TitleMenuEntity[60]);
            Blitz3D.EntityAlpha(MenuDefine.TitleMenuEntity[60], 0);

            // With a complete custom hub, slot 78 uses the obstacle mesh named by
            // CompleteCustomHubMenuData[1] when that index lies in 1 to 63 and the mesh is loaded.
            // Otherwise it remains the copy of obstacle mesh 3; for example, a value of 0 or 70
            // keeps mesh 3.
            if (GlobalDefines.CompleteCustomHub)
            {
                MenuDefine.TitleMenuEntity[78] = Blitz3D.CopyEntity(GlobalGraphicsDefine.ObstacleMesh[3]);
                if (CompleteHubs.CompleteCustomHubMenuData[1] > 0
                && CompleteHubs.CompleteCustomHubMenuData[1] <= 63
                && GlobalGraphicsDefine.ObstacleMesh[CompleteHubs.CompleteCustomHubMenuData[1]] != null)
                {
                    MenuDefine.TitleMenuEntity[78] = Blitz3D.CopyEntity(GlobalGraphicsDefine.ObstacleMesh[CompleteHubs.CompleteCustomHubMenuData[1]]);
                }

            }
            else {
                MenuDefine.TitleMenuEntity[78] = Blitz3D.CopyEntity(GlobalGraphicsDefine.ObstacleMesh[3]);
            }
            // Whatever mesh was chosen gets the same placement, tiny scale, tint and transparent
            // start.
            Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[78], -55, -10, 140);
            Blitz3D.ScaleEntity(MenuDefine.TitleMenuEntity[78], 0.07f, 0.07f, 0.07f);
            Blitz3D.EntityColor(MenuDefine.TitleMenuEntity[78], 10, 0, 30);
            Blitz3D.EntityFX(MenuDefine.TitleMenuEntity[78], 1);
            Blitz3D.EntityAlpha(MenuDefine.TitleMenuEntity[78], 0);

            // Slot 79 is a plane moved down to y -10, with its texture scaled by 95 by 135.
            MenuDefine.TitleMenuEntity[79] = Blitz3D.CreatePlane();
            Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[79], 30, -10, 0);
            MenuDefine.TitleMenuTexture[79] = Content.MyLoadTexture("Data/Graphics/logos/waternight.jpg", 1);
            Blitz3D.ScaleTexture(MenuDefine.TitleMenuTexture[79], 95, 135);
            Blitz3D.EntityTexture(MenuDefine.TitleMenuEntity[79], MenuDefine.TitleMenuTexture[79]);
            Blitz3D.EntityAlpha(MenuDefine.TitleMenuEntity[79], 0);

            // Slot 80 is a second plane, pitched by -90 and then turned 180 degrees about y so it
            // stands upright at z 150, with its texture scaled by 70.
            MenuDefine.TitleMenuEntity[80] = Blitz3D.CreatePlane();
            Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[80], 0, -10, 150);
            Blitz3D.RotateEntity(MenuDefine.TitleMenuEntity[80], -90, 0, 0);
            Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[80], 0, 180, 0);
            MenuDefine.TitleMenuTexture[80] = Content.MyLoadTexture("Data/Graphics/logos/starpaper2.jpg", 1);
            Blitz3D.ScaleTexture(MenuDefine.TitleMenuTexture[80], 70, 70);
            Blitz3D.EntityTexture(MenuDefine.TitleMenuEntity[80], MenuDefine.TitleMenuTexture[80]);
            Blitz3D.EntityAlpha(MenuDefine.TitleMenuEntity[80], 0);

            // Same star setup as Turok3, but y ranges from 70 to 130.
            for (int star = 81; star <= 99; star++)
            {
                MenuDefine.TitleMenuEntity[star] = Blitz3D.CopyEntity(GlobalGraphicsDefine.StarMesh);
                Blitz3D.RotateEntity(MenuDefine.TitleMenuEntity[star], -90, 0, 0);
                float myScl = GameMath.Rnd(0.8f, 1);
                Blitz3D.ScaleEntity(MenuDefine.TitleMenuEntity[star], myScl, myScl, myScl);
                Blitz3D.EntityFX(MenuDefine.TitleMenuEntity[star], 1);
                Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[star], GameMath.Rnd(-60, 90), GameMath.Rnd(70f, 130), 145);
                Blitz3D.EntityAlpha(MenuDefine.TitleMenuEntity[star], 0);

            }

        }

        // TCCampaign repeats the T2Classic sphere, square and logo placement but has its own plane
        // textures and a plain cube in slot 78.
        if (MenuDefine.menuType == Episodes.TCCampaign)
        {
            MenuDefine.TitleMenuEntity[1] = Blitz3D.CreateSphere(64, GlobalDefines.LevelCamera);
            MenuDefine.TitleMenuTexture[1] = Content.MyLoadTexture("Data/Graphics/logos/moon.jpg", 1);
            Blitz3D.EntityTexture(MenuDefine.TitleMenuEntity[1], MenuDefine.TitleMenuTexture[1]);
            Blitz3D.ScaleEntity(MenuDefine.TitleMenuEntity[1], 0.5f, 0.5f, 0.5f);
            Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[1], -0.9f, 1.1f, 5);
            Blitz3D.EntityAlpha(MenuDefine.TitleMenuEntity[1], 0);

            MenuDefine.TitleMenuEntity[2] = CreateSquare();
            MenuDefine.TitleMenuTexture[2] = Content.MyLoadTexture("Data/Graphics/logos/synergy.jpg", 4);
            Blitz3D.EntityTexture(MenuDefine.TitleMenuEntity[2], MenuDefine.TitleMenuTexture[2]);
            Blitz3D.RotateEntity(MenuDefine.TitleMenuEntity[2], -90, 0, 0);
            Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[2], 0, 0.3f, 1.5f);
            Blitz3D.EntityAlpha(MenuDefine.TitleMenuEntity[2], 0);
            Blitz3D.EntityFX(MenuDefine.TitleMenuEntity[2], 1);

            MenuDefine.TitleMenuEntity[60] = CreateSquare();
            MenuDefine.TitleMenuTexture[60] = Content.MyLoadTexture("Data/Graphics/logos/" + Player.LogoPath, 4);
            Blitz3D.EntityTexture(MenuDefine.TitleMenuEntity[60], MenuDefine.TitleMenuTexture[60]);
            Blitz3D.RotateEntity(MenuDefine.TitleMenuEntity[60], -90, 0, 0);
            Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[60], 0, 0.35f, 2);
            Blitz3D.ScaleEntity(MenuDefine.TitleMenuEntity[60], 0.8f, 0.8f, 0.8f);
            Blitz3D.EntityFX(MenuDefine.TitleMenuEntity[60], 1);
            Blitz3D.HideEntity(MenuDefine.TitleMenuEntity[60]);
            Blitz3D.EntityAlpha(MenuDefine.TitleMenuEntity[60], 0);

            MenuDefine.TitleMenuEntity[79] = Blitz3D.CreatePlane();
            Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[79], 30, -10, 0);
            MenuDefine.TitleMenuTexture[79] = Content.MyLoadTexture("Data/Graphics/logos/ma.jpg", 1);
            Blitz3D.ScaleTexture(MenuDefine.TitleMenuTexture[79], 50, 100);
            Blitz3D.EntityTexture(MenuDefine.TitleMenuEntity[79], MenuDefine.TitleMenuTexture[79]);
            Blitz3D.EntityAlpha(MenuDefine.TitleMenuEntity[79], 0);

            // Unlike the other cubes in slot 78, this one gets no texture, tint or alpha change,
            // so it starts visible at (-60, 35, 260).
            MenuDefine.TitleMenuEntity[78] = Blitz3D.CreateCube();
            Blitz3D.ScaleEntity(MenuDefine.TitleMenuEntity[78], 0.1f, 0.1f, 0.1f);
            Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[78], -60, 35, 260);

            MenuDefine.TitleMenuEntity[80] = Blitz3D.CreatePlane();
            Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[80], 0, -10, 180);
            Blitz3D.RotateEntity(MenuDefine.TitleMenuEntity[80], -90, 0, 0);
            Blitz3D.TurnEntity(MenuDefine.TitleMenuEntity[80], 0, 180, 0);
            MenuDefine.TitleMenuTexture[80] = Content.MyLoadTexture("Data/Graphics/logos/st.jpg", 1);
            Blitz3D.ScaleTexture(MenuDefine.TitleMenuTexture[80], 80, 80);
            Blitz3D.EntityTexture(MenuDefine.TitleMenuEntity[80], MenuDefine.TitleMenuTexture[80]);
            Blitz3D.EntityAlpha(MenuDefine.TitleMenuEntity[80], 0);

            for (int star = 81; star <= 99; star++)
            {
                MenuDefine.TitleMenuEntity[star] = Blitz3D.CopyEntity(GlobalGraphicsDefine.StarMesh);
                Blitz3D.RotateEntity(MenuDefine.TitleMenuEntity[star], -90, 0, 0);
                float myScl = GameMath.Rnd(0.8f, 1);
                Blitz3D.ScaleEntity(MenuDefine.TitleMenuEntity[star], myScl, myScl, myScl);
                Blitz3D.EntityFX(MenuDefine.TitleMenuEntity[star], 1);
                // Unlike the other layouts, each star gets a random depth from 200 to 350, within
                // x -40 to 40 and y -10 to 50.
                Blitz3D.PositionEntity(MenuDefine.TitleMenuEntity[star], GameMath.Rnd(-40, 40), GameMath.Rnd(-10, 50), GameMath.Rnd(200, 350));
                Blitz3D.EntityAlpha(MenuDefine.TitleMenuEntity[star], 0);

            }
        }

        // Base depth shared by the save slots (z 12 for the large slot, 16 for the row) and the
        // map pieces (z 10).
        const int distance = 5;
        // Create Save Slots
        for (int save = 0; save <= 9; save++)
        {
            // Ten save-slot quads, each 2 units wide and 1.5 tall (y 1 down to -0.5). Their v
            // coordinate runs only from 0 to 0.75, so only the top three quarters of a bound
            // texture are mapped.
            MenuDefine.SaveSlotEntity[save] = Blitz3D.CreateMesh(GlobalDefines.LevelCamera);
            surf = Blitz3D.CreateSurface(MenuDefine.SaveSlotEntity[save]);
            Blitz3D.AddVertex(surf, -1, 1, 0, 0, 0, 1);
            Blitz3D.AddVertex(surf, 1, 1, 0, 1, 0, 1);
            Blitz3D.AddVertex(surf, -1, -0.5f, 0, 0, 0.75f, 1);
            Blitz3D.AddVertex(surf, 1, -0.5f, 0, 1, 0.75f, 1);
            Blitz3D.AddTriangle(surf, 0, 1, 2);
            Blitz3D.AddTriangle(surf, 1, 3, 2);
            Blitz3D.UpdateNormals(MenuDefine.SaveSlotEntity[save]);
            Blitz3D.EntityFX(MenuDefine.SaveSlotEntity[save], 1);
            // Slot 0 is the large, centred slot: scaled 2x and moved down 0.6 to z 12. Slots 1 to
            // 9 form a row at y 2.5 and z 16 at half size. Their x is 2*(save-5) on widescreen,
            // which puts slot 1 at -8 and slot 9 at 8, or 1.5*(save-5) otherwise, giving -6 to 6.
            if (save == 0)
            {
                Blitz3D.ScaleEntity(MenuDefine.SaveSlotEntity[save], 2, 2, 2);
                Blitz3D.TranslateEntity(MenuDefine.SaveSlotEntity[save], 0, -0.6f, distance + 7);
            }
            else {
                if (GlobalDefines.Widescreen)
                {
                    Blitz3D.TranslateEntity(MenuDefine.SaveSlotEntity[save], 2 * (save - 5), 2.5f, distance + 11);
                }
                else {
                    Blitz3D.TranslateEntity(MenuDefine.SaveSlotEntity[save], 1.5f * (save - 5), 2.5f, distance + 11);
                }
                Blitz3D.ScaleEntity(MenuDefine.SaveSlotEntity[save], 0.5f, 0.5f, 0.5f);
            }
            Blitz3D.EntityOrder(MenuDefine.SaveSlotEntity[save], -10);
            // Every slot starts hidden, and EndMenu hides them all again when the menu closes.
            Blitz3D.HideEntity(MenuDefine.SaveSlotEntity[save]);
        }

        // Map Pieces
        if (GlobalDefines.WAEpisode == Episodes.T2Classic || GlobalDefines.WAEpisode == Episodes.Turok3)
        {
            // Map pieces depend on WAEpisode rather than menuType. Eight thin cubes form a 4 by 2
            // grid: x = -3 + 2*(i%4) gives -3, -1, 1 or 3, and y = 1 - 2*(i/4) gives 1 for the
            // first row and -1 for the second. For example, piece 5 lands at (-1, -1, 10).
            for (int mapPiece = 0; mapPiece <= 7; mapPiece++)
            {
                MenuDefine.MapPieceEntity[mapPiece] = Blitz3D.CreateCube(GlobalDefines.LevelCamera);
                Blitz3D.ScaleEntity(MenuDefine.MapPieceEntity[mapPiece], 1, 1, 0.01f);
                Blitz3D.TranslateEntity(MenuDefine.MapPieceEntity[mapPiece], -3 + 2 * (mapPiece % 4), 1 - 2 * GameMath.Floor((float)(mapPiece / 4)), distance + 5);
                // Piece i takes MapPieceTexture[i + 1], so that array is read at indices 1 to 8
                // and must be loaded before this runs.
                Blitz3D.EntityTexture(MenuDefine.MapPieceEntity[mapPiece], MenuDefine.MapPieceTexture[mapPiece + 1]);
                Blitz3D.EntityOrder(MenuDefine.MapPieceEntity[mapPiece], -100);
                Blitz3D.EntityAlpha(MenuDefine.MapPieceEntity[mapPiece], 0);
            }

        }
    }

    /// <summary>
    /// Equips spell i, a 1-based entry of SpellData, in icon slot 0, and returns the previous spell
    /// to the inventory when it differs. invenIcon is -1 when the spell does not come from an
    /// inventory icon. Otherwise it is the clicked icon code: that inventory slot is freed and then
    /// reused for the old spell.
    /// </summary>
    public static void SelectSpell(int i, int invenIcon = -1)
    {
        // Restore rewinds SpellData, and each pass reads one name and one help string, so after i
        // passes s and d hold entry i. For i = 2 they are "Ice" and "Activate"; for i = 0 the loop
        // never runs and both stay null.
        SpellData.Restore();
        string s = null, d = null;
        for (int sel = 1; sel <= i; sel++)
        {
            s = SpellData.Read();
            d = SpellData.Read();
        }

        MenuIcons.DeleteIcon(0);
        // The icon id is 1002 + (i-1)*10, so spell 1 gives 1002 and spell 3 gives 1022. The third
        // argument selects image i - 1.
        MenuIcons.CreateGloveIcon(0, 0, i - 1, 1002 + (i - 1) * 10, s, d);

        int invY = 0;
        int invX = 0;
        if (invenIcon >= 0)
        {
            // The row is the tens digit minus 1, and the column is the units digit minus (9 -
            // InventorySize). Example with InventorySize 6: code 23 gives row 1 and column 3 - 3 =
            // 0, so slot 1*6 + 0 = 6 is cleared.
            invY = (int)Math.Floor((float)(invenIcon / 10)) - 1;
            invX = (invenIcon % 10) - (9 - AdventuresCore.InventorySize);
            MenuIcons.RemoveItemFromInventory(invY * AdventuresCore.InventorySize + invX);
        }

        // Nothing is returned to the inventory when the same spell is reselected or when no spell
        // was equipped (CurrentSpell 0 or below).
        if (AdventuresCore.CurrentSpell != i && AdventuresCore.CurrentSpell > 0)
        {
            // Rewinds again to fetch the old spell's name, which becomes the inventory label, with
            // help text "Put On". The item's id is 1001 + (old-1)*10 and its image is 16 + old -
            // 1; for old spell 2 that is id 1011 and image 17.
            SpellData.Restore();
            for (int sel = 1; sel <= AdventuresCore.CurrentSpell; sel++)
            {
                s = SpellData.Read();
                d = SpellData.Read();
            }
            // With no source slot, -1 is passed as the slot. Otherwise the old spell goes into the
            // slot just emptied, so a swap keeps the other inventory positions in place.
            if (invenIcon == -1)
            {
                MenuIcons.AddItemToInventory(-1, 1001 + (AdventuresCore.CurrentSpell - 1) * 10, -1, 16 + AdventuresCore.CurrentSpell - 1, s, "Put On");
            }
            else {
                MenuIcons.AddItemToInventory(invY * AdventuresCore.InventorySize + invX, 1001 + (AdventuresCore.CurrentSpell - 1) * 10, -1, 16 + AdventuresCore.CurrentSpell - 1, s, "Put On");
            }
        }

        // Updated last because the swap above still needs the previous value.
        AdventuresCore.CurrentSpell = i;
    }

    /// <summary>
    /// Flips SpellActive and refreshes icon 0's texts. Only the help text differs between the two
    /// states. The sub text shows CurrentSpellPower between X marks for spell 5 with IndigoActive
    /// 3, and between dashes otherwise, for example "- 4 -".
    /// </summary>
    public static void ToggleSpell()
    {
        AdventuresCore.SpellActive = !AdventuresCore.SpellActive;
        if (AdventuresCore.SpellActive)
        {
            // Setting the player's move goal to its current tile (TileX2, TileY2) and the talk
            // target to -1 leaves no pending walk or conversation once the spell is switched on.
            ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].MoveXGoal = ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].TileX2;
            ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].MoveYGoal = ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].TileY2;
            AdventuresCore.PlayerTalkToGoalObject = -1;
            if (AdventuresCore.CurrentSpell == 5 && AdventuresCore.IndigoActive == 3)
            {
                MenuDefine.IconSubText[0] = "X " + AdventuresCore.CurrentSpellPower.ToString() + " X";
            }
            else {
                MenuDefine.IconSubText[0] = "- " + AdventuresCore.CurrentSpellPower.ToString() + " -";
            }

            MenuDefine.IconHelpText[0] = "Remove";
        }
        else {
            if (AdventuresCore.CurrentSpell == 5 && AdventuresCore.IndigoActive == 3)
            {
                MenuDefine.IconSubText[0] = "X " + AdventuresCore.CurrentSpellPower.ToString() + " X";
            }
            else {
                MenuDefine.IconSubText[0] = "- " + AdventuresCore.CurrentSpellPower.ToString() + " -";
            }
            MenuDefine.IconHelpText[0] = "Activate";
        }
    }

    /// <summary>
    /// Same swap logic as SelectSpell, but for icon slot 1 and CharmData. The returned charm gets
    /// id 2001 + (old-1)*10, image 32 + old - 1 and help text "Wear". invenIcon has no default
    /// here, so callers pass -1 explicitly when the charm is not taken from the inventory.
    /// </summary>
    public static void SelectCharm(int i, int invenIcon)
    {
        CharmData.Restore();
        string s = null, d = null;
        for (int sel = 1; sel <= i; sel++)
        {
            s = CharmData.Read();
            d = CharmData.Read();
        }

        MenuIcons.DeleteIcon(1);
        // The worn icon gets id 2002 + (i-1)*10 and image 32 + i - 1: charm 1 uses 2002 and image
        // 32, and charm 2 uses 2012 and image 33. It is built with CreateIcon where spells use
        // CreateGloveIcon.
        MenuIcons.CreateIcon(1, 0, 32 + i - 1, 2002 + (i - 1) * 10, s, d);

        int invY = 0;
        int invX = 0;
        if (invenIcon >= 0)
        {
            invY = (int)Math.Floor((float)(invenIcon / 10)) - 1;
            invX = (invenIcon % 10) - (9 - AdventuresCore.InventorySize);
            MenuIcons.RemoveItemFromInventory(invY * AdventuresCore.InventorySize + invX);
        }

        if (AdventuresCore.CurrentCharm != i && AdventuresCore.CurrentCharm > 0)
        {
            CharmData.Restore();
            for (int sel = 1; sel <= AdventuresCore.CurrentCharm; sel++)
            {
                s = CharmData.Read();
                d = CharmData.Read();
            }
            if (invenIcon == -1)
            {
                MenuIcons.AddItemToInventory(-1, 2001 + (AdventuresCore.CurrentCharm - 1) * 10, -1, 32 + AdventuresCore.CurrentCharm - 1, s, "Wear");
            }
            else {
                MenuIcons.AddItemToInventory(invY * AdventuresCore.InventorySize + invX, 2001 + (AdventuresCore.CurrentCharm - 1) * 10, -1, 32 + AdventuresCore.CurrentCharm - 1, s, "Wear");
            }
        }

        AdventuresCore.CurrentCharm = i;
    }

    /// <summary>
    /// Sums the six light and ambient goal channels and treats anything under 500 as too dark. For
    /// example, every channel at 80 gives 480, which is too dark, while 100 each gives 600, which
    /// is not.
    /// </summary>
    public static bool TooDark()
    {
        return Level.LightRedGoal + Level.LightBlueGoal + Level.LightGreenGoal + Level.AmbientRedGoal + Level.AmbientBlueGoal + Level.AmbientGreenGoal < 500;
    }

    /// <summary>
    /// When the level is too dark, scans all 100 inventory slots for item 2001 or 2011 and puts the
    /// matching charm icon into slot 1, without removing the item from the inventory. The scan
    /// continues after a match, so if both items are present, the one in the later slot decides the
    /// icon and CurrentCharm.
    /// </summary>
    public static void AutoGlowGem()
    {
        if (Menu.TooDark())
        {
            for (int charm = 0; charm <= 99; charm++)
            {
                if (AdventuresCore.InventoryItem[charm] == 2001 || AdventuresCore.InventoryItem[charm] == 2011)
                {
                    MenuIcons.DeleteIcon(1);
                    if (AdventuresCore.InventoryItem[charm] == 2001)
                    {
                        // Item 2001 shows CurrentLightPower between dashes and sets charm 1; item
                        // 2011 shows "Light" and sets charm 2.
                        MenuIcons.CreateIcon(1, 0, 66, 2002, "- " + AdventuresCore.CurrentLightPower.ToString() + " -", "Remove");
                        AdventuresCore.CurrentCharm = 1;
                    }
                    else {
                        MenuIcons.CreateIcon(1, 0, 67, 2012, "Light", "Remove");
                        AdventuresCore.CurrentCharm = 2;
                    }
                }
            }
        }
    }

    public static void TurnOnLightSpell() { }

    /// <summary>
    /// Closes the menu in this order: restores the saved game mode, resets icon 9's help text to
    /// "Open", and sets the camera back to projection mode 1. It then frees or hides the title
    /// slots built by SetupMenu, optionally ends the level, and hides the save slots.
    /// </summary>
    public static void EndMenu()
    {
        AdventuresCore.GameMode = AdventuresCore.OldGameMode;
        MenuDefine.IconHelpText[9] = "Open";

        Blitz3D.CameraProjMode(GlobalDefines.LevelCamera, 1);

        // When returning into a dialog, the main panel's bottom edge is lowered by 0.16 for each
        // reply beyond the first. With 3 replies it sits at -0.5 - 2*0.16 = -0.82; with 1 reply it
        // stays at the -0.5 used by SetupMenu. The top vertices are rewritten to their original
        // corners.
        if (AdventuresCore.GameMode == GameStates.DialogInterchange && MenuDefine.CurrentInterchange >= 0)
        {
            Surface surf = Blitz3D.GetSurface(MenuDefine.DialogBackgroundEntity, 1);
            Blitz3D.VertexCoords(surf, 0, -2, 1.3f, 5);
            Blitz3D.VertexCoords(surf, 1, 2, 1.3f, 5);
            Blitz3D.VertexCoords(surf, 2, -2, -0.5f - (MenuDefine.NofInterchangeReplies[MenuDefine.CurrentInterchange] - 1) * 0.16f, 5);
            Blitz3D.VertexCoords(surf, 3, 2, -0.5f - (MenuDefine.NofInterchangeReplies[MenuDefine.CurrentInterchange] - 1) * 0.16f, 5);

            MenuDefine.DialogTimer = 1000;
        }

        // Turok3 frees only slots 3 to 10, so its sphere and square in slots 1 and 2 survive the
        // close; every other episode frees 0 to 10. Each freed slot is set to null, so a later
        // pass skips it instead of freeing it again.
        if (GlobalDefines.WAEpisode == Episodes.Turok3)
        {
            for (int update = 3; update <= 10; update++)
            {
                if (MenuDefine.TitleMenuEntity[update] != null)
                {
                    Blitz3D.FreeEntity(MenuDefine.TitleMenuEntity[update]);
                    MenuDefine.TitleMenuEntity[update] = null;
                }

                if (MenuDefine.TitleMenuTexture[update] != null)
                {
                    Blitz3D.FreeTexture(MenuDefine.TitleMenuTexture[update]);
                    MenuDefine.TitleMenuTexture[update] = null;
                }
            }
        }
        else {
            for (int update = 0; update <= 10; update++)
            {
                if (MenuDefine.TitleMenuEntity[update] != null)
                {
                    Blitz3D.FreeEntity(MenuDefine.TitleMenuEntity[update]);
                    MenuDefine.TitleMenuEntity[update] = null;
                }

                if (MenuDefine.TitleMenuTexture[update] != null)
                {
                    Blitz3D.FreeTexture(MenuDefine.TitleMenuTexture[update]);
                    MenuDefine.TitleMenuTexture[update] = null;
                }
            }
        }

        // Slots 11 to 30 have their entities freed, but no texture is released for them.
        for (int update = 11; update <= 30; update++)
        {
            if (MenuDefine.TitleMenuEntity[update] != null)
            {
                Blitz3D.FreeEntity(MenuDefine.TitleMenuEntity[update]);
                MenuDefine.TitleMenuEntity[update] = null;
            }
        }

        // Hiding slot 60 assumes SetupMenu created it, which each of the menu types set up there
        // does.
        Blitz3D.HideEntity(MenuDefine.TitleMenuEntity[60]);

        // Slots 78 to 99 are hidden rather than freed, so those entities remain allocated.
        // TurokMenu skips this loop because its setup creates none of them.
        if (MenuDefine.menuType != Episodes.TurokMenu)
        {
            for (int tm = 78; tm <= 99; tm++)
            {
                Blitz3D.HideEntity(MenuDefine.TitleMenuEntity[tm]);
            }
        }

        // EndLevelOnClose on the current GUI decides whether closing the menu also ends the level;
        // this runs after the game mode has already been restored.
        if (MenuManager.CurrentGui.EndLevelOnClose)
        {
            AdventuresCore.EndLevel();
        }

        for (int loop = 0; loop <= 9; loop++)
        {
            Blitz3D.HideEntity(MenuDefine.SaveSlotEntity[loop]);
        }
    }

    /// <summary>
    /// Builds a 1 by 1 quad centred on the origin in the XZ plane (y 0), parented to the level
    /// camera, with UVs covering the whole texture. Callers pitch it by -90 to stand it upright and
    /// then scale and position it.
    /// </summary>
    public static Entity CreateSquare()
    {
        Entity mySquare = Blitz3D.CreateMesh(GlobalDefines.LevelCamera);
        Surface surf = Blitz3D.CreateSurface(mySquare);
        Blitz3D.AddVertex(surf, -0.5f, 0, 0.5f, 0, 0, 1);
        Blitz3D.AddVertex(surf, 0.5f, 0, 0.5f, 1, 0, 1);
        Blitz3D.AddVertex(surf, -0.5f, 0, -0.5f, 0, 1, 1);
        Blitz3D.AddVertex(surf, 0.5f, 0, -0.5f, 1, 1, 1);
        Blitz3D.AddTriangle(surf, 0, 1, 2);
        Blitz3D.AddTriangle(surf, 1, 3, 2);
        Blitz3D.UpdateNormals(mySquare);
        return mySquare;
    }

    /// <summary>
    /// Rebuilds the custom adventure list from the folders under GlobalDirName/Custom/Adventures
    /// that contain master.dat, filling the CustomLevelList arrays at indices 0 to NofCustomLevels
    /// - 1. It then either builds the creator list and a list of every adventure on the first run,
    /// or reapplies the current filter.
    /// </summary>
    public static void GetCurrentCustomLevels()
    {
        Logger.Debug("Getting Custom Levels");

        // Clears all 5000 entries (0 to 4999) first, so data from a previous scan does not linger
        // past the new count. NofCustomLevels serves as the loop index and is reset to 0
        // afterwards.
        MenuDefine.NofCustomLevels = 0;
        while (MenuDefine.NofCustomLevels <= 4999)
        {
            MenuDefine.CustomLevelListFileName[MenuDefine.NofCustomLevels] = "";
            MenuDefine.CustomLevelListName[MenuDefine.NofCustomLevels] = "";
            MenuDefine.CustomLevelListCreator[MenuDefine.NofCustomLevels] = "";
            MenuDefine.CustomLevelListGems[MenuDefine.NofCustomLevels] = 0;
            MenuDefine.CustomLevelListGemsTotal[MenuDefine.NofCustomLevels] = 0;
            MenuDefine.CustomLevelListCoins[MenuDefine.NofCustomLevels] = 0;
            MenuDefine.CustomLevelListCoinsTotal[MenuDefine.NofCustomLevels] = 0;
            MenuDefine.CustomLevelListScore[MenuDefine.NofCustomLevels] = 0;
            MenuDefine.NofCustomLevels++;
        }

        MenuDefine.CustomCurrentArchive = false;

        MenuDefine.NofCustomLevels = 0;
        // Only directories holding master.dat are counted. Entries follow the order
        // EnumerateDirectories yields, and a level's index is its position in that order.
        foreach (string path in Directory.EnumerateDirectories(GlobalDefines.GlobalDirName + "/Custom/Adventures").Where(s => File.Exists(Path.Combine(s, "master.dat"))))
        {
            MenuDefine.CustomLevelListFileName[MenuDefine.NofCustomLevels] = "";
            MenuDefine.CustomLevelListName[MenuDefine.NofCustomLevels] = "";
            MenuDefine.CustomLevelListCreator[MenuDefine.NofCustomLevels] = "";
            MenuDefine.CustomLevelListGems[MenuDefine.NofCustomLevels] = 0;
            MenuDefine.CustomLevelListGemsTotal[MenuDefine.NofCustomLevels] = 0;
            MenuDefine.CustomLevelListCoins[MenuDefine.NofCustomLevels] = 0;
            MenuDefine.CustomLevelListCoinsTotal[MenuDefine.NofCustomLevels] = 0;
            MenuDefine.CustomLevelListScore[MenuDefine.NofCustomLevels] = 0;

            using (BinaryReader inFile = new BinaryReader(File.OpenRead(path + "/master.dat")))
            {
                // The list key is the folder name, not the adventure's title; the title is the
                // first string in master.dat.
                MenuDefine.CustomLevelListFileName[MenuDefine.NofCustomLevels] = Path.GetFileName(path);
                MenuDefine.CustomLevelListName[MenuDefine.NofCustomLevels] = inFile.ReadBlitzString();

                // The five strings after the title are read and discarded to reach the creator
                // field; an empty creator is shown as "(Unknown)".
                for (int loop = 0; loop <= 4; loop++)
                {
                    inFile.ReadBlitzString();
                }

                MenuDefine.CustomLevelListCreator[MenuDefine.NofCustomLevels] = inFile.ReadBlitzString();
                if (string.IsNullOrEmpty(MenuDefine.CustomLevelListCreator[MenuDefine.NofCustomLevels]))
                {
                    MenuDefine.CustomLevelListCreator[MenuDefine.NofCustomLevels] = "(Unknown)";
                }

                // Completion state is 0 when the player has no score file for this adventure and 1
                // when a score file exists. It becomes 2 when the file's gem and coin counts also
                // equal their totals: gems 5 of 5 and coins 12 of 12 give 2, while coins 11 of 12
                // give 1.
                MenuDefine.CustomLevelListCompleted[MenuDefine.NofCustomLevels] = 0;

                // The score file is named after PlayerName with a .score extension and sits inside
                // the adventure folder.
                if (File.Exists(path + "/" + AdventuresCore.PlayerName + ".score"))
                {
                    using (BinaryReader inFile2 = new BinaryReader(File.OpenRead(path + "/" + AdventuresCore.PlayerName + ".score")))
                    {
                        // The first two 32-bit integers are skipped. The next five are gems, gem
                        // total, coins, coin total and score, in that order.
                        int Unused = inFile2.ReadInt32();
                        Unused = inFile2.ReadInt32();
                        MenuDefine.CustomLevelListGems[MenuDefine.NofCustomLevels] = inFile2.ReadInt32();
                        MenuDefine.CustomLevelListGemsTotal[MenuDefine.NofCustomLevels] = inFile2.ReadInt32();
                        MenuDefine.CustomLevelListCoins[MenuDefine.NofCustomLevels] = inFile2.ReadInt32();
                        MenuDefine.CustomLevelListCoinsTotal[MenuDefine.NofCustomLevels] = inFile2.ReadInt32();
                        MenuDefine.CustomLevelListScore[MenuDefine.NofCustomLevels] = inFile2.ReadInt32();

                        MenuDefine.CustomLevelListCompleted[MenuDefine.NofCustomLevels] = 1;
                        if (MenuDefine.CustomLevelListCoinsTotal[MenuDefine.NofCustomLevels] == MenuDefine.CustomLevelListCoins[MenuDefine.NofCustomLevels]
                            && MenuDefine.CustomLevelListGemsTotal[MenuDefine.NofCustomLevels] == MenuDefine.CustomLevelListGems[MenuDefine.NofCustomLevels])
                        {
                            MenuDefine.CustomLevelListCompleted[MenuDefine.NofCustomLevels] = 2;
                        }
                    }
                }
            }
			// Incremented after the using blocks, so each folder that passed the master.dat filter
			// takes exactly one index.
			MenuDefine.NofCustomLevels++;
				
		}
		
		// On the first call, GetUsers runs and sets HasProcessedUsers to 1, and the selection list
		// is wiped to -1 and refilled with every level. The selection is 1-based: the counter is
		// incremented before storing, so level 0 goes into SelectedUserAdventures[1]. Later calls
		// use UpdateAdventures instead.
		if (MenuDefine.HasProcessedUsers == 0) 
		{
			GetUsers ();
			MenuDefine.CustomAdventureStart = 0;
			for (int loop = 0; loop < MenuDefine.SelectedUserAdventures.Length; loop++) MenuDefine.SelectedUserAdventures[loop] = -1;
			MenuDefine.NofSelectedUserAdventures = 0;
			for ( int loop = 0; loop < MenuDefine.NofCustomLevels; loop++)  
			{
				MenuDefine.NofSelectedUserAdventures++;
				MenuDefine.SelectedUserAdventures[MenuDefine.NofSelectedUserAdventures] = loop;
			}
		} 
		else 
		{
			UpdateAdventures ();
		}
	}

    /// <summary>
    /// Rebuilds SelectedUserAdventures from the current filter. A non-empty SelectedUser other than
    /// "Sort by Tags" filters by creator or completion. Otherwise, a non-empty SelectedCustomTag
    /// other than "Sort By Creators" filters by tag. Each filtering branch resets the count and
    /// fills entries starting at index 1.
    /// </summary>
    public static void UpdateAdventures() {
        // Before the new list is written, entries from 0 up to the larger of 15 and the previous
        // count are cleared to -1.
        if (MenuDefine.NofSelectedUserAdventures > 15) {
            for (int loop = 0; loop <= MenuDefine.NofSelectedUserAdventures; loop++) {
                MenuDefine.SelectedUserAdventures[loop] = -1;
            }
        } else {
            for (int loop = 0; loop <= 15; loop++) {
                MenuDefine.SelectedUserAdventures[loop] = -1;
            }
        }

        if (!string.IsNullOrEmpty(MenuDefine.SelectedUser) && MenuDefine.SelectedUser != "Sort by Tags") {
            // Labels outside this exclusion set are compared case-insensitively with each level's
            // creator. "Completed", "Gold and Completed" and "Not Completed" are not in the set,
            // so they first pass through the creator match and are then rebuilt by their own
            // blocks below.
            if (MenuDefine.SelectedUser != "All" && MenuDefine.SelectedUser != "Gold" && MenuDefine.SelectedUser != "Complete" && MenuDefine.SelectedUser != "New" && MenuDefine.SelectedUser != "All Levels") {
                MenuDefine.NofSelectedUserAdventures = 0;
                for (int loop = 0; loop < MenuDefine.NofCustomLevels; loop++) {
                    if (string.Compare(MenuDefine.SelectedUser, MenuDefine.CustomLevelListCreator[loop], true) == 0) {
                        MenuDefine.NofSelectedUserAdventures++;
                        MenuDefine.SelectedUserAdventures[MenuDefine.NofSelectedUserAdventures] = loop;
                    }
                }
            } else if (MenuDefine.SelectedUser == "All" || MenuDefine.SelectedUser == "All Levels") {
                MenuDefine.NofSelectedUserAdventures = 0;
                for (int loop = 0; loop < MenuDefine.NofCustomLevels; loop++) {
                    MenuDefine.NofSelectedUserAdventures++;
                    MenuDefine.SelectedUserAdventures[MenuDefine.NofSelectedUserAdventures] = loop;
                }
            }

            // Status filters read CustomLevelListCompleted: "Gold" keeps state 2, "Completed"
            // keeps 1, "Gold and Completed" keeps anything above 0, and "Not Completed" keeps 0.
            if (MenuDefine.SelectedUser == "Gold") {
                MenuDefine.NofSelectedUserAdventures = 0;
                for (int loop = 0; loop < MenuDefine.NofCustomLevels; loop++) {
                    if (MenuDefine.CustomLevelListCompleted[loop] == 2) {
                        MenuDefine.NofSelectedUserAdventures++;
                        MenuDefine.SelectedUserAdventures[MenuDefine.NofSelectedUserAdventures] = loop;
                    }
                }
            }

            if (MenuDefine.SelectedUser == "Completed") {
                MenuDefine.NofSelectedUserAdventures = 0;
                for (int loop = 0; loop < MenuDefine.NofCustomLevels; loop++) {
                    if (MenuDefine.CustomLevelListCompleted[loop] == 1) {
                        MenuDefine.NofSelectedUserAdventures++;
                        MenuDefine.SelectedUserAdventures[MenuDefine.NofSelectedUserAdventures] = loop;
                    }
                }
            }

            if (MenuDefine.SelectedUser == "Gold and Completed") {
                MenuDefine.NofSelectedUserAdventures = 0;
                for (int loop = 0; loop < MenuDefine.NofCustomLevels; loop++) {
                    if (MenuDefine.CustomLevelListCompleted[loop] > 0) {
                        MenuDefine.NofSelectedUserAdventures++;
                        MenuDefine.SelectedUserAdventures[MenuDefine.NofSelectedUserAdventures] = loop;
                    }
                }
            }

            // "New" compares each NewAdventures entry from 1 to NofNewAdventures, as text, with
            // the folder names. The result therefore follows NewAdventures' order rather than
            // folder order.
            if (MenuDefine.SelectedUser == "New") {
                MenuDefine.NofSelectedUserAdventures = 0;
                if (MenuDefine.NofNewAdventures != 0) {
                    for (int newloop = 1; newloop <= MenuDefine.NofNewAdventures; newloop++) {
                        for (int loop = 0; loop < MenuDefine.NofCustomLevels; loop++) {
                            if (MenuDefine.NewAdventures[newloop].ToString() == MenuDefine.CustomLevelListFileName[loop]) {
                                MenuDefine.NofSelectedUserAdventures++;
                                MenuDefine.SelectedUserAdventures[MenuDefine.NofSelectedUserAdventures] = loop;
                            }
                        }
                    }
                }
            }

            if (MenuDefine.SelectedUser == "Not Completed") {
                MenuDefine.NofSelectedUserAdventures = 0;
                for (int loop = 0; loop < MenuDefine.NofCustomLevels; loop++) {
                    if (MenuDefine.CustomLevelListCompleted[loop] == 0) {
                        MenuDefine.NofSelectedUserAdventures++;
                        MenuDefine.SelectedUserAdventures[MenuDefine.NofSelectedUserAdventures] = loop;
                    }
                }
            }
        } else if (!string.IsNullOrEmpty(MenuDefine.SelectedCustomTag) && MenuDefine.SelectedCustomTag != "Sort By Creators") {
            // An adventure counts as not archived when its folder holds no file ending in .TAG, in
            // any case. NextFile returns an empty string once the listing is exhausted, which ends
            // the do-while; that empty name simply fails the suffix test.
            if (MenuDefine.SelectedCustomTag == "Not Archived") {
                MenuDefine.NofSelectedUserAdventures = 0;
                for (int uploop = 0; uploop < MenuDefine.NofCustomLevels; uploop++) {

                    bool archive = true;
                    Dir cDir = Blitz3D.ReadDir(GlobalDefines.GlobalDirName + "/Custom/Adventures/" + MenuDefine.CustomLevelListFileName[uploop]);
                    string myDir;
                    do {
                        myDir = Blitz3D.NextFile(cDir);
                        if (Blitz3D.Right(myDir, 4).ToUpper() == ".TAG") {
                            archive = false;
                        }
                    } while (!string.IsNullOrEmpty(myDir));
                    Blitz3D.CloseDir(cDir);

                    if (archive) {
                        MenuDefine.NofSelectedUserAdventures++;
                        MenuDefine.SelectedUserAdventures[MenuDefine.NofSelectedUserAdventures] = uploop;
                    }
                }
            } else if (MenuDefine.SelectedCustomTag == "All" || MenuDefine.SelectedCustomTag == "All Levels") {
                // Both the tag-side "All" and "All Levels" list every level in folder order.
                MenuDefine.NofSelectedUserAdventures = 0;
                for (int aloop = 0; aloop < MenuDefine.NofCustomLevels; aloop++) {
                    MenuDefine.NofSelectedUserAdventures++;
                    MenuDefine.SelectedUserAdventures[MenuDefine.NofSelectedUserAdventures] = aloop;
                }
            } else if (MenuDefine.SelectedCustomTag == "Gold") {
                MenuDefine.NofSelectedUserAdventures = 0;
                for (int cloop = 0; cloop < MenuDefine.NofCustomLevels; cloop++) {
                    if (MenuDefine.CustomLevelListCompleted[cloop] == 2) {
                        MenuDefine.NofSelectedUserAdventures++;
                        MenuDefine.SelectedUserAdventures[MenuDefine.NofSelectedUserAdventures] = cloop;
                    }
                }
            } else if (MenuDefine.SelectedCustomTag == "Completed") {
                MenuDefine.NofSelectedUserAdventures = 0;
                for (int cloop = 0; cloop < MenuDefine.NofCustomLevels; cloop++) {
                    if (MenuDefine.CustomLevelListCompleted[cloop] == 1) {
                        MenuDefine.NofSelectedUserAdventures++;
                        MenuDefine.SelectedUserAdventures[MenuDefine.NofSelectedUserAdventures] = cloop;
                    }
                }
            } else if (MenuDefine.SelectedCustomTag == "Gold and Completed") {
                MenuDefine.NofSelectedUserAdventures = 0;
                for (int cloop = 0; cloop < MenuDefine.NofCustomLevels; cloop++) {
                    if (MenuDefine.CustomLevelListCompleted[cloop] > 0) {
                        MenuDefine.NofSelectedUserAdventures++;
                        MenuDefine.SelectedUserAdventures[MenuDefine.NofSelectedUserAdventures] = cloop;
                    }
                }
            } else if (MenuDefine.SelectedCustomTag == "New") {
                MenuDefine.NofSelectedUserAdventures = 0;
                if (MenuDefine.NofNewAdventures != 0) {
                    for (int newloop = 1; newloop <= MenuDefine.NofNewAdventures; newloop++) {
                        for (int loop = 0; loop < MenuDefine.NofCustomLevels; loop++) {
                            if (MenuDefine.NewAdventures[newloop].ToString() == MenuDefine.CustomLevelListFileName[loop]) {
                                MenuDefine.NofSelectedUserAdventures++;
                                MenuDefine.SelectedUserAdventures[MenuDefine.NofSelectedUserAdventures] = loop;
                            }
                        }
                    }
                }
            } else if (MenuDefine.SelectedCustomTag == "Not Completed") {
                MenuDefine.NofSelectedUserAdventures = 0;
                for (int cloop = 0; cloop < MenuDefine.NofCustomLevels; cloop++) {
                    if (MenuDefine.CustomLevelListCompleted[cloop] == 0) {
                        MenuDefine.NofSelectedUserAdventures++;
                        MenuDefine.SelectedUserAdventures[MenuDefine.NofSelectedUserAdventures] = cloop;
                    }
                }
            } else {
                // Any other tag name is matched against each adventure folder by
                // CheckForCustomTag.
                MenuDefine.NofSelectedUserAdventures = 0;
                for (int uploop = 0; uploop < MenuDefine.NofCustomLevels; uploop++) {
                    if (CheckForCustomTag(MenuDefine.SelectedCustomTag, MenuDefine.CustomLevelListFileName[uploop])) {
                        MenuDefine.NofSelectedUserAdventures++;
                        MenuDefine.SelectedUserAdventures[MenuDefine.NofSelectedUserAdventures] = uploop;
                    }
                }
                // if not exists any adventures with that tag then reload list and let all adventures to avoid Error
                if (MenuDefine.NofSelectedUserAdventures == 0) {
                    // Removing the tag also rewrites Current.tags. SelectedCustomTag is cleared
                    // before reloading, so the nested GetCurrentCustomLevels call, which can call
                    // back into UpdateAdventures, no longer takes this tag branch and the
                    // recursion ends.
                    RemoveCurrentCustomTag();
                    MenuDefine.SelectedCustomTag = "";
                    GetCurrentCustomLevels();
                }
            }
        }
    }

    /// <summary>
    /// Builds the creator list used for sorting by creator. Indices 0 to 15 are left untouched and
    /// creators are appended from 16; entries from 16 up to the previous count are nulled first.
    /// The scan runs only while HasProcessedUsers is 0, and it sets that flag to 1.
    /// </summary>
    public static void GetUsers()
    {
        for (int loop = 16; loop <= MenuDefine.UsernameCount; loop++)
        {
            MenuDefine.Usernames[loop] = null;
        }

        MenuDefine.UsernameCount = 15;

        if (MenuDefine.HasProcessedUsers == 0)
        {
            MenuDefine.HasProcessedUsers = 1;
            for (int loop = 0; loop < MenuDefine.NofCustomLevels; loop++)
            {
                string creator = MenuDefine.CustomLevelListCreator[loop];
                int exists = 0;
                // The lookup ignores case and keeps the last matching index, so "Ann" and "ann"
                // share one entry. exists stays 0 when no name matches, which is how a new creator
                // is detected below.
                for (int found = 0; found <= MenuDefine.UsernameCount; found++)
                {
                    if (MenuDefine.Usernames[found] != null && string.Compare(MenuDefine.Usernames[found], creator, true) == 0)
                    {
                        exists = found;
                    }
                }

                // A new creator starts at progress 2, which the two checks below can only lower.
                if (exists == 0)
                {
                    MenuDefine.UsernameCount++;
                    MenuDefine.Usernames[MenuDefine.UsernameCount] = creator;
                    MenuDefine.UserProgress[MenuDefine.UsernameCount] = 2;
                    exists = MenuDefine.UsernameCount;
                }

                // Progress only goes down: 2 (every level by that creator is gold) drops to 1 when
                // a level is not gold, and any value drops to 0 when a level is not completed. For
                // example, levels with states 2, 1, 2 end at 1, and adding a level with state 0
                // makes it 0.
                if (MenuDefine.UserProgress[exists] == 2 && MenuDefine.CustomLevelListCompleted[loop] != 2)
                {
                    MenuDefine.UserProgress[exists] = 1;
                }

                if (MenuDefine.UserProgress[exists] != 0 && MenuDefine.CustomLevelListCompleted[loop] == 0)
                {
                    MenuDefine.UserProgress[exists] = 0;
                }
            }
        }
    }

    /// <summary>
    /// Recomputes UserProgress for the existing creator list after completion states change,
    /// without adding names. Entries from 16 up are reset to 2 and then pass through the same
    /// downgrade rules as in GetUsers. The case-insensitive lookup starts at index 1, and when no
    /// name matches, index 0 is the one updated.
    /// </summary>
    public static void CheckUserProgress()
    {
        for (int loop = 16; loop <= MenuDefine.UsernameCount; loop++)
        {
            MenuDefine.UserProgress[loop] = 2;
        }

        for (int loop = 0; loop < MenuDefine.NofCustomLevels; loop++)
        {
            string creator = MenuDefine.CustomLevelListCreator[loop];
            int exists = 0;
            for (int found = 1; found <= MenuDefine.UsernameCount; found++)
            {
                if (string.Compare(MenuDefine.Usernames[found], creator, true) == 0)
                {
                    exists = found;
                }
            }                                   

            if (MenuDefine.UserProgress[exists] == 2 && MenuDefine.CustomLevelListCompleted[loop] != 2)
            {
                MenuDefine.UserProgress[exists] = 1;
            }

            if (MenuDefine.UserProgress[exists] != 0 && MenuDefine.CustomLevelListCompleted[loop] == 0)
            {
                MenuDefine.UserProgress[exists] = 0;
            }
        }
    }

    /// <summary>
    /// Recomputes CustomTagProgress for the tags at indices 17 to NofCustomTags, starting each at
    /// 2. For each level it finds the first .TAG file whose name matches a known tag, then lowers
    /// that tag's progress. exists stays 0 for a level with no matching tag, so such levels update
    /// entry 0.
    /// </summary>
    public static void CheckCustomTagProgress()
    {
        for (int loop = 17; loop <= MenuDefine.NofCustomTags; loop++)
        {
            MenuDefine.CustomTagProgress[loop] = 2;
        }

        for (int loop = 0; loop < MenuDefine.NofCustomLevels; loop++)
        {
            int exists = 0;
            string myTag;
            Dir cDir = Blitz3D.ReadDir(GlobalDefines.GlobalDirName + "/Custom/Adventures/" + MenuDefine.CustomLevelListFileName[loop]);
            do
            {
                myTag = Blitz3D.NextFile(cDir);
                if (Blitz3D.Right(myTag, 4).ToUpper() == ".TAG")
                {
                    // Left strips the four-character extension, so "Retro.tag" yields "Retro"; the
                    // comparison with stored tags ignores case.
                    string tagName = Blitz3D.Left(myTag, myTag.Length - 4);

                    for (int found = 17; found <= MenuDefine.NofCustomTags; found++)
                    {
                        if (string.Compare(MenuDefine.CustomTag[found], tagName, true) == 0)
                        {
                            exists = found;
                            Blitz3D.CloseDir(cDir);
                            break;
                        }
                    }

                    if (exists != 0)
                    {
                        break;
                    }
                }
            } while (!string.IsNullOrEmpty(myTag));


            // Unlike creator progress, the drop to 1 here happens when gems or coins fall short of
            // their totals, and the drop to 0 when the level is not completed.
            if (MenuDefine.CustomTagProgress[exists] != 0)
            {
                if (MenuDefine.CustomLevelListGems[loop] != MenuDefine.CustomLevelListGemsTotal[loop] || MenuDefine.CustomLevelListCoins[loop] != MenuDefine.CustomLevelListCoinsTotal[loop])
                {
                    MenuDefine.CustomTagProgress[exists] = 1;
                }
            }

            if (MenuDefine.CustomTagProgress[exists] != 0 && MenuDefine.CustomLevelListCompleted[loop] == 0)
            {
                MenuDefine.CustomTagProgress[exists] = 0;
            }
        }
    }

    /// <summary>
    /// Returns true when the adventure folder holds a file whose extension is .TAG in any case and
    /// whose name without the extension equals the tag, ignoring case. "retro" matches both
    /// "Retro.tag" and "RETRO.TAG". The enumeration stops at the first match.
    /// </summary>
    public static bool CheckForCustomTag(string selectedCustomTag, string advFileName) {
        foreach (string path in Directory.EnumerateFiles(GlobalDefines.GlobalDirName + "/Custom/Adventures/" + advFileName)) {
            if (path.ToUpper().EndsWith(".TAG") && string.Equals(Path.GetFileNameWithoutExtension(path), selectedCustomTag, StringComparison.OrdinalIgnoreCase)) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Loads user tags into CustomTag starting at index 17, one Blitz string per entry until end of
    /// file, leaving NofCustomTags one past the last tag. A file with 3 tags fills entries 17 to 19
    /// and gives a count of 20. CurrentCustomTagNumber stays -2 unless a loaded tag equals
    /// CurrentCustomTag exactly (case-sensitive), in which case it holds that tag's index.
    /// </summary>
    public static void LoadCustomTags()
    {
        MenuDefine.NofCustomTags = 17;
        MenuDefine.CurrentCustomTagNumber = -2;
        if (File.Exists(GlobalDefines.GlobalDirName + "/Custom/Adventures/Current.tags"))
        {
            using (BinaryReader file = new BinaryReader(File.OpenRead(GlobalDefines.GlobalDirName + "/Custom/Adventures/Current.tags")))
            {
                while (!file.EndOfFile())
                {
                    if (!file.EndOfFile())
                    {
                        MenuDefine.CustomTag[MenuDefine.NofCustomTags] = file.ReadBlitzString();
                    }
                    if (MenuDefine.CurrentCustomTag == MenuDefine.CustomTag[MenuDefine.NofCustomTags])
                    {
                        MenuDefine.CurrentCustomTagNumber = MenuDefine.NofCustomTags;
                    }

                    MenuDefine.NofCustomTags++;
                }
            }             

            if (MenuDefine.CurrentCustomTagNumber == -1 || MenuDefine.NofCustomTags == 0)
            {
                MenuDefine.CurrentCustomTag = "All";
            }
        }
        else
        {
            // Without Current.tags, the current tag falls back to "All" and the count stays at 17,
            // with no user tags.
            MenuDefine.CurrentCustomTag = "All";
            MenuDefine.CurrentCustomTagNumber = -2;
        }
    }

    /// <summary>
    /// Overwrites Current.tags with entries 17 to NofCustomTags - 1 in order, the same layout
    /// LoadCustomTags reads back.
    /// </summary>
    public static void SaveCustomTags() {
        using (BinaryWriter file = new BinaryWriter(File.Create(GlobalDefines.GlobalDirName + "/Custom/Adventures/Current.tags"))) {
            for (int save = 17; save < MenuDefine.NofCustomTags; save++) {
                file.WriteBlitzString(MenuDefine.CustomTag[save]);
            }
        }
    }

    /// <summary>
    /// Finds the first tag equal to SelectedCustomTag (case-sensitive), shifts every later entry
    /// down one place and decrements the count. Current.tags is rewritten whether or not a match
    /// was found. Example: tags A, B, C at 17 to 19 with B selected become A, C at 17 and 18.
    /// </summary>
    public static void RemoveCurrentCustomTag() {
        for (int hasTag = MenuDefine.NofCustomTags, loop = 17; loop <= hasTag; loop++) {
            if (MenuDefine.CustomTag[loop] == MenuDefine.SelectedCustomTag) {
                MenuDefine.CustomTag[loop] = "";
                for (int newTag = loop; newTag <= MenuDefine.NofCustomTags; newTag++) {
                    MenuDefine.CustomTag[newTag] = MenuDefine.CustomTag[newTag + 1];
                }
                MenuDefine.NofCustomTags--;
                break;
            }
        }
        SaveCustomTags();
    }

    /// <summary>
    /// Applies MenuDefine.DialogContrast to both dialog panels. Values outside 0 to 3 hit the
    /// default branch and leave the panels unchanged. It can be called at any time after SetupMenu
    /// has built both panels.
    /// </summary>
    public static void SetDialogContrast()
    {
        switch (MenuDefine.DialogContrast)
        {

            default:
                break;

            //Blue Red Style (Default)
            case 0:
                Blitz3D.EntityColor(MenuDefine.DialogBackgroundEntity, 200, 50, 30);
                Blitz3D.EntityAlpha(MenuDefine.DialogBackgroundEntity, 0.5f);
                Blitz3D.EntityFX(MenuDefine.DialogBackgroundEntity, 0);

                Blitz3D.EntityColor(MenuDefine.DialogBackgroundEntity2, 120, 100, 80);
                Blitz3D.EntityAlpha(MenuDefine.DialogBackgroundEntity2, 0.5f);
                Blitz3D.EntityFX(MenuDefine.DialogBackgroundEntity2, 0);
                break;

            //Black Opaque
            case 1:
                Blitz3D.EntityColor(MenuDefine.DialogBackgroundEntity, 0, 0, 0);
                Blitz3D.EntityAlpha(MenuDefine.DialogBackgroundEntity, 0.5f);
                Blitz3D.EntityFX(MenuDefine.DialogBackgroundEntity, 0);

                Blitz3D.EntityColor(MenuDefine.DialogBackgroundEntity2, 0, 0, 0);
                Blitz3D.EntityAlpha(MenuDefine.DialogBackgroundEntity2, 0.5f);
                Blitz3D.EntityFX(MenuDefine.DialogBackgroundEntity2, 0);
                break;

            //Black Transparent
            case 2:
                Blitz3D.EntityColor(MenuDefine.DialogBackgroundEntity, 0, 0, 0);
                Blitz3D.EntityAlpha(MenuDefine.DialogBackgroundEntity, 0.5f);
                Blitz3D.EntityFX(MenuDefine.DialogBackgroundEntity, 14);

                Blitz3D.EntityColor(MenuDefine.DialogBackgroundEntity2, 0, 0, 0);
                Blitz3D.EntityAlpha(MenuDefine.DialogBackgroundEntity2, 0.5f);
                Blitz3D.EntityFX(MenuDefine.DialogBackgroundEntity2, 14);
                break;

            //No background
            case 3:
                // Alpha 0 keeps both panels in the scene but fully transparent.
                Blitz3D.EntityColor(MenuDefine.DialogBackgroundEntity, 0, 0, 0);
                Blitz3D.EntityAlpha(MenuDefine.DialogBackgroundEntity, 0);
                Blitz3D.EntityFX(MenuDefine.DialogBackgroundEntity, 0);

                Blitz3D.EntityColor(MenuDefine.DialogBackgroundEntity2, 0, 0, 0);
                Blitz3D.EntityAlpha(MenuDefine.DialogBackgroundEntity2, 0);
                Blitz3D.EntityFX(MenuDefine.DialogBackgroundEntity2, 0);
                break;

        }
    }

    /// <summary>
    /// Rebuilds the custom hub list from every subdirectory of GlobalDirName/Custom/Hubs, with no
    /// marker-file check like the one in the adventure scan. The folder name is the key, and a '#'
    /// splits it into display name and subtitle: "Island#Part Two" gives the name "Island" and the
    /// subtitle "Part Two". Only the first two parts are used, and names longer than 30 characters
    /// are cut to 30.
    /// </summary>
    public static void GetCurrentCustomHubs() {
        Logger.Debug("Getting Custom Hubs");

        // Clears all 5000 entries before the scan, as GetCurrentCustomLevels does for adventures.
        MenuDefine.NofCustomHubs = 0;
        while (MenuDefine.NofCustomHubs <= 4999) {
            MenuDefine.CustomHubListFileName[MenuDefine.NofCustomHubs] = "";
            MenuDefine.CustomHubListName[MenuDefine.NofCustomHubs] = "";
            MenuDefine.CustomHubListSubTitle[MenuDefine.NofCustomHubs] = "";

            MenuDefine.NofCustomHubs++;
        }


        MenuDefine.NofCustomHubs = 0;
        foreach (string path in Directory.EnumerateDirectories(GlobalDefines.GlobalDirName + "/Custom/Hubs")) {
            MenuDefine.CustomHubListFileName[MenuDefine.NofCustomHubs] = "";
            MenuDefine.CustomHubListName[MenuDefine.NofCustomHubs] = "";
            MenuDefine.CustomHubListSubTitle[MenuDefine.NofCustomHubs] = "";

            string folder = Path.GetFileName(path);

            MenuDefine.CustomHubListFileName[MenuDefine.NofCustomHubs] = folder;
            MenuDefine.CustomHubListName[MenuDefine.NofCustomHubs] = folder;
            if (folder.Contains('#')) {
                MenuDefine.CustomHubListName[MenuDefine.NofCustomHubs] = folder.Split('#')[0];
                MenuDefine.CustomHubListSubTitle[MenuDefine.NofCustomHubs] = folder.Split('#')[1];
            }

            if (MenuDefine.CustomHubListName[MenuDefine.NofCustomHubs].Length > 30) {
                MenuDefine.CustomHubListName[MenuDefine.NofCustomHubs] = MenuDefine.CustomHubListName[MenuDefine.NofCustomHubs].Substring(0, 30);
            }

            MenuDefine.NofCustomHubs++;
        }
    }

    /// <summary>
    /// Hides title slots 80 to 99 and 61, and copies the adventure list's start position into
    /// CustomHubStart.
    /// </summary>
    public static void EndCustomHubSelectMenu() {
        for (int loop = 80; loop <= 99; loop++) {
            Blitz3D.HideEntity(MenuDefine.TitleMenuEntity[loop]);
        }
        Blitz3D.HideEntity(MenuDefine.TitleMenuEntity[61]);

        MenuDefine.CustomHubStart = MenuDefine.CustomLevelListStart;
    }

    /// <summary>
    /// Entries are flat name and help-text pairs consumed by Read after Restore, two reads per
    /// entry. There are four spells here, so SelectSpell finds entries 1 to 4.
    /// </summary>
    public static BlitzData<string> SpellData = new BlitzData<string>().Add(new string[] {
        "Power", "Activate",
        "Ice", "Activate",
        "Fire", "Activate",
        "Time", "Activate",
    });

    /// <summary>
    /// Two charms, read the same way by SelectCharm: entry 1 is "Vision" with "Remove", and entry 2
    /// is "Light" with "Detect".
    /// </summary>
    public static BlitzData<string> CharmData = new BlitzData<string>().Add(new string[] {
        "Vision", "Remove",
        "Light", "Detect",
    });
}
