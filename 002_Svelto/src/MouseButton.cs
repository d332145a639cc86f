/// <summary>
/// Mouse buttons LEFT, RIGHT and MIDDLE as 0, 1 and 2, the same index order that Unity's
/// Input.GetMouseButton uses.
/// </summary>
public enum MouseButton
{
    LEFT,
    RIGHT,
    MIDDLE
}
