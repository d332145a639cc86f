/// <summary>
/// Mount orientations: MountVertical is 0, MountHorizontal is 1 and Mount360 (turning all round) is 2.
/// </summary>
public enum MountMode
{
    MountVertical,
    MountHorizontal,
    Mount360
}
