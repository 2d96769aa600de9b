/*
 * Shared opaque colours; Renderer uses White as a texture's default tint.
 */
namespace Impeller
{
    internal static class Colors
    {
        public static readonly Color White = new Color(1f, 1f, 1f, 1f);
        public static readonly Color Black = new Color(0f, 0f, 0f, 1f);
    }
}
