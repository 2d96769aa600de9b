// Stand-in for the game's shader programs, which are not in this repository: it keeps the quality that the
// settings ask for, and drawing stays fixed-function.
namespace Impeller
{
    internal static class Shaders
    {
        public static int Quality;

        public static void Configure(int quality)
        {
            Quality = quality;
        }
    }
}
