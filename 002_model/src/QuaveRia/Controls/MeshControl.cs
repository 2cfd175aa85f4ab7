/*
 * Builds and textures the 3D entities that stand for world objects, mostly by assembling meshes
 * vertex by vertex through the Blitz3D wrapper. CreateObjectModel is the entry point for a WOI
 * object. It clears the editor's current preview and picks a mesh source: the model registry, an
 * obstacle copy, an episode mesh file or a custom model. It then hands texture choice to
 * CreateObjectTexture and, outside the player, applies scale, rotation, position and accessory
 * parenting. Several builders name child entities so the matching Texture* and Redo* methods can
 * find them with FindChild and recolour them without rebuilding; several Redo* methods derive the
 * colour index as (ID - 500) / 5. Custom textures and models are resolved on disk and cached by
 * path in shared 1-based arrays, and the stinker helpers append accessory and shadow objects to
 * the global GameObjects list, linked to their parent by index.
 */
using System;
using System.IO;
using System.Windows.Forms;

using BlitzEngine;

using QuaveRia.Util;

namespace QuaveRia
{
    /// <summary>
    /// Mesh control module.
    /// 
    /// Overview:
    /// This module deals with procedural meshes and some model based functions.
    /// </summary>
    public static class MeshControl
    {
        /// <summary>
        /// CleanObjectModel
        /// </summary>
        /// <param name="woi">woi.</param>
        public static void CleanObjectModel(ObjectsWOITypeDefine.WOI woi)
        {
            // Cleanup runs only in the editor (not the player) and only for the object currently
            // being edited. For any other object, or in the player, the method returns without
            // touching anything.
            var IsEditorLoad = !GlobalDefines.IsPlayer;
            // Reference comparison: the object must be the same instance as
            // ObjectsWOITypeDefine.CurrentObject, not merely an equal one.
            var IsInEditor = woi == ObjectsWOITypeDefine.CurrentObject;

            // Both conditions must hold. CreateObjectModel calls this first on every rebuild, so
            // the editor preview is torn down before a new entity is made.
            if (IsEditorLoad && IsInEditor)
            {
                // Clean previous meshes
                if (woi.HatEntity != null)
                {
                    // The hat and the accessory are freed before the main entity.
                    // CreateObjectModel parents them to the main entity, so they are released
                    // while their own handles are still valid.
                    Blitz3D.FreeEntity(woi.HatEntity);
                    woi.HatEntity = null;
                }

                if (woi.AccEntity != null)
                {
                    // The accessory is handled like the hat: freed, then its field is nulled so
                    // the next build starts with no accessory.
                    Blitz3D.FreeEntity(woi.AccEntity);
                    woi.AccEntity = null;
                }

                // Clean previous textures
                if (woi.HatTexture != null)
                {
                    // The per-object hat and accessory textures are released and their fields
                    // cleared, in the same pattern as the entities above.
                    Blitz3D.FreeTexture(woi.HatTexture);
                    woi.HatTexture = null;
                }

                if (woi.AccTexture != null)
                {
                    Blitz3D.FreeTexture(woi.AccTexture);
                    woi.AccTexture = null;
                }

                // Clean the mesh fully
                if (woi.Entity != null)
                {
                    // The main entity is freed last, once the entities that CreateObjectModel
                    // attaches to it have been released.
                    Blitz3D.FreeEntity(woi.Entity);
                }

                if (woi.Texture != null)
                {
                    // Texture is only cleared here; FreeTexture is not called on it.
                    woi.Texture = null;
                }
            } // End if
        } // End Sub CleanObjectModel

        /// <summary>
        /// CreateObjectModel
        /// </summary>
        /// <param name="woi">woi.</param>
        /// <param name="complete">complete.</param>
        /// <param name="showHidden">showHidden.</param>
        /// <returns>int.</returns>
        public static int CreateObjectModel(ObjectsWOITypeDefine.WOI woi, bool complete = false, bool showHidden = false)
        {
            // Clears the editor preview first; CleanObjectModel decides for itself whether
            // anything is freed. Mesh sources are tried in order: a registered model, a name
            // starting with '!Obstacle', the QFTRS episode mesh loader, and custom models as the
            // fallback.
            CleanObjectModel(woi);

            // Retrieve the model from the registry, or failing that, build it another way
            if (ModelRegistry.ContainsModel(woi.ModelName))
            {
                // Model
                Logger.Debug("Creating Model: " + woi.ModelName);
                // A registered model builds the entity itself through CreateModel. A false result
                // aborts the whole build before any texture or transform is applied.
                if (!ModelRegistry.GetModel(woi.ModelName).CreateModel(woi, complete, showHidden))
                {
                    // -1 is the only failure result; every other path returns 0.
                    return -1;
                }
            } // End if
            else if (Blitz3D.Left(woi.ModelName, 9) == "!Obstacle")
            {
                // Special Cases
                woi.Entity = Blitz3D.CopyEntity(GlobalGraphicsDefine.ObstacleMesh[((Blitz3D.Mid(woi.ModelName, 10, 1)[0] - 48) * 10) + Blitz3D.Mid(woi.ModelName, 11, 1)[0] - 48], null);
            } // End else if
            else if (GlobalDefines.WAEpisode == QuaveRia.Episodes.QFTRS)
            {
                // Reached when the name is not registered and does not start with '!Obstacle'.
                // That branch copies ObstacleMesh at an index made from characters 10 and 11 read
                // as two decimal digits, so '!Obstacle07' gives (0 * 10) + 7 = 7. In the QFTRS
                // episode the model name is loaded directly as a mesh file.
                woi.Entity = Content.MyLoadMesh(woi.ModelName);

                // S-adjust
                if (woi.ObjType == 163)
                {
                    // For ObjType 163 the mesh vertices are shifted once by a fixed offset, so the
                    // later PositionEntity calls start from the moved geometry.
                    Blitz3D.PositionMesh(woi.Entity, 0.0f, -(152.7027f), 33.78378f);
                }
            } // End else if
            else
            {
                // Custom objects
                woi.Entity = CreateCustomModelMesh(woi.ModelName, woi.TextData[0]);
                // If we request a custom model with default texture name
                if (woi.TextureName == "!None")
                {
                    // Custom models whose TextureName is '!None' get a texture looked up under the
                    // models folder, using the model name as the texture name. CreateObjectTexture
                    // still runs afterwards for every branch that did not return.
                    ApplyCustomObjectTexture(woi.Entity, woi.ModelName, "UserData/Custom/Models/");
                }
            } // End else

            // Texture !name
            CreateObjectTexture(woi);

            // When in the game, the following doesn't matter
            if (GlobalDefines.IsPlayer)
            {
                // In the player the object's transform is applied elsewhere, so building stops
                // once the texture is set.
                return 0;
            }

            // Editor specific stuff
            if (woi.ScaleAdjust == 0.0f)
            {
                // A ScaleAdjust of 0 is treated as unset and becomes 1; otherwise every scale
                // product below would be 0 and the mesh would collapse.
                woi.ScaleAdjust = 1.0f;
            }

            // '!None' objects skip scale and rotation but still get positioned and have their
            // attachments parented below.
            if (woi.ModelName != "!None")
            {
                // Axes are swapped between object data and the engine: ZScale goes to the engine Y
                // axis and YScale to the engine Z axis. For example XScale 2, YScale 3, ZScale 1
                // with ScaleAdjust 0.5 gives (1, 0.5, 1.5).
                Blitz3D.ScaleEntity(woi.Entity, woi.XScale * woi.ScaleAdjust, woi.ZScale * woi.ScaleAdjust, woi.YScale * woi.ScaleAdjust);
                // Rotation is reset to zero before the turns, so repeated rebuilds do not add
                // rotations on top of each other.
                Blitz3D.RotateEntity(woi.Entity, 0.0f, 0.0f, 0.0f);
                // Pitch and roll are applied first, then yaw in a second TurnEntity call.
                // TurnEntity builds on the current orientation, so swapping these calls changes
                // the final result.
                Blitz3D.TurnEntity(woi.Entity, woi.PitchAdjust, 0.0f, woi.RollAdjust);
                // Yaw is turned separately, after pitch and roll, so the order of rotation is
                // fixed.
                Blitz3D.TurnEntity(woi.Entity, 0.0f, woi.YawAdjust, 0.0f);
            }

            // The object being edited is shown near the origin and raised by 300 plus its Z, so it
            // stands apart from the placed objects.
            if (woi == ObjectsWOITypeDefine.CurrentObject)
            {
                // X stays at its adjustment alone, and Y is negated into engine Z, the same
                // mapping as for placed objects but without the world X and Y.
                Blitz3D.PositionEntity(woi.Entity, 0.0f + woi.XAdjust, 300.0f + woi.ZAdjust + woi.Z, 0.0f - woi.YAdjust);
            }
            else
            {
                // World Y maps to negative engine Z and world Z to engine Y. For example X 3, Y 4,
                // Z 0 with zero adjustments places the entity at (3, 0, -4).
                Blitz3D.PositionEntity(woi.Entity, woi.X + woi.XAdjust, woi.Z + woi.ZAdjust, -woi.Y - woi.YAdjust);
            }

            // Hat and accessory entities are parented here, after the main entity has its final
            // transform.
            if (woi.HatEntity != null)
            {
                // The hat attaches to the child named 'hat_bone' so it follows that bone. The last
                // argument true keeps the hat's current world transform when it is reparented.
                Blitz3D.EntityParent(woi.HatEntity, Blitz3D.FindChild(woi.Entity, "hat_bone"), true);
            }
            if (woi.AccEntity != null)
            {
                // The accessory attaches to the root entity rather than to a bone, again keeping
                // its world transform.
                Blitz3D.EntityParent(woi.AccEntity, woi.Entity, true);
            }

            // Reached by every non-player build that did not fail in the registry branch.
            return 0;
        } // End function CreateObjectModel

        /// <summary>
        /// CreateObjectTexture
        /// </summary>
        /// <param name="woi">woi.</param>
        public static void CreateObjectTexture(ObjectsWOITypeDefine.WOI woi)
        {
            // Names starting with '!' pick built-in textures or special handling; other names are
            // treated as files. The default branch tells these apart by the first characters.
            switch (woi.TextureName)
            {
                case "!Door":
                    // ObjData[5] modulo 3 picks one of the door textures, so ObjData[5] = 4 gives
                    // DoorTexture[1].
                    Blitz3D.EntityTexture(woi.Entity, GlobalGraphicsDefine.DoorTexture[(woi.ObjData[5] % 3)]);
                    break;
                case "!Cottage":
                    // Cottages cycle through two textures: an even ObjData[5] gives index 0 and an
                    // odd one gives index 1.
                    Blitz3D.EntityTexture(woi.Entity, GlobalGraphicsDefine.CottageTexture[(woi.ObjData[5] % 2)]);
                    break;
                case "!Townhouse":
                    // Townhouses use three textures, chosen by ObjData[5] modulo 3 as for doors.
                    Blitz3D.EntityTexture(woi.Entity, GlobalGraphicsDefine.HouseTexture[(woi.ObjData[5] % 3)]);
                    // The raw ObjData[5] is compared, not the modulo result, so 2 gets EntityFX 1
                    // but 5, which also selects HouseTexture[2], does not.
                    if (woi.ObjData[5] == 2)
                    {
                        Blitz3D.EntityFX(woi.Entity, 1);
                    }
                    break;
                case "!Windmill":
                    // Windmill and fence use single shared textures with no variant index.
                    Blitz3D.EntityTexture(woi.Entity, GlobalGraphicsDefine.WindmillTexture);
                    break;
                case "!Fence":
                    Blitz3D.EntityTexture(woi.Entity, GlobalGraphicsDefine.FenceTexture);
                    break;
                // Two names map to the fire trap texture: the '!FireTrap' key and a literal bitmap
                // path.
                case "!FireTrap":
                // The bitmap path is matched as a plain string and not loaded from disk; it reuses
                // the shared FireTrapTexture.
                case "Data/Models/Squares/firetrap.bmp":
                    Blitz3D.EntityTexture(woi.Entity, GlobalGraphicsDefine.FireTrapTexture);
                    break;
                case "!GloveTex":
                    // The glove texture is always applied; the vertex colouring below runs only
                    // outside the player.
                    Blitz3D.EntityTexture(woi.Entity, GlobalGraphicsDefine.GloveTex);
                    // Vertex colours are written only in the editor; in the player the entity
                    // keeps just the texture.
                    if (!GlobalDefines.IsPlayer)
                    {
                        // EntityFX 2 is set before the VertexColor calls below, which colour the
                        // first four vertices of surface 1.
                        Blitz3D.EntityFX(woi.Entity, 2);

                        // baseCol holds red, green and blue for indices 0 to 2; it is shared by
                        // both ObjType cases.
                        var baseCol = new float[3];

                        // Only ObjType 201 and 200 colour the vertices; any other ObjType leaves
                        // the vertex colours as loaded.
                        switch (woi.ObjType)
                        {
                            case 201:
                                // For ObjType 201 the spell colour is dimmed to 30 percent, so a
                                // channel value of 200 becomes 60.
                                var spellPower = 0.3f;
                                for (var i = 0; i <= 2; i++)
                                {
                                    // ObjData[0] picks the spell whose colour is read, one channel
                                    // per iteration.
                                    baseCol[i] = MagicData.GetSpellColor(woi.ObjData[0], i) * spellPower;
                                }
                                // Vertices 0 to 3 of surface 1 all get the same colour, with alpha
                                // 1.
                                for (var i = 0; i <= 3; i++)
                                {
                                    // GetSurface uses 1-based surface indices, so this is the
                                    // mesh's first surface.
                                    Blitz3D.VertexColor(Blitz3D.GetSurface(woi.Entity, 1), i, baseCol[0], baseCol[1], baseCol[2], 1.0f);
                                }
                                break;
                            case 200:
                                // ObjType 200 with ObjData[0] equal to 8 gets a per-vertex
                                // gradient instead of a spell colour.
                                if (woi.ObjData[0] == 8)
                                {
                                    for (var i = 0; i <= 3; i++)
                                    {
                                        // Vertex 0 gets (0, 64, 255) and vertex 3 gets (192, 160,
                                        // 159): red rises by 64 per vertex, green by 32 and blue
                                        // falls by 32.
                                        baseCol[0] = (i * 64);
                                        baseCol[1] = 64 + (i * 32);
                                        baseCol[2] = 255 - (i * 32);
                                        Blitz3D.VertexColor(Blitz3D.GetSurface(woi.Entity, 1), i, baseCol[0], baseCol[1], baseCol[2], 1.0f);
                                    }
                                }
                                else
                                {
                                    for (var i = 0; i <= 2; i++)
                                    {
                                        // Other spells use their full spell colour with no
                                        // dimming, unlike ObjType 201.
                                        baseCol[i] = MagicData.GetSpellColor(woi.ObjData[0], i);
                                    }
                                    for (var i = 0; i <= 3; i++)
                                    {
                                        Blitz3D.VertexColor(Blitz3D.GetSurface(woi.Entity, 1), i, baseCol[0], baseCol[1], baseCol[2], 1.0f);
                                    }
                                }
                                break;
                        }
                    }
                    break;
                default:
                    // In the QFTRS episode a non-empty name that does not start with '!' is loaded
                    // as a file through the content loader, unless the model is '!Button'. A name
                    // starting with '?' also passes this test, so in QFTRS the '?' branch below is
                    // not reached for it.
                    if ((GlobalDefines.WAEpisode == QuaveRia.Episodes.QFTRS) && (!System.String.IsNullOrEmpty(woi.TextureName)) && (Blitz3D.Left(woi.TextureName, 1) != "!") && (woi.ModelName != "!Button"))
                    {
                        // MyLoadTexture is called with flag 4 on each rebuild; this path does not
                        // go through the custom texture cache.
                        Blitz3D.EntityTexture(woi.Entity, Content.MyLoadTexture(woi.TextureName, 4));
                    }
                    else if ((Blitz3D.Left(woi.TextureName, 1) == "?") || (!System.String.IsNullOrEmpty(woi.TextureName) && (Blitz3D.Left(woi.TextureName, 1) != "!") && (woi.ModelName != "!Button")))
                    {
                        // Outside QFTRS, '?' names and plain file names go through the custom
                        // texture cache and resolver, using the default object texture folder.
                        ApplyCustomObjectTexture(woi.Entity, woi.TextureName);
                    }
                    else if (Blitz3D.Left(woi.TextureName, 2) == "!T")
                    {
                        // Names starting with '!T' get the first stinker texture on the root and
                        // on every direct child.
                        Blitz3D.EntityTexture(woi.Entity, GlobalGraphicsDefine.StinkerTexture[0, 0]);
                        // CountChildren counts direct children only; grandchildren are left
                        // untextured.
                        var stinkerChildren = Blitz3D.CountChildren(woi.Entity);
                        // Child indices are 1-based, so the loop runs from 1 to the count
                        // inclusive.
                        for (var i = 1; i <= stinkerChildren; i++)
                        {
                            Blitz3D.EntityTexture(Blitz3D.GetChild(woi.Entity, i), GlobalGraphicsDefine.StinkerTexture[0, 0]);
                        }
                    }
                    else
                    {
                        // '!None' is the expected 'no texture' marker and is not logged; any other
                        // unmatched name is logged as a warning.
                        if (woi.TextureName != "!None")
                        {
                            Logger.Warn("Texture: " + woi.TextureName + " is not implemented");
                        }
                        // Unmatched names end with Texture cleared, and nothing is applied to the
                        // entity.
                        woi.Texture = null;
                    }
                    break;
            }
        } // End function CreateObjectTexture

        /// <summary>
        /// MyCreateCylinder
        /// </summary>
        /// <param name="segments">segments.</param>
        /// <param name="solid">solid.</param>
        /// <param name="cMargin">cMargin.</param>
        /// <returns>Returns  BlitzEngine.Entity.</returns>
        public static Entity MyCreateCylinder(int segments = 10, bool solid = true, float cMargin = 0.89062f)
        {
            // Builds a cylinder and a copy of it parented to the original, then gives each its own
            // texture mapping. Callers texture the parent and the 'CylinderChild' separately (see
            // TextureSteppingStoneMesh and TextureSpringMesh).
            var parent_handle = Blitz3D.CreateCylinder(segments, solid);
            // Passing the original as the parent makes the copy a child of it, so moving or
            // freeing the parent carries the copy along.
            var cylinder_handle = Blitz3D.CopyEntity(parent_handle, parent_handle);
            // TextureSteppingStoneMesh and TextureSpringMesh find the copy by this name.
            Blitz3D.NameEntity(cylinder_handle, "CylinderChild");

            // Surface 1 of each cylinder is its side band; the loop below rewrites its UVs.
            var surface1_handle = Blitz3D.GetSurface(parent_handle, 1);
            var surface2_handle = Blitz3D.GetSurface(cylinder_handle, 1);

            // The side holds segments + 1 columns of two vertices each, at indices 2i and 2i + 1,
            // which is why i runs up to segments inclusive.
            for (var i = 0; i <= segments; i++)
            {
                // A mirrored ramp from 0 to 1 around the cylinder. With segments = 10: i = 0 gives
                // |4 - 10| / 10 = 0.6, i = 3 gives 0 and i = 8 gives |0 - 10| / 10 = 1.
                var tPart = Math.Abs((2 * ((i + 2) % segments)) - segments) / (float)segments;
                // With the default cMargin 0.89062, cPart is about 0.0089, which keeps V just
                // inside the edges.
                var cPart = cMargin / 100;

                // The parent's U is squeezed into 0.0075 to 0.9925. Its V runs from 10 * (1 -
                // cPart), about 9.91, down to about 0.089, so the texture repeats about ten times
                // along the height.
                Blitz3D.VertexTexCoords(surface1_handle, 2 * i, 0.985f * tPart + 0.0075f, 10 * (1 - cPart), 1);
                Blitz3D.VertexTexCoords(surface1_handle, 2 * i + 1, 0.985f * tPart + 0.0075f, 10 * cPart, 1);

                // The same U and V are written again with an extra trailing argument; in the
                // VertexTexCoords signature (u, v, w, set) this writes them into coordinate set 1
                // as well.
                Blitz3D.VertexTexCoords(surface1_handle, 2 * i, 0.985f * tPart + 0.0075f, 10 * (1 - cPart), 0, 1);
                Blitz3D.VertexTexCoords(surface1_handle, 2 * i + 1, 0.985f * tPart + 0.0075f, 10 * cPart, 0, 1);

                // The child uses half the U range and a single vertical repeat, from 1 - cPart
                // down to cPart.
                Blitz3D.VertexTexCoords(surface2_handle, 2 * i, 0.5f * (0.985f * tPart + 0.0075f), 1 - cPart, 1);
                Blitz3D.VertexTexCoords(surface2_handle, 2 * i + 1, 0.5f * (0.985f * tPart + 0.0075f), cPart, 1);
            }

            // Only solid cylinders have a second surface for the end caps.
            if (solid)
            {
                // Surface 2 holds both caps, 2 * segments vertices in total, which the loop walks.
                var surface_handle = Blitz3D.GetSurface(parent_handle, 2);
                var surface_handle2 = Blitz3D.GetSurface(cylinder_handle, 2);

                // Each vertex's original UV is read before it is overwritten in the same
                // iteration, and both the parent and the child results come from the parent's
                // original values.
                for (var i = 0; i <= (2 * segments) - 1; i++)
                {
                    // U and V are swapped while being remapped. va maps V from 0 to 1 into about
                    // 0.527 to 0.973 with the default margin; ua maps U into 0.5 ± cMargin / 2.
                    var va = 0.75f + ((0.5f * cMargin) * (Blitz3D.VertexV(surface_handle, i) - 0.5f));
                    var ua = 0.5f + (cMargin * (Blitz3D.VertexU(surface_handle, i) - 0.5f));

                    // The parent's cap U is doubled (about 1.05 to 1.95), while the child gets va
                    // unchanged.
                    Blitz3D.VertexTexCoords(surface_handle, i, 2 * va, ua);
                    Blitz3D.VertexTexCoords(surface_handle2, i, va, ua);
                }
            }

            // Normals are recalculated on both meshes after their UVs have been edited.
            Blitz3D.UpdateNormals(parent_handle);
            Blitz3D.UpdateNormals(cylinder_handle);

            // Only the parent is returned; the child travels with it.
            return parent_handle;
        } // End function MyCreateCylinder

