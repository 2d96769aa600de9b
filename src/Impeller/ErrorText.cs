using System.Runtime.InteropServices;

namespace Impeller
{
    internal static class ErrorText
    {
        [DllImport("libGLU.so.1")]
        private static extern System.IntPtr gluErrorString(int error);

        /// <summary>
        /// The text of a GL error code.
        /// </summary>
        public static string Get(int code) { return Marshal.PtrToStringAnsi(gluErrorString(code)); }
    }
}
