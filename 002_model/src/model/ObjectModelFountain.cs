/*
 * Each fountain object receives a copy of the one shared FountainMesh as its entity, and success
 * is always reported.
 */
using BlitzEngine;

namespace QuaveRia.Model {
    public class ObjectModelFountain : ObjectModel {
        public override bool CreateModel(ObjectsWOITypeDefine.WOI woi, bool complete = false, bool showHidden = false) {
            woi.Entity = Blitz3D.CopyEntity(GlobalGraphicsDefine.FountainMesh);
            return true;
        }
    }
}
