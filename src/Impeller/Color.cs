/*
 * A colour as four float channels, red, green, blue and alpha, in the order Gl.Color4f takes them.
 */
namespace Impeller
{
    internal struct Color
    {
        public float R;
        public float G;
        public float B;
        public float A;

        public Color(float r, float g, float b, float a)
        {
            R = r;
            G = g;
            B = b;
            A = a;
        }

        /// <summary>
        /// Returns a new colour; this one keeps its own alpha.
        /// </summary>
        public Color WithAlpha(float alpha) { return new Color(R, G, B, alpha); }
    }
}
