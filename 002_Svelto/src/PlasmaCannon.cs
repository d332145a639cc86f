/*
 * A plasma cannon cube. Its view is a PlasmaCannonController, which BaseWeapon binds to its robot
 * at Start, updates every frame (aim, and a shot when its fire timing lets it) and takes off its
 * fire timing when the cube goes.
 */
public sealed class PlasmaCannon : BaseWeapon
{
    PlasmaCannonController _view;

    internal override WeaponBase GetWeaponView()
    {
        if (_view == null)
            _view = new PlasmaCannonController(CommandFactory, DamageSelector, this);
        return _view;
    }
}
