/*
 * Builds the transporter mesh from ObjData[0] and ObjData[3] plus one, then rotates it when not in
 * player mode.
 */
using BlitzEngine;

namespace QuaveRia.Model
{
    public class ObjectModelTransporter : ObjectModel
    {
        public override bool CreateModel(ObjectsWOITypeDefine.WOI woi, bool complete = false, bool showHidden = false)
        {
            woi.Entity = MeshControl.CreateTransporterMesh(woi.ObjData[0], 3, woi.ObjData[3] + 1);

            if (!GlobalDefines.IsPlayer)
            {
                // The yaw is 90 degrees per step of ObjData[2], so a value of 2 turns the mesh 180
                // degrees.
                Blitz3D.RotateMesh(woi.Entity, 0F, 90 * woi.ObjData[2], 0F);
            }
            return true;
        }
    }
}
