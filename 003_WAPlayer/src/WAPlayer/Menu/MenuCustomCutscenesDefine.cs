/*
 * Static fields for one custom cutscene, grouped by event kind: camera, level load, light, music,
 * music fade, sound and text. Each kind has a MaxNoOf constant that sizes its arrays, a count
 * field, and cur and Next fields beside its tables. Text events add per-line strings with
 * position, size, spacing and red, green and blue values, each with Rand and V companions.
 */
namespace WAPlayer.Menu
{
    // state of a custom cutscene (<n>.cut); arrays are used from index 1
    public static class MenuCustomCutscenesDefine
    {
        /// <summary>
        /// Camera, light and text arrays are sized Max + 1, so indices 1..Max fit. The other event
        /// arrays are sized Max + 2, which also leaves index Max + 1 valid.
        /// </summary>
        public const int MaxNoOfCamEvents = 100;
        public const int MaxNoOfLoadLevelEvents = 20;
        public const int MaxNoOfLightEvents = 100;
        public const int MaxNoOfMusicEvents = 20;
        public const int MaxNoOfMusicFadeEvents = 20;
        public const int MaxNoOfSoundEvents = 100;
        public const int MaxNoOfTextEvents = 50;
        private const int MaxNoOfTextLines = 10;

        public static int CurrentCustomCutscene;

        public static int CamEvents, LevelLoadEvents, LightEvents, MusicEvents, MusicFadeEvents, SoundEvents, TextEvents;
        public static int EndEventTimer, EndType, d0, d1, d2;
        public static bool CutSceneSkipable;

        public static int[] camEventTimers = new int[MaxNoOfCamEvents + 1];
        /// <summary>
        /// 13 values per camera event, at indices 0..12.
        /// </summary>
        public static float[,] camPosRot = new float[MaxNoOfCamEvents + 1, 13];
        public static int curCamEvent, NextCamEventTimer;
        public static float po1, po2, po3, q1, q2, q3, r1, r2, r3, s1, s2, s3;

        public static int[] loadLevelEvents = new int[MaxNoOfLoadLevelEvents + 2];
        public static int[] cut_levs = new int[MaxNoOfLoadLevelEvents + 2];
        public static int curLoadLevel, NextLoadLevelEvent, cut_lev;

        public static int[] CurrentStopLightEvents = new int[MaxNoOfLightEvents + 1];
        /// <summary>
        /// 7 values per light event.
        /// </summary>
        public static float[,] CurrentLights = new float[MaxNoOfLightEvents + 1, 7];
        public static int curLightEvent, NextLightEvent;
        public static float alx1, alx2, alx3, aly1, aly2, aly3;

        public static int[] CurrentMusicEventTimer = new int[MaxNoOfMusicEvents + 2];
        public static int[] CurrentMusicNumber = new int[MaxNoOfMusicEvents + 2];
        public static int curMusicEvent, NextMusicEvent, cur_mus;

        public static int[] CurrentMusicFadeStartTime = new int[MaxNoOfMusicFadeEvents + 2];
        public static int[] CurrentMusicFadeEndTime = new int[MaxNoOfMusicFadeEvents + 2];
        /// <summary>
        /// 3 values per fade event.
        /// </summary>
        public static float[,] CurrentMusicVolume = new float[MaxNoOfMusicFadeEvents + 2, 3];
        public static int curMusicFadeEvent, NextMusicFadeEventStart, NextMusicFadeEventEnd;
        public static float mv1, mv2;

        public static int[] CurrentSoundEventTime = new int[MaxNoOfSoundEvents + 2];
        public static int[] CurrentSoundNumber = new int[MaxNoOfSoundEvents + 2];
        public static int curSoundEvent, NextSoundEvent, cur_snd;

        public static int[] CutTextTime = new int[MaxNoOfTextEvents + 1];
        public static int[] CutTextNoOfLines = new int[MaxNoOfTextEvents + 1];
        /// <summary>
        /// Indexed by [text event, line]; the colour, position, size and spacing tables below use
        /// the same two indices.
        /// </summary>
        public static string[,] CutText = new string[MaxNoOfTextEvents + 1, MaxNoOfTextLines + 1];
        public static float[,] CutTextX = new float[MaxNoOfTextEvents + 1, MaxNoOfTextLines + 1];
        public static float[,] CutTextY = new float[MaxNoOfTextEvents + 1, MaxNoOfTextLines + 1];
        public static float[,] CutTextSize = new float[MaxNoOfTextEvents + 1, MaxNoOfTextLines + 1];
        public static float[,] CutTextSpacing = new float[MaxNoOfTextEvents + 1, MaxNoOfTextLines + 1];
        public static int[,] CutSceneRed = new int[MaxNoOfTextEvents + 1, MaxNoOfTextLines + 1];
        public static int[,] CutSceneGreen = new int[MaxNoOfTextEvents + 1, MaxNoOfTextLines + 1];
        public static int[,] CutSceneBlue = new int[MaxNoOfTextEvents + 1, MaxNoOfTextLines + 1];
        /// <summary>
        /// A third index of 0..2 for each line.
        /// </summary>
        public static int[,,] CutSceneRedRand = new int[MaxNoOfTextEvents + 1, MaxNoOfTextLines + 1, 3];
        public static int[,,] CutSceneGreenRand = new int[MaxNoOfTextEvents + 1, MaxNoOfTextLines + 1, 3];
        public static int[,,] CutSceneBlueRand = new int[MaxNoOfTextEvents + 1, MaxNoOfTextLines + 1, 3];
        public static float[,] CutSceneRedV = new float[MaxNoOfTextEvents + 1, MaxNoOfTextLines + 1];
        public static float[,] CutSceneGreenV = new float[MaxNoOfTextEvents + 1, MaxNoOfTextLines + 1];
        public static float[,] CutSceneBlueV = new float[MaxNoOfTextEvents + 1, MaxNoOfTextLines + 1];
        public static int curTextEvent, NextTextEvent;
    }
}
