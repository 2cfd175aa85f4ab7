// Stand-in for the Blitz3D engine: sounds, music and channels. Nothing is heard; a channel plays until stopped.
namespace BlitzEngine
{
    public static partial class Blitz3D
    {
        /// <summary>
        /// The path is never read: a Sound comes back even for a missing file, where Blitz3D gives
        /// 0.
        /// </summary>
        public static Sound LoadSound(string path) => new Sound();
        public static void FreeSound(Sound sound) { }
        public static Channel PlaySound(Sound sound) => sound == null ? null : new Channel();
        public static void SoundVolume(Sound sound, float volume) { }
        public static void SoundPitch(Sound sound, float hertz) { }
        public static Channel PlayMusic(string path, float volume = 1) => new Channel();
        public static bool ChannelPlaying(Channel channel) => channel != null && channel.Playing;
        public static void ChannelVolume(Channel channel, float volume) { }
        public static void ChannelPitch(Channel channel, float hertz) { }
        public static void StopChannel(Channel channel) { if (channel != null) channel.Playing = false; }
    }
}
