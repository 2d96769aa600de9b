/*
 * Runs an SDL window with OpenGL as the base of a game. The constructor loads settings; Run then
 * initializes SDL, the window, GL state and audio, plays the intro and video, and loops until a
 * stop is requested. Each frame is drawn into an off-screen render target at the configured
 * resolution, then blitted to the window and swapped, while SDL events are turned into virtual On*
 * callbacks that subclasses override. Transitions run their own blocking frame loops through
 * StepTransition. A captured GameScreen, while present, replaces the frame timing and receives
 * each finished frame.
 */
using Impeller;
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
internal unsafe abstract class GameHost : IDisposable
{
    /// <summary>
    /// Passed as both x and y to CreateWindow and SetWindowPosition so the window is centered.
    /// </summary>
    private const int WindowPosCentered = 805240832;

    private static string logDirectory;
    public GameConfig Config;
    public bool ShowStats;
    /// <summary>
    /// Set only by Quit and returned by Run, so the caller can tell an explicit quit from any other
    /// stop.
    /// </summary>
    private bool quitRequested;
    private IntPtr window;
    private IntPtr windowSurface;
    private Cursor cursor;
    /// <summary>
    /// True while the pointer has left the window or focus is lost; it hides the software cursor
    /// until motion, enter or focus-gained clears it.
    /// </summary>
    private bool cursorStale;
    protected Camera camera;
    protected KeyboardState keyboard;
    protected Vector2i windowSize;
    private long frameCount;
    /// <summary>
    /// Read once per process in Initialize, guarded by desktopResolutionKnown, so later window
    /// recreations keep the first desktop size even after a fullscreen mode change.
    /// </summary>
    private static Vector2i desktopResolution;
    /// <summary>
    /// Last constructed host; Shutdown and GetInstance go through it.
    /// </summary>
    private static GameHost instance;
    /// <summary>
    /// Accumulated game time in milliseconds; in the main loop it grows by the captured screen's
    /// frame delta instead of wall time while a screen is active.
    /// </summary>
    private int totalTicks;
    private int startTicks;
    private int currentTicks;
    private int previousTicks;
    private RenderTarget renderTarget;
    private DateTime introStart;
    private Optional<Transition> transition;

    [DllImport("user32.dll", EntryPoint = "SetProcessDPIAware")]
    private static extern bool SetProcessDPIAware();

    /// <summary>
    /// Cleared only by OnStopRequested; the intro loops, the video callback and the main loop all
    /// test it.
    /// </summary>
    private bool running = true;
    private Optional<GameScreen> screen = None.Value;
    /// <summary>
    /// Sliding window of the last 30 wall-clock frame durations in milliseconds, used for the FPS
    /// figure.
    /// </summary>
    private LinkedList<int> frameTimes = new LinkedList<int>();
    /// <summary>
    /// Time of the last rendered video frame; negative infinity makes the first video callback
    /// always render.
    /// </summary>
    private double lastVideoFrame = double.NegativeInfinity;
    /// <summary>
    /// Opacity of the black overlay on the first main-loop frames; it drops by 0.03 per frame, so
    /// the overlay is drawn on 34 frames before it goes below zero.
    /// </summary>
    private double fadeIn = 1d;

    public GameHost()
    {
        // SettingsPath's static initializer has already created the data directory by the time
        // this runs.
        LoadConfig();
        ThreadRegistry.Threads.AddLast(Thread.CurrentThread);
        camera = new Camera();
        keyboard = new KeyboardState();
        // Overwrites any earlier host, so only the most recently constructed one is reachable
        // through GetInstance and Shutdown.
        instance = this;
        if (Platform.UsesMono())
        {
            Environment.SetEnvironmentVariable(StringLookup.Get(-100650890), StringLookup.Get(-100650928));
        }
        // ShowMessage appends to the log file, so this first message also creates the log
        // directory if it is missing.
        ShowMessage(StringLookup.Get(-100650943) + Platform.GetVersion(), new object[0]);
    }