        /// <summary>
        /// CreateSpellBallMesh
        /// </summary>
        /// <param name="subtype">subtype.</param>
        /// <returns>Returns  BlitzEngine.Entity.</returns>
        public static Entity CreateSpellBallMesh(int subtype)
        {
            // A low-detail sphere (segment count 4) tinted a little lighter than the spell colour,
            // shrunk and blended additively.
            var mesh_handle = Blitz3D.CreateSphere(4);

            // int channels allow the +50 to go past 255 before it is clamped.
            var col = new int[3];
            // One pass per channel, red, green and blue.
            for (var i = 0; i <= 2; i++)
            {
                // Each channel is raised by 50, so a spell channel of 100 becomes 150.
                col[i] = MagicData.GetSpellColor(subtype, i) + 50;
                // Channels above 255 are clamped, so 230 + 50 = 280 becomes 255.
                if (col[i] > 255)
                {
                    col[i] = 255;
                }
            }

            // The colour applies to the whole entity; no texture is set.
            Blitz3D.EntityColor(mesh_handle, col[0], col[1], col[2]);
            // ScaleMesh changes the vertices themselves, so the 0.15 size is part of the mesh and
            // is unaffected by later ScaleEntity calls.
            Blitz3D.ScaleMesh(mesh_handle, 0.15f, 0.15f, 0.15f);
            // Blend 3 is also used by the ice block, void and teleporter meshes in this class.
            Blitz3D.EntityBlend(mesh_handle, 3);

            return mesh_handle;
        } // End function CreateSpellBallMesh

        /// <summary>
        /// CreateIceBlockMesh
        /// </summary>
        /// <param name="btype">btype.</param>
        /// <returns>Returns  BlitzEngine.Entity.</returns>
        public static Entity CreateIceBlockMesh(int btype)
        {
            // Stays null when btype is neither 0 nor 1, so callers get null for any other type.
            Entity mesh_handle = null;

            // Block yes
            if (btype == 0)
            {
                // btype 0 is a translucent cyan box. The unit cube is resized, then lifted by 0.75
                // so its base sits at y = 0.
                mesh_handle = Blitz3D.CreateCube();
                Blitz3D.ScaleMesh(mesh_handle, 0.52f, 0.75f, 0.52f);
                Blitz3D.PositionMesh(mesh_handle, 0.0f, 0.75f, 0.0f);
                Blitz3D.EntityAlpha(mesh_handle, 0.5f);
                Blitz3D.EntityColor(mesh_handle, 100, 255, 255);
                Blitz3D.EntityBlend(mesh_handle, 3);
            } // Block no, fire ball yes
            else if (btype == 1)
            {
                // btype 1 is a translucent textured sphere, lifted by 0.6 after scaling to 0.8 so
                // it rests on the ground.
                mesh_handle = Blitz3D.CreateSphere(8);
                Blitz3D.ScaleMesh(mesh_handle, 0.8f, 0.8f, 0.8f);
                Blitz3D.PositionMesh(mesh_handle, 0.0f, 0.6f, 0.0f);
                Blitz3D.EntityTexture(mesh_handle, GlobalGraphicsDefine.FloingTexture);
                Blitz3D.EntityAlpha(mesh_handle, 0.5f);
                Blitz3D.EntityBlend(mesh_handle, 3);
            }

            // Returns the built mesh, or null for an unrecognised btype.
            return mesh_handle;
        } // End function CreateIceBlockMesh

        /// <summary>
        /// CreateVoidMesh
        /// </summary>
        /// <returns>Returns  BlitzEngine.Entity.</returns>
        public static Entity CreateVoidMesh()
        {
            // Builds two open funnels on one surface: an outer one from radius 0.5 at y = 1 down
            // to radius 0.1 at y = 0, and an inner one from radius 0.7 at y = 0.5 down to 0.15.
            var mesh_handle = Blitz3D.CreateMesh();
            // Vertex indices 0 to 35 are the outer ring and 36 to 71 the inner ring; the triangle
            // loops depend on this order.
            var surface_handle = Blitz3D.CreateSurface(mesh_handle);

            // Outer Ring
            for (var i = 0; i <= 17; i++)
            {
                // Eighteen steps of 20 degrees cover the circle. U advances by 0.0555 per step, so
                // the last column reaches about 0.94.
                Blitz3D.AddVertex(surface_handle, 0.5f * GameMath.Sin(i * 20), 1.0f, 0.5f * GameMath.Cos(i * 20), i * 0.0555f, 0.0f, 1.0f);
                // Each angle adds a top and a bottom vertex, at indices 2i and 2i + 1.
                Blitz3D.AddVertex(surface_handle, 0.1f * GameMath.Sin(i * 20), 0.0f, 0.1f * GameMath.Cos(i * 20), i * 0.0555f, 1.0f, 1.0f);
            }
            // Joins column i to column i + 1 for i from 0 to 16; the seam between the last and
            // first column is closed separately below.
            for (var i = 0; i <= 16; i++)
            {
                // Each quad is written with both windings (four triangles), so the funnel is
                // visible from inside and outside.
                Blitz3D.AddTriangle(surface_handle, i * 2, (i * 2) + 2, (i * 2) + 1);
                Blitz3D.AddTriangle(surface_handle, (i * 2) + 2, (i * 2) + 3, (i * 2) + 1);
                Blitz3D.AddTriangle(surface_handle, (i * 2) + 1, (i * 2) + 2, i * 2);
                Blitz3D.AddTriangle(surface_handle, (i * 2) + 1, (i * 2) + 3, (i * 2) + 2);
            }
            // Closes the seam between the last column (34, 35) and the first (0, 1).
            Blitz3D.AddTriangle(surface_handle, 34, 0, 35);
            Blitz3D.AddTriangle(surface_handle, 0, 1, 35);
            Blitz3D.AddTriangle(surface_handle, 35, 0, 34);
            Blitz3D.AddTriangle(surface_handle, 35, 1, 1);

            // Inner Ring
            for (var i = 0; i <= 17; i++)
            {
                // The inner ring continues at index 36 with a wider top and a lower rim than the
                // outer ring.
                Blitz3D.AddVertex(surface_handle, 0.7f * GameMath.Sin(i * 20), 0.5f, 0.7f * GameMath.Cos(i * 20), i * 0.0555f, 0.0f, 1.0f);
                Blitz3D.AddVertex(surface_handle, 0.15f * GameMath.Sin(i * 20), 0.0f, 0.15f * GameMath.Cos(i * 20), i * 0.0555f, 1.0f, 1.0f);
            }
            // Starting i at 18 makes i * 2 begin at 36, so the same index pattern addresses the
            // inner ring's vertices.
            for (var i = 18; i <= 34; i++)
            {
                Blitz3D.AddTriangle(surface_handle, i * 2, (i * 2) + 2, (i * 2) + 1);
                Blitz3D.AddTriangle(surface_handle, (i * 2) + 2, (i * 2) + 3, (i * 2) + 1);
                Blitz3D.AddTriangle(surface_handle, (i * 2) + 1, (i * 2) + 2, i * 2);
                Blitz3D.AddTriangle(surface_handle, (i * 2) + 1, (i * 2) + 3, (i * 2) + 2);
            }
            // Closes the inner ring's seam between column 70/71 and column 36/37.
            Blitz3D.AddTriangle(surface_handle, 70, 36, 71);
            Blitz3D.AddTriangle(surface_handle, 36, 37, 71);
            Blitz3D.AddTriangle(surface_handle, 71, 36, 70);
            Blitz3D.AddTriangle(surface_handle, 71, 37, 36);

            // Normals are computed once, after all triangles exist.
            Blitz3D.UpdateNormals(mesh_handle);

            // Additive blend plus the shared void texture; nothing else is set on the entity.
            Blitz3D.EntityBlend(mesh_handle, 3);
            Blitz3D.EntityTexture(mesh_handle, GlobalGraphicsDefine.VoidTexture);

            return mesh_handle;
        } // End function CreateVoidMesh

        /// <summary>
        /// CreateIceFloatMesh
        /// </summary>
        /// <returns>Returns  BlitzEngine.Entity.</returns>
        public static Entity CreateIceFloatMesh()
        {
            // A flat 16-sided disc, 0.45 in radius and 0.1 thick, sunk 0.1 below y = 0 and drawn
            // at 80 percent opacity.
            var mesh_handle = Blitz3D.CreateCylinder(16, true);
            Blitz3D.ScaleMesh(mesh_handle, 0.45f, 0.05f, 0.45f);
            Blitz3D.PositionMesh(mesh_handle, 0.0f, -0.1f, 0.0f);
            Blitz3D.EntityAlpha(mesh_handle, 0.8f);
            Blitz3D.EntityColor(mesh_handle, 255, 255, 255);

            return mesh_handle;
        } // End function CreateIceFloatMesh

        /// <summary>
        /// TextureSteppingStoneMesh
        /// </summary>
        /// <param name="steppingstone_handle">steppingstone_handle.</param>
        /// <param name="tex">tex.</param>
        public static void TextureSteppingStoneMesh(Entity steppingstone_handle, int tex)
        {
            // Values outside 0 to 31 fall back to colour 0 before use.
            if ((tex > 31) || (tex < 0))
            {
                tex = 0;
            }

            // The parent body gets the colour texture for tex, requested with the argument 64.
            Blitz3D.EntityTexture(steppingstone_handle, GlobalGraphics.GetColorTexture(tex, 64));
            // Only tex 8 to 11 have dedicated stepping stone textures; every other value uses
            // StepStoneTexture.
            if ((tex < 8) || (tex > 11))
            {
                // The child created by MyCreateCylinder is found by name, so the handle must come
                // from that builder.
                Blitz3D.EntityTexture(Blitz3D.FindChild(steppingstone_handle, "CylinderChild"), GlobalGraphicsDefine.StepStoneTexture);
            }
            else
            {
                // tex 8 to 11 map to array indices 0 to 3, so tex 10 uses SteppingStoneTexture[2].
                Blitz3D.EntityTexture(Blitz3D.FindChild(steppingstone_handle, "CylinderChild"), GlobalGraphicsDefine.SteppingStoneTexture[tex - 8]);
            }
        } // End TextureSteppingStoneMesh

        /// <summary>
        /// RedoSteppingStoneTexture
        /// </summary>
        /// <param name="woi">woi.</param>
        public static void RedoSteppingStoneTexture(ObjectsWOITypeDefine.WOI woi)
        {
            // Non-stepping-stone objects are left untouched, so this can be called on any object.
            if (woi.ModelName != "!SteppingStone")
            {
                return;
            }

            // The colour index comes from the ID: ID 512 gives (512 - 500) / 5 = 2 with integer
            // division. Out-of-range results are reset to 0 in TextureSteppingStoneMesh.
            TextureSteppingStoneMesh(woi.Entity, (woi.ID - 500) / 5);
        } // End Sub RedoSteppingStoneTexture

        /// <summary>
        /// TextureSpringMesh
        /// </summary>
        /// <param name="spring_handle">spring_handle.</param>
        /// <param name="tex">tex.</param>
        public static void TextureSpringMesh(Entity spring_handle, int tex)
        {
            // Same range check as for stepping stones: values outside 0 to 31 become 0.
            if ((tex > 31) || (tex < 0))
            {
                tex = 0;
            }

            // The colour goes on the parent and the fixed spring texture on the 'CylinderChild'
            // copy.
            Blitz3D.EntityTexture(spring_handle, GlobalGraphics.GetColorTexture(tex, 64));
            // Unlike stepping stones, the child texture does not depend on tex.
            Blitz3D.EntityTexture(Blitz3D.FindChild(spring_handle, "CylinderChild"), GlobalGraphicsDefine.SpringTexture);
        } // End TextureSpringMesh

        /// <summary>
        /// RedoSpringTexture
        /// </summary>
        /// <param name="woi">woi.</param>
        public static void RedoSpringTexture(ObjectsWOITypeDefine.WOI woi)
        {
            // Runs only for '!Spring' models.
            if (woi.ModelName != "!Spring")
            {
                return;
            }

            // Colour index derived from the ID as (ID - 500) / 5, the same formula as for stepping
            // stones.
            TextureSpringMesh(woi.Entity, (woi.ID - 500) / 5);
        } // End Sub RedoSpringTexture

        /// <summary>
        /// CreateColourGateMesh
        /// </summary>
        /// <param name="subtype">subtype.</param>
        /// <param name="tex">tex.</param>
        /// <returns>Returns  BlitzEngine.Entity.</returns>
        public static Entity CreateColourGateMesh(int subtype = 0, int tex = 0)
        {
            // Builds a gate block: a parent box with an open bottom, and a named child carrying a
            // colour square on top and a colour band on each side.
            var parent_handle = Blitz3D.CreateMesh();

            // Vertices 0 to 3 are the top; each side i adds vertices 4 + 4i to 7 + 4i.
            var parent_surface = Blitz3D.CreateSurface(parent_handle);

            // The child mesh is positioned just outside the parent so its colour surfaces sit over
            // the parent's faces.
            var child_handle = Blitz3D.CreateMesh();
            var child_surface = Blitz3D.CreateSurface(child_handle);

            // TextureColourGateMesh finds the child by this exact name.
            Blitz3D.NameEntity(child_handle, "ColourGateColor");

            // The top uses column subtype of a four-column atlas (U = subtype * 0.25 plus 0.01 to
            // 0.24) and the 0.26 to 0.49 row. Subtype 2 gives U from 0.51 to 0.74.
            Blitz3D.AddVertex(parent_surface, -0.499f, 1.0f, +0.499f, (subtype * 0.25f) + 0.01f, 0.26f, 1.0f);
            Blitz3D.AddVertex(parent_surface, +0.499f, 1.0f, +0.499f, (subtype * 0.25f) + 0.24f, 0.26f, 1.0f);
            Blitz3D.AddVertex(parent_surface, -0.499f, 1.0f, -0.499f, (subtype * 0.25f) + 0.01f, 0.49f, 1.0f);
            Blitz3D.AddVertex(parent_surface, +0.499f, 1.0f, -0.499f, (subtype * 0.25f) + 0.24f, 0.49f, 1.0f);
            Blitz3D.AddTriangle(parent_surface, 0, 1, 2);
            Blitz3D.AddTriangle(parent_surface, 1, 3, 2);

            // The child's top square is half as wide (±0.25) and 0.001 higher than the parent's
            // top, so it does not share the parent's plane.
            Blitz3D.AddVertex(child_surface, -0.25f, 1.001f, +0.25f, 0.0f, 0.0f, 1.0f);
            Blitz3D.AddVertex(child_surface, +0.25f, 1.001f, +0.25f, 1.0f, 0.0f, 1.0f);
            Blitz3D.AddVertex(child_surface, -0.25f, 1.001f, -0.25f, 0.0f, 1.0f, 1.0f);
            Blitz3D.AddVertex(child_surface, +0.25f, 1.001f, -0.25f, 1.0f, 1.0f, 1.0f);
            Blitz3D.AddTriangle(child_surface, 0, 1, 2);
            Blitz3D.AddTriangle(child_surface, 1, 3, 2);

            // Four sides in turn: south, east, north, west, each given by its two corner X and Z
            // values.
            for (var i = 0; i <= 3; i++)
            {
                float x1 = 0.0f;
                float x2 = 0.0f;
                float z1 = 0.0f;
                float z2 = 0.0f;
                switch (i)
                {
                    case 0:
                        x1 = -0.498f;
                        x2 = 0.498f;
                        z1 = -0.498f;
                        z2 = -0.498f;
                        break;
                    case 1:
                        x1 = +0.498f;
                        x2 = +0.498f;
                        z1 = -0.498f;
                        z2 = +0.498f;
                        break;
                    case 2:
                        x1 = +0.498f;
                        x2 = -0.498f;
                        z1 = +0.498f;
                        z2 = +0.498f;
                        break;
                    case 3:
                        x1 = -0.498f;
                        x2 = -0.498f;
                        z1 = +0.498f;
                        z2 = -0.498f;
                        break;
                }

                // Side walls run from y = 0 to y = 1 and use the atlas row 0.01 to 0.24.
                Blitz3D.AddVertex(parent_surface, x1, 1.0f, z1, (subtype * 0.25f) + 0.01f, 0.01f, 1.0f);
                Blitz3D.AddVertex(parent_surface, x2, 1.0f, z2, (subtype * 0.25f) + 0.24f, 0.01f, 1.0f);
                Blitz3D.AddVertex(parent_surface, x1, 0.0f, z1, (subtype * 0.25f) + 0.01f, 0.24f, 1.0f);
                Blitz3D.AddVertex(parent_surface, x2, 0.0f, z2, (subtype * 0.25f) + 0.24f, 0.24f, 1.0f);

                // Index base 4 + 4i skips the four top vertices added before the loop.
                Blitz3D.AddTriangle(parent_surface, 4 + i * 4, 5 + i * 4, 6 + i * 4);
                Blitz3D.AddTriangle(parent_surface, 5 + i * 4, 7 + i * 4, 6 + i * 4);

                // The child's side bands span y = 0.6 to 0.8, and their corners are pushed outward
                // by a factor of 1.001 so they sit just off the wall.
                Blitz3D.AddVertex(child_surface, x1 * 1.001f, 0.8f, z1 * 1.001f, 0.0f, 0.0f, 1.0f);
                Blitz3D.AddVertex(child_surface, x2 * 1.001f, 0.8f, z2 * 1.001f, 1.0f, 0.0f, 1.0f);
                Blitz3D.AddVertex(child_surface, x1 * 1.001f, 0.6f, z1 * 1.001f, 0.0f, 1.0f, 1.0f);
                Blitz3D.AddVertex(child_surface, x2 * 1.001f, 0.6f, z2 * 1.001f, 1.0f, 1.0f, 1.0f);

                Blitz3D.AddTriangle(child_surface, 4 + i * 4, 5 + i * 4, 6 + i * 4);
                Blitz3D.AddTriangle(child_surface, 5 + i * 4, 7 + i * 4, 6 + i * 4);
            }

            // The last two arguments are frame 0 and texture layer 0.
            Blitz3D.EntityTexture(parent_handle, GlobalGraphicsDefine.GateTexture, 0, 0);
            Blitz3D.UpdateNormals(parent_handle);
            Blitz3D.UpdateNormals(child_handle);
            // The child is parented before TextureColourGateMesh runs, because that method finds
            // it through the parent.
            Blitz3D.EntityParent(child_handle, parent_handle);

            // Applying the colour through the shared texture method keeps creation and later
            // recolouring consistent.
            TextureColourGateMesh(parent_handle, tex);

            return parent_handle;
        } // End function CreateColourGateMesh

