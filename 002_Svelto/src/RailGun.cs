/*
 * A rail gun cube. The code holds no rail gun view (an IRailgun), so it has none.
 */
public sealed class RailGun : BaseWeapon
{
    internal override WeaponBase GetWeaponView()
    {
        return null;
    }
}
