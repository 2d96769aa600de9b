/*
 * Checks that settings and the debug switch reach the services the game starts: the mixer volume,
 * GL error checking, and the per-frame draw counter. Each test writes its settings through
 * TestGame.With and then runs the game.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Impeller;
using Xunit;

public class ServiceTests
{
    /// <summary>
    /// SDL_mixer's Mix_Volume with a volume of -1 reads the current value without changing it;
    /// channel -1 covers all channels.
    /// </summary>
    [DllImport("libSDL2_mixer-2.0.so.0")]
    private static extern int Mix_Volume(int channel, int volume);

    [DllImport("libSDL2_mixer-2.0.so.0")]
    private static extern int Mix_VolumeMusic(int volume);

    [Fact]
    public void TheSettingsVolumeReachesTheMixerWhenTheDeviceOpens()
    {
        TestGame game = TestGame.With("<Volume>0.5</Volume>");
        (bool, int, int) mixer = default;
        game.EachFrame = frame => mixer = (Sound.Enabled, Mix_Volume(-1, -1), Mix_VolumeMusic(-1));

        Assert.True(game.Run());
        // A volume of 0.5 of the mixer's maximum of 128 gives 64, for the channels and for the
        // music.
        Assert.Equal((true, 64, 64), mixer);
    }

    [Fact]
    public void CheckErrorsStopsTheRunAtAGLErrorAndAnUnknownSwitchStopsTheStart()
    {
        TestGame game = TestGame.With("<DebugOptions>CheckErrors</DebugOptions>");
        // Draw makes a GL call with an argument GL rejects. Under CheckErrors, the GL error turns
        // into a GameException whose message ends with ErrorText's text for that code.
        game.Draw = time => Gl.Enable(0x7FFF);

        GameException error = Assert.Throws<GameException>(() => game.Run());
        Assert.EndsWith(ErrorText.Get(0x0500), error.Message);
        // The failed run still shuts the host down, so it no longer counts as initialized.
        Assert.False(GameHost.IsInitialized());
        // An unknown name in DebugOptions stops construction itself, wrapping the
        // ArgumentException from parsing.
        Assert.IsType<System.ArgumentException>(Assert.Throws<GameException>(() => TestGame.With("<DebugOptions>CheckErrors, Other</DebugOptions>")).InnerException);
    }

    [Fact]
    public void TheDrawCallsCountEachFrameFromZero()
    {
        TestGame game = TestGame.With();
        game.Frames = 5;
        List<int> counts = new List<int>();
        game.Draw = time =>
        {
            Renderer.FromRect(new Rect(0, 0, 10, 10), Colors.White).Draw();
            counts.Add(GameHost.drawCalls);
        };

        Assert.True(game.Run());
        // Every entry is 1, so the counter starts again from zero each frame. There are six
        // entries for Frames = 5, one more than the frames that run EachFrame.
        Assert.Equal(Enumerable.Repeat(1, 6), counts);
    }
}
