/*
 * Builds a sphere whose mesh is scaled to half size in every axis, then returns true.
 */
using BlitzEngine;

namespace QuaveRia.Model {
    public class ObjectModelSunSphere2 : ObjectModel {
        public override bool CreateModel(ObjectsWOITypeDefine.WOI woi, bool complete = false, bool showHidden = false) {
            woi.Entity = Blitz3D.CreateSphere();
            Blitz3D.ScaleMesh(woi.Entity, 0.5f, 0.5f, 0.5f);
            return true;
        }
    }
}
