/*
 * Builds a translucent bubble: a cylinder squashed into a 0.5-radius disc is merged 0.58 below an
 * 8-segment sphere's centre, then freed; the result gets the floing texture, half alpha and
 * additive blend mode 3.
 */
using BlitzEngine;

namespace QuaveRia.Model {
    public class ObjectModelFloingBubble : ObjectModel {
        public override bool CreateModel(ObjectsWOITypeDefine.WOI woi, bool complete = false, bool showHidden = false) {
            woi.Entity = Blitz3D.CreateSphere(8);
            Entity tempMesh = Blitz3D.CreateCylinder(8, true);
            Blitz3D.ScaleMesh(tempMesh, 0.5f, 0.01f, 0.5f);
            Blitz3D.PositionMesh(tempMesh, 0, -0.58f, 0);
            Blitz3D.AddMesh(tempMesh, woi.Entity);
            Blitz3D.FreeEntity(tempMesh);
            Blitz3D.EntityTexture(woi.Entity, GlobalGraphicsDefine.FloingTexture);
            Blitz3D.EntityAlpha(woi.Entity, 0.5f);
            Blitz3D.EntityBlend(woi.Entity, 3);
            return true;
        }
    }
}
