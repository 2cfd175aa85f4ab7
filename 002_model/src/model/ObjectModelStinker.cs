/*
 * Builds a stinker's model along one of two paths. In player mode it writes a texture code into
 * TextureName and has CreateStinkerModel build the model. Otherwise it copies the shared stinker
 * mesh and loads any hat and accessory meshes from files. Both paths then texture child 3 of
 * woi.Entity from a type value in ObjData. ObjType 120 reads the hat from ObjData[7] and the type
 * from ObjData[8], and uses texture variant 0.
 */
using BlitzEngine;
using System;

namespace QuaveRia.Model {
    public class ObjectModelStinker : ObjectModel {
        public override bool CreateModel(ObjectsWOITypeDefine.WOI woi, bool complete = false, bool showHidden = false) {
            if (GlobalDefines.IsPlayer) { // player
                // The code is built up piece by piece: a padded type number and a letter, then an
                // optional hat part, then an optional accessory part.
                woi.TextureName = "!T";
                int typeTextIndex = 0;
                if (woi.ObjType == 120) {
                    typeTextIndex = 0;
                }
                // Blitz3D.Right keeps the last three characters, so a value of 7 becomes "007".
                woi.TextureName += Blitz3D.Right(1000 + Math.Abs(woi.ObjData[typeTextIndex]).ToString(), 3);
                // The variant letter counts from 'A' at 0, so ObjData[1] = 1 adds 'B'.
                woi.TextureName += ((char)(65 + woi.ObjData[1])).ToString();
                int hatIndex = 2;
                if (woi.ObjType == 120) {
                    hatIndex = 7;
                }
                if (woi.ObjData[hatIndex] > 0) {
                    woi.TextureName += Blitz3D.Right(1000 + Math.Abs(woi.ObjData[hatIndex]).ToString(), 3);
                    // The hat's color letter counts from 'A' at 1, and a "0" follows it.
                    woi.TextureName += ((char)(64 + woi.ObjData[3])).ToString() + "0";
                }
                // A space separates the hat and accessory parts only when both are present.
                if (woi.ObjData[4] > 0 && woi.ObjData[hatIndex] > 0) {
                    woi.TextureName += " ";
                }
                if (woi.ObjData[4] > 0) {
                    woi.TextureName += Blitz3D.Right(1000 + Math.Abs(woi.ObjData[4]).ToString(), 3);
                    // Under QFTRS the accessory letter counts from 'A' at 1; in every other
                    // episode it counts from 'A' at 0.
                    if (GlobalDefines.WAEpisode == Episodes.QFTRS) {
                        woi.TextureName += ((char)(64 + woi.ObjData[5])).ToString() + "0";
                    } else {
                        woi.TextureName += ((char)(65 + woi.ObjData[5])).ToString() + "0";
                    }
                }
                // Each player-mode build adds one to NofObjects before the model is made.
                ObjectsWOITypeDefine.NofObjects++;
                MeshControl.CreateStinkerModel(woi, woi.XScale, woi.YScale, woi.ZScale, woi.TextureName);
            } else {
                woi.Entity = Blitz3D.CopyEntity(GlobalGraphicsDefine.StinkerMesh);
                int hatIndex = 2;
                if (woi.ObjType == 120) {
                    hatIndex = 7;
                }
                if (woi.ObjData[hatIndex] > 0) {
                    // The hat mesh and texture file names use the three-digit hat number. The
                    // texture name also carries the color letter from ObjData[3], counted from 'A'
                    // at 1.
                    woi.HatEntity = Content.MyLoadMesh("Data/Models/stinker/accessory" + Blitz3D.Right(1000 + Math.Abs(woi.ObjData[hatIndex]).ToString(), 3) + ".3ds");
                    woi.HatTexture = Content.MyLoadTexture("Data/Models/stinker/accessory" + Blitz3D.Right((1000 + Math.Abs(woi.ObjData[hatIndex])).ToString(), 3) + ((char)(64 + woi.ObjData[3])).ToString() + ".jpg", 4);
                    Blitz3D.EntityTexture(woi.HatEntity, woi.HatTexture);
                    // The Y and Z scales are swapped because the world's vertical axis carries
                    // woi.Z, as the PositionEntity calls show (height from Z, depth from -Y).
                    Blitz3D.ScaleEntity(woi.HatEntity, woi.XScale * woi.ScaleAdjust, woi.ZScale * woi.ScaleAdjust, woi.YScale * woi.ScaleAdjust);
                    // Rotation is reset first so that the pitch, roll and yaw-minus-90 turns start
                    // from zero rather than adding to an earlier pose.
                    Blitz3D.RotateEntity(woi.HatEntity, 0, 0, 0);
                    Blitz3D.TurnEntity(woi.HatEntity, woi.PitchAdjust, 0, woi.RollAdjust);
                    Blitz3D.TurnEntity(woi.HatEntity, 0, woi.YawAdjust - 90, 0);
                    // The current object is placed at x 0 and with 300 added to the height,
                    // instead of at its own X and Y. With ZScale 0.035, the hat sits 0.84 plus 0.1
                    // above Z plus ZAdjust.
                    if (woi == ObjectsWOITypeDefine.CurrentObject) {
                        Blitz3D.PositionEntity(woi.HatEntity, 0 + woi.XAdjust, 300f + woi.ZAdjust + woi.Z + 0.1f + 0.84f * woi.ZScale / 0.035f, 0 - woi.YAdjust);
                    } else {
                        Blitz3D.PositionEntity(woi.HatEntity, woi.X + woi.XAdjust, woi.Z + woi.ZAdjust + 0.1f + 0.84f * woi.ZScale / 0.035f, -woi.Y - woi.YAdjust);
                    }
                }
                // An accessory is loaded only when ObjData[4] is over 100, unlike the hat's test
                // of over 0. Its file names use the raw number with no padding and a letter
                // counted from 'A' at 0.
                if (woi.ObjData[4] > 100) {
                    woi.AccEntity = Content.MyLoadMesh("Data/Models/stinker/accessory" + woi.ObjData[4].ToString() + ".3ds");
                    woi.AccTexture = Content.MyLoadTexture("Data/Models/stinker/accessory" + woi.ObjData[4].ToString() + ((char)(65 + woi.ObjData[5])).ToString() + ".jpg", 4);
                    Blitz3D.EntityTexture(woi.AccEntity, woi.AccTexture);
                    Blitz3D.ScaleEntity(woi.AccEntity, woi.XScale * woi.ScaleAdjust, woi.ZScale * woi.ScaleAdjust, woi.YScale * woi.ScaleAdjust);
                    Blitz3D.RotateEntity(woi.AccEntity, 0, 0, 0);
                    Blitz3D.TurnEntity(woi.AccEntity, woi.PitchAdjust, 0, woi.RollAdjust);
                    Blitz3D.TurnEntity(woi.AccEntity, 0, woi.YawAdjust - 90, 0);
                    // The accessory is placed by the same rule as the hat.
                    if (woi == ObjectsWOITypeDefine.CurrentObject) {
                        Blitz3D.PositionEntity(woi.AccEntity, 0 + woi.XAdjust, 300f + woi.ZAdjust + woi.Z + 0.1f + 0.84f * woi.ZScale / 0.035f, 0 - woi.YAdjust);
                    } else {
                        Blitz3D.PositionEntity(woi.AccEntity, woi.X + woi.XAdjust, woi.Z + woi.ZAdjust + 0.1f + 0.84f * woi.ZScale / 0.035f, -woi.Y - woi.YAdjust);
                    }
                }
            }
            // The type index and variant select which body texture goes on child 3.
            int typeIndex = 0;
            if (woi.ObjType == 120) {
                typeIndex = 8;
            }
            int textureVariant = woi.ObjData[1];
            if (woi.ObjType == 120) {
                textureVariant = 0;
            }
            // Types 5 and 6 use waterfall textures. Any other type indexes StinkerTexture at type
            // minus 1, so type 2 with variant 1 uses [1,1].
            if (woi.ObjData[typeIndex] == 5) {
                Blitz3D.EntityTexture(Blitz3D.GetChild(woi.Entity, 3), GlobalGraphicsDefine.WaterFallTexture[0]);
            } else if (woi.ObjData[typeIndex] == 6) {
                Blitz3D.EntityTexture(Blitz3D.GetChild(woi.Entity, 3), GlobalGraphicsDefine.WaterFallTexture[1]);
            } else {
                Blitz3D.EntityTexture(Blitz3D.GetChild(woi.Entity, 3), GlobalGraphicsDefine.StinkerTexture[woi.ObjData[typeIndex] - 1, textureVariant]);
            }
            // Player mode returns false after texturing; the other path returns true.
            if (GlobalDefines.IsPlayer) {
                return false;
            }
            return true;
        }
    }
}
