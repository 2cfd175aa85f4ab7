/*
 * Builds a floating plant's entity through MeshControl.CreatePlantFloatMesh and always returns
 * true.
 */
using BlitzEngine;

namespace QuaveRia.Model {
    public class ObjectModelPlantFloat : ObjectModel {
        public override bool CreateModel(ObjectsWOITypeDefine.WOI woi, bool complete = false, bool showHidden = false) {
            woi.Entity = MeshControl.CreatePlantFloatMesh();
            return true;
        }
    }
}
