namespace Impeller
{
    /// <summary>
    /// A glyph image of 16 x 16 cells, one for each byte value, row by row from the top left.
    /// </summary>
    internal sealed class Font
    {
        public readonly Texture Image;
        public readonly Vector2i CellSize;

        public Font(Texture image, Vector2i cellSize)
        {
            Image = image;
            CellSize = cellSize;
        }
    }
}
