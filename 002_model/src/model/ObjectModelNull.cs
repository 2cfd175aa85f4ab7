/*
 * Makes no entity, leaves woi.Entity as it was, and always returns false.
 */
using BlitzEngine;

namespace QuaveRia.Model {
    public class ObjectModelNull : ObjectModel {
        public override bool CreateModel(ObjectsWOITypeDefine.WOI woi, bool complete = false, bool showHidden = false) {
            return false;
        }
    }
}