    /// <summary>
    /// Static, so a second Initialize in the same process throws until Dispose resets it.
    /// </summary>
    private static bool initialized = false;
    public static int drawCalls = 0;
    /// <summary>
    /// Layout constants in design pixels: a 256-wide sidebar on the left, a game area shifted right
    /// by the same 256, and a 1024x80 bottom bar starting at y 645.
    /// </summary>
    public static readonly Vector2i DesignResolution = new Vector2i(1280, 720);
    public static readonly Vector2i WindowedResolution = new Vector2i(1024, 640);
    public static readonly Vector2i GameAreaOffset = new Vector2i(256, 0);
    public static readonly Rect BottomBarRect = new Rect(256, 645, 1024, 80);
    public static readonly Rect SidebarRect = new Rect(0, 0, 256, 720);
    private static string dataDirectory = null;
    /// <summary>
    /// A static initializer, so GetDataDirectory runs, and may create folders, the first time the
    /// class is used.
    /// </summary>
    public static readonly string SettingsPath = Path.Combine(GetDataDirectory(), StringLookup.Get(-100650959));
    /// <summary>
    /// Also seeded from the compatibility setting in Initialize; while true, every window blit is
    /// skipped, CreateWindow avoids desktop fullscreen and does not recurse, and SetViewport uses
    /// the configured resolution directly.
    /// </summary>
    public static bool IsWindowRecreating = false;
    private static bool desktopResolutionKnown = false;

    public static bool IsInitialized() { return initialized; }

    public static string GetDataDirectory()
    {
        // Picks local application data by default, roaming application data on macOS and the user
        // profile on Linux, then creates a game folder and a data subfolder under it and caches
        // the path.
        if (string.IsNullOrEmpty(dataDirectory))
        {
            string rootPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            if (Platform.IsMacOS()) rootPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            if (Platform.IsLinux()) rootPath = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            string gameDir = Path.Combine(rootPath, StringLookup.Get(-100650976));
            if (!Directory.Exists(gameDir))
                Directory.CreateDirectory(gameDir);
            dataDirectory = Path.Combine(gameDir, StringLookup.Get(-100651005));
            if (!Directory.Exists(dataDirectory))
                Directory.CreateDirectory(dataDirectory);
        }
        return dataDirectory;
    }

    public static string GetLogDirectory()
    {
        if (string.IsNullOrEmpty(logDirectory))
        {
            logDirectory = Path.Combine(GetDataDirectory(), StringLookup.Get(-100650765));
            if (!Directory.Exists(logDirectory))
            {
                Directory.CreateDirectory(logDirectory);
                // Waits briefly after creating the folder before the first write into it.
                Thread.Sleep(100);
            }
        }
        return logDirectory;
    }

    public bool HasActiveScreen()
    {
        return screen.HasValue;
    }

    public static GameHost GetInstance() { return instance; }

    public static void Shutdown()
    {
        // Goes through the static instance, so a host must have been constructed first.
        instance.OnStopRequested();
    }

    public void CreateWindow(Vector2i screenResolution, bool fullscreen, bool keepAspect, bool desktopFullscreen)
    {
        Vector2i screenRes = Vector2i.Zero;
        Sdl.WindowFlags sdlWindowFlags = Sdl.WindowFlags.SDL_WINDOW_OPENGL;
        // Fullscreen starts from the desktop size read in Initialize; windowed mode uses the
        // requested resolution as given and leaves windowSize as it was.
        if (fullscreen)
        {
            windowSize = desktopResolution;
            // Desktop fullscreen keeps the desktop size; when recreating or in compatibility mode,
            // exclusive fullscreen is used instead.
            if (desktopFullscreen && !IsWindowRecreating)
            {
                screenRes = windowSize;
                sdlWindowFlags |= Sdl.WindowFlags.SDL_WINDOW_FULLSCREEN_DESKTOP;
                if (Platform.IsWindows())
                {
                    SetProcessDPIAware();
                }
            }
            else
            {
                sdlWindowFlags |= Sdl.WindowFlags.SDL_WINDOW_FULLSCREEN;
                // Scans display 0's modes for the same aspect ratio within 0.001 and a narrower
                // width than the current choice, so it ends at the narrowest such mode. Example:
                // desktop 1920x1080 with modes 1280x720 then 1600x900 picks 1280x720, and 1600 is
                // skipped as not narrower. With no match the desktop size stays.
                if (keepAspect)
                {
                    float userAspect = (float)windowSize.X / windowSize.Y;
                    int modeCount = Sdl.GetNumDisplayModes(0);
                    for (int i = 0; i < modeCount; i++)
                    {
                        Sdl.DisplayMode mode;
                        Sdl.GetDisplayMode(0, i, out mode);
                        if (Math.Abs((float)mode.Width / mode.Height - userAspect) < 0.001 && mode.Width < windowSize.X)
                        {
                            windowSize.X = mode.Width;
                            windowSize.Y = mode.Height;
                        }
                    }
                }
                else
                {
                    // Without keep-aspect, exclusive fullscreen uses a fixed 1024x768.
                    windowSize = new Vector2i(1024, 768);
                }
                screenRes = windowSize;
            }
        }
        else
        {
            screenRes = screenResolution;
        }

        // The first call creates the window; if that fails it retries once with the fullscreen
        // flag bit cleared, and throws if the retry also fails.
        if (window == IntPtr.Zero)
        {
            window = Sdl.CreateWindow(StringLookup.Get(-100651005), WindowPosCentered, WindowPosCentered, screenRes.X, screenRes.Y, sdlWindowFlags);
            if (window == IntPtr.Zero)
            {
                sdlWindowFlags &= ~Sdl.WindowFlags.SDL_WINDOW_FULLSCREEN;
                window = Sdl.CreateWindow(StringLookup.Get(-100651005), WindowPosCentered, WindowPosCentered, screenRes.X, screenRes.Y, sdlWindowFlags);
                if (window == IntPtr.Zero)
                {
                    throw new GameException(string.Format(
                        StringLookup.Get(-100650760),
                        screenRes.X,
                        screenRes.Y,
                        32,
                        sdlWindowFlags
                        ));
                }
            }
            windowSurface = Sdl.GetWindowSurface(window);
            // GL entry points are loaded only after the window exists.
            Gl.Load();
        }
        else
        {
            // Later calls resize and switch the mode of the existing window, set the size both
            // before and after the fullscreen change, then recenter it.
            Sdl.SetWindowSize(window, screenRes.X, screenRes.Y);
            Sdl.SetWindowFullscreen(window, (uint)sdlWindowFlags);
            Sdl.SetWindowSize(window, screenRes.X, screenRes.Y);
            Sdl.SetWindowPosition(window, WindowPosCentered, WindowPosCentered);
        }
        // If GL did not load, this turns on recreation mode and runs once more; the flag stops any
        // further recursion, and on that pass fullscreen takes the exclusive-mode branch.
        if (!Gl.IsLoaded && !IsWindowRecreating)
        {
            IsWindowRecreating = true;
            CreateWindow(screenResolution, fullscreen, keepAspect, desktopFullscreen);
        }
    }

