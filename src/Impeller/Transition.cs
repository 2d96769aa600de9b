using System;

namespace Impeller
{
    /// <summary>
    /// A fade through black between two scenes: progress 0 to 0.5 is the way in, 0.5 to 1 the way out.
    /// </summary>
    internal sealed class Transition
    {
        private readonly double inSeconds;
        private readonly double outSeconds;

        public Transition(double inSeconds, double outSeconds)
        {
            this.inSeconds = inSeconds;
            this.outSeconds = outSeconds;
        }

        public double GetInDuration() { return inSeconds; }

        public double GetOutDuration() { return outSeconds; }

        /// <summary>
        /// Covers the screen with black, opaque at 0.5 and clear at 0 and 1.
        /// </summary>
        public void SetProgress(double progress)
        {
            Vector2i screen = GameHost.GetInstance().Config.Resolution;
            float alpha = (float)(1.0 - Math.Abs(2.0 * progress - 1.0));
            Renderer.FromRect(new Rect(0, 0, screen.X, screen.Y), Colors.Black.WithAlpha(alpha)).Draw();
        }
    }
}
