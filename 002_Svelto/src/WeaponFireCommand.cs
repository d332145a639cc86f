/*
 * Plays a weapon shot from a position packet for a player other than the local one. Chain stores
 * the packet, then Execute finds that player's weapon object and hands its weapon view the muzzle
 * and target positions as a hit.
 */
using System;
using Svelto.IoC;
using UnityEngine;

internal sealed class WeaponFireCommand : CommandBase, ICommand
{

    [Inject]
    public ChunkRepository HitTracker { private get; set; }

    [Inject]
    public ISpawnLocator WeaponSpawner { private get; set; }

    private BasePositionPacket request;

    public ICommand Chain<T>(T value)
    {
        // A value that is not a BasePositionPacket leaves request null.
        this.request = (object)value as BasePositionPacket;
        return this;
    }

    public void Execute()
    {
        bool isLocalPlayer = this.HitTracker.IsLocalPlayer(this.request.Index);
        if (!isLocalPlayer)
        {
            // Any exception while finding the weapon or applying the hit is logged and dropped, so
            // one bad packet does not stop the caller.
            try
            {
                GameObject go = this.WeaponSpawner.FindWeaponObject(this.request.Cell, this.request.Index);
                if (!this.IsMissing(go))
                {
                    BaseWeapon baseWeapon = go.GetComponentInChildren<BaseWeapon>();
                    Vector3 position = baseWeapon.GetWeaponView().GetMuzzlePosition();
                    this.ApplyHit(baseWeapon.GetWeaponView(), position, this.request.Target, this.HitTracker.IsLocalPlayer(this.request.Index));
                }
            }
            catch (Exception exception)
            {
                Debug.LogException(exception);
            }
        }
    }

    private void ApplyHit(WeaponBase weapon, Vector3 origin, Vector3 targetPosition, bool doesWeaponExist)
    {
        // Only weapon views that are a DamageableTarget react; any other view is skipped.
        if ((object)weapon is DamageableTarget)
        {
            ((object)weapon as DamageableTarget).TakeHit(false, origin, targetPosition, doesWeaponExist, doesWeaponExist);
        }
    }

    private bool IsMissing(GameObject weaponObject)
    {
        return 
        weaponObject == null;
    }

}
