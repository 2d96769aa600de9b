using System.Linq;

namespace Impeller
{
    internal static class Assets
    {
        public static Font DebugFont;

        /// <summary>
        /// The game's font image is not in this repository: its placeholder is a plain white glyph image
        /// of 8 x 16 cells.
        /// </summary>
        public static void Load()
        {
            Vector2i cell = new Vector2i(8, 16);
            Vector2i size = cell * new Vector2i(16, 16);
            DebugFont = new Font(new Texture(size, Enumerable.Repeat((byte)255, size.X * size.Y * 4).ToArray()), cell);
        }
    }
}
