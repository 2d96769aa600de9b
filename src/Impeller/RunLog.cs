using System;

namespace Impeller
{
    /// <summary>
    /// Notes when the run began; its text is how long the run has lasted.
    /// </summary>
    internal sealed class RunLog
    {
        private readonly DateTime start = DateTime.Now;

        public override string ToString() { return (DateTime.Now - start).ToString(); }
    }
}
