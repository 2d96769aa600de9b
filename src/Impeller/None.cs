namespace Impeller
{
    /// <summary>
    /// The empty value that any Optional converts from.
    /// </summary>
    internal sealed class None
    {
        public static readonly None Value = new None();

        private None()
        {
        }
    }
}
