/*
 * The view of a rail gun cube (RailGun). Its robot's WeaponCharger charges the rail guns in turn
 * and arms a charged one when fire is pressed; an armed gun fires on its next update: a shot
 * resolved at once along the aim (WeaponBase.FireShot), with its recoil, camera shake on the
 * player's own robot, muzzle flash and sounds. It holds its charge state, as the charger sets it
 * and, for another player's gun, as that player's state tells (SpawnCommand).
 */
using UnityEngine;

internal sealed class RailGunController : IRailgun
{
    readonly CommandFactory _commandFactory;
    readonly CubeDamageSelector _damageSelector;
    ChargeState _state = ChargeState.Idle;

    internal RailGunController(CommandFactory commandFactory, CubeDamageSelector damageSelector, RailGun weaponOwner) : base(weaponOwner)
    {
        _commandFactory = commandFactory;
        _damageSelector = damageSelector;
    }

    internal override void UpdateWeapon()
    {
        base.UpdateWeapon();
        if (IsArmed)
        {
            IsArmed = false;
            SendState(ChargeState.Firing);
            _commandFactory.CreateWithArgs<InvokeActionCommand>(new object[] { this }).Execute();
        }
    }

    internal override void Prepare()
    {
        Vector3 origin = GetMuzzlePosition();
        Vector3 destination;
        bool didHit, isSelf;
        Cube hitCube = FireShot(_commandFactory, _damageSelector, out destination, out didHit, out isSelf);
        SpawnImpactEffects(hitCube != null, didHit, isSelf, Vector3.up, origin, destination - origin, true, IsEquipped, hitCube);
    }

    internal override void SpawnImpactEffects(bool hitCube, bool didHit, bool impactIsSelf, Vector3 hitNormal, Vector3 fireOrigin, Vector3 direction, bool applyRecoil, bool shakeCamera, Cube hitBrick)
    {
        PlayShotEffects(hitCube, didHit, impactIsSelf, hitBrick, applyRecoil, shakeCamera);
    }

    internal override void StartCharging()
    {
        _state = ChargeState.Charging;
    }

    internal override void BeginCharge()
    {
        _state = ChargeState.Charging;
        SendState(ChargeState.Charging);
    }

    // The player's own gun tells the other players when it starts to charge and when it fires
    // (RailGunStateCommand), as their copies of it show (SpawnCommand).
    void SendState(ChargeState state)
    {
        if (IsEquipped)
            _commandFactory.Create<RailGunStateCommand>().Chain(new CubeStateData(SlotIndex, GetSavedPosition(), state)).Execute();
    }

    internal override void EndCharge()
    {
        _state = ChargeState.Idle;
    }

    internal override void MarkCharged()
    {
        _state = ChargeState.Charged;
    }

    internal override void ResetCharge()
    {
        _state = ChargeState.Idle;
    }

    internal override void Fire()
    {
        _state = ChargeState.Firing;
    }

    internal override ChargeState GetChargeState()
    {
        return _state;
    }
}