    public void SetViewport(Vector2i screenResolution, bool fullscreen, bool keepAspect, bool desktopFullscreen)
    {
        if (fullscreen)
        {
            // Letterboxes the configured resolution inside windowSize: the relatively wider side
            // is fitted to the window, the other side is scaled, and the result is centered.
            // Example: 1280x720 in a 1280x1024 window gives a 1280x720 viewport at offset (0,152).
            if (keepAspect)
            {
                Vector2i virtRes = Vector2i.Zero;
                if (IsWindowRecreating)
                {
                    // In recreation mode the configured resolution is used unscaled, centered by
                    // the same offset calculation.
                    virtRes = screenResolution;
                }
                else if (((float)screenResolution.X / screenResolution.Y) > ((float)windowSize.X / windowSize.Y))
                {
                    virtRes.X = windowSize.X;
                    virtRes.Y = (windowSize.X * screenResolution.Y) / screenResolution.X;
                }
                else
                {
                    virtRes.Y = windowSize.Y;
                    virtRes.X = (windowSize.Y * screenResolution.X) / screenResolution.Y;
                }
                Vector2i diff = (windowSize - virtRes) / 2;
                Gl.Viewport(diff.X, diff.Y, virtRes.X, virtRes.Y);
                return;
            }
            // Fullscreen without keep-aspect stretches over the whole window.
            Gl.Viewport(0, 0, windowSize.X, windowSize.Y);
            return;
        }
        // Windowed mode covers the requested resolution from the origin.
        Gl.Viewport(0, 0, screenResolution.X, screenResolution.Y);
    }

    public void SetCursor(Cursor newCursor)
    {
        // The main loop and transitions draw the cursor with its top-left corner 32 pixels up and
        // left of the mouse position.
        cursor = newCursor;
    }

