/*
 * Declares the SDL 2 functions, constants and event layouts the game uses, each bound by name from
 * one shared library. Event and its member structs follow SDL's memory layout through explicit
 * offsets. PollEvent fills an Event, and the caller reads only the member that Type names. Several
 * method names differ from their SDL functions, so each import's EntryPoint is what counts.
 */
using System;
using System.Runtime.InteropServices;

namespace Impeller
{
    /// <summary>
    /// The calls into SDL 2 that the game makes. The window is an OpenGL one, and its "surface" is its GL
    /// context.
    /// </summary>
    internal static class Sdl
    {
        private const string Lib = "libSDL2-2.0.so.0";
        /// <summary>
        /// A ushort audio format value, the type that AudioDevice.Open takes for its format.
        /// </summary>
        public const ushort AudioS16Sys = 0x8010;

        /// <summary>
        /// Marked as flags so values combine with |; FULLSCREEN_DESKTOP's value includes the
        /// FULLSCREEN bit, so a test for 0x1 matches both.
        /// </summary>
        [Flags]
        public enum WindowFlags : uint
        {
            SDL_WINDOW_FULLSCREEN = 0x1,
            SDL_WINDOW_OPENGL = 0x2,
            SDL_WINDOW_FULLSCREEN_DESKTOP = 0x1001
        }

        /// <summary>
        /// Values of SDL_EventType; any other type still arrives as an unnamed number of this enum.
        /// </summary>
        public enum EventType : uint
        {
            Quit = 0x100,
            WindowEvent = 0x200,
            KeyDown = 0x300,
            KeyUp = 0x301,
            TextInput = 0x303,
            MouseMotion = 0x400,
            MouseButtonDown = 0x401,
            MouseButtonUp = 0x402,
            MouseWheel = 0x403
        }

        /// <summary>
        /// One byte, the width of SDL's window event id field.
        /// </summary>
        public enum WindowEventId : byte
        {
            Enter = 10,
            Leave = 11,
            FocusGained = 12,
            FocusLost = 13
        }

        /// <summary>
        /// Sequential, so the fields follow SDL_DisplayMode's order; the pointer makes the struct's
        /// size follow the platform.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct DisplayMode
        {
            public uint Format;
            public int Width;
            public int Height;
            public int RefreshRate;
            public IntPtr DriverData;
        }

        /// <summary>
        /// SDL_Event: a 56-byte union; each member is laid over the whole event at SDL's offsets.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Size = 56)]
        public struct Event
        {
            /// <summary>
            /// Reading Type first tells which member below holds valid data.
            /// </summary>
            [FieldOffset(0)] public EventType Type;
            /// <summary>
            /// Every view starts at 0 and so covers the shared header, which is why their field
            /// offsets count from the start of the event.
            /// </summary>
            [FieldOffset(0)] public ButtonEvent Button;
            [FieldOffset(0)] public WheelEvent Wheel;
            [FieldOffset(0)] public MotionEvent Motion;
            [FieldOffset(0)] public KeyEvent Key;
            [FieldOffset(0)] public TextEvent Text;
            [FieldOffset(0)] public WindowEvent Window;
        }

        [StructLayout(LayoutKind.Explicit)]
        public struct ButtonEvent { [FieldOffset(16)] public byte Button; }

        /// <summary>
        /// Y is the vertical scroll amount.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        public struct WheelEvent { [FieldOffset(20)] public int Y; }

        [StructLayout(LayoutKind.Explicit)]
        public struct MotionEvent
        {
            /// <summary>
            /// Pointer position in window pixels.
            /// </summary>
            [FieldOffset(20)] public int X;
            [FieldOffset(24)] public int Y;
            /// <summary>
            /// Movement since the previous motion event.
            /// </summary>
            [FieldOffset(28)] public int XRel;
            [FieldOffset(32)] public int YRel;
        }

        [StructLayout(LayoutKind.Explicit)]
        public struct KeyEvent
        {
            /// <summary>
            /// Nonzero when the event comes from key repeat.
            /// </summary>
            [FieldOffset(13)] public byte Repeat;
            /// <summary>
            /// The keysym begins at byte 16, so its Sym lies at byte 20 of the event.
            /// </summary>
            [FieldOffset(16)] public Keysym Keysym;
        }

        [StructLayout(LayoutKind.Explicit)]
        public struct Keysym { [FieldOffset(4)] public int Sym; }

        /// <summary>
        /// The text starts at byte 12 and runs for TextBytes' 32 bytes, ending at byte 44 of the
        /// 56.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        public struct TextEvent { [FieldOffset(12)] public TextBytes Bytes; }

        /// <summary>
        /// The 32 bytes of zero-terminated UTF-8 text; First is the first of them.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size = 32)]
        public struct TextBytes { public byte First; }

