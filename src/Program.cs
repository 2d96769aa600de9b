using System;

/// <summary>
/// The game as a program: GameHost's window, loop and services, closed by the window's close button.
/// </summary>
internal class Game : GameHost
{
    protected override void OnQuit()
    {
        Quit();
    }

    public static int Main()
    {
        try
        {
            return new Game().Run() ? 0 : 1;
        }
        catch (Exception e)
        {
            WriteDesktopReport("{0}", new object[] { e });
            return 1;
        }
    }
}
