using System;

namespace Impeller
{
    /// <summary>
    /// The game's clock for one frame: ticks since the loop began and since the last frame, in ms.
    /// </summary>
    internal struct FrameTime
    {
        public readonly int TotalTicks;
        public readonly int DeltaTicks;

        public FrameTime(int totalTicks, int deltaTicks)
        {
            TotalTicks = totalTicks;
            DeltaTicks = deltaTicks;
        }

        public TimeSpan Elapsed { get { return TimeSpan.FromMilliseconds(TotalTicks); } }
    }
}