    private void RunIntro()
    {
        // All three phases measure from this start time: a loading loop until IsLoadComplete,
        // video playback driven by the PlayVideo callback, then an outro loop until
        // IsOutroComplete. Each phase renders OnUpdateProgress into the render target and blits
        // it.
        introStart = DateTime.Now;
        while (!IsLoadComplete((DateTime.Now - introStart).TotalSeconds) && running)
        {
            renderTarget.Bind();
            Gl.Clear(16384);
            OnUpdateProgress((DateTime.Now - introStart).TotalSeconds, 0.0);
            renderTarget.Unbind();
            // In recreation or compatibility mode the blit is skipped and only the flush and swap
            // run.
            if (!IsWindowRecreating)
            {
                Gl.Clear(16384);
                // The blit uses its own blend function, and the next line restores the one
                // Initialize sets.
                Gl.BlendFunc(1, 0);
                Renderer.FromTexture(renderTarget.GetTexture()).Tint(Colors.White).Draw();
                Gl.BlendFunc(770, 771);
            }
            Gl.Flush();
            Sdl.SwapWindow(window);
            // Input is dispatched while loading; the video and outro phases poll with skip set,
            // which drops clicks, key presses and text.
            PollEvents(false);
        }
        Scheduler.PlayVideo(StringLookup.Get(-100650820), new Func<double, bool>((double time) =>
        {
            PollEvents(true);
            if (!running) { return true; } // exit condition may be different from the outer loop, so handle the exiting of the interior loop here
            // Renders only when the callback time has advanced more than 0.05 since the last
            // render; calls in between just poll events.
            if (time - lastVideoFrame > 0.05)
            {
                lastVideoFrame = time;
            }
            else
            {
                return false;
            }
            renderTarget.Bind();
            Gl.Clear(16384);
            // Progress is the video time here, compared with 0.0 while loading and 1.0 in the
            // outro.
            OnUpdateProgress((DateTime.Now - introStart).TotalSeconds, time);
            renderTarget.Unbind();
            if (!IsWindowRecreating)
            {
                Gl.Clear(16384);
                Gl.BlendFunc(1, 0);
                Renderer.FromTexture(renderTarget.GetTexture()).Tint(Colors.White).Draw();
                Gl.BlendFunc(770, 771);
            }
            Gl.Flush();
            Sdl.SwapWindow(window);
            return false;
        }));
        while (!IsOutroComplete((DateTime.Now - introStart).TotalSeconds) && running)
        {
            renderTarget.Bind();
            Gl.Clear(16384);
            OnUpdateProgress((DateTime.Now - introStart).TotalSeconds, 1.0);
            renderTarget.Unbind();
            if (!IsWindowRecreating)
            {
                Gl.Clear(16384);
                Gl.BlendFunc(1, 0);
                Renderer.FromTexture(renderTarget.GetTexture()).Tint(Colors.White).Draw();
                Gl.BlendFunc(770, 771);
            }
            Gl.Flush();
            Sdl.SwapWindow(window);
            PollEvents(true);
        }
    }

