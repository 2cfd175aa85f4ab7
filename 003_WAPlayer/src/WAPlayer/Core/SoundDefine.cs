/*
 * Shared static audio state: 500-slot effect and pending-volume arrays indexed by sound number,
 * plus music settings and global volumes.
 */
using BlitzEngine;

namespace WAPlayer.Core
{
    public static class SoundDefine
    {
		// menu clicks in the sound table (Preload.GetSoundFXNames): 130 menuclick, 131 invenopen, 133 LoadGame, 136 menuclick2
		public enum GameSounds { ChoiceBack = 130, ChoicePress = 131, ChoicePress2 = 133, ChoiceMove = 136 }

		public static Channel MusicChannel;

		public static int CurrentMusic;

		public static int LevelMusicCustomVolume;

		public static int LevelMusicCustomPitch;

		public static int exa1;

		public static int exa2;

		public static BlitzEngine.Sound[] SoundFX = new BlitzEngine.Sound[500];

		/// <summary>
		/// Pending volume per effect slot: -1 after ResetSounds, and only values above 0 are played
		/// by PlayAllSounds.
		/// </summary>
		public static float[] SoundFXVolume = new float[500];

		public static float GlobalMusicVolume = 0.5f;

		/// <summary>
		/// Multiplier applied to every effect volume set in Sound.
		/// </summary>
		public static float GlobalSoundVolume = 1f;

		public static int GlobalMusicVolume2 = 3;

		public static int GlobalSoundVolume2 = 5;
    }
}
