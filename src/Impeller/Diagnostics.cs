using System;

namespace Impeller
{
    /// <summary>
    /// The debug switches named in the settings' DebugOptions.
    /// </summary>
    internal static class Diagnostics
    {
        /// <summary>Checks for a GL error once a frame.</summary>
        public static bool CheckErrors;

        /// <summary>
        /// Takes a comma-separated list of switch names; an unknown name throws.
        /// </summary>
        public static void Initialize(string options)
        {
            CheckErrors = false;
            foreach (string name in options.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            {
                if (name != nameof(CheckErrors)) { throw new ArgumentException(name, nameof(options)); }
                CheckErrors = true;
            }
        }
    }
}
