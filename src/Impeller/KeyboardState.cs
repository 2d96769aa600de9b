/*
 * Records the last state set for each key; a key that was never set has no entry.
 */
using System.Collections.Generic;

namespace Impeller
{
    internal sealed class KeyboardState
    {
        internal readonly Dictionary<Keys, KeyState> Keys = new Dictionary<Keys, KeyState>();

        public void SetKey(Keys key, KeyState state)
        {
            Keys[key] = state;
        }
    }
}
