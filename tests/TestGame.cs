using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Impeller;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A game for the tests: each frame runs EachFrame, and Draw inside the frame's drawing; it quits after
/// Frames frames. Handler calls are noted in Calls.
/// </summary>
internal sealed class TestGame : GameHost
{
    public readonly List<string> Calls = new List<string>();
    public Action<int> EachFrame = frame => { };
    public Action<FrameTime> Draw = time => { };
    public Action Outro;
    public int Frames = 3;
    private int frame;

    /// <summary>
    /// HOME is a new temporary folder with a Desktop, before GameHost's static fields run.
    /// </summary>
    [ModuleInitializer]
    internal static void UseTemporaryHome()
    {
        string home = Directory.CreateTempSubdirectory().FullName;
        Directory.CreateDirectory(Path.Combine(home, "Desktop"));
        Environment.SetEnvironmentVariable("HOME", home);
    }

    /// <summary>
    /// A game started with these settings (the inner XML of the settings file).
    /// </summary>
    public static TestGame With(string settings = "")
    {
        File.WriteAllText(SettingsPath, "<GameConfig>" + settings + "</GameConfig>");
        return new TestGame();
    }

    protected override void OnBeforeUpdate(FrameTime frameTime)
    {
        if (++frame > Frames) { Quit(); }
        else { EachFrame(frame); }
    }

    protected override void OnDraw(FrameTime frameTime) { Draw(frameTime); }

    /// <summary>
    /// With Outro set, the intro's last part runs once more after calling it, with events skipped.
    /// </summary>
    protected override bool IsOutroComplete(double elapsed)
    {
        Action outro = Outro;
        Outro = null;
        outro?.Invoke();
        return outro == null;
    }

    protected override void OnMouseDown(PointerEvent button) { Calls.Add("down " + button); }

    protected override void OnMouseUp(PointerEvent button) { Calls.Add("up " + button); }

    protected override void OnMouseWheel(FocusState direction) { Calls.Add("wheel " + direction); }

    protected override void OnMouseMove(Vector2i delta)
    {
        if (delta.X != 0 || delta.Y != 0) { Calls.Add("move " + delta.X + "," + delta.Y); }
    }

    protected override void OnKeyDown(Keys key, bool repeat) { Calls.Add("key " + key + " " + repeat); }

    protected override void OnKeyUp(Keys key) { Calls.Add("keyup " + key); }

    protected override void OnTextInput(char character) { Calls.Add("text " + character); }

    protected override void OnTransitionComplete() { Calls.Add("transition complete"); }

    public Camera Camera { get { return camera; } }

    public KeyboardState Keyboard { get { return keyboard; } }

    [DllImport("libSDL2-2.0.so.0")]
    public static extern int SDL_PushEvent(ref Sdl.Event sdlEvent);

    [DllImport("libSDL2-2.0.so.0")]
    public static extern void SDL_GetWindowSize(IntPtr window, out int width, out int height);

    [DllImport("libSDL2-2.0.so.0")]
    public static extern IntPtr SDL_GL_GetCurrentWindow();

    [DllImport("libSDL2-2.0.so.0")]
    private static extern void SDL_GetWindowPosition(IntPtr window, out int x, out int y);

    [DllImport("libX11.so.6")]
    private static extern IntPtr XOpenDisplay(IntPtr name);

    [DllImport("libX11.so.6")]
    private static extern IntPtr XDefaultRootWindow(IntPtr display);

    [DllImport("libX11.so.6")]
    private static extern IntPtr XGetImage(IntPtr display, IntPtr drawable, int x, int y, uint width, uint height, ulong planes, int format);

    [DllImport("libX11.so.6")]
    private static extern ulong XGetPixel(IntPtr image, int x, int y);

    [DllImport("libX11.so.6")]
    private static extern int XDestroyImage(IntPtr image);

    private static IntPtr display;

    /// <summary>
    /// The RGB that the screen shows at x, y from the window's top left.
    /// </summary>
    public static (int, int, int) Shown(int x, int y)
    {
        if (display == IntPtr.Zero) { display = XOpenDisplay(IntPtr.Zero); }
        SDL_GetWindowPosition(SDL_GL_GetCurrentWindow(), out int left, out int top);
        IntPtr image = XGetImage(display, XDefaultRootWindow(display), left + x, top + y, 1, 1, ulong.MaxValue, 2);
        ulong pixel = XGetPixel(image, 0, 0);
        XDestroyImage(image);
        return ((int)(pixel >> 16) & 255, (int)(pixel >> 8) & 255, (int)pixel & 255);
    }
}
