using System.Runtime.InteropServices;

namespace Impeller
{
    internal static class Sound
    {
        private const string Lib = "libSDL2_mixer-2.0.so.0";

        /// <summary>
        /// On until GameHost finds that the audio device did not open.
        /// </summary>
        public static bool Enabled = true;

        [DllImport(Lib)]
        private static extern int Mix_Volume(int channel, int volume);

        [DllImport(Lib)]
        private static extern int Mix_VolumeMusic(int volume);

        /// <summary>
        /// Sets the volume, from 0 to 1, of every mixer channel and of music.
        /// </summary>
        public static void SetVolume(float volume)
        {
            if (!Enabled) { return; }
            int level = (int)(volume * 128);
            Mix_Volume(-1, level);
            Mix_VolumeMusic(level);
        }
    }
}
