/*
 * A key's two states; Down, being first, is the default value.
 */
namespace Impeller
{
    internal enum KeyState
    {
        Down,
        Up
    }
}
