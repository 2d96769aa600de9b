/*
 * The two states a pointer button can be in; Pressed, being first, is the default.
 */
namespace Impeller
{
    internal enum ButtonState
    {
        Pressed,
        Released
    }
}