    public bool Run()
    {
        RunLog runLog;
        // using(this) makes Dispose close audio, the window and SDL however Run exits.
        using (this)
        {
            runLog = new RunLog();
            try
            {
                // Initialize creates the window and loads GL before any Gl call below; assets load
                // after OnLoad and before the intro draws.
                Initialize();
                renderTarget = new RenderTarget(Config.Resolution, Config.Resolution);
                Shaders.Configure(Config.ShaderQuality);
                Sound.SetVolume(Config.Volume);
                // Clears and presents one empty frame before loading starts.
                Gl.Clear(16384);
                Gl.Flush();
                Sdl.SwapWindow(window);
                OnLoad();
                Assets.Load();
                RunIntro();
                OnIntroComplete();
                // Game time restarts from zero once the intro has finished.
                totalTicks = 0;
                startTicks = (int)Sdl.GetTicks();
                currentTicks = startTicks;
            }
            catch (Exception e)
            {
                // An exception propagates while still running; if a stop was already requested, it
                // is logged and Run returns false.
                if (running) { throw e; }
                ShowMessage(StringLookup.Get(-100650854), new object[] { e.ToString() });
                return false;
            }
            int lastFpsUpdate = 0;
            float rawFPS = 0;
            while (running)
            {
                Debug.Update();
                Input.Update();
                previousTicks = currentTicks;
                currentTicks = (int)Sdl.GetTicks();
                // Wall milliseconds since the main loop started, used only to pace FPS updates.
                int elapsedTicks = currentTicks - startTicks;
                int deltaTime = currentTicks - previousTicks;
                if (HasActiveScreen())
                {
                    // With a captured screen, the delta becomes its fixed frame delta in
                    // milliseconds, so game time advances at that rate whatever the real speed.
                    // Example: a FrameDelta of 0.04 gives 40.
                    deltaTime = (int)(1000f * screen.Value().FrameDelta);
                }
                totalTicks += deltaTime;
                FrameTime frameTime = new FrameTime(totalTicks, deltaTime);
                // Events are dispatched before update and draw, so input seen now affects this
                // frame.
                PollEvents(false);
                OnBeforeUpdate(frameTime);
                renderTarget.Bind();
                Gl.Clear(16384);
                OnDraw(frameTime);
                // Records the real wall-clock duration, not the possibly replaced deltaTime.
                frameTimes.AddLast(currentTicks - previousTicks);

                // Past 30 entries the list is trimmed back to 30, and at most every 250 ms FPS is
                // recomputed as 1000 over the mean. Example: a mean of 16 ms gives 62.5; until the
                // 31st frame the value stays 0.
                if (frameTimes.Count > 30)
                {
                    frameTimes.RemoveFirst();
                    // Only re-evaluate framerate every 250 ms.
                    if (elapsedTicks - lastFpsUpdate > 250)
                    {
                        rawFPS = frameTimes.Sum() / (float)frameTimes.Count;
                        rawFPS = 1000f / rawFPS;
                        lastFpsUpdate = elapsedTicks;
                    }
                }

                if (ShowStats)
                {
                    // The counts fall back to a lookup placeholder when there is no current
                    // session or no profile solution.
                    string stats = string.Format(StringLookup.Get(-100647064),
                        rawFPS,
                        drawCalls,
                        Input.GetElapsed(),
                        Session.GetCurrent() != null ? Session.GetCurrent().GetCount().ToString() : StringLookup.Get(-100647142),
                        Session.GetProfile() != null && Session.GetProfile().Solution != null ? Session.GetProfile().Solution.GetCount().ToString() : StringLookup.Get(-100647142));
                    SpriteBatch batch = new SpriteBatch();
                    batch.Begin();
                    // Drawn twice, black one pixel down and right, then white, giving a shadowed
                    // label.
                    batch.DrawText(Assets.DebugFont, stats, new Vector2i(513, 16), Colors.Black, 0f);
                    batch.DrawText(Assets.DebugFont, stats, new Vector2i(512, 15), Colors.White, 0f);
                    batch.End();
                }

                // The software cursor is hidden while a screen is captured or the pointer is
                // stale; Initialize turns SDL's own cursor off.
                if (cursor != null && !cursorStale && !screen.HasValue)
                {
                    SpriteBatch batch = new SpriteBatch();
                    batch.Begin();
                    batch.DrawCursor(cursor, new Vector2i(camera.MousePosition.X - 32, camera.MousePosition.Y - 32), Colors.White);
                    batch.End();
                }

                if (fadeIn > 0)
                {
                    Renderer.FromRect(new Rect(0, 0, Config.Resolution.X, Config.Resolution.Y), Colors.Black.WithAlpha((float)fadeIn)).Draw();
                    fadeIn -= 0.03;
                }

                renderTarget.Unbind();
                if (!IsWindowRecreating)
                {
                    Gl.Clear(16384);
                    Gl.BlendFunc(1, 0);
                    Renderer frame = Renderer.FromTexture(renderTarget.GetTexture()).Tint(Colors.White);
                    frame.Draw((float)frameTime.Elapsed.TotalSeconds);
                    Gl.BlendFunc(770, 771);
                }
                Gl.Flush();
                Sdl.SwapWindow(window);
                if (screen.HasValue)
                {
                    // Reads the render target's texture after the swap, while it still holds this
                    // frame.
                    screen.Value().CaptureFrame(renderTarget.GetTexture());
                }
                frameCount++;
                int elapsedThisLoopTick = (int)Sdl.GetTicks() - currentTicks;
                // Sleeps for the rest of a 15 ms budget, capping the loop near 66 frames per
                // second; a frame over budget does not sleep.
                Thread.Sleep(Math.Max(0, 15 - elapsedThisLoopTick));
            }
            ShowMessage(StringLookup.Get(-100647168), new object[] { runLog });
        }
        // True only after Quit; every other stop returns false.
        return quitRequested;
    }

    public void TransitionIn(Transition next)
    {
        // Blocks while drawing frames until the in-duration has passed, with progress rising from
        // 0 toward 0.5 by elapsed time; it ends pinned at 0.5 and presents once more.
        transition = Optional<Transition>.Some(next);
        double counter = 0;
        double duration = transition.Value().GetInDuration();
        // Resetting currentTicks keeps the first step's delta from counting time spent before the
        // transition.
        currentTicks = (int)Sdl.GetTicks();
        // The counter adds the seconds each step returns. Example: with a duration of 1.0, after
        // 0.25 seconds progress is 0.125.
        for (; counter < duration; counter += StepTransition(0.5 * counter / duration)) { }
        transition.Value().SetProgress(0.5);
        Gl.Flush();
        Sdl.SwapWindow(window);
    }

    public void TransitionOut()
    {
        double counter = 0;
        // Needs a transition set by TransitionIn; progress runs from 0.5 toward 1 over the
        // out-duration.
        double duration = transition.Value().GetOutDuration();
        currentTicks = (int)Sdl.GetTicks();
        for (; counter < duration; counter += StepTransition(0.5 * counter / duration + 0.5)) { }
        transition = None.Value;
        // Resetting currentTicks keeps the transition's time out of the main loop's next frame
        // delta.
        currentTicks = (int)Sdl.GetTicks();
        OnTransitionComplete();
    }

