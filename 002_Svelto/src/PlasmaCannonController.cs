/*
 * The view of a plasma cannon cube (PlasmaCannon). When fire is held, or its robot's
 * ComboDecayTracker has armed it, it asks the tracker whether its turn in the volley has come;
 * then it fires: a shot resolved at once along the aim (WeaponBase.FireShot; the code holds no
 * plasma projectile), with its recoil, camera shake on the player's own robot, muzzle flash and
 * sounds; the player's own shot goes to the other players (FireWeaponEffectCommand2). Another
 * player's shot shows as its effects at the cannon.
 */
using UnityEngine;

internal sealed class PlasmaCannonController : DamageableTarget
{
    readonly CommandFactory _commandFactory;
    readonly CubeDamageSelector _damageSelector;

    internal PlasmaCannonController(CommandFactory commandFactory, CubeDamageSelector damageSelector, PlasmaCannon weaponOwner) : base(weaponOwner)
    {
        _commandFactory = commandFactory;
        _damageSelector = damageSelector;
    }

    internal override void UpdateWeapon()
    {
        base.UpdateWeapon();
        if ((GetCubeInput().Fire || IsArmed) && Holder != null && Holder.TryFire(this))
        {
            IsArmed = false;
            _commandFactory.CreateWithArgs<InvokeActionCommand>(new object[] { this }).Execute();
        }
    }

    internal override void Prepare()
    {
        Vector3 origin = GetMuzzlePosition();
        Vector3 destination;
        bool didHit, isSelf;
        Cube hitCube = FireShot(_commandFactory, _damageSelector, out destination, out didHit, out isSelf);
        PlayShotEffects(hitCube != null, didHit, isSelf, hitCube, true, IsEquipped);
        if (IsEquipped)
            _commandFactory.Create<FireWeaponEffectCommand2>().Chain(new BasePositionPacket(origin, destination, SlotIndex, GetSavedPosition())).Execute();
    }

    internal override void SpawnImpactEffects(Vector3 hitPoint, Vector3 localHit, Vector3 normal, bool isHit, bool isCritical, Cube hitCube)
    {
        PlayShotEffects(hitCube != null, isHit, false, hitCube, false, false);
    }

    internal override void TakeHit(bool isHit, Vector3 origin, Vector3 targetPosition, bool weaponExists, bool applyEffects)
    {
        PlayShotEffects(false, isHit, false, null, false, false);
    }
}
