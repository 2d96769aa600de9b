namespace Impeller
{
    /// <summary>
    /// A GL texture and its size in pixels.
    /// </summary>
    internal sealed class Texture
    {
        public readonly uint Id;
        public readonly Vector2i Size;

        /// <summary>
        /// An RGBA texture of the given size, empty or filled from pixels (RGBA, top row first).
        /// </summary>
        public Texture(Vector2i size, byte[] pixels = null)
        {
            Size = size;
            Gl.GenTextures(1, out Id);
            Gl.BindTexture(Gl.Texture2D, Id);
            // GL_TEXTURE_MIN_FILTER and GL_TEXTURE_MAG_FILTER to GL_NEAREST: pixels are drawn one to one.
            Gl.TexParameteri(Gl.Texture2D, 0x2801, 0x2600);
            Gl.TexParameteri(Gl.Texture2D, 0x2800, 0x2600);
            // GL_RGBA8 from GL_RGBA, GL_UNSIGNED_BYTE.
            Gl.TexImage2D(Gl.Texture2D, 0, 0x8058, size.X, size.Y, 0, 0x1908, 0x1401, pixels);
        }
    }
}
