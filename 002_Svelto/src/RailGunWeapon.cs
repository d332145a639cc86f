using UnityEngine;

internal sealed class RailGunWeapon : IWeaponTargetFilter
{
    public RailGunWeapon(float range, int damage) : base(range, 0f, damage, WeaponCategory.RailGun)
    {
    }

    /// <summary>
    /// Averages the first weaponCount entries of the charge time table, capped at the spread table
    /// length. Charge times 2 and 1 with weaponCount 2 give 1.5; zero weapons give 0.
    /// </summary>
    public override float GetAverageDamage(int weaponCount)
    {
        weaponCount = Mathf.Min(TargetPicker.GetSpreadTable().Length, weaponCount);

        float total = 0f;
        for (int i = 0; i < weaponCount; i++)
            total += WeaponCharger.GetChargeTimes()[i];

        if (weaponCount > 0)
            return total / weaponCount;

        return 0f;
    }
}
