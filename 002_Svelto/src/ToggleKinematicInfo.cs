/*
 * The kinematic toggling settings VisibleOnScreenManager holds; nothing reads them yet.
 */
public sealed class ToggleKinematicInfo
{
}
