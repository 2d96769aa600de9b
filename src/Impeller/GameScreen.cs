using System;
using System.Globalization;
using System.IO;

namespace Impeller
{
    /// <summary>
    /// A recording of the game area: each frame is written, as the next numbered image, into a new folder
    /// of its own. Images are uncompressed 32-bit TGA, rows bottom-up.
    /// </summary>
    internal sealed class GameScreen
    {
        public readonly float FrameDelta;
        private readonly string folder;
        private readonly Vector2i frameSize;
        private readonly Vector2i areaSize;
        private readonly Vector2i areaOffset;
        private int frameNumber;

        public GameScreen(string parentFolder, Vector2i frameSize, Vector2i areaSize, Vector2i areaOffset, int framesPerSecond, Texture firstFrame)
        {
            FrameDelta = 1f / framesPerSecond;
            this.frameSize = frameSize;
            this.areaSize = areaSize;
            this.areaOffset = areaOffset;
            folder = Path.Combine(parentFolder, DateTime.Now.Ticks.ToString(CultureInfo.InvariantCulture));
            Directory.CreateDirectory(folder);
            CaptureFrame(firstFrame);
        }

        public void CaptureFrame(Texture texture)
        {
            byte[] pixels = new byte[texture.Size.X * texture.Size.Y * 4];
            Gl.BindTexture(Gl.Texture2D, texture.Id);
            // GL_BGRA, GL_UNSIGNED_BYTE: TGA's byte order, its rows bottom-up as TGA keeps them.
            Gl.GetTexImage(Gl.Texture2D, 0, 0x80E1, 0x1401, pixels);
            byte[] image = new byte[18 + areaSize.X * areaSize.Y * 4];
            image[2] = 2;
            image[12] = (byte)areaSize.X;
            image[13] = (byte)(areaSize.X >> 8);
            image[14] = (byte)areaSize.Y;
            image[15] = (byte)(areaSize.Y >> 8);
            image[16] = 32;
            image[17] = 8;
            // The area's bottom row, counted from the bottom of the frame.
            int bottom = frameSize.Y - areaOffset.Y - areaSize.Y;
            for (int row = 0; row < areaSize.Y; row++)
            {
                Array.Copy(pixels, ((bottom + row) * texture.Size.X + areaOffset.X) * 4, image, 18 + row * areaSize.X * 4, areaSize.X * 4);
            }
            File.WriteAllBytes(Path.Combine(folder, frameNumber.ToString(CultureInfo.InvariantCulture) + ".tga"), image);
            frameNumber++;
        }
    }
}
