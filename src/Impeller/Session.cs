using System.Collections.Generic;

namespace Impeller
{
    /// <summary>
    /// The game's open session. Nothing in this program opens one, so there is none.
    /// </summary>
    internal sealed class Session
    {
        private static Session current = null;
        private static Profile profile = null;
        private readonly List<object> items = new List<object>();

        public static Session GetCurrent() { return current; }

        public static Profile GetProfile() { return profile; }

        /// <summary>
        /// The number of items the session holds.
        /// </summary>
        public int GetCount() { return items.Count; }
    }
}
