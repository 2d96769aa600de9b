using System.Collections.Generic;
using System.Threading;

namespace Impeller
{
    /// <summary>
    /// The threads the game runs on; GameHost registers the one that created it.
    /// </summary>
    internal static class ThreadRegistry
    {
        public static readonly LinkedList<Thread> Threads = new LinkedList<Thread>();
    }
}
