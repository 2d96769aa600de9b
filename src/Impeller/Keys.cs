namespace Impeller
{
    /// <summary>
    /// SDL key codes (SDL_Keycode); a key without a name here still arrives as its code.
    /// </summary>
    internal enum Keys
    {
        A = 'a'
    }
}