    private double StepTransition(double progress)
    {
        previousTicks = currentTicks;
        currentTicks = (int)Sdl.GetTicks();
        int deltaTime = currentTicks - previousTicks;
        totalTicks += deltaTime;
        // Transition frames carry a zero delta while total time still advances.
        FrameTime frameTime = new FrameTime(totalTicks, 0);
        // Events are polled with skip set, so clicks, key presses and text during a transition are
        // dropped.
        PollEvents(true);
        renderTarget.Bind();
        Gl.Clear(16384);
        OnDraw(frameTime);

        transition.Value().SetProgress(progress);

        // Unlike the main loop, the cursor is drawn here even when a screen is captured.
        if (cursor != null && !cursorStale)
        {
            SpriteBatch batch = new SpriteBatch();
            batch.Begin();
            batch.DrawCursor(cursor, new Vector2i(camera.MousePosition.X - 32, camera.MousePosition.Y - 32), Colors.White);
            batch.End();
        }

        renderTarget.Unbind();
        if (!IsWindowRecreating)
        {
            Gl.Clear(16384);
            // Unlike the main loop blit, no blend function change is made here.
            Renderer frame = Renderer.FromTexture(renderTarget.GetTexture());
            frame.Draw((float)frameTime.Elapsed.TotalSeconds);
        }
        Gl.Flush();
        Sdl.SwapWindow(window);

        int elapsedThisLoopTick = (int)Sdl.GetTicks() - currentTicks;
        Thread.Sleep(Math.Max(0, 15 - elapsedThisLoopTick));
        // Returns the real elapsed seconds for the caller's counter; 16 ms gives 0.016.
        return deltaTime / 1000d;
    }

    public GameScreen CaptureScreen(Renderer scene)
    {
        // Renders the scene once into a new design-resolution target and stores the wrapping
        // GameScreen as the active screen. Until ClearCurrentScreen, the main loop then uses its
        // frame delta, hides the cursor and gives it every frame.
        RenderTarget target = new RenderTarget(DesignResolution, DesignResolution);
        target.Bind();
        scene.Draw(0f);
        target.Unbind();
        GameScreen captured = new GameScreen(GetDataDirectory(), DesignResolution, WindowedResolution, GameAreaOffset, 30, target.GetTexture());
        screen = captured;
        return captured;
    }

    public void ClearCurrentScreen()
    {
        screen = None.Value;
    }

    public virtual void OnStopRequested()
    {
        // running is cleared only here, so an override that skips the base call keeps every loop
        // going.
        running = false;
    }

    public void Quit()
    {
        quitRequested = true;
        OnStopRequested();
    }

    public static void CheckError()
    {
        // Throws on any pending GL error, with ErrorText's description appended to a lookup
        // prefix.
        int errCode = Gl.GetError();
        if (errCode != 0)
        {
            string errMsg = ErrorText.Get(errCode);
            throw new GameException(StringLookup.Get(-100646934) + errMsg);
        }
    }

    private void LoadConfig()
    {
        Config = GameConfig.Load(SettingsPath);
        try
        {
            // Diagnostics failures are wrapped in a GameException that keeps the original as its
            // inner exception; failures in GameConfig.Load propagate unwrapped.
            Diagnostics.Initialize(Config.DebugOptions);
        }
        catch (Exception e)
        {
            throw new GameException(StringLookup.Get(-100646951), e);
        }
    }

