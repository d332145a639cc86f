/*
 * Server-side values of one cube type as the cube list loads them: weight, price, top speed,
 * health slots and tech tier. The weapon category, face mask and flag that the list also sends
 * are read by nothing here and not kept.
 */
internal sealed class CubeData
{
    public readonly float weight;
    public readonly uint price;
    public readonly float maxSpeed;
    public readonly int slots;
    private readonly int tier;

    public CubeData(float weight, uint price, float maxSpeed, int slots, int tier, WeaponCategory weaponCategory, uint faceMask, bool flag)
    {
        this.weight = weight;
        this.price = price;
        this.maxSpeed = maxSpeed;
        this.slots = slots;
        this.tier = tier;
    }

    public int GetTier()
    {
        return tier;
    }
}
