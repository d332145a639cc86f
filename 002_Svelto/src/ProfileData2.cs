/*
 * The answer to a confirmed repair: the player's balance after it (RP and GC), and whether the
 * repair was charged.
 */
internal sealed class ProfileData2
{
    public uint rpBalance;
    public uint gcBalance;
    public bool repairCharged;
}
