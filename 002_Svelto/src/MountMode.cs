/// <summary>
/// Two mount orientations: MountVertical is 0 and MountHorizontal is 1.
/// </summary>
public enum MountMode
{
    MountVertical,
    MountHorizontal
}
