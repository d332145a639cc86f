/// <summary>
/// Mouse button states, from UP at 0 to DRAG at 4.
/// </summary>
public enum MouseButtonState
{
    UP,
    DOWN,
    CLICK,
    DOUBLE_CLICK,
    DRAG
}
