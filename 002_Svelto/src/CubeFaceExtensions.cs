/// <summary>
/// Gives fixed cube-face constants and maps each of the six named faces to its opposite (Up/Down,
/// Front/Back, Right/Left); any other value, Other included, maps to Other.
/// </summary>
internal static class CubeFaceExtensions
{
    public static int GetFaceCount()
    {
        return 6;
    }

    public static int GetMaxLayerCount()
    {
        return 7;
    }

    public static CubeFace Opposite(this CubeFace face)
    {
        switch (face)
        {
            case CubeFace.Up:
                return CubeFace.Down;
            case CubeFace.Down:
                return CubeFace.Up;
            case CubeFace.Front:
                return CubeFace.Back;
            case CubeFace.Back:
                return CubeFace.Front;
            case CubeFace.Right:
                return CubeFace.Left;
            case CubeFace.Left:
                return CubeFace.Right;
            default:
                return CubeFace.Other;
        }
    }
}
