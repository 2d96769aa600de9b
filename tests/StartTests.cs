/*
 * Covers starting and ending a run: quitting through the window, loading settings, dispatching
 * input events, fullscreen letterboxing, and the desktop report written when startup fails. Some
 * tests go through Game.Main as the program does, not through TestGame. Those tests delete the
 * settings file first, so defaults apply. Events are injected through SDL_PushEvent and reach the
 * game on its next poll. The libc setenv and unsetenv calls change the process environment, which
 * SDL reads when it starts.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Impeller;
using Xunit;

public class StartTests
{
    [DllImport("libc")]
    private static extern int unsetenv(string name);

    [DllImport("libc")]
    private static extern int setenv(string name, string value, int overwrite);

    [Fact]
    public void ClosingTheWindowEndsTheRunWithTrueAndLogsItsStartAndEnd()
    {
        // Game.Main reads the shared settings file, so a file left by an earlier test is removed
        // to start from defaults.
        File.Delete(GameHost.SettingsPath);
        Thread closer = new Thread(() =>
        {
            // The close event is sent only once the host is running, after a pause of half a
            // second, so that it reaches the game loop rather than being lost during startup.
            while (!GameHost.IsInitialized()) { Thread.Sleep(10); }
            Thread.Sleep(500);
            // What SDL sends when the window manager closes the window.
            Sdl.Event quit = new Sdl.Event { Type = Sdl.EventType.Quit };
            TestGame.SDL_PushEvent(ref quit);
        });
        closer.Start();

        // Main maps a true result from Run to exit code 0.
        Assert.Equal(0, Game.Main());
        closer.Join();
        Assert.False(GameHost.IsInitialized());
        string[] log = File.ReadAllLines(Path.Combine(GameHost.GetLogDirectory(), "log.txt"));
        // The run leaves two fixed entries at the end of the log, and the last line holds nothing
        // else.
        Assert.StartsWith("-100650943", log[log.Length - 2]);
        Assert.Equal("-100647168", log[log.Length - 1]);
    }

    [Fact]
    public void SettingsComeFromTheFileElseTheDefaults()
    {
        // A separate file name, so that loading here leaves the game's own settings file
        // untouched.
        string path = Path.Combine(GameHost.GetDataDirectory(), "settings-test");
        File.Delete(path);
        // A missing file gives the default values listed in the next assert.
        GameConfig defaults = GameConfig.Load(path);
        Assert.Equal((1280, 720), (defaults.Resolution.X, defaults.Resolution.Y));
        Assert.Equal((false, true, true, false, 1f, 0, ""), (defaults.Fullscreen, defaults.KeepAspect, defaults.DesktopFullscreen, defaults.CompatibilityMode, defaults.Volume, defaults.ShaderQuality, defaults.DebugOptions));

        // The file sets only some elements, and the assert shows that KeepAspect keeps its default
        // of true.
        File.WriteAllText(path, "<GameConfig><Resolution><X>800</X><Y>600</Y></Resolution><Fullscreen>true</Fullscreen><Volume>0.25</Volume></GameConfig>");
        GameConfig config = GameConfig.Load(path);
        Assert.Equal((800, 600, true, 0.25f, true), (config.Resolution.X, config.Resolution.Y, config.Fullscreen, config.Volume, config.KeepAspect));
    }

    private static unsafe void PushInput()
    {
        // One event of each kind the game handles, in the order the handlers are expected to be
        // noted in Calls.
        Sdl.Event[] events = new Sdl.Event[7];
        events[0].Type = Sdl.EventType.MouseButtonDown;
        events[0].Button.Button = 1;
        events[1].Type = Sdl.EventType.MouseButtonUp;
        events[1].Button.Button = 1;
        events[2].Type = Sdl.EventType.MouseWheel;
        events[2].Wheel.Y = 1;
        events[3].Motion = new Sdl.MotionEvent { X = 100, Y = 50, XRel = 3, YRel = 4 };
        events[3].Type = Sdl.EventType.MouseMotion;
        events[4].Type = Sdl.EventType.KeyDown;
        // A nonzero Repeat is reported to OnKeyDown as true, which gives "key A True".
        events[4].Key.Repeat = 1;
        events[4].Key.Keysym.Sym = 'a';
        events[5].Type = Sdl.EventType.KeyUp;
        events[5].Key.Keysym.Sym = 'a';
        events[6].Type = Sdl.EventType.TextInput;
        // The two bytes are the UTF-8 encoding of é, which the test expects back as one character.
        // The rest of the zeroed buffer ends the string.
        fixed (byte* text = &events[6].Text.Bytes.First)
        {
            text[0] = 0xC3;
            text[1] = 0xA9;
        }
        for (int i = 0; i < events.Length; i++) { TestGame.SDL_PushEvent(ref events[i]); }
    }

    [Fact]
    public void EventsReachTheHandlersAndTheIntroSkipsClicksKeysAndText()
    {
        TestGame game = TestGame.With();
        // Outro pushes the input during the intro's last part, which then runs once more while
        // skipping clicks, keys and text.
        game.Outro = PushInput;
        game.EachFrame = frame =>
        {
            if (frame == 1)
            {
                // Only the wheel and the motion got through the intro. The key is still up and no
                // button is recorded.
                Assert.Equal(new[] { "wheel Up", "move 3,4" }, game.Calls);
                Assert.Equal(KeyState.Up, game.Keyboard.Keys[Keys.A]);
                Assert.Empty(game.Camera.Buttons);
                game.Calls.Clear();
                // After the intro, the same seven events are sent again, and this time every
                // handler sees its event.
                PushInput();
            }
        };

        Assert.True(game.Run());
        Assert.Equal(new[] { "down Left", "up Left", "wheel Up", "move 3,4", "key A True", "keyup A", "text é" }, game.Calls);
        // A press followed by a release leaves the left button Released.
        Assert.Equal(ButtonState.Released, game.Camera.Buttons[PointerEvent.Left]);
        // The camera takes the absolute position of the motion event, not its 3,4 change.
        Assert.Equal((100, 50), (game.Camera.MousePosition.X, game.Camera.MousePosition.Y));
    }

    [Fact]
    public void FullscreenKeepsTheAspectWithALetterboxAndScalesThePointer()
    {
        TestGame game = TestGame.With("<Fullscreen>true</Fullscreen>");
        int[] viewport = new int[4];
        game.EachFrame = frame =>
        {
            // Each frame reads the GL viewport as x, y, width and height.
            Gl.GetIntegerv(0x0BA2, viewport);
            Sdl.Event motion = new Sdl.Event { Type = Sdl.EventType.MouseMotion };
            // 640, 512 is the centre of the 1280 x 1024 screen.
            motion.Motion.X = 640;
            motion.Motion.Y = 512;
            TestGame.SDL_PushEvent(ref motion);
        };

        Assert.True(game.Run());
        // The 1280 x 1024 screen of the test display holds 1280 x 720 with 152 rows above and below.
        Assert.Equal(new[] { 0, 152, 1280, 720 }, viewport);
        // The letterbox offset is removed from the pointer: 512 - 152 = 360 for y. At a scale of
        // 1, x stays at 640.
        Assert.Equal((640, 360), (game.Camera.MousePosition.X, game.Camera.MousePosition.Y));
    }

    [Fact]
    public void WithNoDisplayTheErrorIsWrittenAsADesktopReport()
    {
        File.Delete(GameHost.SettingsPath);
        // Kept so the finally block can put the display back for the tests after this one.
        string display = Environment.GetEnvironmentVariable("DISPLAY");
        // With no display SDL would fall back to drawing offscreen; only the X11 driver is asked for here.
        unsetenv("DISPLAY");
        // Forces the X11 driver, so that SDL fails without a display instead of starting with
        // another driver.
        setenv("SDL_VIDEODRIVER", "x11", 1);
        int exitCode;
        try { exitCode = Game.Main(); }
        finally
        {
            setenv("DISPLAY", display, 1);
            unsetenv("SDL_VIDEODRIVER");
        }

        Assert.NotEqual(0, exitCode);
        string desktop = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
        // The module initializer gave HOME an empty Desktop, so the report must be its only file.
        string report = Directory.GetFiles(desktop).Single();
        Assert.Contains(typeof(GameException).FullName + ": -100647300", File.ReadAllText(report));
        // Removed so that a later run of this test again finds a single file.
        File.Delete(report);
    }
}
