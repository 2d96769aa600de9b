namespace Impeller
{
    /// <summary>
    /// A pair of whole numbers: a position or a size in pixels. Public, as the settings file holds one.
    /// </summary>
    public struct Vector2i
    {
        public static readonly Vector2i Zero = new Vector2i(0, 0);
        public int X;
        public int Y;

        public Vector2i(int x, int y)
        {
            X = x;
            Y = y;
        }

        public static Vector2i operator -(Vector2i a, Vector2i b) { return new Vector2i(a.X - b.X, a.Y - b.Y); }

        public static Vector2i operator *(Vector2i a, Vector2i b) { return new Vector2i(a.X * b.X, a.Y * b.Y); }

        public static Vector2i operator /(Vector2i a, Vector2i b) { return new Vector2i(a.X / b.X, a.Y / b.Y); }

        public static Vector2i operator /(Vector2i a, int divisor) { return new Vector2i(a.X / divisor, a.Y / divisor); }
    }
}
