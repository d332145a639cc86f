/*
 * The battle's tuning values as the server holds them: the most targets, the miss chance, the
 * reload time, and the burst and magazine ratios.
 */
internal sealed class CombatBalance
{
    public int MaxTargets;
    public float MissChance;
    public float ReloadTime;
    public float BurstRatio;
    public float MagazineRatio;

    public float GetBurstRatio()
    {
        return BurstRatio;
    }

    public float GetMagazineRatio()
    {
        return MagazineRatio;
    }
}
