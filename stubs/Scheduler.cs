// Stand-in for the game's video player: no video decoder is to be had here, so a video has no frames and
// its length is 0.
using System;
using System.Diagnostics;
using System.Threading;

namespace Impeller
{
    internal static class Scheduler
    {
        /// <summary>
        /// Calls onFrame about once a frame with the seconds since playback began, until it returns true or
        /// the video's length has passed.
        /// </summary>
        public static void PlayVideo(string path, Func<double, bool> onFrame)
        {
            double length = 0.0;
            Stopwatch clock = Stopwatch.StartNew();
            double time = 0.0;
            while (!onFrame(time) && time < length)
            {
                Thread.Sleep(15);
                time = clock.Elapsed.TotalSeconds;
            }
        }
    }
}
