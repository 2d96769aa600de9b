using System.Diagnostics;

namespace Impeller
{
    internal static class Input
    {
        private static readonly Stopwatch frameWork = new Stopwatch();

        /// <summary>
        /// Marks the start of the frame's work.
        /// </summary>
        public static void Update()
        {
            frameWork.Restart();
        }

        /// <summary>
        /// Milliseconds since Update.
        /// </summary>
        public static double GetElapsed() { return frameWork.Elapsed.TotalMilliseconds; }
    }
}