        /// <summary>
        /// TextureColourGateMesh
        /// </summary>
        /// <param name="colourgate_handle">colourgate_handle.</param>
        /// <param name="tex">tex.</param>
        public static void TextureColourGateMesh(Entity colourgate_handle, int tex = 0)
        {
            // Only the named child is recoloured; the parent keeps the gate texture.
            Blitz3D.EntityTexture(Blitz3D.FindChild(colourgate_handle, "ColourGateColor"), GlobalGraphics.GetColorTexture(tex, 64));
        } // End Sub TextureColourGateMesh

        /// <summary>
        /// RedoGateTexture
        /// </summary>
        /// <param name="woi">woi.</param>
        public static void RedoGateTexture(ObjectsWOITypeDefine.WOI woi)
        {
            // Runs only for '!ColourGate' objects.
            if (woi.ModelName != "!ColourGate")
            {
                return;
            }

            // The colour index is (ID - 500) / 5, and no range check is done here.
            TextureColourGateMesh(woi.Entity, (woi.ID - 500) / 5);
        } // End Sub RedoGateTexture

        /// <summary>
        /// CreateFlipBridgeMesh
        /// </summary>
        /// <param name="active">active.</param>
        /// <param name="tex">tex.</param>
        /// <param name="range">range.</param>
        /// <returns>Returns  BlitzEngine.Entity.</returns>
        public static Entity CreateFlipBridgeMesh(int active = 0, int tex = 0, int range = 3)
        {
            // Subtype is fixed at 3, so every side uses the last column (U 0.76 to 0.99) of the
            // shared atlas.
            int subtype = 3;

            var parent_handle = Blitz3D.CreateMesh();
            var parent_surface = Blitz3D.CreateSurface(parent_handle);

            // Top deck at y = 0.1, 0.5 wide and 0.98 long. SizeFlipBridgeMesh later moves these
            // four vertices by index.
            Blitz3D.AddVertex(parent_surface, -0.25f, 0.1f, +0.49f, 0.76f, 0.01f, 1.0f);
            Blitz3D.AddVertex(parent_surface, +0.25f, 0.1f, +0.49f, 1.0f, 0.01f, 1.0f);
            Blitz3D.AddVertex(parent_surface, -0.25f, 0.1f, -0.49f, 0.76f, 0.24f, 1.0f);
            Blitz3D.AddVertex(parent_surface, +0.25f, 0.1f, -0.49f, 1.0f, 0.24f, 1.0f);

            Blitz3D.AddTriangle(parent_surface, 0, 1, 2);
            Blitz3D.AddTriangle(parent_surface, 1, 3, 2);

            // Side walls in the same south, east, north, west order as the colour gate, at vertex
            // indices 4 + 4i.
            for (var i = 0; i <= 3; i++)
            {
                float x1 = 0.0f;
                float x2 = 0.0f;
                float z1 = 0.0f;
                float z2 = 0.0f;
                switch (i)
                {
                    case 0:
                        x1 = -0.25f;
                        x2 = 0.25f;
                        z1 = -0.49f;
                        z2 = -0.49f;
                        break;
                    case 1:
                        x1 = 0.25f;
                        x2 = 0.25f;
                        z1 = -0.49f;
                        z2 = 0.49f;
                        break;
                    case 2:
                        x1 = 0.25f;
                        x2 = -0.25f;
                        z1 = 0.49f;
                        z2 = 0.49f;
                        break;
                    case 3:
                        x1 = -0.25f;
                        x2 = -0.25f;
                        z1 = 0.49f;
                        z2 = -0.49f;
                        break;
                }

                // Walls run from just above the deck (0.101) down to -0.4.
                Blitz3D.AddVertex(parent_surface, x1, 0.101f, z1, (subtype * 0.25f) + 0.01f, 0.01f, 1.0f);
                Blitz3D.AddVertex(parent_surface, x2, 0.101f, z2, (subtype * 0.25f) + 0.24f, 0.01f, 1.0f);
                Blitz3D.AddVertex(parent_surface, x1, -0.4f, z1, (subtype * 0.25f) + 0.01f, 0.24f, 1.0f);
                Blitz3D.AddVertex(parent_surface, x2, -0.4f, z2, (subtype * 0.25f) + 0.24f, 0.24f, 1.0f);

                // Vertex index layout must match the order SizeFlipBridgeMesh uses; reordering
                // these calls breaks resizing.
                Blitz3D.AddTriangle(parent_surface, 4 + i * 4, 5 + i * 4, 6 + i * 4);
                Blitz3D.AddTriangle(parent_surface, 5 + i * 4, 7 + i * 4, 6 + i * 4);
            }

            Blitz3D.UpdateNormals(parent_handle);

            // The child holds two stripes along the deck, at indices 0 to 3 and 4 to 7.
            var child_handle = Blitz3D.CreateMesh();
            var child_surface = Blitz3D.CreateSurface(child_handle);

            // Name used by TextureFlipBridgeMesh and SizeFlipBridgeMesh.
            Blitz3D.NameEntity(child_handle, "FlipBridgeColor");

            // Stripes sit at y = 0.1011, just above the deck. V runs from 0 to 2, so the colour
            // texture repeats twice along the length.
            Blitz3D.AddVertex(child_surface, -0.2f, 0.1011f, 0.45f, 0.0f, 0.0f, 1.0f);
            Blitz3D.AddVertex(child_surface, -0.1f, 0.1011f, 0.45f, 0.5f, 0.0f, 1.0f);
            Blitz3D.AddVertex(child_surface, -0.2f, 0.1011f, -0.45f, 0.0f, 2.0f, 1.0f);
            Blitz3D.AddVertex(child_surface, -0.1f, 0.1011f, -0.45f, 0.5f, 2.0f, 1.0f);

            Blitz3D.AddTriangle(child_surface, 0, 1, 2);
            Blitz3D.AddTriangle(child_surface, 1, 3, 2);

            // The second stripe mirrors the first across x = 0, from 0.1 to 0.2.
            Blitz3D.AddVertex(child_surface, 0.1f, 0.1011f, 0.45f, 0.5f, 0.0f, 1.0f);
            Blitz3D.AddVertex(child_surface, 0.2f, 0.1011f, 0.45f, 1.0f, 0.0f, 1.0f);
            Blitz3D.AddVertex(child_surface, 0.1f, 0.1011f, -0.45f, 0.5f, 2.0f, 1.0f);
            Blitz3D.AddVertex(child_surface, 0.2f, 0.1011f, -0.45f, 1.0f, 2.0f, 1.0f);

            Blitz3D.AddTriangle(child_surface, 4, 5, 6);
            Blitz3D.AddTriangle(child_surface, 5, 7, 6);

            Blitz3D.UpdateNormals(child_handle);
            // The stripes must be parented before the cylinder so FindChild can reach them in
            // SizeFlipBridgeMesh.
            Blitz3D.EntityParent(child_handle, parent_handle);

            // A 32-sided cylinder is added as a third named part, textured with the cage texture.
            var cylinder_handle = Blitz3D.CreateCylinder(32, true);
            Blitz3D.NameEntity(cylinder_handle, "FlipBridgeCylinder");
            // Scaled to 0.35, so it spans -0.35 to 0.35 vertically before the 0.241 downward
            // shift.
            Blitz3D.ScaleMesh(cylinder_handle, 0.35f, 0.35f, 0.35f);
            Blitz3D.PositionMesh(cylinder_handle, 0.0f, -0.241f, 0.0f);
            Blitz3D.EntityParent(cylinder_handle, parent_handle);

            // Sizing runs before texturing, and both expect the named children to exist.
            SizeFlipBridgeMesh(parent_handle, active, range);
            TextureFlipBridgeMesh(parent_handle, tex);

            return parent_handle;
        } // End function CreateFlipBridgeMesh

        /// <summary>
        /// TextureFlipBridgeMesh
        /// </summary>
        /// <param name="flipbridge_handle">flipbridge_handle.</param>
        /// <param name="tex">tex.</param>
        public static void TextureFlipBridgeMesh(Entity flipbridge_handle, int tex = 0)
        {
            // Layer 0 of the body gets the gate texture; the two named children get the colour and
            // the cage textures.
            Blitz3D.EntityTexture(flipbridge_handle, GlobalGraphicsDefine.GateTexture, 0, 0);
            Blitz3D.EntityTexture(Blitz3D.FindChild(flipbridge_handle, "FlipBridgeColor"), GlobalGraphics.GetColorTexture(tex, 64), 0, 0);
            Blitz3D.EntityTexture(Blitz3D.FindChild(flipbridge_handle, "FlipBridgeCylinder"), GlobalGraphicsDefine.CageTexture, 0, 0);
        } // End Sub TextureFlipBridgeMesh

        /// <summary>
        /// RedoFlipBridgeTexture
        /// </summary>
        /// <param name="woi">woi.</param>
        public static void RedoFlipBridgeTexture(ObjectsWOITypeDefine.WOI woi)
        {
            // Runs only for '!FlipBridge' objects.
            if (woi.ModelName != "!FlipBridge")
            {
                return;
            }

            // The colour index comes from (ID - 500) / 5; active and range are not changed here.
            TextureFlipBridgeMesh(woi.Entity, (woi.ID - 500) / 5);
        } // End Sub RedoFlipBridgeTexture

        /// <summary>
        /// SizeFlipBridgeMesh
        /// </summary>
        /// <param name="flipbridge_handle">flipbridge_handle.</param>
        /// <param name="active">active.</param>
        /// <param name="range">range.</param>
        public static void SizeFlipBridgeMesh(Entity flipbridge_handle, int active = 0, int range = 3)
        {
            // Stretches the deck and the stripes along Z in place, by rewriting the vertices built
            // in CreateFlipBridgeMesh. It needs that exact vertex order and the 'FlipBridgeColor'
            // child.
            var surface_handle = Blitz3D.GetSurface(flipbridge_handle, 1);
            // Each end moves out by (range - 0.2) * active / 1001. With range 3 and active 1001
            // the deck ends move from ±0.49 to ±3.29; with active 0 it keeps its built length.
            Blitz3D.VertexCoords(surface_handle, 0, -0.25f, 0.1f, 0.49f + ((range - 0.2f) * active) / 1001);
            Blitz3D.VertexCoords(surface_handle, 1, +0.25f, 0.1f, 0.49f + ((range - 0.2f) * active) / 1001);
            Blitz3D.VertexCoords(surface_handle, 2, -0.25f, 0.1f, -0.49f - ((range - 0.2f) * active) / 1001);
            Blitz3D.VertexCoords(surface_handle, 3, +0.25f, 0.1f, -0.49f - ((range - 0.2f) * active) / 1001);

            // The four walls are rebuilt with the same side order as in creation, so each wall's
            // ends follow the deck.
            for (var i = 0; i <= 3; i++)
            {
                float x1 = 0.0f;
                float x2 = 0.0f;
                float z1 = 0.0f;
                float z2 = 0.0f;
                switch (i)
                {
                    case 0:
                        x1 = -0.25f;
                        x2 = 0.25f;
                        // The south wall (i = 0) moves entirely to the extended negative end.
                        z1 = -0.49f - (((range - 0.2f) * active) / 1001);
                        z2 = -0.49f - (((range - 0.2f) * active) / 1001);
                        break;
                    case 1:
                        x1 = +0.25f;
                        x2 = +0.25f;
                        z1 = -0.49f - (((range - 0.2f) * active) / 1001);
                        z2 = +0.49f + (((range - 0.2f) * active) / 1001);
                        break;
                    case 2:
                        x1 = +0.25f;
                        x2 = -0.25f;
                        z1 = +0.49f + (((range - 0.2f) * active) / 1001);
                        z2 = +0.49f + (((range - 0.2f) * active) / 1001);
                        break;
                    case 3:
                        x1 = -0.25f;
                        x2 = -0.25f;
                        z1 = +0.49f + (((range - 0.2f) * active) / 1001);
                        z2 = -0.49f - (((range - 0.2f) * active) / 1001);
                        break;
                }

                // Wall vertices are at 4 + 4i to 7 + 4i, top pair then bottom pair, as created.
                Blitz3D.VertexCoords(surface_handle, 4 + i * 4, x1, 0.101f, z1);
                Blitz3D.VertexCoords(surface_handle, 5 + i * 4, x2, 0.101f, z2);
                Blitz3D.VertexCoords(surface_handle, 6 + i * 4, x1, -0.4f, z1);
                Blitz3D.VertexCoords(surface_handle, 7 + i * 4, x2, -0.4f, z2);
            }

            // Normals are recalculated after the move, since every face changed length.
            Blitz3D.UpdateNormals(flipbridge_handle);

            // Child

            surface_handle = Blitz3D.GetSurface(Blitz3D.FindChild(flipbridge_handle, "FlipBridgeColor"), 1);
            // The stripes stretch by the same amount from their base ±0.45, so they stay 0.04
            // inside the deck ends.
            Blitz3D.VertexCoords(surface_handle, 0, -0.2f, 0.1011f, 0.45f + ((range - 0.2f) * active) / 1001);
            Blitz3D.VertexCoords(surface_handle, 1, -0.1f, 0.1011f, 0.45f + ((range - 0.2f) * active) / 1001);
            Blitz3D.VertexCoords(surface_handle, 2, -0.2f, 0.1011f, -0.45f - (((range - 0.2f) * active) / 1001));
            Blitz3D.VertexCoords(surface_handle, 3, -0.1f, 0.1011f, -0.45f - (((range - 0.2f) * active) / 1001));

            Blitz3D.VertexCoords(surface_handle, 4, 0.1f, 0.1011f, 0.45f + ((range - 0.2f) * active) / 1001);
            Blitz3D.VertexCoords(surface_handle, 5, 0.2f, 0.1011f, 0.45f + ((range - 0.2f) * active) / 1001);
            Blitz3D.VertexCoords(surface_handle, 6, 0.1f, 0.1011f, -0.45f - (((range - 0.2f) * active) / 1001));
            Blitz3D.VertexCoords(surface_handle, 7, 0.2f, 0.1011f, -0.45f - (((range - 0.2f) * active) / 1001));

            // Normals are updated on the child separately, after its own vertex edits.
            Blitz3D.UpdateNormals(Blitz3D.FindChild(flipbridge_handle, "FlipBridgeColor"));
        } // End Sub SizeFlipBridgeMesh

        /// <summary>
        /// CreateTransporterMesh
        /// </summary>
        /// <param name="tex">tex.</param>
        /// <param name="subtype">subtype.</param>
        /// <param name="turn">turn.</param>
        /// <returns>Returns  BlitzEngine.Entity.</returns>
        public static Entity CreateTransporterMesh(int tex, int subtype = 3, int turn = 1)
        {
            // Builds a thin plate: a top at 0.001, four side walls from 0 down to -0.3 and a
            // bottom face, plus a named child with a colour square.
            var parent_handle = Blitz3D.CreateMesh();
            var parent_surface = Blitz3D.CreateSurface(parent_handle);
            var child_handle = Blitz3D.CreateMesh();
            var child_surface = Blitz3D.CreateSurface(child_handle);

            // TextureTransporterMesh looks up the child by this name.
            Blitz3D.NameEntity(child_handle, "TransporterColour");
            // The plate's heights are all measured from j = 0: upperside 0, lowerside -0.3,
            // upperedge 0.001, loweredge 0.002.
            var z = 0.002f;
            float j = 0;
            var p_upperside = j + 0.0f;
            var p_lowerside = j - 0.3f;
            var p_upperedge = j + 0.001f;
            var p_loweredge = j + z;

            //Tops
            Blitz3D.AddVertex(parent_surface, -0.499f, p_upperedge, +0.499f, (subtype * 0.25f) + 0.01f, 0.26f, 1.0f);
            // The top uses atlas column subtype (default 3, U 0.76 to 0.99) and the 0.26 to 0.49
            // row.
            Blitz3D.AddVertex(parent_surface, +0.499f, p_upperedge, +0.499f, (subtype * 0.25f) + 0.24f, 0.26f, 1.0f);
            Blitz3D.AddVertex(parent_surface, -0.499f, p_upperedge, -0.499f, (subtype * 0.25f) + 0.01f, 0.49f, 1.0f);
            Blitz3D.AddVertex(parent_surface, +0.499f, p_upperedge, -0.499f, (subtype * 0.25f) + 0.24f, 0.49f, 1.0f);
            Blitz3D.AddTriangle(parent_surface, 0, 1, 2);
            Blitz3D.AddTriangle(parent_surface, 1, 3, 2);

            // The child's colour square is half the plate's width, at loweredge height.
            Blitz3D.AddVertex(child_surface, -0.25f, p_loweredge, +0.25f, 0.0f, 0.0f, 1.0f);
            Blitz3D.AddVertex(child_surface, +0.25f, p_loweredge, +0.25f, 1.0f, 0.0f, 1.0f);
            Blitz3D.AddVertex(child_surface, -0.25f, p_loweredge, -0.25f, 0.0f, 1.0f, 1.0f);
            Blitz3D.AddVertex(child_surface, +0.25f, p_loweredge, -0.25f, 1.0f, 1.0f, 1.0f);
            Blitz3D.AddTriangle(child_surface, 0, 1, 2);
            Blitz3D.AddTriangle(child_surface, 1, 3, 2);

            //Sides
            for (var i = 0; i <= 3; i++)
            {
                float x1 = 0.0f;
                float x2 = 0.0f;
                float z1 = 0.0f;
                float z2 = 0.0f;
                switch (i)
                {
                    case 0:
                        x1 = -0.498f;
                        x2 = 0.498f;
                        z1 = -0.498f;
                        z2 = -0.498f;
                        break;
                    case 1:
                        x1 = +0.498f;
                        x2 = +0.498f;
                        z1 = -0.498f;
                        z2 = +0.498f;
                        break;
                    case 2:
                        x1 = +0.498f;
                        x2 = -0.498f;
                        z1 = +0.498f;
                        z2 = +0.498f;
                        break;
                    case 3:
                        x1 = -0.498f;
                        x2 = -0.498f;
                        z1 = +0.498f;
                        z2 = -0.498f;
                        break;
                }

                // Sides follow the same four-corner order as the colour gate and fill vertex
                // indices 4 to 19.
                Blitz3D.AddVertex(parent_surface, x1, p_upperside, z1, (subtype * 0.25f) + 0.01f, 0.01f, 1.0f);
                Blitz3D.AddVertex(parent_surface, x2, p_upperside, z2, (subtype * 0.25f) + 0.24f, 0.01f, 1.0f);
                Blitz3D.AddVertex(parent_surface, x1, p_lowerside, z1, (subtype * 0.25f) + 0.01f, 0.24f, 1.0f);
                Blitz3D.AddVertex(parent_surface, x2, p_lowerside, z2, (subtype * 0.25f) + 0.24f, 0.24f, 1.0f);

                Blitz3D.AddTriangle(parent_surface, 4 + i * 4, 5 + i * 4, 6 + i * 4);
                Blitz3D.AddTriangle(parent_surface, 5 + i * 4, 7 + i * 4, 6 + i * 4);
            }

            //Bottoms
            Blitz3D.AddVertex(parent_surface, -0.499f, p_loweredge, +0.499f, turn * 0.25f + 0.01f, 0.26f, 1.0f);
            // The bottom face takes vertex indices 20 to 23, which TextureTransporterMesh rewrites
            // by index.
            Blitz3D.AddVertex(parent_surface, +0.499f, p_loweredge, +0.499f, turn * 0.25f + 0.24f, 0.26f, 1.0f);
            Blitz3D.AddVertex(parent_surface, -0.499f, p_loweredge, -0.499f, turn * 0.25f + 0.01f, 0.49f, 1.0f);
            Blitz3D.AddVertex(parent_surface, +0.499f, p_loweredge, -0.499f, turn * 0.25f + 0.24f, 0.49f, 1.0f);
            // The bottom triangles reference indices 20 to 23 directly, so they depend on exactly
            // 20 vertices coming before them.
            Blitz3D.AddTriangle(parent_surface, 20, 21, 22);
            Blitz3D.AddTriangle(parent_surface, 21, 23, 22);

            Blitz3D.UpdateNormals(parent_handle);
            Blitz3D.UpdateNormals(child_handle);

            // The child is parented before texturing, because TextureTransporterMesh finds it by
            // name.
            Blitz3D.EntityParent(child_handle, parent_handle);

            // The bottom UVs set here are overwritten by TextureTransporterMesh with the 0.76 to
            // 0.99 row.
            TextureTransporterMesh(parent_handle, tex, turn);

            return parent_handle;
        } // End function CreateTransporterMesh

