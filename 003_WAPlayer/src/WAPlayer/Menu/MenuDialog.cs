/*
 * Runs in-game conversations that are kept as per-profile dialog files. StartDialog switches the
 * game into dialog mode, calls LoadDialog to fill the shared MenuDefine tables from the player's
 * Hub or Adventure copy of a dialog, and opens the first interchange. ControlDialog is then called
 * repeatedly. It animates the backdrop, advances DialogTimer and turns mouse or key input into a
 * reply. DisplayDialog draws the text that the timer has revealed, or hands off to DisplayAskAbout
 * when CurrentInterchange is -1. A chosen reply can end the dialog through EndDialog, which writes
 * the tables back with SaveDialog so the next visit resumes from the saved StartingInterchange.
 */
using System;
using BlitzEngine;
using Sound = WAPlayer.Core.Sound;
using BlitzEngine.Enums;
using QuaveRia;
using WAPlayer.Adventures;
using WAPlayer.Core;

namespace WAPlayer.Menu
{
    /// <summary>
    /// Holds no state of its own. Every method reads and writes static fields of MenuDefine,
    /// AdventuresCore, Player and Level, so they share one global dialog at a time.
    /// </summary>
    public static class MenuDialog
    {
        /// <summary>
        /// i is the dialog number and becomes part of the file name. i2 is the interchange to open,
        /// and a negative i2 means the StartingInterchange stored in the file. full picks the
        /// initial DialogLineLength, but DisplayDialog overwrites that value with each line's real
        /// length when it draws.
        /// </summary>
        public static void StartDialog(int i, int i2, bool full)
        {
            QuaveRia.Util.Logger.Info($"Starting dialog: {i} with starting interchange {i2}");
            // Setting GameMode to DialogInterchange is what makes ControlDialog grow the backdrop
            // and accept input.
            AdventuresCore.GameMode = AdventuresCore.GameStates.DialogInterchange;
            AdventuresCore.PlayerControlMode = AdventuresCore.PlayerControlModes.Idle;
            // Clearing both dialog objects to -1 here and again in EndDialog means no object stays
            // attached from an earlier conversation.
            MenuDefine.DialogObject1 = -1;
            MenuDefine.DialogObject2 = -1;
            // Setting the move goal to the tile the player is on stops any walk that was in
            // progress, so the player stands still during the talk.
            ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].MoveXGoal = ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].TileX2;
            ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].MoveYGoal = ObjectsWOITypeDefine.GameObjects[AdventuresCore.PlayerObject].TileY2;
            MenuDefine.CurrentDialog = i;
            MenuDefine.CurrentInterchange = i2;
            // Not full gives 38 columns and full gives 30. 38 also matches the per-line stride
            // used for command positions.
            if (!full)
                MenuDefine.DialogLineLength = 38;
            else
                MenuDefine.DialogLineLength = 30;
            // This must run before the i2 check, because LoadDialog resets StartingInterchange to
            // 0 and then reads the saved value at the end of the file.
            MenuDialog.LoadDialog(i);
            if (i2 < 0)
            {
                MenuDefine.CurrentInterchange = MenuDefine.StartingInterchange;
            }
            // Sizes the backdrop for the reply count and zeroes DialogTimer, so the text types out
            // from its first letter.
            MenuDialog.StartInterchange();
            // Parks the pointer at mid-screen, 14/24 of the way down. On the 24-row grid
            // ControlDialog uses, that is row 14, the middle of the first reply band. With a
            // GfxHeight of 768 that is y = 448.
            Blitz3D.MoveMouse(Player.GfxWidth / 2, Player.GfxHeight * 14 / 24);
            Blitz3D.ShowEntity(MenuDefine.DialogBackgroundEntity);
        }
        /// <summary>
        /// Saves before leaving dialog mode, so changes made while talking persist, such as a new
        /// StartingInterchange or decremented AskAboutRepeat counts. The backdrop is not hidden
        /// here: once GameMode is no longer DialogInterchange, ControlDialog shrinks it by 2 per
        /// call and hides it at 2 or less.
        /// </summary>
        public static void EndDialog()
        {
            MenuDialog.SaveDialog(MenuDefine.CurrentDialog);
            // Camera offsets are zeroed so any zoom or shift applied during the conversation does
            // not linger in play.
            Level.CameraAddZoom = 0.0f;
            Level.CameraAddX = 0.0f; Level.CameraAddY = 0.0f; Level.CameraAddZ = 0.0f;
            AdventuresCore.GameMode = AdventuresCore.GameStates.InGame;
            MenuDefine.DialogObject1 = -1;
            MenuDefine.DialogObject2 = -1;
        }
    
        /// <summary>
        /// Loads dialog dia from the player's profile into MenuDefine. The tables are wiped first
        /// (100 interchanges, up to 7 text lines, 200 commands, 8 replies with 4 command values
        /// each, and 100 ask-about topics), so nothing from an earlier dialog survives in slots the
        /// new file does not fill.
        /// </summary>
        public static void LoadDialog(int dia)
        {
            // These are the defaults when the file has no trailing starting interchange: start at
            // 0, with one interchange.
            MenuDefine.StartingInterchange = 0;
            MenuDefine.NofInterchanges = 1;
            for (int i = 0; i < 100; i++)
            {
                MenuDefine.NofInterchangeTextLines[i] = 0;
                for (int j = 0; j <= 6; j++)
                {
                    MenuDefine.InterchangeTextLine[i, j] = "";
                }
                MenuDefine.NofTextCommands[i] = 0;
                for (int j = 0; j <= 199; j++)
                {
                    MenuDefine.DialogTextCommand[i, j] = "";
                    MenuDefine.DialogTextCommandPos[i, j] = -1;
                }
                // A reply count of 1 (not 0) is the cleared default. StartInterchange sizes the
                // backdrop from this count.
                MenuDefine.NofInterchangeReplies[i] = 1;
                for (int j = 0; j <= 7; j++)
                {
                    MenuDefine.InterchangeReplyText[i, j] = "";
                    MenuDefine.InterchangeReplyFunction[i, j] = 0;
                    MenuDefine.InterchangeReplyData[i, j] = 0;
                    MenuDefine.InterchangeReplyCommand[i, j] = 0;
                    for (int k = 0; k <= 3; k++)
                        MenuDefine.InterchangeReplyCommandData[i, j, k] = 0;
                }
            }

            MenuDefine.NofAskAbouts = 0;
            MenuDefine.AskAboutTopText = "";
            for (int i = 0; i < 100; i++)
            {
                MenuDefine.AskAboutText[i] = "";
                MenuDefine.AskAboutActive[i] = 0;
                MenuDefine.AskAboutInterchange[i] = 0;
                MenuDefine.AskAboutRepeat[i] = 0;
            }

            QuaveRia.Util.Logger.Debug($"Loading dialog: {dia}");
            // AdventureCurrentStatus 0 reads from the profile's Current/Hub folder; any other
            // value reads from Current/Adventure. SaveDialog builds the same path, so a dialog is
            // always written back to where it was read.
            using (var t = new System.IO.BinaryReader(System.IO.File.OpenRead(
                AdventuresCore.AdventureCurrentStatus == 0
                    ? GlobalDefines.GlobalDirName + "/Player Profiles/" + AdventuresCore.PlayerName + "/Current/Hub/" + dia + ".dia"
                    : GlobalDefines.GlobalDirName + "/Player Profiles/" + AdventuresCore.PlayerName + "/Current/Adventure/" + dia + ".dia"
            )))
            {
                // Skips any leading -999 markers. SaveDialog writes one before the interchange
                // count, so a saved file and a file without the marker both parse the same way.
                do
                {
                    MenuDefine.NofInterchanges = t.ReadInt32();
                } while (MenuDefine.NofInterchanges == -999);
                // Per-interchange layout, in order: line count, the lines, command count, then
                // pairs of (code string, position), reply count, then per reply its text,
                // function, data, command and four command values. SaveDialog writes exactly this
                // order, so both must change together.
                for (int i = 0; i < MenuDefine.NofInterchanges; i++)
                {
                    MenuDefine.NofInterchangeTextLines[i] = t.ReadInt32();
                    for (int j = 0; j < MenuDefine.NofInterchangeTextLines[i]; j++)
                    {
                        MenuDefine.InterchangeTextLine[i, j] = t.ReadBlitzString();
                        if (GlobalDefines.WAEpisode == Episodes.WA2)
                        {
                            if (dia == 68)
                            {
                                if ((i == 23) | (i == 25))
                                {
                                    if (j == 3)
                                    {
                                        MenuDefine.InterchangeTextLine[i, j] = AdventuresCore.MysteryNumber[0].ToString();
                                    }
                                }
                                if ((i == 28) | (i == 29))
                                {
                                    if (j == 3)
                                    {
                                        MenuDefine.InterchangeTextLine[i, j] = AdventuresCore.MysteryNumber[1].ToString();
                                    }
                                }
                                if ((i == 35) | (i == 38))
                                {
                                    if (j == 3)
                                    {
                                        MenuDefine.InterchangeTextLine[i, j] = AdventuresCore.MysteryNumber[2].ToString();
                                    }
                                    else if (j == 5)
                                    {
                                        MenuDefine.InterchangeTextLine[i, j] = AdventuresCore.MysteryNumber[3].ToString();
                                    }
                                }
                            }
                        }
                        if (GlobalDefines.WAEpisode == Episodes.WA3)
                        {
                            if (dia == 56)
                            {
                                // The flower handling applies only to the Hub copy (status 0).
                                if (AdventuresCore.AdventureCurrentStatus == 0)
                                {
                                    // Loading this dialog moves WA3BlueFlowerStatus from 0 to 1, a
                                    // side effect of reading it. The check runs for every line
                                    // read, but only the first one changes the value.
                                    if (AdventuresCore.WA3BlueFlowerStatus == 0)
                                        AdventuresCore.WA3BlueFlowerStatus = 1;
                                    if (i == 9 && j == 0)
                                    {
                                        // Rewinds FlowerText and reads it as (int, string, int)
                                        // triples. After |WA3BlueFlower| iterations, number, owner
                                        // and position hold the values of the record at that
                                        // 1-based index.
                                        MenuDefine.FlowerText.Restore();
                                        int owner1 = Math.Abs(AdventuresCore.WA3BlueFlower);
                                        int number = 0;
                                        string owner = "";
                                        int position = 0;
                                        int n1;
                                        for (n1 = 1; n1 <= owner1; n1++)
                                        {
                                            number = (int)MenuDefine.FlowerText.Read();
                                            owner = (string)MenuDefine.FlowerText.Read();
                                            position = (int)MenuDefine.FlowerText.Read();
                                        }
                                        // Builds six characters from owner's positions 2, 0, 6, 4,
                                        // 10 and 8, so owner must be at least 11 characters long.
                                        // For example, "ABCDEFGHIJK" gives "CAGEKI".
                                        owner = owner.Substring(2, 1) + owner.Substring(0, 1) + owner.Substring(6, 1) + owner.Substring(4, 1) + owner.Substring(10, 1) + owner.Substring(8, 1);
                                        MenuDefine.InterchangeTextLine[i, j] = number + " " + position + " " + owner;
                                    }
                                }
                            }
                            // For two WA3 dialogs in the Hub, each character is rotated forward 18
                            // places within the 91 codes starting at space (32 to 122). For
                            // example, 'A' (65) gives 33 + 18 = 51, then 83, which is 'S'. 'z'
                            // (122) gives 90 + 18 = 108, wraps to 17, then 49, which is '1'.
                            // SaveDialog applies the reverse rotation before writing.
                            if (dia == 159 || dia == 160)
                            {
                                if (AdventuresCore.AdventureCurrentStatus == 0)
                                {
                                    string s = MenuDefine.InterchangeTextLine[i, j];
                                    MenuDefine.InterchangeTextLine[i, j] = "";
                                    foreach (char c in s)
                                    {
                                        int b = c - 32 + 18;
                                        if (b >= 91)
                                            b = b - 91;
                                        MenuDefine.InterchangeTextLine[i, j] = MenuDefine.InterchangeTextLine[i, j] + ((char)(b + 32)).ToString();
                                    }
                                }
                            }
                        }
                    }
                    // A command's position counts characters across the interchange as line index
                    // × 38 + column. DisplayDialog triggers it when it draws the letter at that
                    // position. For example, position 40 is the third character of the second
                    // line.
                    MenuDefine.NofTextCommands[i] = t.ReadInt32();
                    for (int j = 0; j < MenuDefine.NofTextCommands[i]; j++)
                    {
                        MenuDefine.DialogTextCommand[i, j] = t.ReadBlitzString();
                        MenuDefine.DialogTextCommandPos[i, j] = t.ReadInt32();
                    }
                    MenuDefine.NofInterchangeReplies[i] = t.ReadInt32();
                    for (int j = 0; j < MenuDefine.NofInterchangeReplies[i]; j++)
                    {
                        MenuDefine.InterchangeReplyText[i, j] = t.ReadBlitzString();
                        MenuDefine.InterchangeReplyFunction[i, j] = t.ReadInt32();
                        MenuDefine.InterchangeReplyData[i, j] = t.ReadInt32();
                        MenuDefine.InterchangeReplyCommand[i, j] = t.ReadInt32();
                        for (int k = 0; k <= 3; k++)
                            MenuDefine.InterchangeReplyCommandData[i, j, k] = t.ReadInt32();
                    }
                    // Runs after the whole interchange is read, because ReplaceKeyword edits both
                    // the text lines and the reply texts. Each variant token ends in its own
                    // punctuation before the ']', so no token is a substring of another and the
                    // call order does not change the result.
                    ReplaceKeyword("[PLAYERNAME]", AdventuresCore.PlayerCharacterName, i);
                    ReplaceKeyword("[PLAYERNAME!]", AdventuresCore.PlayerCharacterName + "!", i);
                    ReplaceKeyword("[PLAYERNAME?]", AdventuresCore.PlayerCharacterName + "?", i);
                    ReplaceKeyword("[PLAYERNAME.]", AdventuresCore.PlayerCharacterName + ".", i);
                    ReplaceKeyword("[PLAYERNAME...]", AdventuresCore.PlayerCharacterName + "...", i);
                    ReplaceKeyword("[PLAYERCAPS]", AdventuresCore.PlayerCharacterName.ToUpper(), i);
                    ReplaceKeyword("[PLAYERCAPS!]", AdventuresCore.PlayerCharacterName.ToUpper() + "!", i);
                    ReplaceKeyword("[PLAYERCAPS?]", AdventuresCore.PlayerCharacterName.ToUpper() + "?", i);
                    ReplaceKeyword("[PLAYERCAPS.]", AdventuresCore.PlayerCharacterName.ToUpper() + ".", i);
                    ReplaceKeyword("[PLAYERCAPS...]", AdventuresCore.PlayerCharacterName.ToUpper() + "...", i);
                }
                // The ask-about section follows all interchanges: a count, the header text, then
                // four fields per topic, mirroring SaveDialog.
                MenuDefine.NofAskAbouts = t.ReadInt32();
                MenuDefine.AskAboutTopText = t.ReadBlitzString();
                for (int i = 0; i < MenuDefine.NofAskAbouts; i++)
                {
                    MenuDefine.AskAboutText[i] = t.ReadBlitzString();
                    MenuDefine.AskAboutActive[i] = t.ReadInt32();
                    MenuDefine.AskAboutInterchange[i] = t.ReadInt32();
                    MenuDefine.AskAboutRepeat[i] = t.ReadInt32();
                }
                // The trailing starting interchange is optional. If the file ends first, the 0 set
                // at the top stays.
                if (!t.EndOfFile())
                 MenuDefine.StartingInterchange = t.ReadInt32();
            }
        }
        /// <summary>
        /// Replaces keyword in every text line and every reply of interchange i. In text lines it
        /// also moves command positions that fall after the first occurrence on the same line by
        /// the change in length, so colour and effect codes stay on the same characters.
        /// </summary>
        public static void ReplaceKeyword(string keyword, string StringReplace, int i)
        {
            for (int j = 0; j < MenuDefine.NofInterchangeTextLines[i]; j++)
            {
                // k is the 1-based index of the first occurrence, and 0 when the keyword is
                // absent.
                int k = MenuDefine.InterchangeTextLine[i, j].IndexOf(keyword) + 1;
                if (k > 0)
                {
                    MenuDefine.InterchangeTextLine[i, j] = MenuDefine.InterchangeTextLine[i, j].Replace(keyword, StringReplace);
                    for (int q = 0; q <= MenuDefine.NofTextCommands[i]; q++)
                    {
                        // This selects commands that lie on line j (below (j + 1) × 38 - 1) and at
                        // or past the end of the replacement. For example, take "Hi [PLAYERNAME],
                        // look" with a command at position 17 (the 'l') and the name "Bob". Then k
                        // = 4 and 4 + 3 - 1 = 6 ≤ 17, so the command is moved.
                        if ((k + StringReplace.Length + (j * 38) - 1 <= MenuDefine.DialogTextCommandPos[i, q]) && (MenuDefine.DialogTextCommandPos[i, q] < (((j + 1) * 38) - 1)))
                        {
                            // Shifts by replacement length minus keyword length. In the example,
                            // 17 + 3 - 12 = 8, which is the 'l' in "Hi Bob, look".
                            int r = MenuDefine.DialogTextCommandPos[i, q] + StringReplace.Length - keyword.Length;
                            if (r > k + StringReplace.Length)
                            {
                                MenuDefine.DialogTextCommandPos[i, q] = r;
                            }
                            else
                            {
                                // If the shifted position would land inside the replacement, it is
                                // clamped to k + length - 1, the first character after the
                                // inserted text.
                                MenuDefine.DialogTextCommandPos[i, q] = k + StringReplace.Length - 1;
                            }
                        }
                    }
                }
            }
            // Reply texts have no command positions, so a plain replace is enough.
            for (int k = 0; k < MenuDefine.NofInterchangeReplies[i]; k++)
            {
                MenuDefine.InterchangeReplyText[i, k] = MenuDefine.InterchangeReplyText[i, k].Replace(keyword, StringReplace);
            }
        }

        /// <summary>
        /// Writes the dialog back in LoadDialog's layout, overwriting the file. It starts with the
        /// -999 marker and always ends with StartingInterchange, so a reloaded dialog opens where
        /// the last reply function left it.
        /// </summary>
        public static void SaveDialog(int dia)
        {
            using (var t = new System.IO.BinaryWriter(System.IO.File.Create(
                AdventuresCore.AdventureCurrentStatus == 0
                    ? GlobalDefines.GlobalDirName + "/Player Profiles/" + AdventuresCore.PlayerName + "/Current/Hub/" + dia + ".dia"
                    : GlobalDefines.GlobalDirName + "/Player Profiles/" + AdventuresCore.PlayerName + "/Current/Adventure/" + dia + ".dia"
            )))
            {
                t.Write(-999);
                t.Write(MenuDefine.NofInterchanges);
                for (int i = 0; i < MenuDefine.NofInterchanges; i++)
                {
                    t.Write(MenuDefine.NofInterchangeTextLines[i]);
                    for (int j = 0; j < MenuDefine.NofInterchangeTextLines[i]; j++)
                    {
                        // This undoes LoadDialog's forward rotation: each code moves back 18
                        // places and wraps by adding 91 when it goes below space. It rewrites the
                        // lines in MenuDefine in place, so the in-memory text stays rotated until
                        // the next LoadDialog.
                        if (GlobalDefines.WAEpisode == Episodes.WA3)
                        {
                            if (dia == 159 || dia == 160)
                            {
                                if (AdventuresCore.AdventureCurrentStatus == 0)
                                {
                                    string s = MenuDefine.InterchangeTextLine[i, j];
                                    MenuDefine.InterchangeTextLine[i, j] = "";
                                    foreach (char c in s)
                                    {
                                        int b = c - 32 - 18;
                                        if (b < 0) b = b + 91;
                                        MenuDefine.InterchangeTextLine[i, j] = MenuDefine.InterchangeTextLine[i, j] + ((char)(b + 32)).ToString();
                                    }
                                }
                            }
                        }
                        t.WriteBlitzString(MenuDefine.InterchangeTextLine[i, j]);
                    }
                    t.Write(MenuDefine.NofTextCommands[i]);
                    for (int j = 0; j < MenuDefine.NofTextCommands[i]; j++)
                    {
                        t.WriteBlitzString(MenuDefine.DialogTextCommand[i, j]);
                        t.Write(MenuDefine.DialogTextCommandPos[i, j]);
                    }
                    t.Write(MenuDefine.NofInterchangeReplies[i]);
                    for (int j = 0; j < MenuDefine.NofInterchangeReplies[i]; j++)
                    {
                        t.WriteBlitzString(MenuDefine.InterchangeReplyText[i, j]);
                        t.Write(MenuDefine.InterchangeReplyFunction[i, j]);
                        t.Write(MenuDefine.InterchangeReplyData[i, j]);
                        t.Write(MenuDefine.InterchangeReplyCommand[i, j]);
                        for (int k = 0; k <= 3; k++)
                            t.Write(MenuDefine.InterchangeReplyCommandData[i, j, k]);
                    }
                }
                t.Write(MenuDefine.NofAskAbouts);
                t.WriteBlitzString(MenuDefine.AskAboutTopText);
                for (int i = 0; i < MenuDefine.NofAskAbouts; i++)
                {
                    t.WriteBlitzString(MenuDefine.AskAboutText[i]);
                    t.Write(MenuDefine.AskAboutActive[i]);
                    t.Write(MenuDefine.AskAboutInterchange[i]);
                    t.Write(MenuDefine.AskAboutRepeat[i]);
                }
                // Written unconditionally, which is why the optional read at the end of LoadDialog
                // finds it in any file this method produced.
                t.Write(MenuDefine.StartingInterchange);
            }
        }
        /// <summary>
        /// Reshapes the first surface of the backdrop mesh. The top two vertices sit at y = 1.3,
        /// and the bottom two drop 0.16 below -0.5 for each reply after the first. For example,
        /// three replies put the bottom edge at -0.82.
        /// </summary>
        public static void StartInterchange()
        {
            Surface sf = Blitz3D.GetSurface(MenuDefine.DialogBackgroundEntity, 1);
            Blitz3D.VertexCoords(sf, 0, -2, 1.3f, 5);
            Blitz3D.VertexCoords(sf, 1, 2, 1.3f, 5);
            Blitz3D.VertexCoords(sf, 2, -2, -0.5f - ((MenuDefine.NofInterchangeReplies[MenuDefine.CurrentInterchange] - 1) * 0.16f), 5);
            Blitz3D.VertexCoords(sf, 3, 2, -0.5f - ((MenuDefine.NofInterchangeReplies[MenuDefine.CurrentInterchange] - 1) * 0.16f), 5);
            // Restarting DialogTimer restarts the typewriter reveal and the 25-tick fade-in of the
            // replies.
            MenuDefine.DialogTimer = 0;
            // While MouseGameMode is NonResponsive, ControlDialog ignores clicks and Enter. A
            // press that picked the previous reply therefore cannot also choose one here.
            Player.MouseGameMode = Player.MouseGameModes.NonResponsive;
        }
        /// <summary>
        /// Typewriter drawing: DialogTimer is the number of characters revealed across all lines,
        /// and q counts the letters drawn so far. Colour and effect reset to white and no effect at
        /// the start of each call, then change as drawing passes command positions. A command stays
        /// in force for every later letter, including those on following lines.
        /// </summary>
        public static void DisplayDialog()
        {
            MenuDefine.DialogCurrentRed = 255; MenuDefine.DialogCurrentGreen = 255; MenuDefine.DialogCurrentBlue = 255; MenuDefine.DialogCurrentEffect = 0;
            // CurrentInterchange -1 is the ask-about list state set by reply function 3.
            if (MenuDefine.CurrentInterchange == -1)
            {
                DisplayAskAbout();
                return;
            }
            // k is the fixed column width of 38 used for horizontal centring.
            int k = 38;
            int o = 0, s;
            // Fewer than 7 lines are pushed down by half the missing count. For example, 3 lines
            // give o = 4, which moves the text down 2 rows.
            if (MenuDefine.NofInterchangeTextLines[MenuDefine.CurrentInterchange] < 7)
            {
                o = 7 - MenuDefine.NofInterchangeTextLines[MenuDefine.CurrentInterchange];
            }
            int q = 0;
            for (int r = 0; r < MenuDefine.NofInterchangeTextLines[MenuDefine.CurrentInterchange]; r++)
            {
                if (q + MenuDefine.InterchangeTextLine[MenuDefine.CurrentInterchange, r].Length <= MenuDefine.DialogTimer)
                {
                    s = MenuDefine.InterchangeTextLine[MenuDefine.CurrentInterchange, r].Length;
                }
                else if (q > MenuDefine.DialogTimer)
                {
                    s = 0;
                }
                else
                {
                    s = MenuDefine.DialogTimer - q;
                }
                // Set per line so the x formula centres this line. A 20-letter line starts at 5 +
                // 1 + 9 = column 15.
                MenuDefine.DialogLineLength = MenuDefine.InterchangeTextLine[MenuDefine.CurrentInterchange, r].Length;
                for (int t = 1; t <= s; t++)
                {
                    // This uses the same r × 38 + column encoding as LoadDialog and
                    // ReplaceKeyword. The command is applied just before its letter is drawn, so
                    // that letter already takes the new colour or effect.
                    for (int u = 0; u <= MenuDefine.NofTextCommands[MenuDefine.CurrentInterchange]; u++)
                    {
                        if (t + (r * 38) - 1 == MenuDefine.DialogTextCommandPos[MenuDefine.CurrentInterchange, u])
                        {
                            switch (MenuDefine.DialogTextCommand[MenuDefine.CurrentInterchange, u])
                            {
                                case "CWHI":
                                    MenuDefine.DialogCurrentRed = 255;
                                    MenuDefine.DialogCurrentGreen = 255;
                                    MenuDefine.DialogCurrentBlue = 255;
                                    break;
                                case "CGRY":
                                    MenuDefine.DialogCurrentRed = 195;
                                    MenuDefine.DialogCurrentGreen = 195;
                                    MenuDefine.DialogCurrentBlue = 195;
                                    break;
                                case "CRED":
                                    MenuDefine.DialogCurrentRed = 255;
                                    MenuDefine.DialogCurrentGreen = 100;
                                    MenuDefine.DialogCurrentBlue = 100;
                                    break;
                                case "CORA":
                                    MenuDefine.DialogCurrentRed = 255;
                                    MenuDefine.DialogCurrentGreen = 155;
                                    MenuDefine.DialogCurrentBlue = 0;
                                    break;
                                case "CYEL":
                                    MenuDefine.DialogCurrentRed = 255;
                                    MenuDefine.DialogCurrentGreen = 255;
                                    MenuDefine.DialogCurrentBlue = 0;
                                    break;
                                case "CGRE":
                                    MenuDefine.DialogCurrentRed = 0;
                                    MenuDefine.DialogCurrentGreen = 255;
                                    MenuDefine.DialogCurrentBlue = 0;
                                    break;
                                case "CCYA":
                                    MenuDefine.DialogCurrentRed = 0;
                                    MenuDefine.DialogCurrentGreen = 255;
                                    MenuDefine.DialogCurrentBlue = 255;
                                    break;
                                case "CBLU":
                                    MenuDefine.DialogCurrentRed = 130;
                                    MenuDefine.DialogCurrentGreen = 130;
                                    MenuDefine.DialogCurrentBlue = 255;
                                    break;
                                case "CPUR":
                                    MenuDefine.DialogCurrentRed = 255;
                                    MenuDefine.DialogCurrentGreen = 100;
                                    MenuDefine.DialogCurrentBlue = 255;
                                    break;
                                case "CRAI":
                                    // Random colour is drawn again for every letter on every call,
                                    // so the text flickers.
                                    MenuDefine.DialogCurrentRed = GameMath.Rand(0, 255);
                                    MenuDefine.DialogCurrentGreen = GameMath.Rand(0, 255);
                                    MenuDefine.DialogCurrentBlue = GameMath.Rand(0, 255);
                                    break;
                                case "CBLI":
                                    // Grey level 150 ± 105 pulses between 45 and 255 with
                                    // DialogTimer.
                                    MenuDefine.DialogCurrentRed = (int)(150.0f + (105.0f * GameMath.Sin(MenuDefine.DialogTimer * 8)));
                                    MenuDefine.DialogCurrentGreen = (int)(150.0f + (105.0f * GameMath.Sin(MenuDefine.DialogTimer * 8)));
                                    MenuDefine.DialogCurrentBlue = (int)(150.0f + (105.0f * GameMath.Sin(MenuDefine.DialogTimer * 8)));
                                    break;
                                case "CWAR":
                                    // Only red pulses. Green and blue stay at 60, giving a
                                    // throbbing red.
                                    MenuDefine.DialogCurrentRed = (int)(150.0f + (105.0f * GameMath.Sin(MenuDefine.DialogTimer * 8)));
                                    MenuDefine.DialogCurrentGreen = 60;
                                    MenuDefine.DialogCurrentBlue = 60;
                                    break;
                                case "ENON":
                                    MenuDefine.DialogCurrentEffect = 0;
                                    break;
                                case "ESHI":
                                    MenuDefine.DialogCurrentEffect = 1;
                                    break;
                                case "EJIT":
                                    MenuDefine.DialogCurrentEffect = 2;
                                    break;
                                case "EWAV":
                                    MenuDefine.DialogCurrentEffect = 3;
                                    break;
                                case "EBOU":
                                    MenuDefine.DialogCurrentEffect = 4;
                                    break;
                                case "EZOO":
                                    MenuDefine.DialogCurrentEffect = 5;
                                    break;
                                case "EZSH":
                                    MenuDefine.DialogCurrentEffect = 6;
                                    break;
                                case "ECIR":
                                    MenuDefine.DialogCurrentEffect = 7;
                                    break;
                                case "EEIG":
                                    MenuDefine.DialogCurrentEffect = 8;
                                    break;
                                case "EUPD":
                                    MenuDefine.DialogCurrentEffect = 9;
                                    break;
                                case "ELER":
                                    MenuDefine.DialogCurrentEffect = 10;
                                    break;
                                case "EROT":
                                    MenuDefine.DialogCurrentEffect = 11;
                                    break;
                            }
                        }
                    }
                    // own1 scales letter size, and own2 multiplies own1 in the position terms.
                    // own3 and own4 are x and y offsets in grid cells. Where own2 = 1 / own1 the
                    // position is unchanged and only the size varies.
                    float own1 = 1, own2 = 1, own3 = 0, own4 = 0;
                    switch (MenuDefine.DialogCurrentEffect)
                    {
                        case 1:
                            own3 = GameMath.Rnd(-0.1f, 0.1f);
                            break;
                        case 2:
                            own3 = GameMath.Rnd(-0.15f, 0.15f); 
                            own4 = GameMath.Rnd(-0.1f, 0.1f);
                            break;
                        case 3:
                            // The wave uses q plus the timer, so each letter is at a different
                            // phase and the line undulates.
                            own4 = 0.2f * GameMath.Sin((q + MenuDefine.DialogTimer) * 10);
                            break;
                        case 4:
                            own1 = 1 + (0.3f * GameMath.Sin((q + MenuDefine.DialogTimer) * 10));
                            own2 = 1.0f / own1;
                            break;
                        case 5:
                            // Zoom: for the first 10 ticks after the timer passes q, size starts
                            // at 4 and moves toward 1 (4 - 3·sin), then stays at normal size.
                            if (MenuDefine.DialogTimer < q)
                                own1 = 0.00001f;
                            else if (MenuDefine.DialogTimer < q + 10)
                            {
                                own1 = 4.0f - (3.0f * GameMath.Sin((MenuDefine.DialogTimer - q) * 9));
                                own2 = 1.0f / own1;
                            }
                            break;
                        case 6:
                            if (MenuDefine.DialogTimer < q)
                                own1 = 0.00001f;
                            else if (MenuDefine.DialogTimer < q + 10)
                            {
                                own1 = 4.0f - (3.0f * GameMath.Sin((MenuDefine.DialogTimer - q) * 9));
                                own2 = 1.0f / own1;
                            }
                            // Same zoom as case 5, plus the jitter from case 2.
                            own3 = GameMath.Rnd(-0.15f, 0.15f);
                            own4 = GameMath.Rnd(-0.1f, 0.1f);
                            break;
                        case 7:
                            own3 = GameMath.Cos(MenuDefine.DialogTimer * 4);
                            own4 = GameMath.Sin(MenuDefine.DialogTimer * 4);
                            break;
                        case 8:
                            own3 = GameMath.Cos(MenuDefine.DialogTimer * 2);
                            own4 = GameMath.Sin(MenuDefine.DialogTimer * 4);
                            break;
                        case 9:
                            own4 = GameMath.Sin(MenuDefine.DialogTimer * 8);
                            break;
                        case 10:
                            own3 = GameMath.Cos(MenuDefine.DialogTimer * 8);
                            break;
                    }
                    // Column in a 50-wide grid: margin 5, plus 1 for (40 - 38) / 2, plus the
                    // centring half-gap (integer division), plus the letter's column and any x
                    // offset.
                    float x = 5.0f + ((40 - k) / 2.0f) + ((k - MenuDefine.DialogLineLength) / 2) + (t - 1) + own3;
                    // Row: base 4, plus the vertical centring offset, plus the line index and any
                    // y offset.
                    float y = 4.0f + o / 2.0f + r + own4;
                    // The glyph index counts from space, so ' ' is 0 and 'A' is 33.
                    int z = MenuDefine.InterchangeTextLine[MenuDefine.CurrentInterchange, r][t - 1] - 32;
                    if (GlobalDefines.Widescreen)
                    {
                        // Grid cells become view coordinates of 0.0396 per column right from -0.97
                        // and 0.0623 per row down from 0.7. These and the letter size are divided
                        // by CameraZoomLevel. The widescreen branch differs only in passing 1.33
                        // instead of 1 as the fourth argument.
                        Particles.AddLetter(z, (-0.97f + (x * 0.0396f) * own1 * own2) / GlobalDefines.CameraZoomLevel, (0.7f - (y * 0.0623f) * own1 * own2) / GlobalDefines.CameraZoomLevel, 1.33f, 0, 0.044f * own1 / GlobalDefines.CameraZoomLevel, 0, 0, 0, 0, 0, 0, 0, 0, 0, MenuDefine.DialogCurrentRed, MenuDefine.DialogCurrentGreen, MenuDefine.DialogCurrentBlue);
                    }
                    else
                    {
                        Particles.AddLetter(z, (-0.97f + (x * 0.0396f) * own1 * own2) / GlobalDefines.CameraZoomLevel, (0.7f - (y * 0.0623f) * own1 * own2) / GlobalDefines.CameraZoomLevel, 1, 0, 0.044f * own1 / GlobalDefines.CameraZoomLevel, 0, 0, 0, 0, 0, 0, 0, 0, 0, MenuDefine.DialogCurrentRed, MenuDefine.DialogCurrentGreen, MenuDefine.DialogCurrentBlue);
                    }
                    q++;
                }
            }
            // The "Choose Your Response:" header is skipped when the first reply is the literal
            // "(OK)".
            if (MenuDefine.InterchangeReplyText[MenuDefine.CurrentInterchange, 0] != "(OK)")
            {
                Particles.DisplayText("Choose Your Response:", 39, 25, 0.5f, 1, 255, 229, 0);
            }
            bool d = false;
            for (int r = 0; r < MenuDefine.NofInterchangeReplies[MenuDefine.CurrentInterchange]; r++)
            {
                float d2 = 1;
                // Replies grow in over the first 25 ticks: d2 goes from 0 to 1 and scales their
                // size.
                if (MenuDefine.DialogTimer < 25)
                {  
                    d2 = (MenuDefine.DialogTimer / 25.0f);
                }

                float own1;
                float own2;
                // The reply under the cursor pulses ±25% in size with LevelTimer and is drawn in
                // full yellow. Other replies use 75% green, giving (255, 191, 0).
                if (r == MenuDefine.CurrentInterchangeReply)
                {
                    d = true;
                    own1 = ((0.25f * GameMath.Sin((GlobalDefines.LevelTimer * 4) % 360)) + 1) * d2;
                    own2 = 1f;
                }
                else
                {
                    own1 = 1f * d2;
                    own2 = 0.75f;
                }
                int i;
                if (MenuDefine.InterchangeReplyText[MenuDefine.CurrentInterchange, r] != "(OK)")
                {
                    // Quoted replies are 2 characters wider for the quote marks and are centred on
                    // column 25. A 10-letter reply has i = 12 and starts at column 19. Row 13.5 +
                    // r matches the hit bands in ControlDialog.
                    i = MenuDefine.InterchangeReplyText[MenuDefine.CurrentInterchange, r].Length + 2;
                    Particles.DisplayText("\"" + MenuDefine.InterchangeReplyText[MenuDefine.CurrentInterchange, r] + "\"", 25 - (i / 2.0f), (13.5f) + r, own1, 1 / own1, 255, (int)(255 * own2), 0);
                }
                else
                {
                    i = MenuDefine.InterchangeReplyText[MenuDefine.CurrentInterchange, r].Length;
                    Particles.DisplayText(MenuDefine.InterchangeReplyText[MenuDefine.CurrentInterchange, r], 25 - (i / 2.0f), (13.5f) + r, own1, 1 / own1, 255, (int)(255 * own2), 0);
                }
            }
            // The cursor is dimmed to 0.4 while a reply is highlighted and is 0.8 otherwise.
            if (d)
            {
                Blitz3D.EntityAlpha(AdventuresCore.MouseCursor, 0.4f);
            }
            else
            {
                Blitz3D.EntityAlpha(AdventuresCore.MouseCursor, 0.8f);
            }
        }
        
        /// <summary>
        /// Builds the visible topic list in DialogTextLine. Entry 0 is the header, and entries 1
        /// onward are topics whose repeat count is nonzero and whose AskAboutActive is either an
        /// index of a true MasterAskAboutActive flag, or -2, which always shows. Other negative
        /// values hide the topic. CurrentInterchangeNofLines counts the header too, so two visible
        /// topics give 3.
        /// </summary>
        public static void StartAskAbout()
        {
            MenuDefine.DialogTextLine[0] = MenuDefine.AskAboutTopText;
            int j = 1;
            for (int i = 0; i < MenuDefine.NofAskAbouts; i++)
            {
                if (MenuDefine.AskAboutRepeat[i] != 0)
                {
                    if (MenuDefine.AskAboutActive[i] >= 0)
                    {
                        if (MenuDefine.MasterAskAboutActive[MenuDefine.AskAboutActive[i]])
                        {
                            MenuDefine.DialogTextLine[j] = MenuDefine.AskAboutText[i];
                            j++;
                        }
                    }
                    else if (MenuDefine.AskAboutActive[i] == -2)
                    {
                        MenuDefine.DialogTextLine[j] = MenuDefine.AskAboutText[i];
                        j++;
                    }
                }
            }
            MenuDefine.CurrentInterchangeNofLines = j;
            Surface sf = Blitz3D.GetSurface(MenuDefine.DialogBackgroundEntity, 1);
            // Only the bottom vertices are reset, to -0.5, so the backdrop does not depend on the
            // list's length.
            Blitz3D.VertexCoords(sf, 2, -2, -0.5f, 5);
            Blitz3D.VertexCoords(sf, 3, 2, -0.5f, 5);
            MenuDefine.DialogTimer = 0;
        }
        /// <summary>
        /// Header and topics are centred in the 50-column grid. Lists shorter than 10 entries are
        /// moved down by half the shortfall. For example, 4 entries give own1 = 6, putting the
        /// header on row 7 and the topics on rows 8.5, 9.5 and 10.5.
        /// </summary>
        public static void DisplayAskAbout()
        {
            int own1 = 0;
            if (MenuDefine.CurrentInterchangeNofLines < 10)
            {
                own1 = 10 - MenuDefine.CurrentInterchangeNofLines;
            }
            Particles.DisplayText(MenuDefine.DialogTextLine[0], (50 - MenuDefine.DialogTextLine[0].Length) / 2.0f, 4 + own1 / 2.0f, 1, 1, 255, 229, 0);
            bool d = false;
            for (int j = 1; j < MenuDefine.CurrentInterchangeNofLines; j++)
            {
                float d2 = 1;
                if (MenuDefine.DialogTimer < 25)
                {
                    d2 = (MenuDefine.DialogTimer / 25.0f);
                }

                float own2;
                float own3;
                if (j == MenuDefine.CurrentInterchangeReply)
                {
                    // Same pulse and colour scheme as the replies in DisplayDialog, with the
                    // highlight index counting from 1 because 0 is the header.
                    own2 = ((0.25f * GameMath.Sin(GlobalDefines.LevelTimer * 4 % 360)) + 1) * d2;
                    own3 = 1;
                    d = true;
                }
                else
                {
                    own2 = 1 * d2; 
                    own3 = 0.75f;
                }
                Particles.DisplayText(MenuDefine.DialogTextLine[j], (50 - MenuDefine.DialogTextLine[j].Length) / 2.0f, 4.5f + own1 / 2.0f + j, own2, 1 / own2, 255, (int)(255 * own3), 0);
            }
            if (d)
            {
                Blitz3D.EntityAlpha(AdventuresCore.MouseCursor, 0.4f);
            }
            else
            {
                Blitz3D.EntityAlpha(AdventuresCore.MouseCursor, 0.8f);
            }
        }
        /// <summary>
        /// Called repeatedly during and after a dialog. It advances the timer, drives the
        /// backdrop's grow and shrink, and handles selection. Arrow and Enter keys are
        /// edge-triggered through Player.MenuKeyDown: the flag is set on a press and cleared only
        /// once Up, Down, NumPadEnter and Return are all released, so holding a key moves or
        /// chooses once.
        /// </summary>
        public static void ControlDialog()
        {
            if (Player.MenuKeyDown)
            {
                if (!Blitz3D.KeyDown(Keys.Down))
                {
                    if (!Blitz3D.KeyDown(Keys.Up))
                    {
                        if (!Blitz3D.KeyDown(Keys.NumPadEnter))
                        {
                            if (!Blitz3D.KeyDown(Keys.Return))
                            {
                                Player.MenuKeyDown = false;
                            }
                        }
                    }
                }
            }
            // Every call advances the typewriter reveal and the fade-ins in the display methods.
            MenuDefine.DialogTimer++;
            // DialogBackgroundSize drives both the backdrop's depth (20 - 20·sin) and its alpha
            // (size / 180, so at most 0.5 at 90). DialogContrast 3 keeps the backdrop fully
            // transparent.
            Blitz3D.PositionEntity(MenuDefine.DialogBackgroundEntity, 0, 0, 20 - (20 * GameMath.Sin(MenuDefine.DialogBackgroundSize)), false);
            if (MenuDefine.DialogContrast == 3)
                Blitz3D.EntityAlpha(MenuDefine.DialogBackgroundEntity, 0);
            else
                Blitz3D.EntityAlpha(MenuDefine.DialogBackgroundEntity, MenuDefine.DialogBackgroundSize / 180.0f);
            if (AdventuresCore.GameMode == AdventuresCore.GameStates.DialogInterchange)
            {
                // While it opens, the backdrop grows 2 per call up to 90, and the early return
                // means no input is read until it is fully open.
                if (MenuDefine.DialogBackgroundSize < 90)
                {
                    MenuDefine.DialogBackgroundSize = MenuDefine.DialogBackgroundSize + 2;
                    return;
                }
            }
            else if (MenuDefine.DialogBackgroundSize > 2)
            {
                MenuDefine.DialogBackgroundSize = MenuDefine.DialogBackgroundSize - 2;
            }
            else
            {
                Blitz3D.HideEntity(MenuDefine.DialogBackgroundEntity);
            }
            if (AdventuresCore.GameMode == AdventuresCore.GameStates.DialogInterchange)
            {
                Blitz3D.HideEntity(AdventuresCore.LevelCursor);
                // The highlight is recomputed from scratch each call: -1 unless the pointer or a
                // key picks something below.
                MenuDefine.CurrentInterchangeReply = -1;
                // The pointer maps onto the same 50 × 24 grid the text uses. For example, x = 512
                // on a 1024-wide screen gives column 25.
                float d = Blitz3D.MouseX() * 50.0f / Player.GfxWidth;
                float d2 = Blitz3D.MouseY() * 24.0f / Player.GfxHeight;
                if (MenuDefine.CurrentInterchange == -1)
                {
                    int j = 0;
                    if (MenuDefine.CurrentInterchangeNofLines < 10)
                    {
                        j = 10 - (MenuDefine.CurrentInterchangeNofLines);
                    }
                    for (int i = 1; i < MenuDefine.CurrentInterchangeNofLines; i++)
                    {
                        // Topic i is hit in columns 15 to 45 and in the band between rows 5 + i +
                        // j/2 and 6 + i + j/2, where j is DisplayAskAbout's vertical offset.
                        if ((d > 15) && (d < 45) && (d2 > (5 + i + (j / 2.0f))) && (d2 < (6 + i + (j / 2.0f))))
                        {
                            MenuDefine.CurrentInterchangeReply = i;
                        }
                    }
                    if (Blitz3D.KeyDown(Keys.Up) && !Player.MenuKeyDown)
                    {
                        Player.MenuKeyDown = true;
                        // Keyboard selection wraps within 1 to NofLines - 1 and never lands on the
                        // header at 0. With nothing highlighted, either arrow picks the first
                        // topic.
                        if (MenuDefine.CurrentInterchangeReply == -1)
                        {
                            MenuDefine.CurrentInterchangeReply = 1;
                        }
                        else
                        {
                            MenuDefine.CurrentInterchangeReply--;
                            if (MenuDefine.CurrentInterchangeReply == 0)
                            {
                                MenuDefine.CurrentInterchangeReply = MenuDefine.CurrentInterchangeNofLines - 1;
                            }
                        }
                        // Moves the pointer to the centre of the chosen band, so the hover test on
                        // the next call keeps the same topic highlighted.
                        Blitz3D.MoveMouse((int)(Player.GfxWidth / 2.0f), (int)((5.5f + MenuDefine.CurrentInterchangeReply + (j / 2.0f)) * Player.GfxHeight / 24.0f));
                    }
                    if (Blitz3D.KeyDown(Keys.Down) && !Player.MenuKeyDown)
                    {
                        Player.MenuKeyDown = true;
                        if (MenuDefine.CurrentInterchangeReply == -1)
                        {
                            MenuDefine.CurrentInterchangeReply = 1;
                        }
                        else
                        {
                            MenuDefine.CurrentInterchangeReply = MenuDefine.CurrentInterchangeReply + 1;
                            if (MenuDefine.CurrentInterchangeReply == MenuDefine.CurrentInterchangeNofLines)
                            {
                                MenuDefine.CurrentInterchangeReply = 1;
                            }
                        }
                        Blitz3D.MoveMouse((int)(Player.GfxWidth / 2.0f), (int)((5.5f + MenuDefine.CurrentInterchangeReply + (j / 2.0f)) * Player.GfxHeight / 24.0f));
                    }
                    bool flag = false;
                    if ((Blitz3D.KeyDown(Keys.Return) || Blitz3D.KeyDown(Keys.NumPadEnter)) && !Player.MenuKeyDown)
                    {
                        flag = true;
                        if (MenuDefine.CurrentInterchangeReply == -1)
                        {
                            MenuDefine.CurrentInterchangeReply = 1;
                        }
                    }
                    if (Player.Mouse1 || flag)
                    {
                        // Clicks and Enter are ignored until MouseGameMode leaves NonResponsive,
                        // which StartInterchange and every reply choice set.
                        if (Player.MouseGameMode != Player.MouseGameModes.NonResponsive)
                        {
                            if (MenuDefine.CurrentInterchangeReply >= 0)
                            {
                                Player.MenuKeyDown = true;
                                // Maps the visible position back to an AskAbout slot by counting
                                // visible topics with the same filter as StartAskAbout, over slots
                                // 0 to 20. For example, if slot 0 is hidden and slots 1 and 2 are
                                // visible, choice 2 stops at j = 2.
                                int q = 0;
                                for (j = 0; j <= 20; j++)
                                {
                                    if (MenuDefine.AskAboutRepeat[j] != 0)
                                    {
                                        if (MenuDefine.AskAboutActive[j] >= 0)
                                        {
                                            if (MenuDefine.MasterAskAboutActive[MenuDefine.AskAboutActive[j]])
                                            {
                                                q = q + 1;
                                            }
                                        }
                                        else if (MenuDefine.AskAboutActive[j] == -2)
                                        {
                                            q = q + 1;
                                        }
                                    }
                                    if (q == MenuDefine.CurrentInterchangeReply)
                                    {
                                        break;
                                    }
                                }
                                // Positive repeat counts drop by one per use. At 0 the topic is
                                // filtered out of later lists. Negative counts are never changed,
                                // so those topics stay available.
                                if (MenuDefine.AskAboutRepeat[j] > 0)
                                {
                                    MenuDefine.AskAboutRepeat[j] = MenuDefine.AskAboutRepeat[j] - 1;
                                }
                                Sound.PlaySoundFXNow(136);
                                // The chosen topic jumps straight to its interchange, leaving the
                                // ask-about state.
                                MenuDefine.CurrentInterchange = MenuDefine.AskAboutInterchange[j];
                                StartInterchange();
                                return;
                            }
                        }
                    }
                }
                else
                {
                    for (int q = 0; q < MenuDefine.NofInterchangeReplies[MenuDefine.CurrentInterchange]; q++)
                    {
                        // Reply q is hit in columns 5 to 45 and rows 13.5 + q to 14.5 + q, the
                        // rows DisplayDialog draws it on.
                        if ((d > 5) && (d < 45) && (d2 > (13.5f + q)) && (d2 < (14.5f + q)))
                        {
                            MenuDefine.CurrentInterchangeReply = q;
                        }
                    }
                    if (Blitz3D.KeyDown(Keys.Up) && !Player.MenuKeyDown)
                    {
                        Player.MenuKeyDown = true;

                        // Keys wrap over 0 to reply count - 1. With nothing highlighted, either
                        // arrow picks reply 0.
                        if (MenuDefine.CurrentInterchangeReply == -1)
                        {
                            MenuDefine.CurrentInterchangeReply = 0;
                        }
                        else
                        {
                            MenuDefine.CurrentInterchangeReply--;
                            if (MenuDefine.CurrentInterchangeReply == -1)
                            {
                                MenuDefine.CurrentInterchangeReply = MenuDefine.NofInterchangeReplies[MenuDefine.CurrentInterchange] - 1;
                            }
                        }
                        // Row 14 + q is the centre of reply q's band, so the hover test confirms
                        // the keyboard choice on the next call.
                        Blitz3D.MoveMouse(Player.GfxWidth / 2, (14 + MenuDefine.CurrentInterchangeReply) * Player.GfxHeight / 24);
                    }
                    if (Blitz3D.KeyDown(Keys.Down) && !Player.MenuKeyDown)
                    {
                        Player.MenuKeyDown = true;
                        if (MenuDefine.CurrentInterchangeReply == -1)
                        {
                            MenuDefine.CurrentInterchangeReply = 0;
                        }
                        else
                        {
                            MenuDefine.CurrentInterchangeReply = MenuDefine.CurrentInterchangeReply + 1;
                            if (MenuDefine.CurrentInterchangeReply == MenuDefine.NofInterchangeReplies[MenuDefine.CurrentInterchange])
                            {
                                MenuDefine.CurrentInterchangeReply = 0;
                            }
                        }
                        Blitz3D.MoveMouse(Player.GfxWidth / 2, (14 + MenuDefine.CurrentInterchangeReply) * Player.GfxHeight / 24);
                    }
                    bool flag = false;
                    if ((Blitz3D.KeyDown(Keys.Return) || Blitz3D.KeyDown(Keys.NumPadEnter)) && !Player.MenuKeyDown)
                    {
                        flag = true;
                        if (MenuDefine.CurrentInterchangeReply == -1)
                        {
                            MenuDefine.CurrentInterchangeReply = 0;
                        }
                    }
                    if (Player.Mouse1 || flag)
                    {
                        if (Player.MouseGameMode != Player.MouseGameModes.NonResponsive)
                        {
                            if (MenuDefine.CurrentInterchangeReply >= 0)
                            {
                                Player.MenuKeyDown = true;
                                // The reply's command and its four values run first, whatever the
                                // reply function does afterwards.
                                Commands.ActivateCommand(MenuDefine.InterchangeReplyCommand[MenuDefine.CurrentInterchange, MenuDefine.CurrentInterchangeReply], MenuDefine.InterchangeReplyCommandData[MenuDefine.CurrentInterchange, MenuDefine.CurrentInterchangeReply, 0], MenuDefine.InterchangeReplyCommandData[MenuDefine.CurrentInterchange, MenuDefine.CurrentInterchangeReply, 1], MenuDefine.InterchangeReplyCommandData[MenuDefine.CurrentInterchange, MenuDefine.CurrentInterchangeReply, 2], MenuDefine.InterchangeReplyCommandData[MenuDefine.CurrentInterchange, MenuDefine.CurrentInterchangeReply, 3]);
                                Sound.PlaySoundFXNow(136);
                                // own1 is the reply's data value. Its meaning depends on the
                                // function code below.
                                int own1 = MenuDefine.InterchangeReplyData[MenuDefine.CurrentInterchange, MenuDefine.CurrentInterchangeReply];
                                int j;
                                // Function codes: 1 ends the dialog and, if own1 is not negative,
                                // stores it as the next starting interchange. 2 jumps to
                                // interchange own1. 3 opens the ask-about list. 4 and 5/6 branch
                                // to the next interchange on failure and the one after it on
                                // success. Any other code only runs the command.
                                switch (MenuDefine.InterchangeReplyFunction[MenuDefine.CurrentInterchange, MenuDefine.CurrentInterchangeReply])
                                {
                                    case 1:
                                        if (own1 >= 0)
                                        { 
                                            MenuDefine.StartingInterchange = own1;
                                        }
                                        MenuDialog.EndDialog();
                                        break;
                                    case 2:
                                        MenuDefine.CurrentInterchange = own1;
                                        StartInterchange();
                                        break;
                                    case 3:
                                        MenuDefine.CurrentInterchange = -1;
                                        StartAskAbout();
                                        break;
                                    case 4:
                                        // For example, with 50 coins and a price of 30, 20 coins
                                        // are left and the dialog goes to CurrentInterchange + 2.
                                        // With fewer than 30, the coins are kept and it goes to +
                                        // 1.
                                        if (AdventuresCore.PlayerCoins >= own1)
                                        {
                                            AdventuresCore.PlayerCoins -= own1;
                                            MenuDefine.CurrentInterchange = MenuDefine.CurrentInterchange + 2;
                                            StartInterchange();
                                        }
                                        else
                                        {
                                            MenuDefine.CurrentInterchange++;
                                            StartInterchange();
                                        }
                                        break;
                                    case 5:
                                    case 6:
                                        bool found = false;
                                        int q = 0;
                                        // Looks for item id own1 in all 100 inventory slots
                                        // without stopping early, so q ends on the last matching
                                        // slot.
                                        for (j = 0; j <= 99; j++)
                                        {
                                            if (AdventuresCore.InventoryID[j] == own1)
                                            {
                                                found = true;
                                                q = j;
                                            }
                                        }
                                        if (found)
                                        { 
                                        // Function 5 also removes the found item. Function 6 only
                                        // checks that it is held.
                                        if (MenuDefine.InterchangeReplyFunction[MenuDefine.CurrentInterchange, MenuDefine.CurrentInterchangeReply] == 5)
                                            {
                                                MenuIcons.RemoveItemFromInventory(q);
                                            }
                                            MenuDefine.CurrentInterchange = MenuDefine.CurrentInterchange + 2;
                                            StartInterchange();
                                        }
                                        else
                                        {
                                            MenuDefine.CurrentInterchange++;
                                            StartInterchange();
                                        }
                                        break;
                                }
                                // Setting NonResponsive makes any choice, including ending the
                                // dialog, ignore the same click or Enter on the next call.
                                Player.MouseGameMode = Player.MouseGameModes.NonResponsive;
                            }
                        }
                    }
                }
            }
        }
    }
}
