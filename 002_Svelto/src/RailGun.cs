/*
 * A rail gun cube. Its view is a RailGunController, which BaseWeapon binds to its robot at Start,
 * updates every frame (aim, and a shot when armed) and takes off its robot's charger when the cube
 * goes.
 */
public sealed class RailGun : BaseWeapon
{
    RailGunController _view;

    internal override WeaponBase GetWeaponView()
    {
        if (_view == null)
            _view = new RailGunController(CommandFactory, DamageSelector, this);
        return _view;
    }
}
