/*
 * An integer rectangle given by corner and size; a negative size is stored as given.
 */
namespace Impeller
{
    internal struct Rect
    {
        public int X;
        public int Y;
        public int Width;
        public int Height;

        public Rect(int x, int y, int width, int height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }
    }
}
