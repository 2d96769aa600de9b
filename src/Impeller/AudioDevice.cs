using System.Runtime.InteropServices;

namespace Impeller
{
    /// <summary>
    /// The audio device, opened and closed through SDL_mixer.
    /// </summary>
    internal static class AudioDevice
    {
        [DllImport("libSDL2_mixer-2.0.so.0", EntryPoint = "Mix_OpenAudio")]
        public static extern int Open(int frequency, ushort format, int channels, int chunkSize);

        [DllImport("libSDL2_mixer-2.0.so.0", EntryPoint = "Mix_CloseAudio")]
        public static extern void Close();
    }
}
