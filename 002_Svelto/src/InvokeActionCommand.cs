/*
 * Fires a weapon whose fire timing lets it: the weapon prepares and sends its shot.
 */
internal sealed class InvokeActionCommand : ICommand
{
    private WeaponBase _weapon;

    public InvokeActionCommand(WeaponBase weapon)
    {
        _weapon = weapon;
    }

    public void Execute()
    {
        _weapon.Prepare();
    }
}
