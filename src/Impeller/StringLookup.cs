using System.Globalization;

namespace Impeller
{
    /// <summary>
    /// The program's strings are hidden behind ids; they are not decoded here, and each id stands for its
    /// own string.
    /// </summary>
    internal static class StringLookup
    {
        public static string Get(int id) { return id.ToString(CultureInfo.InvariantCulture); }
    }
}
