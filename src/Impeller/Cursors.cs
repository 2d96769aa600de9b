namespace Impeller
{
    internal static class Cursors
    {
        /// <summary>
        /// The BMP file as an SDL surface; IntPtr.Zero when there is no such file.
        /// </summary>
        public static System.IntPtr LoadIcon(string path)
        {
            return Sdl.LoadBMP_RW(Sdl.RWFromFile(path, "rb"), 1);
        }
    }
}
