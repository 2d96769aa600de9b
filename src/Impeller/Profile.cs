namespace Impeller
{
    /// <summary>
    /// The player's profile; Solution is its session.
    /// </summary>
    internal sealed class Profile
    {
        public Session Solution = null;
    }
}
