/*
 * What a weapon type can do to a target: its range, hit tolerance, damage and category; the
 * average damage a number of such weapons deal and the height of its trajectory, which weapon
 * types may work out otherwise.
 */
internal class IWeaponTargetFilter
{
    protected float range;
    protected float hitTolerance;
    protected int damage;
    protected WeaponCategory category;

    public IWeaponTargetFilter(float range, float hitTolerance, int damage, WeaponCategory category)
    {
        this.range = range;
        this.hitTolerance = hitTolerance;
        this.damage = damage;
        this.category = category;
    }

    public float GetRange()
    {
        return range;
    }

    public float GetHitTolerance()
    {
        return hitTolerance;
    }

    public int GetDamage()
    {
        return damage;
    }

    public WeaponCategory GetCategory()
    {
        return category;
    }

    public virtual float GetAverageDamage(int weaponCount)
    {
        return damage;
    }

    public virtual float GetTrajectoryHeight(int thrustVolume)
    {
        return 0f;
    }
}
