/*
 * The three pointer buttons, which Camera uses as button keys.
 */
namespace Impeller
{
    internal enum PointerEvent
    {
        Left,
        Middle,
        Right
    }
}
