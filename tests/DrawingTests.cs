/*
 * Drives a real game window through TestGame and reads back what the X server shows, so each test
 * checks the pixels that actually reach the screen. A test sets the frame count and hooks, runs
 * the game, and records screen samples from EachFrame. Each frame overwrites those samples, so the
 * asserts see the last frame before the quit, once any fade has ended.
 */
using System.Linq;
using Impeller;
using Xunit;

public class DrawingTests
{
    /// <summary>
    /// The RGB triples that TestGame.Shown returns for a fully black or fully white pixel.
    /// </summary>
    private static readonly (int, int, int) Black = (0, 0, 0), White = (255, 255, 255);

    [Theory]
    [InlineData("")]
    [InlineData("<CompatibilityMode>true</CompatibilityMode>")]
    public void AFrameDrawnInOnDrawFadesInToTheWindowTheRightWayUp(string settings)
    {
        // The window is asked to be 800 x 600, so that row 590 lies near the bottom edge.
        TestGame game = TestGame.With("<Resolution><X>800</X><Y>600</Y></Resolution>" + settings);
        game.Draw = time => Renderer.FromRect(new Rect(0, 0, 100, 50), Colors.White).Draw();
        game.Frames = 40;
        (int, int, int) fading = default, top = default, bottom = default;
        int width = 0, height = 0;
        game.EachFrame = frame =>
        {
            // Frame 3 falls inside the opening fade, so the pixel must be darker than white
            // without being black, which the 1 to 60 range checks.
            if (frame == 3) { fading = TestGame.Shown(10, 10); }
            top = TestGame.Shown(10, 10);
            // A white rectangle at the top, with black near the bottom edge, shows the image is
            // not flipped vertically, in both the default and the compatibility mode.
            bottom = TestGame.Shown(10, 590);
            TestGame.SDL_GetWindowSize(TestGame.SDL_GL_GetCurrentWindow(), out width, out height);
        };

        Assert.True(game.Run());
        Assert.InRange(fading.Item1, 1, 60);
        Assert.Equal((White, Black), (top, bottom));
        Assert.Equal((800, 600), (width, height));
    }

    [Fact]
    public void TheCursorIsDrawnCentredOnThePointerOnceItMoves()
    {
        TestGame game = TestGame.With();
        game.Frames = 40;
        (int, int, int)[] shown = null;
        game.EachFrame = frame =>
        {
            if (frame == 1)
            {
                // An all-255 RGBA buffer makes the cursor image opaque white over its full 64 x 64
                // area.
                game.SetCursor(new Cursor(new Texture(new Vector2i(64, 64), Enumerable.Repeat((byte)255, 64 * 64 * 4).ToArray())));
                Sdl.Event motion = new Sdl.Event { Type = Sdl.EventType.MouseMotion };
                motion.Motion.X = 300;
                motion.Motion.Y = 200;
                // The pointer moves through SDL's event queue, as a real mouse would, rather than
                // by setting the position directly.
                TestGame.SDL_PushEvent(ref motion);
            }
            shown = new[] { TestGame.Shown(268, 168), TestGame.Shown(331, 231), TestGame.Shown(267, 200), TestGame.Shown(332, 200) };
        };

        Assert.True(game.Run());
        // The 64 x 64 image covers 268 to 331 about the pointer at 300, 200.
        Assert.Equal(new[] { White, White, Black, Black }, shown);
    }

    [Fact]
    public void TheStatsLineIsDrawnAsWhiteCellsAt512By15OverItsShadow()
    {
        TestGame game = TestGame.With();
        game.ShowStats = true;
        game.Frames = 40;
        (int, int, int)[] shown = null;
        game.EachFrame = frame =>
        {
            // The 10 cells of 8 x 16 span x 512 to 512 + 80 - 1 = 591 and y 15 to 15 + 16 - 1 =
            // 30. The other three samples lie one pixel outside, to the left, right and below.
            shown = new[] { TestGame.Shown(512, 15), TestGame.Shown(591, 30), TestGame.Shown(511, 15), TestGame.Shown(592, 30), TestGame.Shown(512, 31) };
        };

        Assert.True(game.Run());
        // The line is the 10 characters of its id, each a white 8 x 16 cell.
        Assert.Equal(new[] { White, White, Black, Black, Black }, shown);
    }
}