        /// <summary>
        /// TextureTransporterMesh
        /// </summary>
        /// <param name="transporter_handle">transporter_handle.</param>
        /// <param name="tex">tex.</param>
        /// <param name="turn">turn.</param>
        public static void TextureTransporterMesh(Entity transporter_handle, int tex = 0, int turn = 1)
        {
            //Bottoms
            var surface_handle = Blitz3D.GetSurface(transporter_handle, 1);

            // The bottom uses atlas column turn. For turn 1, U runs from 0.26 to 0.49, with V
            // fixed at 0.76 to 0.99.
            Blitz3D.VertexTexCoords(surface_handle, 20, turn * 0.25f + 0.01f, 0.76f);
            Blitz3D.VertexTexCoords(surface_handle, 21, turn * 0.25f + 0.24f, 0.76f);
            Blitz3D.VertexTexCoords(surface_handle, 22, turn * 0.25f + 0.01f, 0.99f);
            Blitz3D.VertexTexCoords(surface_handle, 23, turn * 0.25f + 0.24f, 0.99f);

            // Normals are recalculated after the UV edit, as elsewhere in this class.
            Blitz3D.UpdateNormals(transporter_handle);
            // Layer 0 of the plate gets the transporter texture; the child gets the colour texture
            // from tex.
            Blitz3D.EntityTexture(transporter_handle, GlobalGraphicsDefine.TransporterTexture, 0, 0);
            Blitz3D.EntityTexture(Blitz3D.FindChild(transporter_handle, "TransporterColour"), GlobalGraphics.GetColorTexture(tex, 64), 0, 0);
        } // End Sub TextureTransporterMesh

        /// <summary>
        /// RedoTransporterTexture
        /// </summary>
        /// <param name="woi">woi.</param>
        public static void RedoTransporterTexture(ObjectsWOITypeDefine.WOI woi)
        {
            // Serves both '!Transporter' and '!Conveyor' objects.
            if ((woi.ModelName != "!Transporter") && (woi.ModelName != "!Conveyor"))
            {
                return;
            }

            // ObjType 45 or 46 with ObjData[4] equal to 4 is textured with the cloud textures
            // instead, on the same entity.
            if (((woi.ObjType == 45) || (woi.ObjType == 46)) && (woi.ObjData[4] == 4))
            {
                TextureCloudMesh(woi.Entity, (woi.ID - 500) / 5);
            }
            else if ((woi.ObjType == 45) || (woi.ObjType == 46))
            {
                // For ObjType 45 or 46 the turn column is 0 when ObjData[4] is below 3 and 1
                // otherwise.
                TextureTransporterMesh(woi.Entity, (woi.ID - 500) / 5, woi.ObjData[4] < 3 ? 0 : 1);
            }
            else
            {
                // Other types use ObjData[3] + 1 as the column; ObjData[3] = 1 gives column 2 (U
                // 0.51 to 0.74).
                TextureTransporterMesh(woi.Entity, (woi.ID - 500) / 5, woi.ObjData[3] + 1);
            }
        } // End Sub RedoTransporterTexture

        /// <summary>
        /// CreateCloudMesh
        /// </summary>
        /// <param name="col">col.</param>
        /// <param name="bigr">bigr.</param>
        /// <returns>Returns  BlitzEngine.Entity.</returns>
        public static Entity CreateCloudMesh(int col, float bigr = 1.1f)
        {
            // Three stacked squares at y = 0.01 with shrinking radius; the second and third get a
            // random rotation, so each cloud differs.
            var mesh_handle = Blitz3D.CreateMesh();
            var surface_handle = Blitz3D.CreateSurface(mesh_handle);

            //First
            var r = 0.4f * bigr;
            // The first square is not rotated; its corners lie at 45, 135, 225 and 315 degrees.
            var dir = 0;
            // r is the distance from the centre to each corner. With bigr 1.1, r = 0.44, and the
            // corner at 45 degrees is at about (0.311, 0.311).
            Blitz3D.AddVertex(surface_handle, r * GameMath.Cos(dir + 135), 0.01f, r * GameMath.Sin(dir + 135), 0.0f, 0.0f, 1.0f);
            Blitz3D.AddVertex(surface_handle, r * GameMath.Cos(dir + 45), 0.01f, r * GameMath.Sin(dir + 45), 1.0f, 0.0f, 1.0f);
            Blitz3D.AddVertex(surface_handle, r * GameMath.Cos(dir + 225), 0.01f, r * GameMath.Sin(dir + 225), 0.0f, 1.0f, 1.0f);
            Blitz3D.AddVertex(surface_handle, r * GameMath.Cos(dir + 315), 0.01f, r * GameMath.Sin(dir + 315), 1.0f, 1.0f, 1.0f);
            Blitz3D.AddTriangle(surface_handle, 0, 1, 2);
            Blitz3D.AddTriangle(surface_handle, 1, 3, 2);
            //Second
            r = 0.3f * bigr;
            // Each random rotation draws from GameMath.Rand, so building a cloud consumes two
            // random values.
            dir = GameMath.Rand(0, 359);
            Blitz3D.AddVertex(surface_handle, r * GameMath.Cos(dir + 135), 0.01f, r * GameMath.Sin(dir + 135), 0.0f, 0.0f, 1.0f);
            Blitz3D.AddVertex(surface_handle, r * GameMath.Cos(dir + 45), 0.01f, r * GameMath.Sin(dir + 45), 1.0f, 0.0f, 1.0f);
            Blitz3D.AddVertex(surface_handle, r * GameMath.Cos(dir + 225), 0.01f, r * GameMath.Sin(dir + 225), 0.0f, 1.0f, 1.0f);
            Blitz3D.AddVertex(surface_handle, r * GameMath.Cos(dir + 315), 0.01f, r * GameMath.Sin(dir + 315), 1.0f, 1.0f, 1.0f);
            Blitz3D.AddTriangle(surface_handle, 4, 5, 6);
            Blitz3D.AddTriangle(surface_handle, 5, 7, 6);
            //Third
            r = 0.2f * bigr;
            dir = GameMath.Rand(0, 359);
            Blitz3D.AddVertex(surface_handle, r * GameMath.Cos(dir + 135), 0.01f, r * GameMath.Sin(dir + 135), 0.0f, 0.0f, 1.0f);
            Blitz3D.AddVertex(surface_handle, r * GameMath.Cos(dir + 45), 0.01f, r * GameMath.Sin(dir + 45), 1.0f, 0.0f, 1.0f);
            Blitz3D.AddVertex(surface_handle, r * GameMath.Cos(dir + 225), 0.01f, r * GameMath.Sin(dir + 225), 0.0f, 1.0f, 1.0f);
            Blitz3D.AddVertex(surface_handle, r * GameMath.Cos(dir + 315), 0.01f, r * GameMath.Sin(dir + 315), 1.0f, 1.0f, 1.0f);
            Blitz3D.AddTriangle(surface_handle, 8, 9, 10);
            Blitz3D.AddTriangle(surface_handle, 9, 11, 10);

            // Normals are computed after all twelve vertices exist; the mesh is then drawn at
            // alpha 0.8 with EntityFX 1.
            Blitz3D.UpdateNormals(mesh_handle);
            Blitz3D.EntityAlpha(mesh_handle, 0.8f);
            Blitz3D.EntityFX(mesh_handle, 1);

            // Colour is applied through TextureCloudMesh, the same method RedoTransporterTexture
            // calls.
            TextureCloudMesh(mesh_handle, col);

            return mesh_handle;
        } // End function CreateCloudMesh

        /// <summary>
        /// TextureCloudMesh
        /// </summary>
        /// <param name="cloud_handle">cloud_handle.</param>
        /// <param name="tex">tex.</param>
        public static void TextureCloudMesh(Entity cloud_handle, int tex = 0)
        {
            // Layer 0 holds the shared cloud texture and layer 1 the colour texture for tex, so
            // both apply at once.
            Blitz3D.EntityTexture(cloud_handle, GlobalGraphicsDefine.CloudTexture, 0, 0);
            // The fourth argument selects texture layer 1.
            Blitz3D.EntityTexture(cloud_handle, GlobalGraphics.GetColorTexture(tex, 64), 0, 1);
        } // End Sub TextureCloudMesh

        /// <summary>
        /// CreateKeyMesh
        /// </summary>
        /// <param name="col">col.</param>
        /// <returns>Returns  BlitzEngine.Entity.</returns>
        public static Entity CreateKeyMesh(int col = 0)
        {
            // CopyMesh gives this key its own vertices, so the UV edits below do not change the
            // shared KeyMesh.
            var mesh_handle = Blitz3D.CopyMesh(GlobalGraphicsDefine.KeyMesh);
            var surface_handle = Blitz3D.GetSurface(mesh_handle, 1);
            // Vertex indices are 0-based, so the loop runs to count - 1.
            var vertices = Blitz3D.CountVertices(surface_handle);

            for (var i = 0; i < vertices; i++)
            {
                float sx = 0;
                // U is capped at 0.124, so any U larger than that maps to the same spot.
                if (Blitz3D.VertexU(surface_handle, i) > 0.124f)
                {
                    sx = 0.124f;
                }
                else
                {
                    sx = Blitz3D.VertexU(surface_handle, i);
                }

                // Colour 8 uses a layout with U and V swapped: U comes from V and V from the
                // capped U.
                if (col == 8)
                {
                    // For colour 8, V = 8 * (0.7 * sx + 0.5); sx = 0.1 gives 4.56.
                    Blitz3D.VertexTexCoords(surface_handle, i, 8 * Blitz3D.VertexV(surface_handle, i), 8 * ((sx * 0.7f) + 0.5f));
                }
                else
                {
                    // Other colours use U = 8 * sx and V = 8 * (V + 0.5); u = 0.2, v = 0.1 gives
                    // (0.992, 4.8).
                    Blitz3D.VertexTexCoords(surface_handle, i, 8 * sx, 8 * (Blitz3D.VertexV(surface_handle, i) + 0.5f));
                }
            }

            Blitz3D.UpdateNormals(mesh_handle);

            // The colour itself comes from TextureKeyMesh, which can be called again later to
            // recolour.
            TextureKeyMesh(mesh_handle, col);

            return mesh_handle;
        } // End function CreateKeyMesh

        /// <summary>
        /// TextureKeyMesh
        /// </summary>
        /// <param name="key_handle">key_handle.</param>
        /// <param name="col">col.</param>
        public static void TextureKeyMesh(Entity key_handle, int col = 0)
        {
            // Uses colour texture col with the argument 64, as most colour methods here do.
            Blitz3D.EntityTexture(key_handle, GlobalGraphics.GetColorTexture(col, 64));
        } // End Sub TextureKeyMesh

        /// <summary>
        /// CreateKeyCardMesh
        /// </summary>
        /// <param name="col">col.</param>
        /// <returns>Returns  BlitzEngine.Entity.</returns>
        public static Entity CreateKeyCardMesh(int col = 0)
        {
            // A flat card with front and back faces, plus an overlay copy named 'KeyCardOverlay'
            // that TextureKeyCardMesh textures separately.
            var parent_handle = Blitz3D.CreateMesh();
            var parent_surface = Blitz3D.CreateSurface(parent_handle);

            // The front face sits at z = -0.021.
            Blitz3D.AddVertex(parent_surface, -0.4f, 0.4f, -0.021f, 0.0f, 0.0f, 1.0f);
            Blitz3D.AddVertex(parent_surface, 0.4f, 0.4f, -0.021f, 1.0f, 0.0f, 1.0f);
            Blitz3D.AddVertex(parent_surface, -0.4f, -0.4f, -0.021f, 0.0f, 1.0f, 1.0f);
            Blitz3D.AddVertex(parent_surface, 0.4f, -0.4f, -0.021f, 1.0f, 1.0f, 1.0f);

            // The back face sits at z = +0.021, 0.042 behind the front.
            Blitz3D.AddVertex(parent_surface, -0.4f, 0.4f, 0.021f, 0.0f, 0.0f, 1.0f);
            Blitz3D.AddVertex(parent_surface, 0.4f, 0.4f, 0.021f, 1.0f, 0.0f, 1.0f);
            Blitz3D.AddVertex(parent_surface, -0.4f, -0.4f, 0.021f, 0.0f, 1.0f, 1.0f);
            Blitz3D.AddVertex(parent_surface, 0.4f, -0.4f, 0.021f, 1.0f, 1.0f, 1.0f);

            // The front triangles use winding 0, 1, 2.
            Blitz3D.AddTriangle(parent_surface, 0, 1, 2);
            Blitz3D.AddTriangle(parent_surface, 1, 3, 2);
            // The back triangles use the reverse winding, so they face the other way.
            Blitz3D.AddTriangle(parent_surface, 5, 4, 6);
            Blitz3D.AddTriangle(parent_surface, 5, 6, 7);

            Blitz3D.UpdateNormals(parent_handle);
            // The overlay is a copy parented to the card, made after the normals are updated so it
            // has the same geometry.
            Blitz3D.NameEntity(Blitz3D.CopyEntity(parent_handle, parent_handle), "KeyCardOverlay");

            TextureKeyCardMesh(parent_handle, col);

            return parent_handle;
        }

        /// <summary>
        /// CreateOldKeyCardMesh
        /// </summary>
        /// <param name="col">col.</param>
        /// <returns>Returns  BlitzEngine.Entity.</returns>
        public static Entity CreateOldKeyCardMesh(int col)
        {
            // The old cards use cells 24 onward of an 8 by 8 button atlas; col 3 gives cell 27.
            var subtype = 24 + col;

            var parent_handle = Blitz3D.CreateMesh();
            var parent_surface = Blitz3D.CreateSurface(parent_handle);

            // Cell 27 sits at column 27 % 8 = 3 and row 27 / 8 = 3, so U and V both span 0.375 to
            // 0.5.
            Blitz3D.AddVertex(parent_surface, -0.4f, 0.4f, -0.021f, ((subtype % 8) * 0.125f) + (0.0f), (GameMath.Floor((subtype % 64) / 8) * 0.125f) + 0.0f);
            Blitz3D.AddVertex(parent_surface, +0.4f, 0.4f, -0.021f, ((subtype % 8) * 0.125f) + (0.125f), (GameMath.Floor((subtype % 64) / 8) * 0.125f) + 0.0f);
            Blitz3D.AddVertex(parent_surface, -0.4f, -0.4f, -0.021f, ((subtype % 8) * 0.125f) + (0.0f), (GameMath.Floor((subtype % 64) / 8) * 0.125f) + 0.125f);
            Blitz3D.AddVertex(parent_surface, +0.4f, -0.4f, -0.021f, ((subtype % 8) * 0.125f) + (0.125f), (GameMath.Floor((subtype % 64) / 8) * 0.125f) + 0.125f);

            // The back face uses the same cell, so both faces show the same image.
            Blitz3D.AddVertex(parent_surface, -0.4f, +0.4f, 0.021f, ((subtype % 8) * 0.125f) + (0.0f), (GameMath.Floor((subtype % 64) / 8) * 0.125f) + 0.0f);
            Blitz3D.AddVertex(parent_surface, +0.4f, +0.4f, 0.021f, ((subtype % 8) * 0.125f) + (0.125f), (GameMath.Floor((subtype % 64) / 8) * 0.125f) + 0.0f);
            Blitz3D.AddVertex(parent_surface, -0.4f, -0.4f, 0.021f, ((subtype % 8) * 0.125f) + (0.0f), (GameMath.Floor((subtype % 64) / 8) * 0.125f) + 0.125f);
            Blitz3D.AddVertex(parent_surface, +0.4f, -0.4f, 0.021f, ((subtype % 8) * 0.125f) + (0.125f), (GameMath.Floor((subtype % 64) / 8) * 0.125f) + 0.125f);

            Blitz3D.AddTriangle(parent_surface, 0, 1, 2);
            Blitz3D.AddTriangle(parent_surface, 1, 3, 2);
            Blitz3D.AddTriangle(parent_surface, 5, 4, 6);
            Blitz3D.AddTriangle(parent_surface, 5, 6, 7);

            Blitz3D.UpdateNormals(parent_handle);
            Blitz3D.EntityTexture(parent_handle, GlobalGraphicsDefine.ButtonTexture);

            return parent_handle;
        } // End function CreateOldKeyCardMesh

        /// <summary>
        /// TextureKeyCardMesh
        /// </summary>
        /// <param name="keycard_handle">keycard_handle.</param>
        /// <param name="col">col.</param>
        public static void TextureKeyCardMesh(Entity keycard_handle, int col = 0)
        {
            // Layer 0 is the card base, layer 1 the colour, and the overlay child gets the second
            // card texture.
            Blitz3D.EntityTexture(keycard_handle, GlobalGraphicsDefine.KeyCardTexture[0]);
            Blitz3D.EntityTexture(keycard_handle, GlobalGraphics.GetColorTexture(col, 64), 0, 1);
            Blitz3D.EntityTexture(Blitz3D.FindChild(keycard_handle, "KeyCardOverlay"), GlobalGraphicsDefine.KeyCardTexture[1]);
        } // End Sub TextureKeyCardMesh

        /// <summary>
        /// CreateTeleporterMesh
        /// </summary>
        /// <param name="tex">tex.</param>
        /// <returns>Returns  BlitzEngine.Entity.</returns>
        public static Entity CreateTeleporterMesh(int tex = 0)
        {
            // An open cylinder (false means no end caps) forms the beam, and every other side
            // vertex is made transparent.
            var mesh_handle = Blitz3D.CreateCylinder(16, false);

            // Smaller Cone
            Blitz3D.PositionMesh(mesh_handle, 0.0f, 1.0f, 0.0f);
            // The move comes before the scale, so the scale also multiplies the offset. A cylinder
            // spanning y -1 to 1 is moved to 0 to 2 and then stretched to 0 to 4.
            Blitz3D.ScaleMesh(mesh_handle, 0.4f, 2.0f, 0.4f);

            // Values outside 0 to 15 fall back to 0.
            if ((tex < 0) || (tex > 15))
            {
                tex = 0;
            }

            // Blend 3 and EntityFX 34 (16 + 16 + 2) are set before the vertex colours are written.
            Blitz3D.EntityBlend(mesh_handle, 3);
            // The sum is 34, the same as 32 + 2 in CreatePickUpItemMesh.
            Blitz3D.EntityFX(mesh_handle, 16 + 16 + 2);

            // Surface 1 is the side band, built as 17 columns of two vertices each for 16
            // segments.
            var surface_handle = Blitz3D.GetSurface(mesh_handle, 1);
            // i runs to 16 inclusive to cover all 17 columns, including the repeated seam column.
            for (var i = 0; i <= 16; i++)
            {
                // Even vertices are black with alpha 0 and odd ones white with alpha 1, so the
                // beam fades along its height.
                Blitz3D.VertexColor(surface_handle, i * 2, 0.0f, 0.0f, 0.0f, 0.0f);
                Blitz3D.VertexColor(surface_handle, (i * 2) + 1, 255f, 255f, 255f, 1.0f);
            }

            // The whole entity is also set to alpha 0.6, on top of the per-vertex alpha.
            Blitz3D.EntityAlpha(mesh_handle, 0.6f);

            // TextureTeleporterMesh handles both the UV scaling and the layered textures.
            TextureTeleporterMesh(mesh_handle, tex);

            return mesh_handle;
        } // End function CreateTeleporterMesh

