/*
 * One cube's share of a shot: the robot it belongs to, its grid location, the damage dealt to it
 * (its health and shield less what they keep, PlacementInfoFactory), and whether the hit destroys
 * it (splash).
 */
internal sealed class DamageEntry
{
    public int targetId;
    public Byte3 gridLocation;
    public int damage;
    public bool isSplash;
}
