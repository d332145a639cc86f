/// <summary>
/// Edit-mode inputs: ROTATE_CUBE is 0 and QUIT is 1.
/// </summary>
public enum EditingInputAxis
{
    ROTATE_CUBE,
    QUIT
}