        /// <summary>
        /// TextureTeleporterMesh
        /// </summary>
        /// <param name="teleporter_handle">teleporter_handle.</param>
        /// <param name="tex">tex.</param>
        public static void TextureTeleporterMesh(Entity teleporter_handle, int tex)
        {
            // The child named 'UVScale' marks that the UVs are currently multiplied by 4. It lets
            // repeated calls switch scaling on and off without compounding it.
            var ChildScale = Blitz3D.FindChild(teleporter_handle, "UVScale");

            // No marker means the UVs are at their base scale.
            if (ChildScale == null)
            {
                // Colour indices 8 to 15 (after % 16) need the ×4 scaling; 0 to 7 stay as they
                // are.
                if (Math.Abs(tex % 16) > 7)
                {
                    // The marker is an empty mesh whose only role is to record the scaled state.
                    ChildScale = Blitz3D.CreateMesh();
                    Blitz3D.NameEntity(ChildScale, "UVScale");
                    Blitz3D.EntityParent(ChildScale, teleporter_handle);

                    // Every surface is scaled, not only the side band.
                    var surfaces = Blitz3D.CountSurfaces(teleporter_handle);
                    for (var j = 1; j <= surfaces; j++)
                    {
                        var Scur = Blitz3D.GetSurface(teleporter_handle, j);
                        var vCount = Blitz3D.CountVertices(Scur);
                        for (var i = 0; i < vCount; i++)
                        {
                            // U 0.5 becomes 2.0, so the texture repeats four times each way.
                            Blitz3D.VertexTexCoords(Scur, i, 4 * Blitz3D.VertexU(Scur, i), 4 * Blitz3D.VertexV(Scur, i));
                        }
                    }
                    Blitz3D.UpdateNormals(teleporter_handle);
                }
            }
            else
            {
                // A marker with a colour index below 8 means the scaling must be undone.
                if (Math.Abs(tex % 16) < 8)
                {
                    // The marker is freed before the UVs are reset, so the recorded state and the
                    // UVs change together.
                    Blitz3D.FreeEntity(ChildScale);

                    var surfaces = Blitz3D.CountSurfaces(teleporter_handle);
                    for (var j = 1; j <= surfaces; j++)
                    {
                        var Scur = Blitz3D.GetSurface(teleporter_handle, j);
                        var vCount = Blitz3D.CountVertices(Scur);
                        for (var i = 0; i < vCount; i++)
                        {
                            // Dividing by 4 undoes the earlier ×4, so U 2.0 returns to 0.5.
                            Blitz3D.VertexTexCoords(Scur, i, 0.25f * Blitz3D.VertexU(Scur, i), 0.25f * Blitz3D.VertexV(Scur, i));
                        }
                    }

                    Blitz3D.UpdateNormals(teleporter_handle);
                }
            }

            // Textures are applied after any UV change, so the stars copy made there takes the
            // current UVs.
            ApplyTeleporterTexture(teleporter_handle, tex);
        } // End Sub TextureTeleporterMesh

        /// <summary>
        /// ApplyTeleporterTexture
        /// </summary>
        /// <param name="teleporter_handle">teleporter_handle.</param>
        /// <param name="tex">tex.</param>
        public static void ApplyTeleporterTexture(Entity teleporter_handle, int tex = 0)
        {
            // An earlier stars child is freed first, so repeated calls leave a single
            // 'TeleporterStars' child.
            var TeleporterTextureEntity = Blitz3D.FindChild(teleporter_handle, "TeleporterStars");
            if (TeleporterTextureEntity != null)
            {
                Blitz3D.FreeEntity(TeleporterTextureEntity);
            }

            // The copy is made after the old stars child is gone, so it holds only the current
            // teleporter geometry.
            TeleporterTextureEntity = Blitz3D.CopyEntity(teleporter_handle);
            Blitz3D.NameEntity(TeleporterTextureEntity, "TeleporterStars");
            Blitz3D.EntityParent(TeleporterTextureEntity, teleporter_handle);

            // The parent gets colour texture tex at size argument 32, smaller than the 64 used
            // elsewhere.
            Blitz3D.EntityTexture(teleporter_handle, GlobalGraphics.GetColorTexture(tex, 32));
            Blitz3D.EntityTexture(TeleporterTextureEntity, GlobalGraphicsDefine.TeleporterTexture);
            Blitz3D.EntityBlend(TeleporterTextureEntity, 3);
        } // End Sub ApplyTeleporterTexture

        /// <summary>
        /// CreateWaterFallMesh
        /// </summary>
        /// <param name="tex">tex.</param>
        /// <returns>Returns  BlitzEngine.Entity.</returns>
        public static Entity CreateWaterFallMesh(int tex)
        {
            // A vertical sheet at z = -0.53 from y = -0.21 to 0.81, drawn from both sides at half
            // opacity.
            var mesh_handle = Blitz3D.CreateMesh();
            var surface_handle = Blitz3D.CreateSurface(mesh_handle);

            // The triangles below use vertices 0 to 3, the full-height quad.
            Blitz3D.AddVertex(surface_handle, -0.5f, 0.81f, -0.53f, 0.0f, 0.0f, 1.0f);
            Blitz3D.AddVertex(surface_handle, 0.5f, 0.81f, -0.53f, 1.0f, 0.0f, 1.0f);
            Blitz3D.AddVertex(surface_handle, -0.5f, -0.21f, -0.53f, 0.0f, 1.0f, 1.0f);
            Blitz3D.AddVertex(surface_handle, 0.5f, -0.21f, -0.53f, 1.0f, 1.0f, 1.0f);
            Blitz3D.AddVertex(surface_handle, -0.5f, 0.31f, -0.53f, 0.0f, 1.0f, 1.0f);
            Blitz3D.AddVertex(surface_handle, 0.5f, 0.31f, -0.53f, 1.0f, 1.0f, 1.0f);
            Blitz3D.AddVertex(surface_handle, -0.5f, 0.31f, -0.53f, 0.0f, 0.0f, 1.0f);
            Blitz3D.AddVertex(surface_handle, 0.5f, 0.31f, -0.53f, 1.0f, 0.0f, 1.0f);

            // The front face uses winding 0, 1, 2 and 1, 3, 2.
            Blitz3D.AddTriangle(surface_handle, 0, 1, 2);
            Blitz3D.AddTriangle(surface_handle, 1, 3, 2);
            // The same four vertices with the opposite winding make the sheet visible from behind.
            Blitz3D.AddTriangle(surface_handle, 1, 0, 3);
            Blitz3D.AddTriangle(surface_handle, 0, 2, 3);

            // tex indexes WaterFallTexture directly, with no range check.
            Blitz3D.EntityTexture(mesh_handle, GlobalGraphicsDefine.WaterFallTexture[tex], 0, 0);
            Blitz3D.EntityAlpha(mesh_handle, 0.5f);
            Blitz3D.UpdateNormals(mesh_handle);

            return mesh_handle;
        } // End function CreateWaterFallMesh

        /// <summary>
        /// CreateCustomItemMesh
        /// </summary>
        /// <param name="tex">tex.</param>
        /// <returns>Returns  BlitzEngine.Entity.</returns>
        public static Entity CreateCustomItemMesh(int tex)
        {
            // A thick icon tile: front and back faces show one cell of the 8 by 8 icon atlas, and
            // a slightly larger box behind them uses a fixed cell of the same texture.
            var parent_handle = Blitz3D.CreateMesh();
            var parent_surface = Blitz3D.CreateSurface(parent_handle);

            // The icon cell is inset by 0.013 at the start and ends at 0.1135 / 0.0945. tex 10
            // (column 2, row 1) gives U 0.263 to 0.3635 and V 0.138 to 0.2195.
            Blitz3D.AddVertex(parent_surface, -0.4f, 0.4f, -0.0955f, ((tex % 8) * 0.125f) + (0.013f), (GameMath.Floor((tex % 64) / 8) * 0.125f) + 0.013f);
            Blitz3D.AddVertex(parent_surface, +0.4f, 0.4f, -0.0955f, ((tex % 8) * 0.125f) + (0.1135f), (GameMath.Floor((tex % 64) / 8) * 0.125f) + 0.013f);
            Blitz3D.AddVertex(parent_surface, -0.4f, -0.4f, -0.0955f, ((tex % 8) * 0.125f) + (0.013f), (GameMath.Floor((tex % 64) / 8) * 0.125f) + 0.0945f);
            Blitz3D.AddVertex(parent_surface, +0.4f, -0.4f, -0.0955f, ((tex % 8) * 0.125f) + (0.1135f), (GameMath.Floor((tex % 64) / 8) * 0.125f) + 0.0945f);

            Blitz3D.AddVertex(parent_surface, -0.4f, +0.4f, 0.0955f, ((tex % 8) * 0.125f) + (0.013f), (GameMath.Floor((tex % 64) / 8) * 0.125f) + 0.013f);
            Blitz3D.AddVertex(parent_surface, +0.4f, +0.4f, 0.0955f, ((tex % 8) * 0.125f) + (0.1135f), (GameMath.Floor((tex % 64) / 8) * 0.125f) + 0.013f);
            Blitz3D.AddVertex(parent_surface, -0.4f, -0.4f, 0.0955f, ((tex % 8) * 0.125f) + (0.013f), (GameMath.Floor((tex % 64) / 8) * 0.125f) + 0.0945f);
            Blitz3D.AddVertex(parent_surface, +0.4f, -0.4f, 0.0955f, ((tex % 8) * 0.125f) + (0.1135f), (GameMath.Floor((tex % 64) / 8) * 0.125f) + 0.0945f);

            Blitz3D.AddTriangle(parent_surface, 0, 1, 2);
            Blitz3D.AddTriangle(parent_surface, 1, 3, 2);
            Blitz3D.AddTriangle(parent_surface, 5, 4, 6);
            Blitz3D.AddTriangle(parent_surface, 5, 6, 7);

            // Frame vertices 8 to 15 are 0.9 wide and just behind the icon faces (0.095 against
            // 0.0955), so the icon stays in front.
            Blitz3D.AddVertex(parent_surface, -0.45f, 0.45f, -0.095f, 0.888f, 0.888f);
            Blitz3D.AddVertex(parent_surface, +0.45f, 0.45f, -0.095f, 0.9885f, 0.888f);
            Blitz3D.AddVertex(parent_surface, -0.45f, -0.45f, -0.095f, 0.888f, 0.9695f);
            Blitz3D.AddVertex(parent_surface, +0.45f, -0.45f, -0.095f, 0.9885f, 0.9695f);

            Blitz3D.AddVertex(parent_surface, -0.45f, 0.45f, 0.095f, 0.888f, 0.888f);
            Blitz3D.AddVertex(parent_surface, +0.45f, 0.45f, 0.095f, 0.9885f, 0.888f);
            Blitz3D.AddVertex(parent_surface, -0.45f, -0.45f, 0.095f, 0.888f, 0.9695f);
            Blitz3D.AddVertex(parent_surface, +0.45f, -0.45f, 0.095f, 0.9885f, 0.9695f);

            Blitz3D.AddTriangle(parent_surface, 8, 9, 10);
            Blitz3D.AddTriangle(parent_surface, 9, 11, 10);
            Blitz3D.AddTriangle(parent_surface, 13, 12, 14);
            Blitz3D.AddTriangle(parent_surface, 13, 14, 15);

            // Top, bottom, left and right faces close the frame box between vertices 8 to 15.
            Blitz3D.AddTriangle(parent_surface, 12, 13, 9);
            Blitz3D.AddTriangle(parent_surface, 8, 12, 9);

            Blitz3D.AddTriangle(parent_surface, 11, 15, 14);
            Blitz3D.AddTriangle(parent_surface, 11, 14, 10);

            Blitz3D.AddTriangle(parent_surface, 12, 8, 14);
            Blitz3D.AddTriangle(parent_surface, 8, 10, 14);

            Blitz3D.AddTriangle(parent_surface, 9, 13, 15);
            Blitz3D.AddTriangle(parent_surface, 9, 15, 11);

            Blitz3D.UpdateNormals(parent_handle);

            // The mesh is textured with the custom icon texture held in GlobalDefines.
            Blitz3D.EntityTexture(parent_handle, GlobalDefines.IconTextureCustom);

            return parent_handle;
        } // End function CreateCustomItemMesh

        /// <summary>
        /// CreatePickUpItemMesh
        /// </summary>
        /// <param name="tex">tex.</param>
        /// <returns>Returns  BlitzEngine.Entity.</returns>
        public static Entity CreatePickUpItemMesh(int tex)
        {
            // Builds a marker: a flat octagonal base, a raised icon quad and an eight-sided
            // pyramid, all on one surface.
            var parent_handle = Blitz3D.CreateMesh();
            var parent_surface = Blitz3D.CreateSurface(parent_handle);

            // Vertex 0 is the base centre, mapped to the middle of a fixed atlas cell (0.9375).
            Blitz3D.AddVertex(parent_surface, 0.0f, 0.1f, 0.0f, 0.9375f, 0.9375f);
            // j sets the octagon's shape: each rim point is 0.3 off one axis and 0.8 along the
            // other.
            float j = 0.3f;

            // Rim vertices 1 to 8 are added in turn, each fanned with the centre to the previous
            // rim vertex.
            Blitz3D.AddVertex(parent_surface, +j, 0.1f, +0.5f + j, 0.875f, 0.875f);
            Blitz3D.AddVertex(parent_surface, +0.5f + j, 0.1f, +j, 0.875f, 1.0f);
            Blitz3D.AddTriangle(parent_surface, 0, 1, 2);

            Blitz3D.AddVertex(parent_surface, +0.5f + j, 0.1f, -j, 1.0f, 1.0f);
            Blitz3D.AddTriangle(parent_surface, 0, 2, 3);

            Blitz3D.AddVertex(parent_surface, j, 0.1f, -0.5f - j, 1.0f, 0.875f);
            Blitz3D.AddTriangle(parent_surface, 0, 3, 4);

            Blitz3D.AddVertex(parent_surface, -j, 0.1f, -0.5f - j, 0.875f, 0.875f);
            Blitz3D.AddTriangle(parent_surface, 0, 4, 5);

            Blitz3D.AddVertex(parent_surface, -0.5f - j, 0.1f, -j, 1.0f, 0.875f);
            Blitz3D.AddTriangle(parent_surface, 0, 5, 6);

            Blitz3D.AddVertex(parent_surface, -0.5f - j, 0.1f, +j, 1.0f, 1.0f);
            Blitz3D.AddTriangle(parent_surface, 0, 6, 7);

            Blitz3D.AddVertex(parent_surface, -j, 0.1f, +0.5f + j, 0.875f, 1.0f);
            Blitz3D.AddTriangle(parent_surface, 0, 7, 8);
            Blitz3D.AddTriangle(parent_surface, 0, 8, 1);

            // The icon quad (vertices 9 to 12) floats at y = 0.2, using the same inset cell
            // formula as CreateCustomItemMesh.
            Blitz3D.AddVertex(parent_surface, -0.5f, 0.2f, 0.5f, ((tex % 8) * 0.125f) + (0.013f), (GameMath.Floor((tex % 64) / 8) * 0.125f) + 0.013f);
            Blitz3D.AddVertex(parent_surface, +0.5f, 0.2f, 0.5f, ((tex % 8) * 0.125f) + (0.1135f), (GameMath.Floor((tex % 64) / 8) * 0.125f) + 0.013f);
            Blitz3D.AddVertex(parent_surface, -0.5f, 0.2f, -0.5f, ((tex % 8) * 0.125f) + (0.013f), (GameMath.Floor((tex % 64) / 8) * 0.125f) + 0.0945f);
            Blitz3D.AddVertex(parent_surface, +0.5f, 0.2f, -0.5f, ((tex % 8) * 0.125f) + (0.1135f), (GameMath.Floor((tex % 64) / 8) * 0.125f) + 0.0945f);

            // Draw what texture
            Blitz3D.AddTriangle(parent_surface, 9, 10, 11);
            // The icon quad is not joined to the rim; it is a separate face.
            Blitz3D.AddTriangle(parent_surface, 10, 12, 11);

            // Vertex 13 is the apex, 1.5 above the base centre and 0.75 after the halving scale
            // below.
            Blitz3D.AddVertex(parent_surface, 0.0f, 1.5f, 0.0f, 0.9375f, 0.9375f);

            // The pyramid reuses rim vertices 1 to 8, so it shares its edges with the base.
            Blitz3D.AddTriangle(parent_surface, 13, 1, 2);
            Blitz3D.AddTriangle(parent_surface, 13, 2, 3);
            Blitz3D.AddTriangle(parent_surface, 13, 3, 4);
            Blitz3D.AddTriangle(parent_surface, 13, 4, 5);
            Blitz3D.AddTriangle(parent_surface, 13, 5, 6);
            Blitz3D.AddTriangle(parent_surface, 13, 6, 7);
            Blitz3D.AddTriangle(parent_surface, 13, 7, 8);
            Blitz3D.AddTriangle(parent_surface, 13, 8, 1);

            // Vertices 0 to 8 and the apex get alpha 0.5; the icon quad's vertices 9 to 12 are not
            // changed here.
            for (var i = 0; i <= 8; i++)
            {
                Blitz3D.VertexColor(parent_surface, i, 255, 255, 255, 0.5f);
            }
            // The apex is coloured separately because it comes after the icon vertices.
            Blitz3D.VertexColor(parent_surface, 13, 255, 255, 255, 0.5f);

            // EntityFX 34 is set with the per-vertex alpha above.
            Blitz3D.EntityFX(parent_handle, 32 + 2);
            // The final scale halves every vertex: the rim point (0.3, 0.1, 0.8) ends at (0.15,
            // 0.05, 0.4).
            Blitz3D.ScaleMesh(parent_handle, 0.5f, 0.5f, 0.5f);
            Blitz3D.UpdateNormals(parent_handle);

            return parent_handle;
        } // End function CreatePickUpItemMesh

