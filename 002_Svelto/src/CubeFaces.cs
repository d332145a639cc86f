/// <summary>
/// Serializable set of six flags, one per cube face direction.
/// </summary>
[System.Serializable]
public class CubeFaces
{
    public bool up;
    public bool down;
    public bool left;
    public bool right;
    public bool back;
    public bool front;
}
