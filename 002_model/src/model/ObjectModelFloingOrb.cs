/*
 * Makes a plain 8-segment sphere with the floing texture, drawn at half alpha with additive blend
 * mode 3, like the bubble without its base disc.
 */
using BlitzEngine;

namespace QuaveRia.Model {
    public class ObjectModelFloingOrb : ObjectModel {
        public override bool CreateModel(ObjectsWOITypeDefine.WOI woi, bool complete = false, bool showHidden = false) {
            woi.Entity = Blitz3D.CreateSphere(8);
            Blitz3D.EntityTexture(woi.Entity, GlobalGraphicsDefine.FloingTexture);
            Blitz3D.EntityAlpha(woi.Entity, 0.5f);
            Blitz3D.EntityBlend(woi.Entity, 3);
            return true;
        }
    }
}
