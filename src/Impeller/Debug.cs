namespace Impeller
{
    internal static class Debug
    {
        /// <summary>
        /// Starts a frame: the draw calls count from 0, and with CheckErrors a GL error stops the run.
        /// </summary>
        public static void Update()
        {
            GameHost.drawCalls = 0;
            if (Diagnostics.CheckErrors) { GameHost.CheckError(); }
        }
    }
}
