/*
 * Builds a custom mesh from ModelName and TextData[0]; only when TextureName is "!None" does it
 * then texture it from TextData[0] under UserData/Custom/Models/.
 */
using BlitzEngine;

namespace QuaveRia.Model {
    public class ObjectModelCustomModel : ObjectModel {
        public override bool CreateModel(ObjectsWOITypeDefine.WOI woi, bool complete = false, bool showHidden = false) {
            woi.Entity = MeshControl.CreateCustomModelMesh(woi.ModelName, woi.TextData[0]);
            if (woi.TextureName == "!None") {
                MeshControl.ApplyCustomObjectTexture(woi.Entity, woi.TextData[0], "UserData/Custom/Models/");
            }
            return true;
        }
    }
}
