namespace Impeller
{
    /// <summary>
    /// One quad to draw: a texture over the area of its size from 0,0, or a rectangle filled with a colour.
    /// </summary>
    internal sealed class Renderer
    {
        private readonly Texture texture;
        private readonly Rect area;
        private Color color;

        private Renderer(Texture texture, Rect area, Color color)
        {
            this.texture = texture;
            this.area = area;
            this.color = color;
        }

        public static Renderer FromTexture(Texture texture)
        {
            return new Renderer(texture, new Rect(0, 0, texture.Size.X, texture.Size.Y), Colors.White);
        }

        public static Renderer FromRect(Rect rect, Color color) { return new Renderer(null, rect, color); }

        /// <summary>
        /// Sets the colour that the texture is multiplied by.
        /// </summary>
        public Renderer Tint(Color tint)
        {
            color = tint;
            return this;
        }

        public void Draw() { Draw(0f); }

        /// <summary>
        /// Draws the quad; the seconds are the shader time, which the fixed-function stand-in for the
        /// shaders does not use.
        /// </summary>
        public void Draw(float seconds)
        {
            SpriteBatch batch = new SpriteBatch();
            batch.Begin();
            // A render target's rows are stored bottom-up, so the source runs up from its last row.
            batch.Add(texture, new Rect(0, area.Height, area.Width, -area.Height), new Vector2i(area.X, area.Y), new Rect(0, 0, area.Width, area.Height), 0f, color);
            batch.End();
        }
    }
}