        /// <summary>
        /// CreateButtonMesh
        /// </summary>
        /// <param name="btype">btype.</param>
        /// <param name="col1">col1.</param>
        /// <param name="col2">col2.</param>
        /// <param name="col3">col3.</param>
        /// <param name="col4">col4.</param>
        /// <returns>Returns  BlitzEngine.Entity.</returns>
        public static Entity CreateButtonMesh(int btype, int col1, int col2, int col3, int col4)
        {
            // Types wrap into 0 to 31 first, so 33 acts as 1.
            btype %= 32;

            // Type 15 is drawn as type 11. Types 5 to 9 repeat colours 1 and 2 into slots 3 and 4,
            // and types 16 and 17 use colour 1 in all four slots.
            if (btype == 15)
            {
                btype = 11;
            }
            else if (btype >= 5 && btype < 10)
            {
                col3 = col1;
                col4 = col2;
            }
            else if (btype == 16 || btype == 17)
            {
                col2 = col1;
                col3 = col1;
                col4 = col1;
            }

            // Vertices 0 to 3 are the base; 4 to 19 are the colour quadrants that
            // TextureColourButtonMesh rewrites by index.
            var mesh_handle = Blitz3D.CreateMesh();
            var surface_handle = Blitz3D.CreateSurface(mesh_handle);

            // The base uses cell btype of the 8 by 8 button atlas: btype 11 sits at column 3, row
            // 1, so U 0.375 to 0.5 and V 0.125 to 0.25.
            Blitz3D.AddVertex(surface_handle, -0.45f, 0.01f, 0.45f, (btype % 8) * 0.125f, (btype / 8) * 0.125f);
            Blitz3D.AddVertex(surface_handle, 0.45f, 0.01f, 0.45f, ((btype % 8) * 0.125f) + 0.125f, (btype / 8) * 0.125f);
            Blitz3D.AddVertex(surface_handle, -0.45f, 0.01f, -0.45f, ((btype % 8) * 0.125f), ((btype / 8) * 0.125f) + 0.125f);
            Blitz3D.AddVertex(surface_handle, +0.45f, 0.01f, -0.45f, ((btype % 8) * 0.125f) + 0.125f, ((btype / 8) * 0.125f) + 0.125f);

            Blitz3D.AddTriangle(surface_handle, 0, 1, 2);
            Blitz3D.AddTriangle(surface_handle, 1, 3, 2);

            // Types 10 to 15 show only the base cell; every other type gets the four colour
            // quadrants.
            if (btype < 10 || btype > 15)
            {
                // Texture the colours
                var g = 0.0f;
                // g is each quadrant's outer half-size. With tricount false each quadrant draws a
                // single triangle instead of a full quad.
                var tricount = false;
                // Types not listed here, 18 to 31, leave g at 0 and tricount false.
                switch (btype)
                {
                    case 0:
                    case 5:
                        g = 0.4f;
                        tricount = true;
                        break;
                    case 1:
                    case 6:
                    case 16:
                    case 17:
                        g = 0.323f;
                        tricount = true;
                        break;
                    case 2:
                    case 3:
                    case 7:
                    case 8:
                        g = 0.4f;
                        tricount = false;
                        break;
                    case 4:
                    case 9:
                        g = 0.323f;
                        tricount = true;
                        break;
                }

                // mj leaves a 0.002 margin on each side of the centre lines, so the quadrants do
                // not overlap.
                var mj = 0.002f;

                // Colours come from the lower half of the atlas (V + 0.5), inset by 0.01. Colour
                // 10 gives U 0.26 to 0.365 and V 0.635 to 0.74.
                Blitz3D.AddVertex(surface_handle, -g, 0.005f, +g, ((col1 % 8) * 0.125f) + 0.01f, ((col1 / 8) * 0.125f) + 0.5f + 0.01f);
                Blitz3D.AddVertex(surface_handle, +mj, 0.005f, +g, ((col1 % 8) * 0.125f) + 0.125f - 0.01f, ((col1 / 8) * 0.125f) + 0.5f + 0.01f);
                Blitz3D.AddVertex(surface_handle, -g, 0.005f, -mj, ((col1 % 8) * 0.125f) + 0.01f, ((col1 / 8) * 0.125f) + (0.5f) + (0.125f) - 0.01f);
                Blitz3D.AddVertex(surface_handle, +mj, 0.005f, -mj, ((col1 % 8) * 0.125f) + 0.125f - 0.01f, ((col1 / 8) * 0.125f) + (0.5f) + (0.125f) - 0.01f);

                // Each quadrant's four vertices are added either way, so the indices stay at 4 to
                // 19.
                if (tricount)
                {
                    Blitz3D.AddTriangle(surface_handle, 4, 5, 6);
                    Blitz3D.AddTriangle(surface_handle, 5, 7, 6);
                }
                else
                {
                    Blitz3D.AddTriangle(surface_handle, 5, 7, 6);
                }

                // The top-right quadrant uses col2, at vertices 8 to 11.
                Blitz3D.AddVertex(surface_handle, -mj, 0.005f, +g, ((col2 % 8) * 0.125f) + 0.01f, ((col2 / 8) * 0.125f) + 0.5f + 0.01f);
                Blitz3D.AddVertex(surface_handle, +g, 0.005f, +g, ((col2 % 8) * 0.125f) + 0.125f - 0.01f, ((col2 / 8) * 0.125f) + 0.5f + 0.01f);
                Blitz3D.AddVertex(surface_handle, -mj, 0.005f, -mj, ((col2 % 8) * 0.125f) + 0.01f, ((col2 / 8) * 0.125f) + (0.5f) + (0.125f) - 0.01f);
                Blitz3D.AddVertex(surface_handle, +g, 0.005f, -mj, ((col2 % 8) * 0.125f) + 0.125f - 0.01f, ((col2 / 8) * 0.125f) + (0.5f) + (0.125f) - 0.01f);
                if (tricount)
                {
                    Blitz3D.AddTriangle(surface_handle, 8, 9, 10);
                    Blitz3D.AddTriangle(surface_handle, 9, 11, 10);
                }
                else
                {
                    Blitz3D.AddTriangle(surface_handle, 8, 11, 10);
                }

                // The bottom-left quadrant uses col3, at vertices 12 to 15.
                Blitz3D.AddVertex(surface_handle, -g, 0.005f, +mj, ((col3 % 8) * 0.125f) + 0.01f, ((col3 / 8) * 0.125f) + 0.5f + 0.01f);
                Blitz3D.AddVertex(surface_handle, +mj, 0.005f, +mj, ((col3 % 8) * 0.125f) + 0.125f - 0.01f, ((col3 / 8) * 0.125f) + 0.5f + 0.01f);
                Blitz3D.AddVertex(surface_handle, -g, 0.005f, -g, ((col3 % 8) * 0.125f) + 0.01f, ((col3 / 8) * 0.125f) + (0.5f) + (0.125f) - 0.01f);
                Blitz3D.AddVertex(surface_handle, +mj, 0.005f, -g, ((col3 % 8) * 0.125f) + 0.125f - 0.01f, ((col3 / 8) * 0.125f) + (0.5f) + (0.125f) - 0.01f);
                if (tricount)
                {
                    Blitz3D.AddTriangle(surface_handle, 12, 13, 14);
                    Blitz3D.AddTriangle(surface_handle, 13, 15, 14);
                }
                else
                {
                    Blitz3D.AddTriangle(surface_handle, 12, 13, 15);
                }

                // The bottom-right quadrant uses col4, at vertices 16 to 19.
                Blitz3D.AddVertex(surface_handle, -mj, 0.005f, +mj, ((col4 % 8) * 0.125f) + 0.01f, ((col4 / 8) * 0.125f) + 0.5f + 0.01f);
                Blitz3D.AddVertex(surface_handle, +g, 0.005f, +mj, ((col4 % 8) * 0.125f) + 0.125f - 0.01f, ((col4 / 8) * 0.125f) + 0.5f + 0.01f);
                Blitz3D.AddVertex(surface_handle, -mj, 0.005f, -g, ((col4 % 8) * 0.125f) + 0.01f, ((col4 / 8) * 0.125f) + (0.5f) + (0.125f) - 0.01f);
                Blitz3D.AddVertex(surface_handle, +g, 0.005f, -g, ((col4 % 8) * 0.125f) + 0.125f - 0.01f, ((col4 / 8) * 0.125f) + (0.5f) + (0.125f) - 0.01f);
                if (tricount)
                {
                    Blitz3D.AddTriangle(surface_handle, 16, 17, 18);
                    Blitz3D.AddTriangle(surface_handle, 17, 19, 18);
                }
                else
                {
                    Blitz3D.AddTriangle(surface_handle, 16, 17, 18);
                }
            }
            // Type 10 also gets EntityFX 1.
            if (btype == 10)
            {
                Blitz3D.EntityFX(mesh_handle, 1);
            }

            // Normals are computed once all vertices and triangles exist.
            Blitz3D.UpdateNormals(mesh_handle);

            // The base and the colour quadrants share the one button atlas texture.
            Blitz3D.EntityTexture(mesh_handle, GlobalGraphicsDefine.ButtonTexture);

            return mesh_handle;
        } // End function CreateButtonMesh

        /// <summary>
        /// TextureColourButtonMesh
        /// </summary>
        /// <param name="button_handle">button_handle.</param>
        /// <param name="col1">col1.</param>
        /// <param name="col2">col2.</param>
        /// <param name="col3">col3.</param>
        /// <param name="col4">col4.</param>
        public static void TextureColourButtonMesh(Entity button_handle, int col1, int col2, int col3, int col4)
        {
            // Rewrites the UVs of vertices 4 to 19, so it expects a button built with colour
            // quadrants by CreateButtonMesh.
            var surface_handle = Blitz3D.GetSurface(button_handle, 1);
            float j = 0.01f;

            // j = 0.01 insets each cell, using the same cell formula as CreateButtonMesh.
            Blitz3D.VertexTexCoords(surface_handle, 4, ((col1 % 8) * 0.125f) + j, ((col1 / 8) * 0.125f) + 0.5f + j);
            Blitz3D.VertexTexCoords(surface_handle, 5, ((col1 % 8) * 0.125f) + 0.125f - j, ((col1 / 8) * 0.125f) + 0.5f + j);
            Blitz3D.VertexTexCoords(surface_handle, 6, ((col1 % 8) * 0.125f) + j, ((col1 / 8) * 0.125f) + (0.5f) + (0.125f) - j);
            Blitz3D.VertexTexCoords(surface_handle, 7, ((col1 % 8) * 0.125f) + 0.125f - j, ((col1 / 8) * 0.125f) + (0.5f) + (0.125f) - j);

            Blitz3D.VertexTexCoords(surface_handle, 8, ((col2 % 8) * 0.125f) + j, ((col2 / 8) * 0.125f) + 0.5f + j);
            Blitz3D.VertexTexCoords(surface_handle, 9, ((col2 % 8) * 0.125f) + 0.125f - j, ((col2 / 8) * 0.125f) + 0.5f + j);
            Blitz3D.VertexTexCoords(surface_handle, 10, ((col2 % 8) * 0.125f) + j, ((col2 / 8) * 0.125f) + (0.5f) + (0.125f) - j);
            Blitz3D.VertexTexCoords(surface_handle, 11, ((col2 % 8) * 0.125f) + 0.125f - j, ((col2 / 8) * 0.125f) + (0.5f) + (0.125f) - j);

            Blitz3D.VertexTexCoords(surface_handle, 12, ((col3 % 8) * 0.125f) + j, ((col3 / 8) * 0.125f) + 0.5f + j);
            Blitz3D.VertexTexCoords(surface_handle, 13, ((col3 % 8) * 0.125f) + 0.125f - j, ((col3 / 8) * 0.125f) + 0.5f + j);
            Blitz3D.VertexTexCoords(surface_handle, 14, ((col3 % 8) * 0.125f) + j, ((col3 / 8) * 0.125f) + (0.5f) + (0.125f) - j);
            Blitz3D.VertexTexCoords(surface_handle, 15, ((col3 % 8) * 0.125f) + 0.125f - 0.02f, ((col3 / 8) * 0.125f) + (0.5f) + (0.125f) - j);

            Blitz3D.VertexTexCoords(surface_handle, 16, ((col4 % 8) * 0.125f) + j, ((col4 / 8) * 0.125f) + 0.5f + j);
            Blitz3D.VertexTexCoords(surface_handle, 17, ((col4 % 8) * 0.125f) + 0.125f - j, ((col4 / 8) * 0.125f) + 0.5f + j);
            Blitz3D.VertexTexCoords(surface_handle, 18, ((col4 % 8) * 0.125f) + j, ((col4 / 8) * 0.125f) + (0.5f) + (0.125f) - j);
            Blitz3D.VertexTexCoords(surface_handle, 19, ((col4 % 8) * 0.125f) + 0.125f - j, ((col4 / 8) * 0.125f) + (0.5f) + (0.125f) - j);

            Blitz3D.UpdateNormals(button_handle);
        } // End Sub TextureColourButtonMesh

        /// <summary>
        /// TextureSpecialButtonMesh
        /// </summary>
        /// <param name="button_handle">button_handle.</param>
        /// <param name="btype">btype.</param>
        public static void TextureSpecialButtonMesh(Entity button_handle, int btype)
        {
            // Repoints the base quad (vertices 0 to 3) at cell btype of the button atlas; the
            // quadrant vertices are left alone.
            var surface_handle = Blitz3D.GetSurface(button_handle, 1);
            Blitz3D.VertexTexCoords(surface_handle, 0, (btype % 8) * 0.125f, (btype / 8) * 0.125f);
            Blitz3D.VertexTexCoords(surface_handle, 1, ((btype % 8) * 0.125f) + 0.125f, (btype / 8) * 0.125f);
            Blitz3D.VertexTexCoords(surface_handle, 2, (btype % 8) * 0.125f, ((btype / 8) * 0.125f) + 0.125f);
            Blitz3D.VertexTexCoords(surface_handle, 3, ((btype % 8) * 0.125f) + 0.125f, ((btype / 8) * 0.125f) + 0.125f);
            Blitz3D.UpdateNormals(button_handle);
        } // End function TextureSpecialButtonMesh

        /// <summary>
        /// RedoButtonTexture
        /// </summary>
        /// <param name="woi">woi.</param>
        public static void RedoButtonTexture(ObjectsWOITypeDefine.WOI woi)
        {
            // Runs only for '!Button' objects.
            if (woi.ModelName != "!Button")
            {
                return;
            }

            // Subtypes above 31 are left untouched.
            if (woi.SubType > 31)
            {
                return;
            }

            // Subtypes 10 to 15 only repoint the base cell.
            if ((woi.SubType >= 10) && (woi.SubType <= 15))
            {
                // Here SubType is passed as the cell index directly.
                TextureSpecialButtonMesh(woi.Entity, woi.SubType);
            }
            else
            {
                // The four colours start at 0 and are filled from ObjData.
                var col1 = 0;
                var col2 = 0;
                var col3 = 0;
                var col4 = 0;

                // Normal buttons
                col1 = woi.ObjData[0];
                // Colours 1 and 2 always come from ObjData[0] and ObjData[1].
                col2 = woi.ObjData[1];
                // For subtypes 5 to 9, colours 3 and 4 repeat colours 1 and 2, as CreateButtonMesh
                // does.
                if (woi.SubType >= 5 && woi.SubType < 10)
                {
                    col3 = woi.ObjData[0];
                }
                else
                {
                    col3 = woi.ObjData[2];
                }
                if (woi.SubType >= 5 && woi.SubType < 10)
                {
                    col4 = woi.ObjData[1];
                }
                else
                {
                    col4 = woi.ObjData[3];
                }

                TextureColourButtonMesh(woi.Entity, col1, col2, col3, col4);
            } // End else
        } // End Sub RedoButtonTexture

        /// <summary>
        /// CreatePlantFloatMesh
        /// </summary>
        /// <returns>Returns  BlitzEngine.Entity.</returns>
        public static Entity CreatePlantFloatMesh()
        {
            // A nine-sided green disc, 0.45 in radius and 0.1 thick, sunk 0.1 below y = 0 and
            // drawn additively at 70 percent opacity.
            var mesh_handle = Blitz3D.CreateCylinder(9);
            Blitz3D.ScaleMesh(mesh_handle, 0.45f, 0.05f, 0.45f);
            Blitz3D.PositionMesh(mesh_handle, 0.0f, -0.1f, 0.0f);
            Blitz3D.EntityAlpha(mesh_handle, 0.7f);
            Blitz3D.EntityBlend(mesh_handle, 3);
            Blitz3D.EntityColor(mesh_handle, 0, 255, 0);

            return mesh_handle;
        } // End function CreatePlantFloatMesh

        /// <summary>
        /// CreateRetroLaserGateMesh
        /// </summary>
        /// <param name="col">col.</param>
        /// <returns>Returns  BlitzEngine.Entity.</returns>
        public static Entity CreateRetroLaserGateMesh(int col)
        {
            // Three thin bars are merged into one empty parent mesh, and the temporary mesh they
            // came from is freed.
            var parent_handle = Blitz3D.CreateMesh();

            // A six-sided open cylinder, 0.05 in radius and 1 long after scaling.
            var child_handle = Blitz3D.CreateCylinder(6, false);
            Blitz3D.ScaleMesh(child_handle, 0.05f, 0.5f, 0.05f);
            // Rotating 90 degrees about Z lays the bar horizontal along X.
            Blitz3D.RotateMesh(child_handle, 0.0f, 0.0f, 90.0f);
            Blitz3D.PositionMesh(child_handle, 0.0f, 0.25f, 0.0f);
            // AddMesh copies the bar's current vertices into the parent; the later moves do not
            // change copies already made.
            Blitz3D.AddMesh(child_handle, parent_handle);
            // PositionMesh moves the vertices again from where they already are, so this bar ends
            // at (0, -0.125, 0.2165). That is 0.25 from the centre, like the first bar at y =
            // 0.25.
            Blitz3D.PositionMesh(child_handle, 0.0f, -0.375f, 0.2165f);
            Blitz3D.AddMesh(child_handle, parent_handle);
            // The third move gives (0, -0.125, -0.2165), also 0.25 out, so the three bars are 120
            // degrees apart around the X axis.
            Blitz3D.PositionMesh(child_handle, 0.0f, 0.0f, -0.433f);
            Blitz3D.AddMesh(child_handle, parent_handle);
            // The temporary bar is freed because its geometry now lives in the parent.
            Blitz3D.FreeEntity(child_handle);

            // The colour comes from TextureLaserGateMesh, so it can be changed later without
            // rebuilding.
            TextureLaserGateMesh(parent_handle, col);

            return parent_handle;
        } // End function CreateRetroLaserGateMesh

        /// <summary>
        /// TextureLaserGateMesh
        /// </summary>
        /// <param name="lasergate_handle">lasergate_handle.</param>
        /// <param name="col">col.</param>
        public static void TextureLaserGateMesh(Entity lasergate_handle, int col)
        {
            // Applies colour texture col, with the argument 64, to the whole gate.
            Blitz3D.EntityTexture(lasergate_handle, GlobalGraphics.GetColorTexture(col, 64));
        } // End Sub TextureLaserGateMesh

