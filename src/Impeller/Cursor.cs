namespace Impeller
{
    /// <summary>
    /// The pointer's image, drawn by GameHost in place of the system cursor.
    /// </summary>
    internal sealed class Cursor
    {
        public readonly Texture Image;

        public Cursor(Texture image)
        {
            Image = image;
        }
    }
}
