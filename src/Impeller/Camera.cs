using System.Collections.Generic;

namespace Impeller
{
    /// <summary>
    /// The pointer: its position in design units and the state of each of its buttons.
    /// </summary>
    internal sealed class Camera
    {
        public Vector2i MousePosition;
        internal readonly Dictionary<PointerEvent, ButtonState> Buttons = new Dictionary<PointerEvent, ButtonState>();

        public void SetButton(PointerEvent button, ButtonState state)
        {
            Buttons[button] = state;
        }
    }
}
