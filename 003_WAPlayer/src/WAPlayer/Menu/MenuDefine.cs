/*
 * Holds menu and dialog state as static fields in fixed-size arrays shared across the menu
 * screens. The static constructor, run before first use of any member, fills the fixed filter
 * entries of Usernames and CustomTag from index 1 and unpacks the built-in credits into CreditText
 * and CreditColour. Counters such as NofCustomTags and UsernameCount mark where user-supplied
 * entries sit in those arrays, so code that appends must raise them, as FileUnder does.
 */
using BlitzEngine;
using QuaveRia;

namespace WAPlayer.Menu
{
    public static class MenuDefine
    {
        // menu backdrop style (0..3)
        public static Episodes menuType;

        /// <summary>
        /// Backdrop entity slots; the archive screen hides 1 and 2, sways 60, turns 79 and recycles
        /// stars in 81..99.
        /// </summary>
        public static Entity[] TitleMenuEntity = new Entity[100];
        public static Texture[] TitleMenuTexture = new Texture[100];
        public static int TitleMenuPointAt;

        public static Entity DialogBackgroundEntity;
        public static Entity DialogBackgroundEntity2;
        public static int DialogBackgroundSize;
        public static int DialogContrast;
        public static int DialogTimer;
        public static int CurrentMenuNofItems;
        public static int MenuTimer;
        public static int MenuTime;

        // icon bar 0..9, rucksack cells 10..79
        public static Entity[] IconEntity = new Entity[80];
        public static int[] IconSize = new int[80];
        public static string[] IconSubText = new string[80];
        public static string[] IconHelpText = new string[80];
        public static Texture IconTextureStandard;
        public static bool UsedInventoryOnce;
        public static bool ClickOnUnwalkable;

        public static string MessageLineText1 = "";
        public static string MessageLineText2 = "";
        public static int MessageLineTimer;

        // save slots 1..9 (0 = the big preview)
        public static Entity[] SaveSlotEntity = new Entity[10];
        public static Texture[] SaveSlotTexture = new Texture[10];
        public static string[] SaveSlotDateTime = new string[10];
        public static string[] SaveSlotLevelName = new string[10];
        public static Image SaveSlotImage;
        public static Image SaveSlotImage2;
        public static int GameSlotToBeSaved;
        public static string GameNameToBeSaved = "";
        public static string AdventureTitle4Saving = "";
        public static string Profile2BDeleted = "";

        public static Entity[] MapPieceEntity = new Entity[8];
        public static Texture[] MapPieceTexture = new Texture[9];

        public static bool InCustomHub;
        public static string InCustomHubName = "";
        public static string InCustomHubNameTruncated = "";
        public static string InCustomHubIconName = "";

        // custom adventures and hubs
        public static int NofCustomLevels;
        /// <summary>
        /// Per-adventure columns sharing one index below NofCustomLevels, 5000 entries each;
        /// CustomLevelListSelected picks the row the archive screen shows.
        /// </summary>
        public static string[] CustomLevelListFileName = new string[5000];
        public static string[] CustomLevelListName = new string[5000];
        public static string[] CustomLevelListCreator = new string[5000];
        public static int[] CustomLevelListGems = new int[5000];
        public static int[] CustomLevelListGemsTotal = new int[5000];
        public static int[] CustomLevelListCoins = new int[5000];
        public static int[] CustomLevelListCoinsTotal = new int[5000];
        public static int[] CustomLevelListScore = new int[5000];
        public static int[] CustomLevelListCompleted = new int[5000];
        public static int CustomLevelListSelected = -16;
        public static int CustomLevelListStart;
        public static int CustomAdventureStart;
        public static int CustomHubStart;
        public static int PreviousListPos;
        public static int ClickOverride;
        public static bool CustomCurrentArchive;
        public static int NofCustomHubs;
        public static string[] CustomHubListFileName = new string[5000];
        public static string[] CustomHubListName = new string[5000];
        public static string[] CustomHubListSubTitle = new string[5000];

        public static string SelectedUser = "";
        public static string SelectedCustomTag = "";
        public static string CurrentCustomTag = "";
        public static int CurrentCustomTagNumber;
        public static int CustomSelectMenuType;
        public static int HasProcessedUsers;
        public static int NofSelectedUserAdventures;
        public static int[] SelectedUserAdventures = new int[5001];

        // 1..15 fixed entries, creators from UserBegin on
        public const int UserBegin = 16;
        /// <summary>
        /// Usernames and UserProgress share indices; the constructor puts the filter names at
        /// 1..14, e.g. 13 "Archives:" with progress 3, and creators follow from UserBegin.
        /// </summary>
        public static int UsernameCount = 15;
        public static string[] Usernames = new string[5016];
        public static int[] UserProgress = new int[5016];

