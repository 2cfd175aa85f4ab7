/*
 * Builds an ice float mesh through MeshControl; no per-object data shapes it, and success is
 * always reported.
 */
using BlitzEngine;

namespace QuaveRia.Model {
    public class ObjectModelIceFloat : ObjectModel {
        public override bool CreateModel(ObjectsWOITypeDefine.WOI woi, bool complete = false, bool showHidden = false) {
            woi.Entity = MeshControl.CreateIceFloatMesh();
            return true;
        }
    }
}