        /// <summary>
        /// CreatePushBotMesh
        /// </summary>
        /// <param name="tex">tex.</param>
        /// <param name="dir">dir.</param>
        /// <returns>Returns  BlitzEngine.Entity.</returns>
        public static Entity CreatePushBotMesh(int tex, int dir)
        {
            // A sloped body on one surface, whose V rows depend on dir, plus a named child for the
            // colour stripe.
            var parent_handle = Blitz3D.CreateMesh();
            var parent_surface = Blitz3D.CreateSurface(parent_handle);

            // dir 2 uses row 0 and a slightly narrower V band (0.05 to 0.2) on the upper vertices
            // 2 to 5.
            if (dir == 2)
            {
                // dir is set to 0, so every dir * 0.25 term below adds nothing.
                dir = 1 - 1; // 0
                // The front slope runs from the base at z = 0.4 up to the top edge at y = 0.3.
                Blitz3D.AddVertex(parent_surface, -0.4f, 0.0f, 0.4f, 0f, 0.25f + dir * 0.25f);
                Blitz3D.AddVertex(parent_surface, +0.4f, 0.0f, 0.4f, 0f, 0f + dir * 0.25f);
                Blitz3D.AddVertex(parent_surface, -0.2f, 0.3f, 0.2f, 0.25f, 0.2f + dir * 0.25f);
                Blitz3D.AddVertex(parent_surface, 0.2f, 0.3f, 0.2f, 0.25f, 0.05f + dir * 0.25f);

                Blitz3D.AddTriangle(parent_surface, 0, 1, 2);
                Blitz3D.AddTriangle(parent_surface, 1, 3, 2);

                // Vertices 4 and 5 form the back top edge, reusing 2 and 3 for the top face.
                Blitz3D.AddVertex(parent_surface, -0.4f, 0.4f, -0.4f, 0.5f, 0.2f + dir * 0.25f);
                Blitz3D.AddVertex(parent_surface, 0.4f, 0.4f, -0.4f, 0.5f, 0.05f + dir * 0.25f);

                Blitz3D.AddTriangle(parent_surface, 2, 3, 4);
                Blitz3D.AddTriangle(parent_surface, 3, 5, 4);

                // The back face drops to the ground at z = -0.45, slightly wider than the top.
                Blitz3D.AddVertex(parent_surface, -0.45f, 0.0f, -0.45f, 0.75f, 0.25f + dir * 0.25f);
                Blitz3D.AddVertex(parent_surface, +0.45f, 0.0f, -0.45f, 0.75f, 0f + dir * 0.25f);

                Blitz3D.AddTriangle(parent_surface, 4, 5, 6);
                Blitz3D.AddTriangle(parent_surface, 5, 7, 6);

                // The side faces repeat corner positions with their own UVs instead of sharing
                // vertices.
                Blitz3D.AddVertex(parent_surface, -0.4f, 0.0f, 0.4f, 0.75f, 0.25f + dir * 0.25f);
                Blitz3D.AddVertex(parent_surface, -0.45f, 0.0f, -0.45f, 0.75f, 0f + dir * 0.25f);
                Blitz3D.AddVertex(parent_surface, -0.2f, 0.3f, 0.2f, 1.0f, 0.25f + dir * 0.25f);
                Blitz3D.AddVertex(parent_surface, -0.4f, 0.4f, -0.4f, 1.0f, 0f + dir * 0.25f);

                // The winding 10, 9, 8 is reversed compared with the right side, because this face
                // points the other way.
                Blitz3D.AddTriangle(parent_surface, 10, 9, 8);
                Blitz3D.AddTriangle(parent_surface, 10, 11, 9);

                Blitz3D.AddVertex(parent_surface, 0.4f, 0.0f, 0.4f, 0.75f, 0.25f + dir * 0.25f);
                Blitz3D.AddVertex(parent_surface, +0.45f, 0.0f, -0.45f, 0.75f, 0f + dir * 0.25f);
                Blitz3D.AddVertex(parent_surface, 0.2f, 0.3f, 0.2f, 1.0f, 0.25f + dir * 0.25f);
                Blitz3D.AddVertex(parent_surface, +0.4f, 0.4f, -0.4f, 1.0f, 0f + dir * 0.25f);

                Blitz3D.AddTriangle(parent_surface, 12, 13, 14);
                Blitz3D.AddTriangle(parent_surface, 13, 15, 14);
            }
            else
            {
                // Any other dir maps to 1 - dir: dir 0 uses row 1 (V 0.25 to 0.5) and dir 1 uses
                // row 0.
                dir = 1 - dir;
                Blitz3D.AddVertex(parent_surface, -0.4f, 0.0f, 0.4f, 0f, 0.25f + dir * 0.25f);
                Blitz3D.AddVertex(parent_surface, 0.4f, 0.0f, 0.4f, 0f, 0f + dir * 0.25f);
                Blitz3D.AddVertex(parent_surface, -0.2f, 0.3f, 0.2f, 0.25f, 0.25f + dir * 0.25f);
                Blitz3D.AddVertex(parent_surface, 0.2f, 0.3f, 0.2f, 0.25f, 0f + dir * 0.25f);

                Blitz3D.AddTriangle(parent_surface, 0, 1, 2);
                Blitz3D.AddTriangle(parent_surface, 1, 3, 2);

                Blitz3D.AddVertex(parent_surface, -0.4f, 0.4f, -0.4f, 0.5f, 0.25f + dir * 0.25f);
                Blitz3D.AddVertex(parent_surface, +0.4f, 0.4f, -0.4f, 0.5f, 0f + dir * 0.25f);

                Blitz3D.AddTriangle(parent_surface, 2, 3, 4);
                Blitz3D.AddTriangle(parent_surface, 3, 5, 4);

                Blitz3D.AddVertex(parent_surface, -0.45f, 0.0f, -0.45f, 0.75f, 0.25f + dir * 0.25f);
                Blitz3D.AddVertex(parent_surface, +0.45f, 0.0f, -0.45f, 0.75f, 0f + dir * 0.25f);

                Blitz3D.AddTriangle(parent_surface, 4, 5, 6);
                Blitz3D.AddTriangle(parent_surface, 5, 7, 6);

                Blitz3D.AddVertex(parent_surface, -0.4f, 0.0f, 0.4f, 0.75f, 0.25f + dir * 0.25f);
                Blitz3D.AddVertex(parent_surface, -0.45f, 0.0f, -0.45f, 0.75f, 0f + dir * 0.25f);
                Blitz3D.AddVertex(parent_surface, -0.2f, 0.3f, 0.2f, 1.0f, 0.25f + dir * 0.25f);
                Blitz3D.AddVertex(parent_surface, -0.4f, 0.4f, -0.4f, 1.0f, 0f + dir * 0.25f);

                Blitz3D.AddTriangle(parent_surface, 10, 9, 8);
                Blitz3D.AddTriangle(parent_surface, 10, 11, 9);

                Blitz3D.AddVertex(parent_surface, 0.4f, 0.0f, 0.4f, 0.75f, 0.25f + dir * 0.25f);
                Blitz3D.AddVertex(parent_surface, +0.45f, 0.0f, -0.45f, 0.75f, 0f + dir * 0.25f);
                Blitz3D.AddVertex(parent_surface, 0.2f, 0.3f, 0.2f, 1.0f, 0.25f + dir * 0.25f);
                Blitz3D.AddVertex(parent_surface, +0.4f, 0.4f, -0.4f, 1.0f, 0f + dir * 0.25f);

                Blitz3D.AddTriangle(parent_surface, 12, 13, 14);
                Blitz3D.AddTriangle(parent_surface, 13, 15, 14);
            }

            // The body is textured before the child exists, so only the body gets the pushbot
            // texture.
            Blitz3D.UpdateNormals(parent_handle);
            Blitz3D.EntityTexture(parent_handle, GlobalGraphicsDefine.PushbotTexture, 0, 0);

            // The child is named so TexturePushbotMesh can recolour it later.
            var child_handle = Blitz3D.CreateMesh();
            Blitz3D.NameEntity(child_handle, "PushbotColor");
            var child_surface = Blitz3D.CreateSurface(child_handle);

            // The stripe is a wedge from a narrow front at y = 0.33 to a wider back at y = 0.4,
            // lying on the sloped top.
            Blitz3D.AddVertex(child_surface, -0.05f, 0.33f, 0.05f, 0.4f, 0f);
            Blitz3D.AddVertex(child_surface, 0.05f, 0.33f, 0.05f, 0.6f, 0f);
            Blitz3D.AddVertex(child_surface, -0.25f, 0.4f, -0.35f, 0f, 1.0f);
            Blitz3D.AddVertex(child_surface, +0.25f, 0.4f, -0.35f, 1.0f, 1.0f);
            Blitz3D.AddTriangle(child_surface, 0, 1, 2);
            Blitz3D.AddTriangle(child_surface, 1, 3, 2);

            Blitz3D.UpdateNormals(child_handle);
            Blitz3D.EntityParent(child_handle, parent_handle);
            // The child must be parented before texturing, because the colour is applied through
            // FindChild.
            TexturePushbotMesh(parent_handle, tex);

            return parent_handle;
        } // End function CreatePushBotMesh

        /// <summary>
        /// TexturePushbotMesh
        /// </summary>
        /// <param name="pushbot_handle">pushbot_handle.</param>
        /// <param name="tex">tex.</param>
        public static void TexturePushbotMesh(Entity pushbot_handle, int tex)
        {
            // Only the named stripe is recoloured; the body keeps the pushbot texture.
            Blitz3D.EntityTexture(Blitz3D.FindChild(pushbot_handle, "PushbotColor"), GlobalGraphics.GetColorTexture(tex, 64));
        } // End Sub TexturePushbotMesh

        /// <summary>
        /// RedoPushbotTexture
        /// </summary>
        /// <param name="woi">woi.</param>
        public static void RedoPushbotTexture(ObjectsWOITypeDefine.WOI woi)
        {
            // Runs only for '!Pushbot' objects.
            if (woi.ModelName != "!Pushbot")
            {
                return;
            }

            // The colour index is (ID - 500) / 5, as for the other Redo* methods.
            TexturePushbotMesh(woi.Entity, (woi.ID - 500) / 5);
        } // End Sub RedoPushbotTexture

        /// <summary>
        /// CreateSucTubeMesh
        /// </summary>
        /// <param name="tex">tex.</param>
        /// <param name="col">col.</param>
        /// <param name="active">active.</param>
        /// <returns>Returns  BlitzEngine.Entity.</returns>
        public static Entity CreateSucTubeMesh(int tex = 3, int col = 0, int active = 1)
        {
            // active is reduced to 0 or 1 before it is used in UV and texture choice.
            active %= 2;

            var parent_handle = Blitz3D.CreateMesh();
            var parent_surface = Blitz3D.CreateSurface(parent_handle);

            // Sixteen strips form a full loop: x = 1.5 sin, y = 0.7 + cos, at z = ±0.505.
            var segments = 16;
            for (var i = 0; i < segments; i++)
            {
                // Angles start half a step back, at -11.25, so one strip is centred on the top
                // (turn = 0).
                var turn = -(360f / segments) / 2f + i * (360f / segments);
                // Each strip uses atlas column tex (U = 0.25 * tex) and a fixed thin V band.
                Blitz3D.AddVertex(parent_surface, 1.5f * GameMath.Sin(turn), 0.7f + 1 * GameMath.Cos(turn), -0.505f, 0.25f * tex, 0.20898438f, 1f);
                Blitz3D.AddVertex(parent_surface, 1.5f * GameMath.Sin(turn), 0.7f + 1 * GameMath.Cos(turn), 0.505f, 0.25f * tex, 0.171875f, 1f);
                Blitz3D.AddVertex(parent_surface, 1.5f * GameMath.Sin(turn + 360f / segments), 0.7f + 1 * GameMath.Cos(turn + 360f / segments), -0.505f, 0.25f * tex + 0.25f, 0.20898438f, 1f);
                Blitz3D.AddVertex(parent_surface, 1.5f * GameMath.Sin(turn + 360f / segments), 0.7f + 1 * GameMath.Cos(turn + 360f / segments), 0.505f, 0.25f * tex + 0.25f, 0.171875f, 1f);

                // Every strip is a separate quad of four vertices, at indices 4i to 4i + 3.
                Blitz3D.AddTriangle(parent_surface, i * 4, i * 4 + 1, i * 4 + 2);
                Blitz3D.AddTriangle(parent_surface, i * 4 + 1, i * 4 + 3, i * 4 + 2);
                // The reversed triangles make each strip visible from both sides.
                Blitz3D.AddTriangle(parent_surface, i * 4 + 2, i * 4 + 1, i * 4);
                Blitz3D.AddTriangle(parent_surface, i * 4 + 2, i * 4 + 3, i * 4 + 1);
            }

            Blitz3D.UpdateNormals(parent_handle);
            // The gate texture is shared with the gate and flip bridge builders.
            Blitz3D.EntityTexture(parent_handle, GlobalGraphicsDefine.GateTexture, 0, 0);

            // The named child carries the direction arrow.
            var child_handle = Blitz3D.CreateMesh();
            Blitz3D.NameEntity(child_handle, "SucTubeColor");
            var child_surface = Blitz3D.CreateSurface(child_handle);

            // The arrow's UVs use colour cell col in the lower atlas half, moved down by 0.25 when
            // active.
            Blitz3D.AddVertex(child_surface, -0.3f, 1.71f, -0.3f, col % 8 * 0.125f + 0.01f, col / 8 * 0.125f + 0.51f + 0.25f * active, 1f);
            Blitz3D.AddVertex(child_surface, 0.3f, 1.71f, -0.3f, col % 8 * 0.125f + 0.115f, col / 8 * 0.125f + 0.51f + 0.25f * active, 1f);
            Blitz3D.AddVertex(child_surface, 0f, 1.71f, 0.3f, col % 8 * 0.125f + 0.01f, col / 8 * 0.125f + 0.51f + 0.115f + 0.25f * active, 1f);

            // The winding 0, 2, 1 makes the arrow face upward, just above the loop's top at y =
            // 1.7.
            Blitz3D.AddTriangle(child_surface, 0, 2, 1);

            // These coordinates repeat the ones just added; RedoSucTubeMesh rewrites the same
            // three vertices to flip the arrow.
            Blitz3D.VertexCoords(child_surface, 0, -0.3f, 1.71f, -0.3f);
            Blitz3D.VertexCoords(child_surface, 1, 0.3f, 1.71f, -0.3f);
            Blitz3D.VertexCoords(child_surface, 2, 0.0f, 1.71f, 0.3f);

            Blitz3D.UpdateNormals(child_handle);
            Blitz3D.EntityParent(child_handle, parent_handle);
            // The colour is chosen by TextureSucTubeMesh from col and the normalised active value.
            TextureSucTubeMesh(parent_handle, col, active);

            return parent_handle;
        } // End function CreateSucTubeMesh

        /// <summary>
        /// TextureSucTubeMesh
        /// </summary>
        /// <param name="suctube_handle">suctube_handle.</param>
        /// <param name="col">col.</param>
        /// <param name="active">active.</param>
        public static void TextureSucTubeMesh(Entity suctube_handle, int col = 0, int active = 1)
        {
            // The colour index is normalised to 0 to 31 either way.
            active %= 2;

            if (active == 0)
            {
                // When inactive, the colour moves half-way round the 32 entries: col 3 becomes 19
                // and col 20 becomes 4.
                col = (col + 16) % 32;
            }
            else
            {
                col %= 32;
            }

            Blitz3D.EntityTexture(Blitz3D.FindChild(suctube_handle, "SucTubeColor"), GlobalGraphics.GetColorTexture(col, 64));
        } // End Sub TextureSucTubeMesh

        /// <summary>
        /// RedoSucTubeMesh
        /// </summary>
        /// <param name="woi">woi.</param>
        public static void RedoSucTubeMesh(ObjectsWOITypeDefine.WOI woi)
        {
            // Runs only for '!Suctube' objects.
            if (woi.ModelName != "!Suctube")
            {
                return;
            }

            // Surface 1 of the arrow child holds the three arrow vertices.
            var child_surface = Blitz3D.GetSurface(Blitz3D.FindChild(woi.Entity, "SucTubeColor"), 1);

            int j;
            // The target yaw is (-90 * ObjData[2] + 3600) % 360; ObjData[2] = 1 gives 270. The +
            // 3600 keeps the value positive for ObjData[2] up to 40.
            if (woi.YawAdjust == (-90 * woi.ObjData[2] + 3600) % 360)
            {
                j = 0;
            }
            else
            {
                j = 1;
            }

            if (j == 0)
            {
                // Yaw matches: the arrow points toward +Z, as built.
                Blitz3D.VertexCoords(child_surface, 0, -0.3f, 1.71f, -0.3f);
                Blitz3D.VertexCoords(child_surface, 1, 0.3f, 1.71f, -0.3f);
                Blitz3D.VertexCoords(child_surface, 2, 0.0f, 1.71f, 0.3f);
            }
            else
            {
                // Otherwise the arrow is mirrored to point toward -Z. Swapping which vertex takes
                // which corner keeps the winding, so the triangle still faces upward.
                Blitz3D.VertexCoords(child_surface, 0, -0.3f, 1.71f, 0.3f);
                Blitz3D.VertexCoords(child_surface, 2, 0.3f, 1.71f, 0.3f);
                Blitz3D.VertexCoords(child_surface, 1, 0.0f, 1.71f, -0.3f);
            }

            // The arrow colour comes from ObjData[0] and the object's Active value.
            TextureSucTubeMesh(woi.Entity, woi.ObjData[0], woi.Active);
        } // End Sub RedoSucTubeMesh

        /// <summary>
        /// CreateSucTubeXMesh
        /// </summary>
        /// <param name="tex">tex.</param>
        /// <returns>Returns  BlitzEngine.Entity.</returns>
        public static Entity CreateSucTubeXMesh(int tex)
        {
            // A quarter-turn bend of the loop profile: each ring is a copy of the cross-section
            // turned about the vertical line through (1.5, -1.5) in X and Z.
            var parent_handle = Blitz3D.CreateMesh();
            var parent_surface = Blitz3D.CreateSurface(parent_handle);

            // There are 16 segments per ring and 9 rings, 0 to 8, so 144 vertices at index ring *
            // 16 + segment.
            var segments = 16;
            var rings = 8;
            // i runs to rings inclusive so the last ring closes the 90-degree arc.
            for (var i = 0; i <= rings; i++)
            {
                // theta steps 11.25 degrees per ring, from 0 to 90.
                var theta = 90f / rings * i;
                for (var j = 0; j < segments; j++)
                {
                    // The same half-step offset as in CreateSucTubeMesh, so segments line up with
                    // the straight tube.
                    var turn = -(360f / segments) / 2f + j * (360f / segments);
                    var y = 0.7f + 1f * GameMath.Cos(turn);
                    // x is the distance from the bend axis: 1.5 at the side angles, 0 at +90 and 3
                    // at -90.
                    var x = 1.5f - 1.5f * GameMath.Sin(turn);
                    float u;
                    // U alternates 0.25 and 0 by segment so neighbouring quads mirror the texture.
                    if (j % 2 == 0)
                    {
                        u = 0.25f + 0f;
                    }
                    else
                    {
                        u = 0f + 0f;
                    }
                    float v;
                    // V alternates by ring: (107 - 19) / 512 = 0.171875 and 107 / 512 = 0.208984,
                    // the same band as the straight tube.
                    if (i % 2 == 0)
                    {
                        v = 19f;
                    }
                    else
                    {
                        v = 0f;
                    }
                    // At theta 0 a vertex lies at (1.5 - x, y, -1.5); at theta 90 it lies at (1.5,
                    // y, -1.5 + x), a quarter turn about that line.
                    Blitz3D.AddVertex(parent_surface, 1.5f - x * GameMath.Cos(theta), y, -1.5f + x * GameMath.Sin(theta), 0.25f * tex + u, (107 - v) / (128 * 4f), 1f);
                }
            }

            // Only rings 0 to 7 start quads, each joined to the next ring.
            for (var i = 0; i < rings; i++)
            {
                for (var j = 0; j < segments; j++)
                {
                    // (j + 1) % segments wraps the last segment back to the first, closing each
                    // ring.
                    Blitz3D.AddTriangle(parent_surface, i * segments + j, i * segments + (j + 1) % segments, (i + 1) * segments + j);
                    Blitz3D.AddTriangle(parent_surface, (i + 1) * segments + j, i * segments + (j + 1) % segments, (i + 1) * segments + (j + 1) % segments);
                    // The mirrored triangles make the bend visible from both sides.
                    Blitz3D.AddTriangle(parent_surface, i * segments + (j + 1) % segments, i * segments + j, (i + 1) * segments + j);
                    Blitz3D.AddTriangle(parent_surface, (i + 1) * segments + (j + 1) % segments, i * segments + (j + 1) % segments, (i + 1) * segments + j);
                }
            }

            Blitz3D.UpdateNormals(parent_handle);
            // Textured with the gate texture, like the straight tube.
            Blitz3D.EntityTexture(parent_handle, GlobalGraphicsDefine.GateTexture, 0, 0);

            return parent_handle;
        } // End function CreateSucTubeXMesh

        /// <summary>
        /// VerifyCustomObjectTexture
        /// </summary>
        /// <param name="textureName">textureName.</param>
        /// <param name="dir">dir.</param>
        /// <returns>Returns  string.</returns>
        public static string VerifyCustomObjectTexture(string textureName, string dir = "UserData/Custom/ObjectTextures/")
        {
            // Returns a path that exists on disk, where possible, falling back to 'default.jpg' in
            // dir and then in the default object texture folder.
            Logger.Debug("Veryfing texture: " + textureName + ", " + dir);

            // Check for complete filenames
            if (File.Exists(textureName))
            {
                // A name that already exists as given is returned unchanged, without dir.
                return textureName;
            }

            // Check for custom path usage
            if (textureName.StartsWith("?"))
            {
                // A leading '?' is dropped before dir is added.
                textureName = textureName.Substring(1);
            }

            // If the user accidentally put the extension in there, get rid of it
            if (textureName.ToLower().EndsWith(".x"))
            {
                // Model extensions are stripped: '.x' is 2 characters, and '.b3d' or '.3ds' are 4.
                textureName = textureName.Substring(0, textureName.Length - 2);
            }
            // The two checks are separate, so a name ending in '.3ds.x' only loses its '.x'.
            if (textureName.ToLower().EndsWith(".b3d") || textureName.ToLower().EndsWith(".3ds"))
            {
                textureName = textureName.Substring(0, textureName.Length - 4);
            }

            // If the user supplied an extension try that
            textureName = dir + textureName;
            // The extension is checked after dir is added, so 'wood.png' becomes dir + 'wood.png'
            // with extension '.png'.
            var extension = Path.GetExtension(textureName).ToLower();

            // A name with a known image extension is used as given, but only if the file exists.
            if (extension == ".dds" || extension == ".tga" || extension == ".png" || extension == ".bmp" || extension == ".jpg")
            {
                // A missing file prints a notice at the top left, waits 1200 ms, then falls back
                // to the default.
                if (!File.Exists(textureName))
                {
                    Blitz3D.Locate(0, 0);
                    Blitz3D.Color(0, 0, 0);
                    Blitz3D.Rect(0, 0, 500, 40, true);
                    Blitz3D.Color(255, 255, 255);
                    Blitz3D.Print("Couldn't load texture: " + textureName);
                    Blitz3D.Print("Reverting to default...");
                    Blitz3D.Delay(1200);
                    textureName = dir + "default.jpg";
                    if (!File.Exists(textureName))
                    {
                        textureName = "UserData/Custom/ObjectTextures/default.jpg";
                    }
                }
            } // End if
            else if (File.Exists(textureName + ".jpg"))
            {
                // Without a known extension, '.jpg', '.dds', '.tga', '.png' and '.bmp' are tried
                // in that order; the first file found wins.
                textureName += ".jpg";
            }
            else if (File.Exists(textureName + ".dds"))
            {
                textureName += ".dds";
            }
            else if (File.Exists(textureName + ".tga"))
            {
                textureName += ".tga";
            }
            else if (File.Exists(textureName + ".png"))
            {
                textureName += ".png";
            }
            else if (File.Exists(textureName + ".bmp"))
            {
                textureName += ".bmp";
            } // End if
            else
            {
                // Nothing found: the notice is shown for 200 ms before falling back to the
                // default.
                Blitz3D.Locate(0, 0);
                Blitz3D.Color(0, 0, 0);
                Blitz3D.Rect(0, 0, 500, 40, true);
                Blitz3D.Color(255, 255, 255);
                Blitz3D.Print("Couldn't load any texture from " + textureName);
                Blitz3D.Print("Reverting to default...");
                Blitz3D.Delay(200);
                textureName = dir + "default.jpg";
                if (!File.Exists(textureName))
                {
                    textureName = "UserData/Custom/ObjectTextures/default.jpg";
                }
            }

            Logger.Debug("Result :" + textureName);

            return textureName;
        } // End function VerifyCustomObjectTexture