        // 1..16 fixed entries, the user's tags (Current.tags) from CustomTagBegin on
        public const int CustomTagBegin = 17;
        /// <summary>
        /// Starting at CustomTagBegin means no user tags yet; FileUnder appends at this count and
        /// raises it, and the 1002 slots hold up to 985 user tags.
        /// </summary>
        public static int NofCustomTags = 17;
        public static string[] CustomTag = new string[1002];
        public static int[] CustomTagProgress = new int[1002];

        public static int NofNewAdventures;
        public static string[] NewAdventures = new string[5002];

        // credits: 10..52 the game's lines, 53..65 the player's (a complete hub puts its own at 10..)
        public static string[] CreditText = new string[300];
        public static int[] CreditColour = new int[300];
        /// <summary>
        /// Text and colour code pairs; each must be a string then an int, or the constructor's
        /// casts throw InvalidCastException.
        /// </summary>
        private static readonly object[] Credits =
        {
            "WONDERLAND ADVENTURES", 1, "", 0, "Custom Adventure Player", 0, "", 0,
            "Adventures, Hubs and Levels", 1, "by their Creators", 0, "", 0,
            "Thank you for playing!", 2,
        };

        // dialogs
        public static int CurrentDialog;
        public static int CurrentInterchange;
        public static int CurrentInterchangeReply;
        public static int CurrentInterchangeNofLines;
        public static int StartingInterchange;
        public static int NofInterchanges;
        public static int NofAskAbouts;
        public static int DialogLineLength;
        /// <summary>
        /// Both start at -1 rather than 0, since 0 is a valid GameObjects slot.
        /// </summary>
        public static int DialogObject1 = -1;
        public static int DialogObject2 = -1;
        public static int DialogCurrentRed;
        public static int DialogCurrentGreen;
        public static int DialogCurrentBlue;
        public static int DialogCurrentEffect;
        public static string AskAboutTopText = "";
        /// <summary>
        /// Dialog tables indexed by interchange 0..99: up to 7 text lines, 8 replies each carrying
        /// a function, data, a command and 4 command values, and up to 201 text commands with their
        /// positions.
        /// </summary>
        public static int[] NofInterchangeTextLines = new int[100];
        public static int[] NofTextCommands = new int[100];
        public static int[] NofInterchangeReplies = new int[100];
        public static string[,] InterchangeTextLine = new string[100, 7];
        public static string[,] DialogTextCommand = new string[100, 201];
        public static int[,] DialogTextCommandPos = new int[100, 201];
        public static string[,] InterchangeReplyText = new string[100, 8];
        public static int[,] InterchangeReplyFunction = new int[100, 8];
        public static int[,] InterchangeReplyData = new int[100, 8];
        public static int[,] InterchangeReplyCommand = new int[100, 8];
        public static int[,,] InterchangeReplyCommandData = new int[100, 8, 4];
        /// <summary>
        /// One hundred ask-about topics, each with its text, an active flag, a target interchange
        /// and a repeat value.
        /// </summary>
        public static string[] AskAboutText = new string[100];
        public static int[] AskAboutActive = new int[100];
        public static int[] AskAboutInterchange = new int[100];
        public static int[] AskAboutRepeat = new int[100];
        public static string[] DialogTextLine = new string[101];
        public static bool[] MasterAskAboutActive = new bool[1000];
        // (number, owner, position) triples of the WA3 flower dialog
        public static BlitzData<object> FlowerText = new BlitzData<object>();

        static MenuDefine()
        {
            // CopyTo at 1 leaves index 0 empty; e.g. Usernames[7] is "Random" and CustomTag[8] is
            // "Not Archived", with blank strings filling the gaps up to index 14.
            new[] { "All", "New", "Gold", "Completed", "Gold and Completed", "Not Completed", "Random", "", "", "", "", "", "Archives:", "Sort by Tags" }.CopyTo(Usernames, 1);
            new[] { "All", "New", "Gold", "Completed", "Gold and Completed", "Not Completed", "Random", "Not Archived", "", "", "", "", "", "Sort By Creators" }.CopyTo(CustomTag, 1);
            UserProgress[13] = 3;
            // The eight pairs land at indices 10..17; with only these lines, the last one starts
            // at y 31.4 and leaves the top after tick 648, which closes the credits.
            for (int i = 0; i < Credits.Length; i += 2)
            {
                CreditText[10 + i / 2] = (string)Credits[i];
                CreditColour[10 + i / 2] = (int)Credits[i + 1];
            }
        }
    }
}