        /// <summary>
        /// Only the window event id is mapped; the other window fields are not.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        public struct WindowEvent { [FieldOffset(12)] public WindowEventId Event; }

        /// <summary>
        /// Returns 0 on success and a negative code on failure.
        /// </summary>
        [DllImport(Lib, EntryPoint = "SDL_Init")]
        public static extern int Init(uint flags);

        [DllImport(Lib, EntryPoint = "SDL_Quit")]
        public static extern void Quit();

        [DllImport(Lib, EntryPoint = "SDL_SetHint")]
        public static extern int SetHint(string name, string value);

        /// <summary>
        /// Milliseconds since SDL was initialised, as an unsigned 32-bit count.
        /// </summary>
        [DllImport(Lib, EntryPoint = "SDL_GetTicks")]
        public static extern uint GetTicks();

        [DllImport(Lib, EntryPoint = "SDL_GetNumDisplayModes")]
        public static extern int GetNumDisplayModes(int displayIndex);

        /// <summary>
        /// modeIndex runs from 0 up to, but not including, GetNumDisplayModes for that display.
        /// </summary>
        [DllImport(Lib, EntryPoint = "SDL_GetDisplayMode")]
        public static extern int GetDisplayMode(int displayIndex, int modeIndex, out DisplayMode mode);

        [DllImport(Lib, EntryPoint = "SDL_GetCurrentDisplayMode")]
        public static extern int GetCurrentDisplayMode(int displayIndex, out DisplayMode mode);

        /// <summary>
        /// Returns IntPtr.Zero when the window cannot be made.
        /// </summary>
        [DllImport(Lib, EntryPoint = "SDL_CreateWindow")]
        public static extern IntPtr CreateWindow(string title, int x, int y, int w, int h, WindowFlags flags);

        [DllImport(Lib, EntryPoint = "SDL_DestroyWindow")]
        public static extern void DestroyWindow(IntPtr window);

        [DllImport(Lib, EntryPoint = "SDL_SetWindowSize")]
        public static extern void SetWindowSize(IntPtr window, int w, int h);

        [DllImport(Lib, EntryPoint = "SDL_SetWindowFullscreen")]
        public static extern int SetWindowFullscreen(IntPtr window, uint flags);

        [DllImport(Lib, EntryPoint = "SDL_SetWindowPosition")]
        public static extern void SetWindowPosition(IntPtr window, int x, int y);

        [DllImport(Lib, EntryPoint = "SDL_SetWindowIcon")]
        public static extern void SetWindowIcon(IntPtr window, IntPtr icon);

        /// <summary>
        /// 1 shows the cursor, 0 hides it, and -1 only queries it; the resulting state is returned.
        /// </summary>
        [DllImport(Lib, EntryPoint = "SDL_ShowCursor")]
        public static extern int ShowCursor(int toggle);

        [DllImport(Lib, EntryPoint = "SDL_RWFromFile")]
        public static extern IntPtr RWFromFile(string file, string mode);

        /// <summary>
        /// A freeSrc of 1 closes the stream once it has been read; a zero stream gives IntPtr.Zero.
        /// </summary>
        [DllImport(Lib, EntryPoint = "SDL_LoadBMP_RW")]
        public static extern IntPtr LoadBMP_RW(IntPtr src, int freeSrc);

        [DllImport(Lib, EntryPoint = "SDL_FreeSurface")]
        public static extern void FreeSurface(IntPtr surface);

        /// <summary>
        /// Returns 1 when an event was taken from the queue and 0 when the queue is empty, so
        /// callers loop until 0.
        /// </summary>
        [DllImport(Lib, EntryPoint = "SDL_PollEvent")]
        public static extern int PollEvent(out Event sdlEvent);

        /// <summary>
        /// SDL_GL_CreateContext: the window's GL context, made current.
        /// </summary>
        [DllImport(Lib, EntryPoint = "SDL_GL_CreateContext")]
        public static extern IntPtr GetWindowSurface(IntPtr window);

        /// <summary>
        /// Deletes a context made by GetWindowSurface.
        /// </summary>
        [DllImport(Lib, EntryPoint = "SDL_GL_DeleteContext")]
        public static extern void ReleaseWindowSurface(IntPtr context);

        /// <summary>
        /// Shows the finished frame of the window's GL context.
        /// </summary>
        [DllImport(Lib, EntryPoint = "SDL_GL_SwapWindow")]
        public static extern void SwapWindow(IntPtr window);

        /// <summary>
        /// Returns IntPtr.Zero for a function the context lacks, which is what Gl.Load tests for.
        /// </summary>
        [DllImport(Lib, EntryPoint = "SDL_GL_GetProcAddress")]
        public static extern IntPtr GL_GetProcAddress(string proc);
    }
}
