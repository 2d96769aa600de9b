/*
 * Checks the two paths that take the screen outside the normal frame: a fade through black between
 * TransitionIn and TransitionOut, and a recording started by CaptureScreen. Both tests run past
 * frame 40, so that the opening fade has ended before they act. Transition timing is measured with
 * a stopwatch around the calls, which block while the fade plays. The recording is checked through
 * the TGA files it writes in the data directory.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Impeller;
using Xunit;

public class TransitionTests
{
    [Fact]
    public void ATransitionDarkensToBlackThenBrightensAndCompletes()
    {
        TestGame game = TestGame.With();
        game.Draw = time => Renderer.FromRect(new Rect(0, 0, 1280, 720), Colors.White).Draw();
        game.Frames = 42;
        // The red channel is sampled once per frame, plus once between the two transition calls at
        // frame 40. Indexes 39, 40 and 41 are therefore frame 40 before the fade, its black
        // middle, and frame 41.
        List<int> shown = new List<int>();
        List<double> seconds = new List<double>();
        game.EachFrame = frame =>
        {
            shown.Add(TestGame.Shown(640, 360).Item1);
            if (frame != 40) { return; }
            Stopwatch clock = Stopwatch.StartNew();
            // TransitionIn returns only after the 0.3 second way in, leaving the screen black. The
            // bound of 0.8 allows for frame pacing.
            game.TransitionIn(new Transition(0.3, 0.3));
            seconds.Add(clock.Elapsed.TotalSeconds);
            shown.Add(TestGame.Shown(640, 360).Item1);
            // TransitionOut plays the way out and then calls OnTransitionComplete, which TestGame
            // notes in Calls.
            game.TransitionOut();
            seconds.Add(clock.Elapsed.TotalSeconds);
            Assert.Equal(new[] { "transition complete" }, game.Calls);
        };

        Assert.True(game.Run());
        // White before, black at the middle, white again on the next frame.
        Assert.Equal(new[] { 255, 0, 255 }, shown.Skip(39).Take(3));
        Assert.InRange(seconds[0], 0.3, 0.8);
        Assert.InRange(seconds[1], 0.6, 1.6);
    }

    [Fact]
    public void ARecordingWritesTheGameAreaOfEachFrameUntilCleared()
    {
        TestGame game = TestGame.With();
        game.Frames = 46;
        List<int> deltas = new List<int>();
        game.EachFrame = frame =>
        {
            // Recording starts at frame 40 over a 1024 x 640 area that begins at x 256, and stops
            // at frame 43.
            if (frame == 40) { game.CaptureScreen(Renderer.FromRect(new Rect(256, 0, 1024, 640), Colors.White)); }
            if (frame == 43) { game.ClearCurrentScreen(); }
        };
        game.Draw = time =>
        {
            deltas.Add(time.DeltaTicks);
            Renderer.FromRect(new Rect(256 + 10, 10, 20, 20), Colors.White).Draw();
        };

        Assert.True(game.Run());
        // While recording, each frame advances by a fixed 33 ticks. Once recording is cleared, the
        // real elapsed time is used again.
        Assert.Equal(new[] { 33, 33, 33 }, deltas.Skip(40).Take(3));
        Assert.NotEqual(33, deltas.Last());
        // The newest folder in the data directory is the one this recording created.
        string folder = Directory.GetDirectories(GameHost.GetDataDirectory()).OrderBy(Directory.GetCreationTime).Last();
        string[] frames = Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(name => name).ToArray();
        // Four images: the captured scene and one for each recorded frame.
        Assert.Equal(new[] { "0.tga", "1.tga", "2.tga", "3.tga" }, frames);
        byte[] scene = File.ReadAllBytes(Path.Combine(folder, "0.tga"));
        byte[] frame = File.ReadAllBytes(Path.Combine(folder, "3.tga"));
        // TGA header bytes 12 to 17 give a width of 1024 (0, 4 little-endian), a height of 640
        // (128, 2), 32 bits per pixel, and 8 alpha bits.
        Assert.Equal(new byte[] { 0, 4, 128, 2, 32, 8 }, frame.Skip(12).Take(6));
        // Rows are bottom-up: the square at 10, 10 from the top left is in row 629 from the bottom.
        int Pixel(byte[] image, int x, int y) { return image[18 + ((639 - y) * 1024 + x) * 4]; }
        // The 20 x 20 square covers game-area pixels 10 to 29, so 29, 29 is white and 30, 10 is
        // outside it. The first byte of each 4-byte pixel after the 18-byte header is sampled.
        Assert.Equal((255, 255, 255, 0), (Pixel(scene, 1000, 600), Pixel(frame, 10, 10), Pixel(frame, 29, 29), Pixel(frame, 30, 10)));
    }
}
