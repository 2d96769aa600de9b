/*
 * Batches textured or coloured quads for OpenGL's fixed-function path. Begin empties the list,
 * DrawText, DrawCursor and Add append sprites, and End groups them by texture in order of each
 * texture's first use. End then emits each group as one block of quads and counts it in
 * GameHost.drawCalls. Quads of one texture keep their order, but a later quad can end up under an
 * earlier quad of another texture.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Impeller
{
    /// <summary>
    /// Collects textured quads between Begin and End, then draws them with one draw call for each texture.
    /// </summary>
    internal sealed class SpriteBatch
    {
        private readonly List<Sprite> sprites = new List<Sprite>();

        /// <summary>
        /// One quad: the source rectangle of its texture (in texels; no texture fills it with the colour),
        /// drawn over area, which is placed relative to origin and turned about it.
        /// </summary>
        private struct Sprite
        {
            public Texture Texture;
            public Rect Source;
            public Vector2i Origin;
            public Rect Area;
            public float Rotation;
            public Color Color;
        }

        public void Begin()
        {
            sprites.Clear();
        }

        public void DrawText(Font font, string text, Vector2i position, Color color, float rotation)
        {
            Vector2i cell = font.CellSize;
            for (int i = 0; i < text.Length; i++)
            {
                // Characters above 255 fall outside the 16 x 16 glyph grid, so they draw as '?'.
                int glyph = text[i] < 256 ? text[i] : '?';
                // The glyph's column is its value mod 16 and its row is its value divided by 16;
                // 'A' (65) with 8 x 16 cells takes source 8, 64.
                Rect source = new Rect(glyph % 16 * cell.X, glyph / 16 * cell.Y, cell.X, cell.Y);
                // Each glyph's area moves one cell right of position, so a rotation turns the
                // whole line about its start.
                Add(font.Image, source, position, new Rect(i * cell.X, 0, cell.X, cell.Y), rotation, color);
            }
        }

        public void DrawCursor(Cursor cursor, Vector2i position, Color color)
        {
            Vector2i size = cursor.Image.Size;
            Add(cursor.Image, new Rect(0, 0, size.X, size.Y), position, new Rect(0, 0, size.X, size.Y), 0f, color);
        }

        internal void Add(Texture texture, Rect source, Vector2i origin, Rect area, float rotation, Color color)
        {
            sprites.Add(new Sprite { Texture = texture, Source = source, Origin = origin, Area = area, Rotation = rotation, Color = color });
        }

        public void End()
        {
            // GroupBy accepts a null key, so all untextured quads share one group.
            foreach (IGrouping<Texture, Sprite> group in sprites.GroupBy(sprite => sprite.Texture))
            {
                // A null texture means a colour fill, so texturing is off for its group, and it is
                // switched back on after every group.
                if (group.Key == null) { Gl.Disable(Gl.Texture2D); }
                else { Gl.BindTexture(Gl.Texture2D, group.Key.Id); }
                Gl.Begin(Gl.Quads);
                foreach (Sprite sprite in group)
                {
                    Emit(sprite);
                }
                Gl.End();
                Gl.Enable(Gl.Texture2D);
                GameHost.drawCalls++;
            }
        }

        private static void Emit(Sprite sprite)
        {
            // Rotation is in radians, as Math.Cos takes it.
            float cos = (float)Math.Cos(sprite.Rotation);
            float sin = (float)Math.Sin(sprite.Rotation);
            Gl.Color4f(sprite.Color.R, sprite.Color.G, sprite.Color.B, sprite.Color.A);
            // Corners in order: top left, top right, bottom right, bottom left.
            for (int corner = 0; corner < 4; corner++)
            {
                // Corner 0 gives right 0 and bottom 0; corner 2 gives 1 and 1, the far corner.
                int right = corner == 1 || corner == 2 ? 1 : 0;
                int bottom = corner >= 2 ? 1 : 0;
                if (sprite.Texture != null)
                {
                    // Texel positions become 0 to 1 by dividing by the texture size; a negative
                    // Source.Height, as Renderer passes, makes v run up from the last row.
                    Gl.TexCoord2f(
                        (sprite.Source.X + right * sprite.Source.Width) / (float)sprite.Texture.Size.X,
                        (sprite.Source.Y + bottom * sprite.Source.Height) / (float)sprite.Texture.Size.Y);
                }
                float x = sprite.Area.X + right * sprite.Area.Width;
                float y = sprite.Area.Y + bottom * sprite.Area.Height;
                // The corner is turned about Origin: at rotation 0, cos is 1 and sin is 0, so an
                // area corner at 8, 16 lands at Origin plus 8, 16.
                Gl.Vertex2f(sprite.Origin.X + x * cos - y * sin, sprite.Origin.Y + x * sin + y * cos);
            }
        }
    }
}
