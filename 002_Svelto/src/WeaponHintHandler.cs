/*
 * The component through which the hint controller tells the entity system about weapon hints: the
 * weapons of the current machine and the index of the hint last shown.
 */
using Framework.ES;

internal sealed class WeaponHintHandler : IComponent
{
    internal BaseWeapon[] weapons = new BaseWeapon[0];
    internal int shownHint = -1;

    public void UpdateWeapons(BaseWeapon[] currentWeapons)
    {
        weapons = currentWeapons;
    }

    public void SetShownHint(int hintIndex)
    {
        shownHint = hintIndex;
    }
}
