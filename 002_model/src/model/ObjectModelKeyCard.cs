/*
 * Builds a key card entity, choosing the mesh builder by the value in ObjData[0].
 */
using BlitzEngine;

namespace QuaveRia.Model {
    public class ObjectModelKeyCard : ObjectModel {
        public override bool CreateModel(ObjectsWOITypeDefine.WOI woi, bool complete = false, bool showHidden = false) {
            // Values 0 through 15 use CreateKeyCardMesh; anything else, such as -1 or 16, goes to
            // CreateOldKeyCardMesh.
            if (woi.ObjData[0] >= 0 && woi.ObjData[0] <= 15) {
                woi.Entity = MeshControl.CreateKeyCardMesh(woi.ObjData[0]);
            } else {
                woi.Entity = MeshControl.CreateOldKeyCardMesh(woi.ObjData[0]);
            }
            return true;
        }
    }
}
