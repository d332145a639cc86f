/// <summary>
/// Cube faces: Up through Left take the values 0 to 5, and Other takes 6.
/// </summary>
public enum CubeFace
{
    Up,
    Down,
    Front,
    Back,
    Right,
    Left,
    Other
}