    private void Initialize()
    {
        // Must be set before CreateWindow and SetViewport, which read it.
        IsWindowRecreating = Config.CompatibilityMode;
        if (initialized)
        {
            throw new GameException(StringLookup.Get(-100647008));
        }

        if (Sdl.Init(32u) < 0)
        {
            throw new GameException(StringLookup.Get(-100647300));
        }
        Sdl.SetHint(StringLookup.Get(-100647356), StringLookup.Get(-100647379));

        Sdl.DisplayMode display;
        // The desktop size is read only once; the current mode is read every time into windowSize,
        // which CreateWindow may then replace.
        if (!desktopResolutionKnown)
        {
            Sdl.GetCurrentDisplayMode(0, out display);
            desktopResolution = new Vector2i(display.Width, display.Height);
            desktopResolutionKnown = true;
        }
        Sdl.GetCurrentDisplayMode(0, out display);
        windowSize = new Vector2i(display.Width, display.Height);

        CreateWindow(Config.Resolution, Config.Fullscreen, Config.KeepAspect, Config.DesktopFullscreen);

        // Hides the system cursor, since the main loop draws its own.
        Sdl.ShowCursor(0);
        IntPtr imageSurface;
        // macOS app bundles skip setting the window icon.
        if (!Platform.IsMacBundle())
        {
            imageSurface = Cursors.LoadIcon(StringLookup.Get(-100647403));
            Sdl.SetWindowIcon(window, imageSurface);
            Sdl.FreeSurface(imageSurface);
        }

        // Sets up 2D drawing: blending on with the function the blits restore, two capabilities
        // disabled, and an orthographic projection with the origin top-left and y growing downward
        // across the configured resolution.
        Gl.ClearColor(0f, 0f, 0f, 0f);
        Gl.Enable(Gl.Texture2D);
        Gl.BlendFunc(770, 771);
        Gl.Enable(3042);
        Gl.Disable(2896);
        Gl.Disable(2929);
        Gl.MatrixMode(5889);
        Gl.LoadIdentity();
        Gl.Ortho(0.0, Config.Resolution.X, Config.Resolution.Y, 0.0, -1.0, 1.0);
        Gl.MatrixMode(5888);
        Gl.LoadIdentity();
        SetViewport(Config.Resolution, Config.Fullscreen, Config.KeepAspect, Config.DesktopFullscreen);

        // Opens audio at 22050 Hz, 16-bit in system byte order, stereo, with 512-sample chunks; a
        // failure only disables sound.
        int frequency = 22050;
        ushort audioFormat = Sdl.AudioS16Sys;
        int channels = 2;
        int chunksize = 512;
        if (AudioDevice.Open(frequency, audioFormat, channels, chunksize) < 0)
        {
            Sound.Enabled = false;
        }

        initialized = true;
    }

    public void Dispose()
    {
        // Stops any running loop and resets initialized so Initialize can run again, then closes
        // audio and releases the surface and window before SDL quits.
        if (running) { OnStopRequested(); }
        initialized = false;

        AudioDevice.Close();
        if (windowSurface != IntPtr.Zero) { Sdl.ReleaseWindowSurface(windowSurface); }
        if (window != IntPtr.Zero) { Sdl.DestroyWindow(window); }
        Sdl.Quit();
    }

    private Optional<PointerEvent> MapMouseButton(byte button)
    {
        // SDL buttons 1, 2 and 3 map to left, middle and right; any other button yields no value
        // and PollEvents ignores it.
        switch (button)
        {
            case 1:
                return PointerEvent.Left;
            case 2:
                return PointerEvent.Middle;
            case 3:
                return PointerEvent.Right;
            default:
                return None.Value;
        }
    }

