/*
 * Static queries about the runtime and operating system. The OS checks come straight from
 * OperatingSystem, and IsMacBundle adds a test on the program's base directory path.
 */
using System;
using System.Runtime.InteropServices;

namespace Impeller
{
    internal static class Platform
    {
        /// <summary>
        /// Only Mono defines the Mono.Runtime type; on other runtimes GetType returns null.
        /// </summary>
        public static bool UsesMono() { return Type.GetType("Mono.Runtime") != null; }

        public static string GetVersion() { return RuntimeInformation.FrameworkDescription + " " + RuntimeInformation.OSDescription; }

        public static bool IsWindows() { return OperatingSystem.IsWindows(); }

        public static bool IsLinux() { return OperatingSystem.IsLinux(); }

        public static bool IsMacOS() { return OperatingSystem.IsMacOS(); }

        /// <summary>
        /// True when the program runs from inside a macOS application bundle.
        /// </summary>
        public static bool IsMacBundle() { return IsMacOS() && AppContext.BaseDirectory.Contains(".app/Contents/"); }
    }
}
