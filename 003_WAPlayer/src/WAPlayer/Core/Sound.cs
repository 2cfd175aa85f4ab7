/*
 * Sound effects are collected into a 500-slot volume table and then played together. ResetSounds
 * sets every slot to -1, PlaySoundFX raises a slot's pending volume, and PlayAllSounds plays each
 * slot whose volume is above zero. Calls should therefore go reset, then requests, then
 * PlayAllSounds. PlaySoundFXNow skips the table and plays at once.
 */
using BlitzEngine;
using System;
using QuaveRia;
using QuaveRia.Util;
using WAPlayer.Adventures;
using static BlitzEngine.Blitz3D;
using static QuaveRia.GlobalDefines;
using static WAPlayer.Core.SoundDefine;

namespace WAPlayer.Core
{
    public static class Sound
    {
		public static void ResetSounds()
		{
			for (int i = 0; i < 500; i++)
			{
				SoundDefine.SoundFXVolume[i] = -1f;
			}
		}

		public static void PlaySoundFX(int i, int x = -1, int y = -1)
		{
			// With no position given, the effect plays at full global volume.
			if (x == -1 && y == -1)
			{
				SoundDefine.SoundFXVolume[i] = 1f * SoundDefine.GlobalSoundVolume;
				return;
			}
			// Squared distance from the point to the camera, using X and the negated camera Z
			// shifted by 10.
			float distanceSquared = (float)Math.Pow((double)(x - (int)Blitz3D.EntityX(GlobalDefines.LevelCamera, false)), 2.0) + (float)Math.Pow((double)(y - (int)(-Blitz3D.EntityZ(GlobalDefines.LevelCamera, false) - 10f)), 2.0);
			if (distanceSquared < 16f)
			{
				SoundDefine.SoundFXVolume[i] = 1f * SoundDefine.GlobalSoundVolume;
				return;
			}
			// Example: distanceSquared 25 gives 1 - 16/64 = 0.75 of the global volume, and it
			// reaches zero at 73.
			float volume = (1f - (distanceSquared - 9f) / 64f) * SoundDefine.GlobalSoundVolume;
			// When several requests hit one slot, only the loudest positive one is kept.
			if (volume > 0f && volume > SoundDefine.SoundFXVolume[i])
			{
				SoundDefine.SoundFXVolume[i] = volume;
			}
		}

		public static void PlaySoundFXNow(int i)
		{
			// A null slot only logs a warning with its name from Preload.
			if (SoundDefine.SoundFX[i] == null)
			{
				Logger.Warn(new string[]
				{
					"Missing Sound: {" + i.ToString() + ", " + Preload.GetSoundFXNames()[i] + "}"
				});
				return;
			}
			Blitz3D.SoundVolume(SoundDefine.SoundFX[i], SoundDefine.GlobalSoundVolume);
			Blitz3D.PlaySound(SoundDefine.SoundFX[i]);
		}

		public static void PlayAllSounds()
		{
			for (int i = 0; i <= 499; i++)
			{
				if (SoundDefine.SoundFXVolume[i] > 0f)
				{
					Blitz3D.SoundVolume(SoundDefine.SoundFX[i], SoundDefine.SoundFXVolume[i]);
					if (i == 11)
					{
						// GemPitch cycles 0 to 8, so each play steps the pitch from 20000 up to
						// 40000.
						Blitz3D.SoundPitch(SoundDefine.SoundFX[i], (int)(20000f + AdventuresCore.GemPitch / 8f * 20000f));
						AdventuresCore.GemPitch = (AdventuresCore.GemPitch + 1) % 9;
					}
					if (i == 111) {
                        Blitz3D.SoundPitch(SoundDefine.SoundFX[i], 18000 + GameMath.Rand(0, 8000));
                    }
					Blitz3D.PlaySound(SoundDefine.SoundFX[i]);
				}
			}
		}
    }
}
