/*
 * Base type whose CreateModel override gives a WOI its display entity.
 */
namespace QuaveRia.Model {
    public abstract class ObjectModel {
        public abstract bool CreateModel(ObjectsWOITypeDefine.WOI woi, bool complete = false, bool showHidden = false);
    }
}
