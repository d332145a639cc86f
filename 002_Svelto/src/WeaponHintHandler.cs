/*
 * The weapon hints' part of the hint system: it knows the local robot's weapons and the hint
 * last shown.
 */
using Framework.ES;

internal sealed class WeaponHintHandler : IComponent
{
    BaseWeapon[] _weapons = new BaseWeapon[0];
    int _shownHintIndex = -1;

    public void SetWeapons(BaseWeapon[] weapons)
    {
        _weapons = weapons;
    }

    public void OnHintShown(int hintIndex)
    {
        _shownHintIndex = hintIndex;
    }
}
