/*
 * Loads the settings of one complete custom hub from its folder into static state that menu and
 * player code read later. SetupCompleteHubs reads a versioned binary file field by field in a
 * fixed order, filling this class's fields and fields on Player, MenuDefine and GlobalDefines. It
 * then reads an optional override list and splices the hub's credit lines into MenuDefine's credit
 * table. The directory and hub name in GlobalDefines, and the stock credit table, must be set
 * before the call.
 */
using System.IO;
using BlitzEngine;
using QuaveRia;
using WAPlayer.Menu;

namespace WAPlayer
{
    public static class CompleteHubs
    {
        /// <summary>
        /// Only slots 1 through 4 are filled from the file; slot 0 is left untouched.
        /// </summary>
        public static int[] CompleteCustomHubMenuData = new int [5];
        /// <summary>
        /// Indexed 0 through HubTotalAdventures inclusive, so the file's adventure count must stay
        /// at or below 500.
        /// </summary>
        public static bool[] HubAdventuresCheatDisabled = new bool [501];
        /// <summary>
        /// Credit entries are stored from index 1, so at most 250 fit.
        /// </summary>
        public static string[] CompleteHubCredits = new string [251];
        public static int[] CompleteHubCreditsColor = new int [251];

        public static int CompleteCustomHubMenuTrack;
        public static int CompleteCustomHubMenuTrackStart;
        public static int CompleteCustomHubMenuType;
        public static int CompleteCustomHubIntroScreen;
        public static string CompleteCustomHubVersionString;
        public static int CompleteCustomHubStartX;
        public static int CompleteCustomHubStartY;
        public static int CompleteHubCreditsPos;
        public static int CompleteHubCreditsSize;
        public static int HubTotalAdventures;
        public static void SetupCompleteHubs() {
            // Without this file the program prints a notice, waits two seconds and ends the
            // engine.
            if (System.IO.File.Exists(GlobalDefines.CompleteCustomHubsDirectory + "/" + GlobalDefines.CompleteCustomHubName + "/hardcodeddata.dat")) {

                using (var ins = new BinaryReader(File.OpenRead(GlobalDefines.CompleteCustomHubsDirectory + "/" + GlobalDefines.CompleteCustomHubName + "/hardcodeddata.dat"))) {
                    var fileVersion = ins.ReadInt32();
                    // The reads below must follow the file's field order exactly. Version 1
                    // differs from version 0 only by two extra integers after the four strings.
                    if (fileVersion == 0 || fileVersion == 1) {
                        CompleteCustomHubMenuTrack = ins.ReadInt32();
                        CompleteCustomHubMenuTrackStart = ins.ReadInt32();
                        CompleteCustomHubIntroScreen = ins.ReadInt32();
                        CompleteCustomHubMenuType = ins.ReadInt32();
                        for (int i = 1; i <= 4; i++) {
                            CompleteCustomHubMenuData[i] = ins.ReadInt32();
                        }
                        CompleteCustomHubVersionString = IOExtension.ReadBlitzString(ins);
                        // These three strings are read only to move the reader past them.
                        IOExtension.ReadBlitzString(ins);
                        IOExtension.ReadBlitzString(ins);
                        IOExtension.ReadBlitzString(ins);
                        if (fileVersion == 1) {
                            ins.ReadInt32();
                            ins.ReadInt32();
                        }
                        CompleteCustomHubStartX = ins.ReadInt32();
                        CompleteCustomHubStartY = ins.ReadInt32();
                        HubTotalAdventures = ins.ReadInt32();
                        // Reads HubTotalAdventures plus one flags, from index 0. For example, a
                        // count of 3 reads four integers, and any nonzero value sets that flag.
                        for (int i = 0; i <= HubTotalAdventures; i++) {
                            HubAdventuresCheatDisabled[i] = ins.ReadInt32() != 0;
                        }
                        MenuDefine.InCustomHubIconName = IOExtension.ReadBlitzString(ins);
                        Player.CustomMapName = IOExtension.ReadBlitzString(ins);
                        GlobalDefines.GateKeyVersion = ins.ReadInt32();
                        Player.FitForWidescreenGlobal = ins.ReadInt32() != 0;
                        // Clears every shard and glyph command row first, so rows beyond the
                        // counts read next keep no values from an earlier hub.
                        Player.CustomShardEnabledHub = 0;
                        Player.CustomGlyphEnabledHub = 0;
                        for (int i = 0; i < Player.NofShards; i++) {
                            for (int j = 0; j <= 4; j++) {
                                Player.CustomShardCMDHub[i, j] = 0;
                            }
                        }
                        for (int i = 0; i < Player.NofGlyphs; i++) {
                            for (int j = 0; j <= 4; j++) {
                                Player.CustomGlyphCMDHub[i, j] = 0;
                            }
                        }
                        // Each enabled shard has five integers, columns 0 to 4, read row by row.
                        // Glyphs below use the same layout.
                        Player.CustomShardEnabledHub = ins.ReadInt32();
                        if (Player.CustomShardEnabledHub > 0) {
                            for (int i = 0; i < Player.CustomShardEnabledHub; i++) {
                                for (int j = 0; j <= 4; j++) {
                                    Player.CustomShardCMDHub[i, j] = ins.ReadInt32();
                                }
                            }
                        }
                        Player.CustomGlyphEnabledHub = ins.ReadInt32();
                        if (Player.CustomGlyphEnabledHub > 0) {
                            for (int i = 0; i < Player.CustomGlyphEnabledHub; i++) {
                                for (int j = 0; j <= 4; j++) {
                                    Player.CustomGlyphCMDHub[i, j] = ins.ReadInt32();
                                }
                            }
                        }


                    }
                    // The credit block is read whatever the version number, straight after the
                    // last field the version branch consumed.
                    CompleteHubCreditsPos = ins.ReadInt32();
                    CompleteHubCreditsSize = ins.ReadInt32();
                    for (int i = 1; i <= CompleteHubCreditsSize; i++) {
                        CompleteHubCredits[i] = IOExtension.ReadBlitzString(ins);
                        CompleteHubCreditsColor[i] = ins.ReadInt32();
                    }


                }
            }
            else {
                Blitz3D.Print(("Custom Hub Data file not found."));
                Blitz3D.Delay(2000);
                Blitz3D.End();
            }

            // The override file is optional, and its list is loaded only when its leading integer
            // is 0.
            if (System.IO.File.Exists(GlobalDefines.CompleteCustomHubsDirectory + "/" + GlobalDefines.CompleteCustomHubName + ("/Data/dataoveride.dat"))) {
                using (var ins = new BinaryReader(File.OpenRead(GlobalDefines.CompleteCustomHubsDirectory + "/" + GlobalDefines.CompleteCustomHubName + ("/Data/dataoveride.dat")))) {
                    if (ins.ReadInt32() == 0) {
                        GlobalDefines.CompleteCustomHubOverideDataCount = ins.ReadInt32();
                        for (int i = 0; i < GlobalDefines.CompleteCustomHubOverideDataCount; i++) {
                            GlobalDefines.CompleteCustomHubOverideData[i] = IOExtension.ReadBlitzString(ins);
                        }
                    }
                }

            }

            // Saves the stock credit lines at 53 to 65, then writes the hub credits from table
            // index 10 onward, with twelve saved lines placed at the hub's chosen position.
            if (CompleteHubCreditsSize > 0) {
                int ExtraCreditSpaces = 12;
                int i;
                var savedCreditText = new string[13];
                var savedCreditColour = new int[13];

                for (i = 0; i <= ExtraCreditSpaces; i++) {
                    savedCreditText[i] = MenuDefine.CreditText[53 + i];
                    savedCreditColour[i] = MenuDefine.CreditColour[53 + i];
                }

                int inserted = 0;

                // Runs twelve steps past the hub credits so the shifted range is covered. Steps
                // past CompleteHubCreditsSize write empty text and colour 0.
                for (i = 0; i <= CompleteHubCreditsSize + ExtraCreditSpaces; i++) {
                    if (CompleteHubCreditsPos == i) {
                        inserted = 1;
                        for (int k = 0; k < ExtraCreditSpaces; k++) {
                            MenuDefine.CreditText[i + k + 10] = savedCreditText[k];
                            MenuDefine.CreditColour[i + k + 10] = savedCreditColour[k];
                        }
                    }

                    Blitz3D.DebugLog((i).ToString() + (i + ExtraCreditSpaces * inserted + 10).ToString());
                    // The hub array is 1-based, hence i+1.
                    MenuDefine.CreditText[i + ExtraCreditSpaces * inserted + 10] = i < CompleteHubCreditsSize ? CompleteHubCredits[i + 1] : ("");
                    MenuDefine.CreditColour[i + ExtraCreditSpaces * inserted + 10] = i < CompleteHubCreditsSize ? CompleteHubCreditsColor[i + 1] : 0;
                }
                // After the loop i equals CompleteHubCreditsSize+13, so this blanks eleven more
                // entries starting at that value plus 10.
                for (int k = i; k <= i + 10; k++) {
                    MenuDefine.CreditText[k + 10] = ("");
                }
            }
        }

    }
}
