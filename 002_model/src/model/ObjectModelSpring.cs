/*
 * Builds a spring, choosing between a cylinder loaded from a file and a generated cylinder by mode
 * and episode.
 */
using BlitzEngine;

namespace QuaveRia.Model {
    public class ObjectModelSpring : ObjectModel {
        public override bool CreateModel(ObjectsWOITypeDefine.WOI woi, bool complete = false, bool showHidden = false) {
            // Player mode outside STINKOVERSE1 loads the cylinder file, rotates it 90 degrees on
            // x, scales it by 1.1, and applies the spring texture.
            if (GlobalDefines.IsPlayer && GlobalDefines.WAEpisode != Episodes.STINKOVERSE1) {
                woi.Entity = Content.MyLoadMesh("data/models/bridges/cylinder1.b3d");
                Blitz3D.RotateMesh(woi.Entity, 90, 0, 0);
                Blitz3D.ScaleMesh(woi.Entity, 1.1f, 1.1f, 1.1f);
                Blitz3D.EntityTexture(woi.Entity, GlobalGraphicsDefine.SpringTexture);
            } else {
                // Otherwise a cylinder from MyCreateCylinder is scaled by 0.497 and moved up 0.5.
                // It is then rotated and scaled by 1.1 as in the other branch, and finally
                // textured from ObjData[0].
                woi.Entity = MeshControl.MyCreateCylinder(10, true, 0.89062f);
                Blitz3D.ScaleMesh(woi.Entity, 0.497f, 0.497f, 0.497f);
                Blitz3D.PositionMesh(woi.Entity, 0, 0.5f, 0);
                Blitz3D.RotateMesh(woi.Entity, 90, 0, 0);
                Blitz3D.ScaleMesh(woi.Entity, 1.1f, 1.1f, 1.1f);
                // Only outside player mode, ObjData[2] turns the spring in -45 degree steps, so 1
                // gives 315.
                if (!GlobalDefines.IsPlayer) {
                    woi.YawAdjust = (-45 * woi.ObjData[2] + 3600) % 360;
                }
                MeshControl.TextureSpringMesh(woi.Entity, woi.ObjData[0]);
            }
            return true;
        }
    }
}
