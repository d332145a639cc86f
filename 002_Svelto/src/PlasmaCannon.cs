/*
 * A plasma cannon cube. The code holds no plasma weapon view, so it has none.
 */
public sealed class PlasmaCannon : BaseWeapon
{
    internal override WeaponBase GetWeaponView()
    {
        return null;
    }
}
