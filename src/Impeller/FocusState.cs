/*
 * A two-valued focus state; Up, being first, is its default value.
 */
namespace Impeller
{
    internal enum FocusState
    {
        Up,
        Down
    }
}
