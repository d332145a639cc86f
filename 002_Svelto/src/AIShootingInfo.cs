/*
 * How an AI robot picks targets: the angle within which it acquires one, the range within which
 * it follows one, and whether it needs a line of sight to find one.
 */
internal sealed class AIShootingInfo
{
    public float TargetAcquisitionAngle;
    public float FollowTargetWithinRanges;
    public bool RequireLineOfSightToFindTarget;
}