    private unsafe void PollEvents(bool skip)
    {
        // Drains every pending SDL event; with skip set, button, key-down, text and key-up
        // callbacks are suppressed, while wheel, motion, quit and window events still dispatch and
        // key-up still records the release in keyboard.
        bool mouseMoved = false;
        Sdl.Event sdlEvent;
        while (Sdl.PollEvent(out sdlEvent) > 0)
        {
            switch (sdlEvent.Type)
            {
                case Sdl.EventType.MouseButtonDown:
                    if (!skip)
                    {
                        Optional<PointerEvent> pressed = MapMouseButton(sdlEvent.Button.Button);
                        if (pressed.HasValue)
                        {
                            camera.SetButton(pressed.Value(), ButtonState.Pressed);
                            OnMouseDown(pressed.Value());
                        }
                    }
                    break;
                case Sdl.EventType.MouseWheel:
                    if (sdlEvent.Wheel.Y > 0) { OnMouseWheel(FocusState.Up); }
                    else if (sdlEvent.Wheel.Y < 0) { OnMouseWheel(FocusState.Down); }
                    break;
                case Sdl.EventType.MouseButtonUp:
                    if (!skip)
                    {
                        Optional<PointerEvent> released = MapMouseButton(sdlEvent.Button.Button);
                        if (released.HasValue)
                        {
                            camera.SetButton(released.Value(), ButtonState.Released);
                            OnMouseUp(released.Value());
                        }
                    }
                    break;
                case Sdl.EventType.MouseMotion:
                    camera.MousePosition.X = sdlEvent.Motion.X;
                    camera.MousePosition.Y = sdlEvent.Motion.Y;
                    if (Config.Fullscreen)
                    {
                        // In fullscreen, window coordinates are scaled into the configured
                        // resolution. Example: x 960 on a 1920-wide window at 1280 resolution
                        // becomes 640.
                        camera.MousePosition = camera.MousePosition * Config.Resolution / windowSize;
                    }
                    OnMouseMove(new Vector2i(sdlEvent.Motion.XRel, sdlEvent.Motion.YRel));
                    mouseMoved = true;
                    cursorStale = false;
                    break;
                case Sdl.EventType.KeyDown:
                    if (!skip)
                    {
                        keyboard.SetKey((Keys)sdlEvent.Key.Keysym.Sym, KeyState.Down);
                        OnKeyDown((Keys)sdlEvent.Key.Keysym.Sym, sdlEvent.Key.Repeat != 0);
                    }
                    break;
                case Sdl.EventType.TextInput:
                    if (!skip)
                    {
                        // Text arrives as null-terminated UTF-8; the bytes are counted, decoded
                        // into a stack buffer of that many chars (UTF-8 never gives more chars
                        // than bytes) and each char is raised on its own.
                        byte* keyboardKeyText = &sdlEvent.Text.Bytes.First;
                        if (*keyboardKeyText != 0)
                        {
                            int len = 0;
                            while (*keyboardKeyText != 0) { keyboardKeyText++; len++; }
                            char* char_buff = stackalloc char[len];
                            int numCharsConverted = Encoding.UTF8.GetChars(&sdlEvent.Text.Bytes.First, len, char_buff, len);
                            for (int i = 0; i < numCharsConverted; i++)
                            {
                                OnTextInput(char_buff[i]);
                            }
                        }
                    }
                    break;
                case Sdl.EventType.KeyUp:
                    keyboard.SetKey((Keys)sdlEvent.Key.Keysym.Sym, KeyState.Up);
                    if (!skip)
                    {
                        OnKeyUp((Keys)sdlEvent.Key.Keysym.Sym);
                    }
                    break;
                case Sdl.EventType.Quit:
                    OnQuit();
                    break;
                case Sdl.EventType.WindowEvent:
                    switch (sdlEvent.Window.Event)
                    {
                        case Sdl.WindowEventId.Leave:
                        case Sdl.WindowEventId.FocusLost:
                            cursorStale = true;
                            break;
                        case Sdl.WindowEventId.Enter:
                        case Sdl.WindowEventId.FocusGained:
                            cursorStale = false;
                            break;
                        default:
                            break;
                    }
                    break;
                default:
                    break;
            }
        }
        // With no motion event, a zero delta is still sent, so OnMouseMove runs once on every
        // poll.
        if (!mouseMoved)
        {
            OnMouseMove(Vector2i.Zero);
        }
    }

    protected virtual void OnLoad()
    {
    }

    protected virtual void OnIntroComplete()
    {
    }

    protected virtual void OnBeforeUpdate(FrameTime frameTime)
    {
    }

    protected virtual void OnDraw(FrameTime frameTime)
    {
    }

    protected virtual void OnMouseDown(PointerEvent button)
    {
    }

    protected virtual void OnMouseUp(PointerEvent button)
    {
    }

    protected virtual void OnMouseWheel(FocusState direction)
    {
    }

    protected virtual void OnMouseMove(Vector2i delta)
    {
    }

    protected virtual void OnKeyDown(Keys key, bool repeat)
    {
    }

    protected virtual void OnKeyUp(Keys key)
    {
    }

    protected virtual void OnTextInput(char character)
    {
    }

    /// <summary>
    /// Does nothing by default, so closing the window stops nothing unless a subclass overrides
    /// this.
    /// </summary>
    protected virtual void OnQuit()
    {
    }

    protected virtual void OnTransitionComplete()
    {
    }

    protected virtual void OnUpdateProgress(double elapsed, double progress)
    {
    }

    protected virtual bool IsLoadComplete(double elapsed)
    {
        // Returns true by default, so without an override the loading and outro loops end at once.
        return true;
    }

    protected virtual bool IsOutroComplete(double elapsed)
    {
        return true;
    }

    public static void ShowMessage(string msg, object[] args)
    {
        // msg is a format string for args and is appended as one line to log.txt in the log
        // directory.
        File.AppendAllText(Path.Combine(GetLogDirectory(), "log.txt"), string.Format(msg, args) + Environment.NewLine);
    }

    public static void WriteDesktopReport(string msg, object[] args)
    {
        // Random.Next excludes its upper bound, so the suffix runs from 100 to 998.
        int suffix = new Random().Next(100, 999);
        string desktopFolder = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
        object[] nameParts = new object[] { StringLookup.Get(-100647409), DateTime.Now.Ticks, StringLookup.Get(-100647189), suffix, StringLookup.Get(-100647213) };
        // The file name joins lookup strings, the current tick count and the random suffix.
        string reportPath = Path.Combine(desktopFolder, string.Concat(nameParts));
        File.WriteAllText(reportPath, string.Format(msg, args));
    }

    public int GetTicks()
    {
        // SDL milliseconds, cast to int like every tick value in this class.
        return (int)Sdl.GetTicks();
    }
}