        /// <summary>
        /// ApplyCustomObjectTexture
        /// </summary>
        /// <param name="target_handle">target_handle.</param>
        /// <param name="textureName">textureName.</param>
        /// <param name="dir">dir.</param>
        public static void ApplyCustomObjectTexture(Entity target_handle, string textureName, string dir = "UserData/Custom/ObjectTextures/")
        {
            // The name is resolved first, so the cache is keyed by the final path and two names
            // that resolve to the same file share one entry.
            textureName = VerifyCustomObjectTexture(textureName, dir);
            // See if the texture has already been loaded
            var j = 0;
            // The cache arrays start at index 1; j keeps the slot where the search stopped.
            var EntryFound = false;
            // A linear search up to NofCustomTextures; if nothing matches, j is set to a new slot
            // below.
            for (j = 1; j <= GlobalGraphicsDefine.NofCustomTextures; j++)
            {
                if (GlobalGraphicsDefine.CustomTextureName[j] == textureName)
                {
                    EntryFound = true;
                    break;
                }
            }
            var ext = Path.GetExtension(textureName).ToLower();
            if (!EntryFound)
            {
                // Not found; add to the list and load it
                j = GlobalGraphicsDefine.NofCustomTextures + 1;
                // The counter is raised before loading, so the new name and texture go into slot
                // NofCustomTextures.
                GlobalGraphicsDefine.NofCustomTextures = j;
                GlobalGraphicsDefine.CustomTextureName[j] = textureName;
                switch (ext)
                {
                    case ".dds":
                    case ".tga":
                    case ".png":
                        // See if a mask exists
                        var mask = textureName.Substring(0, textureName.Length - 4) + ".mask" + ext;
                        // A mask is looked for beside the texture, with '.mask' before the
                        // extension: 'a.png' checks 'a.mask.png'. The four-character cut relies on
                        // these extensions being four characters long.
                        if (File.Exists(mask))
                        {
                            GlobalGraphicsDefine.CustomTexture[j] = Blitz3D.LoadTexture(textureName, 3);
                            GlobalGraphicsDefine.CustomTextureMask[j] = Blitz3D.LoadTexture(mask, 5);
                        }
                        else
                        {
                            GlobalGraphicsDefine.CustomTexture[j] = Blitz3D.LoadTexture(textureName, 5);
                            GlobalGraphicsDefine.CustomTextureMask[j] = null;
                        }
                        break;
                    case ".bmp":
                        GlobalGraphicsDefine.CustomTexture[j] = Blitz3D.LoadTexture(textureName, 5);
                        GlobalGraphicsDefine.CustomTextureMask[j] = null;
                        break;
                    case ".jpg":
                        GlobalGraphicsDefine.CustomTexture[j] = Blitz3D.LoadTexture(textureName, 1);
                        GlobalGraphicsDefine.CustomTextureMask[j] = null;
                        break;
                    default:
                        GlobalGraphicsDefine.CustomTexture[j] = Blitz3D.LoadTexture(textureName, 1);
                        GlobalGraphicsDefine.CustomTextureMask[j] = null;
                        break;
                }
            } // End if

            // Should we apply a texture mask?
            var MaskedChild = Blitz3D.FindChild(target_handle, "alphaChild");
            // Whether a mask is used is read from the cache slot, so a cached entry keeps the
            // choice made when it was first loaded.
            if (GlobalGraphicsDefine.CustomTextureMask[j] != null)
            {
                // Texture mask
                if (MaskedChild == null)
                {
                    // The masked copy is made once and reused on later calls, found by the name
                    // 'alphaChild'.
                    MaskedChild = Blitz3D.CopyEntity(target_handle, target_handle);
                    Blitz3D.NameEntity(MaskedChild, "alphaChild");
                }
                // The target gets the mask and the child gets the main texture, so the two layers
                // draw as separate entities.
                Blitz3D.EntityTexture(target_handle, GlobalGraphicsDefine.CustomTextureMask[j]);
                Blitz3D.EntityTexture(MaskedChild, GlobalGraphicsDefine.CustomTexture[j]);
            }
            else
            {
                // Without a mask, any masked copy from an earlier texture is freed so only the
                // plain texture shows.
                if (MaskedChild != null)
                {
                    Blitz3D.FreeEntity(MaskedChild);
                }
                Blitz3D.EntityTexture(target_handle, GlobalGraphicsDefine.CustomTexture[j]);
            }
        } // End function ApplyCustomObjectTexture

        /// <summary>
        /// VerifyCustomModelMesh
        /// </summary>
        /// <param name="modelName">modelName.</param>
        /// <param name="textData0">textData0.</param>
        /// <returns>Returns  string.</returns>
        public static string VerifyCustomModelMesh(string modelName, string textData0 = "Default")
        {
            // Resolves a model path on disk, falling back to 'Default.3ds' in the custom models
            // folder when nothing is found.
            Logger.Debug("Veryfing mesh: " + modelName + ", " + textData0);

            // '!CustomModel' means the real name is in textData0.
            if (modelName == "!CustomModel")
            {
                // The name from textData0 still goes through the '?' and extension handling below.
                modelName = textData0;
            }
            // Check for custom path usage
            if (modelName.StartsWith("?"))
            {
                // A leading '?' is replaced by the custom models folder: '?tree' becomes
                // 'UserData/Custom/Models/tree'.
                modelName = "UserData/Custom/Models/" + modelName.Substring(1);
            }
            // Without a model extension, '.x', '.b3d' and '.3ds' are tried in that order.
            if (!modelName.ToLower().EndsWith(".x") && !modelName.ToLower().EndsWith(".b3d") && !modelName.ToLower().EndsWith(".3ds"))
            {
                // Reorder the search to search for .x first
                if (File.Exists(modelName + ".x"))
                {
                    // The first extension whose file exists is appended; if none exists the name
                    // stays as it is and fails the check below.
                    modelName += ".x";
                }
                else if (File.Exists(modelName + ".b3d"))
                {
                    modelName += ".b3d";
                }
                else if (File.Exists(modelName + ".3ds"))
                {
                    modelName += ".3ds";
                }
            }
            // The notice is shown for 200 ms before the name is replaced with the default model
            // path.
            if (!File.Exists(modelName))
            {
                Blitz3D.Locate(0, 0);
                Blitz3D.Color(0, 0, 0);
                Blitz3D.Rect(0, 0, 500, 40, true);
                Blitz3D.Color(255, 255, 255);
                Blitz3D.Print("Couldn't load any mesh from " + modelName);
                Blitz3D.Print("Reverting to default...)");
                Blitz3D.Delay(200);
                modelName = "UserData/Custom/Models/Default.3ds";
            }
            Logger.Debug("Result: " + modelName);

            return modelName;
        } // End function VerifyCustomModelMesh

        /// <summary>
        /// CreateCustomModelMesh
        /// </summary>
        /// <param name="modelName">modelName.</param>
        /// <param name="textData0">textData0.</param>
        /// <returns>Returns  BlitzEngine.Entity.</returns>
        public static Entity CreateCustomModelMesh(string modelName, string textData0 = "Default")
        {
            // The name is resolved first so the cache key is the final path.
            modelName = VerifyCustomModelMesh(modelName, textData0);

            int j;
            var EntryFound = false;
            // Same 1-based linear cache search as for custom textures, over NofCustomMeshes.
            for (j = 1; j <= GlobalGraphicsDefine.NofCustomMeshes; j++)
            {
                if (GlobalGraphicsDefine.CustomModelName[j] == modelName)
                {
                    EntryFound = true;
                    break;
                }
            }

            if (!EntryFound)
            {
                // Not found; add to the list and load it
                j = GlobalGraphicsDefine.NofCustomMeshes + 1;
                // The counter is raised before the slot is filled, as in the texture cache.
                GlobalGraphicsDefine.NofCustomMeshes = j;
                GlobalGraphicsDefine.CustomModelName[j] = modelName;
                // The mesh is loaded once per path, and the loaded master is hidden.
                GlobalGraphicsDefine.CustomModelMesh[j] = Blitz3D.LoadMesh(modelName);
                Blitz3D.HideEntity(GlobalGraphicsDefine.CustomModelMesh[j]);
            }

            // Each object gets its own copy of the cached master, so cached and returned entities
            // are separate.
            return Blitz3D.CopyEntity(GlobalGraphicsDefine.CustomModelMesh[j]);
        } // End function CreateCustomModelMesh

        /// <summary>
        /// CreateStinkerModel
        /// </summary>
        /// <param name="woi">woi.</param>
        /// <param name="sizex">sizex.</param>
        /// <param name="sizey">sizey.</param>
        /// <param name="sizez">sizez.</param>
        /// <param name="code">code.</param>
        public static void CreateStinkerModel(ObjectsWOITypeDefine.WOI woi, float sizex, float sizey, float sizez, string code)
        {
            // The owner's index is read before any accessories are created, since they are
            // appended to the same GameObjects list.
            var index = ObjectsWOIType.GetGameObjectIndex(woi);

            // The stinker entity is a copy of the shared StinkerMesh, with the size written into
            // the object's scale fields.
            woi.Entity = Blitz3D.CopyEntity(GlobalGraphicsDefine.StinkerMesh);
            woi.XScale = sizex;
            woi.YScale = sizey;
            woi.ZScale = sizez;
            // Characters 3 to 5 of code are read as a three-digit number: '005' gives 5.
            var TypeOfStinker = (Blitz3D.Mid(code, 3, 1)[0] - 48) * 100 + (Blitz3D.Mid(code, 4, 1)[0] - 48) * 10 + (Blitz3D.Mid(code, 5, 1) [0] - 48);
            // ObjData slot 0 is used normally; ObjType 120 uses slot 8 instead.
            var ObjDataOffset = 0;
            if (woi.ObjType == 120)
            {
                ObjDataOffset = 8;
            }
            // Types 5 and 6 are drawn with type 1's texture, and the original number is kept in
            // ObjData.
            if (TypeOfStinker == 5)
            {
                TypeOfStinker = 1;
                woi.ObjData[ObjDataOffset] = 5;
            }
            if (TypeOfStinker == 6)
            {
                TypeOfStinker = 1;
                woi.ObjData[ObjDataOffset] = 6;
            }

            // Child 3 of the copied stinker gets texture row TypeOfStinker - 1, so type 1 uses
            // StinkerTexture[0, 0].
            Blitz3D.EntityTexture(Blitz3D.GetChild(woi.Entity, 3), GlobalGraphicsDefine.StinkerTexture[TypeOfStinker - 1, 0], 0, 0);
            woi.Texture = null;
            // Child 3 is animated in mode 1, speed 0.05, sequence 10, and CurrentAnim records that
            // sequence.
            Blitz3D.Animate(Blitz3D.GetChild(woi.Entity, 3), 1, 0.05f, 10);
            woi.CurrentAnim = 10;
            // After the first five characters, each accessory takes six: length 11 gives 1
            // accessory and length 17 gives 2.
            var AccNumber = (code.Length - 5) / 6;
            for (var i = 1; i <= AccNumber; i++)
            {
                // The bone stays null unless the accessory's fifth character is '0', in which case
                // it is 'hat_bone'.
                Entity HatBone = null;
                // For accessory i, characters i * 6 + 1 to i * 6 + 4 are its code and i * 6 + 5 is
                // the bone flag; for i = 1 that is 7 to 10 and 11.
                if (Blitz3D.Mid(code, (i * 6) + 5, 1) == "0")
                {
                    // FindChild searches the stinker copy for the bone.
                    HatBone = Blitz3D.FindChild(woi.Entity, "hat_bone");
                }
                // CreateAccessory appends a new game object holding the accessory mesh and
                // texture.
                CreateAccessory(HatBone, sizex, sizey, sizez, Blitz3D.Mid(code, (i * 6) + 1, 4));
                // An accessory whose code begins with '0' becomes the stinker's Child, taken as
                // NofObjects - 1, the entry just appended.
                if (Blitz3D.Mid(code, (i * 6) + 1, 1) == "0")
                {
                    // His hat
                    woi.Child = ObjectsWOITypeDefine.NofObjects - 1;
                }
                // Each accessory points back to the stinker through Parent, using the index read
                // at the start.
                ObjectsWOITypeDefine.GameObjects[ObjectsWOITypeDefine.NofObjects - 1].Parent = index;
            }
            // The shadow size grows with the footprint: sizex 0.025 and sizey 0.025 give scale
            // 0.58.
            CreateShadow(index, (sizex + sizey) * 11.6f);
        } // End Sub CreateStinkerModel

        /// <summary>
        /// CreateAccessory
        /// </summary>
        /// <param name="bone">bone.</param>
        /// <param name="sizex">sizex.</param>
        /// <param name="sizey">sizey.</param>
        /// <param name="sizez">sizez.</param>
        /// <param name="acccode">acccode.</param>
        public static void CreateAccessory(Entity bone, float sizex, float sizey, float sizez, string acccode)
        {
            // Appends a new game object with zeroed tile coordinates for the accessory.
            var index = ObjectsWOIType.CreateNewObject();
            ObjectsWOITypeDefine.GameObjects[index].TileX = 0;
            ObjectsWOITypeDefine.GameObjects[index].TileY = 0;
            ObjectsWOITypeDefine.GameObjects[index].TileX2 = 0;
            ObjectsWOITypeDefine.GameObjects[index].TileY2 = 0;
            ObjectsWOITypeDefine.GameObjects[index].ModelName = "!Hat";
            // The mesh file uses the first three characters of acccode and the texture all four:
            // '0123' loads 'accessory012.3ds' and 'accessory0123.jpg'.
            ObjectsWOITypeDefine.GameObjects[index].Entity = Content.MyLoadMesh("Data/Models/stinker/accessory" + Blitz3D.Left(acccode, 3) + ".3ds");
            ObjectsWOITypeDefine.GameObjects[index].Texture = Content.MyLoadTexture("Data/Models/stinker/accessory" + acccode + ".jpg", 4);
            // XScale takes sizey and YScale takes sizex, the reverse of the stinker's own scale
            // fields.
            ObjectsWOITypeDefine.GameObjects[index].XScale = sizey;
            ObjectsWOITypeDefine.GameObjects[index].YScale = sizex;
            ObjectsWOITypeDefine.GameObjects[index].ZScale = sizez;
            // The texture is applied at layer 0 right away.
            Blitz3D.EntityTexture(ObjectsWOITypeDefine.GameObjects[index].Entity, ObjectsWOITypeDefine.GameObjects[index].Texture, 0, 0);
            // Which bone is this attached to?
            ObjectsWOITypeDefine.GameObjects[index].ObjData[0] = bone != null ? (int)bone.Pointer : 0;
            // The bone is stored in ObjData[0] as its Pointer cast to int, or 0 when there is
            // none.
            ObjectsWOITypeDefine.GameObjects[index].ObjType = 100;
        } // End Sub CreateAccessory

        /// <summary>
        /// CreateShadow
        /// </summary>
        /// <param name="parent">parent.</param>
        /// <param name="scale">scale.</param>
        public static void CreateShadow(int parent, float scale)
        {
            // Appends a flat square shadow object that points to its owner through Parent.
            var index = ObjectsWOIType.CreateNewObject();
            ObjectsWOITypeDefine.GameObjects[index].Entity = Blitz3D.CreateMesh();
            var surface_handle = Blitz3D.CreateSurface(ObjectsWOITypeDefine.GameObjects[index].Entity);
            // Half-width is 0.49 * scale, so scale 0.58 gives a square about 0.57 wide, 0.05 above
            // the ground.
            Blitz3D.AddVertex(surface_handle, -0.49f * scale, 0.05f, +0.49f * scale, 0.0f, 0.0f, 1.0f);
            Blitz3D.AddVertex(surface_handle, +0.49f * scale, 0.05f, +0.49f * scale, 1.0f, 0.0f, 1.0f);
            Blitz3D.AddVertex(surface_handle, -0.49f * scale, 0.05f, -0.49f * scale, 0.0f, 1.0f, 1.0f);
            Blitz3D.AddVertex(surface_handle, +0.49f * scale, 0.05f, -0.49f * scale, 1.0f, 1.0f, 1.0f);
            Blitz3D.AddTriangle(surface_handle, 0, 1, 2);
            Blitz3D.AddTriangle(surface_handle, 1, 3, 2);
            // Normals are computed before texturing; the shadow then uses blend 2 with EntityFX 1.
            Blitz3D.UpdateNormals(ObjectsWOITypeDefine.GameObjects[index].Entity);
            Blitz3D.EntityTexture(ObjectsWOITypeDefine.GameObjects[index].Entity, GlobalGraphicsDefine.ShadowTexture);
            // ObjType 101 and the name '!Shadow' mark the object; ObjType 100 is used for
            // accessories.
            ObjectsWOITypeDefine.GameObjects[index].ObjType = 101;
            ObjectsWOITypeDefine.GameObjects[index].Parent = parent;
            Blitz3D.EntityBlend(ObjectsWOITypeDefine.GameObjects[index].Entity, 2);
            Blitz3D.EntityFX(ObjectsWOITypeDefine.GameObjects[index].Entity, 1);
            ObjectsWOITypeDefine.GameObjects[index].ModelName = "!Shadow";
        } // End Sub CreateShadow

        /// <summary>
        /// CreateSunSphere2
        /// </summary>
        /// <param name="Parent">Parent.</param>
        public static void CreateSunSphere2(int Parent)
        {
            // Appends a separate sphere object that copies its parent's position, scale adjustment
            // and ObjData slots 7 and 8.
            var index = ObjectsWOIType.CreateNewObject();
            ObjectsWOITypeDefine.GameObjects[index].ModelName = "!Sun Sphere2";
            ObjectsWOITypeDefine.GameObjects[index].TextureName = "";
            ObjectsWOITypeDefine.GameObjects[index].ObjType = 442;
            // An eight-segment sphere shrunk to 0.5 in the mesh itself.
            ObjectsWOITypeDefine.GameObjects[index].Entity = Blitz3D.CreateSphere(8);
            Blitz3D.ScaleMesh(ObjectsWOITypeDefine.GameObjects[index].Entity, 0.5f, 0.5f, 0.5f);
            // Parent is used as an index into GameObjects, read after the new object has been
            // created.
            ObjectsWOITypeDefine.GameObjects[index].ScaleAdjust = ObjectsWOITypeDefine.GameObjects[Parent].ScaleAdjust;
            ObjectsWOITypeDefine.GameObjects[index].Texture = null;
            ObjectsWOITypeDefine.GameObjects[index].X = ObjectsWOITypeDefine.GameObjects[Parent].X;
            ObjectsWOITypeDefine.GameObjects[index].Y = ObjectsWOITypeDefine.GameObjects[Parent].Y;
            // Active is set to 1001 for the new sphere, and its TextureName is empty.
            ObjectsWOITypeDefine.GameObjects[index].Active = 1001;
            // Only ObjData slots 7 and 8 are copied; the other slots are left as CreateNewObject
            // set them.
            ObjectsWOITypeDefine.GameObjects[index].ObjData[7] = ObjectsWOITypeDefine.GameObjects[Parent].ObjData[7];
            ObjectsWOITypeDefine.GameObjects[index].ObjData[8] = ObjectsWOITypeDefine.GameObjects[Parent].ObjData[8];
        } // End Sub CreateSunSphere2
    } // End Module MeshControl
} // End Namespace QuaveRia
