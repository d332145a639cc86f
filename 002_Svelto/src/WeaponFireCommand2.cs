/*
 * Applies one weapon-fire snapshot. Each damage entry against an existing machine has its damage
 * applied to the hit cube, and the results are merged per target player. Each damaged player then
 * has chunks destroyed, and cubes left with no health are locked in its machine model. When the
 * shooter is not the local player, impact effects for the first entry are played by weapon
 * category, with physical impact only if the local player was hit. Chain must supply the
 * WeaponData before Execute.
 */
using System;
using System.Collections.Generic;
using Svelto.IoC;
using UnityEngine;

sealed class WeaponFireCommand2 : CommandBase, ICommand
{
    WeaponData _snapshot;

    [Inject] public ChunkDestructionController HitResolver { private get; set; }
    [Inject] public CubeDamageSelector ShotBuilder { private get; set; }
    [Inject] public ChunkRepository Targeting { private get; set; }
    [Inject] public CommandFactory TargetDetector { private get; set; }
    [Inject] public ISpawnLocator SpawnLocator { private get; set; }

    public ICommand Chain<T>(T payload)
    {
        _snapshot = payload as WeaponData;
        return this;
    }

    public void Execute()
    {
        Dictionary<int, PlayerBodyData> damagedPlayers = new Dictionary<int, PlayerBodyData>();
        bool isLocalShooter = Targeting.IsLocalPlayer(_snapshot.playerId);

        foreach (DamageEntry entry in _snapshot.items)
        {
            // An exception in one entry is swallowed, so the remaining entries are still
            // processed.
            try
            {
                if (Targeting.HasMachine(entry.targetId))
                {
                    CollectDamage(entry, ref damagedPlayers, _snapshot.GetServerTime(), _snapshot.playerId);
                }
            }
            catch (Exception)
            {
            }
        }

        bool hitLocalPlayer = ApplyDestruction(damagedPlayers, isLocalShooter, _snapshot.playerId);
        // Effects use only the first entry, although damage came from all of them.
        PlayHitEffects(_snapshot.items[0], isLocalShooter, hitLocalPlayer);
    }

    void PlayHitEffects(DamageEntry entry, bool isLocalShooter, bool hitLocalPlayer)
    {
        // Effects play only for shots fired by other players, and only when the first entry's
        // target machine exists.
        if (!isLocalShooter && Targeting.HasMachine(entry.targetId))
        {
            try
            {
                ChunkStorage chunks = Targeting.GetChunkStorage(entry.targetId);
                Cell cell = chunks.GetBlockAtIndex(entry.gridLocation);
                Cube hitCube = null;
                if (cell != null)
                {
                    hitCube = cell.GetCube();
                }

                GameObject shooter = SpawnLocator.FindWeaponObject(_snapshot.Orientation, _snapshot.playerId);
                if (!IsMissing(shooter))
                {
                    BaseWeapon weapon = shooter.GetComponentInChildren<BaseWeapon>();
                    // The shooter's weapon filter, looked up by grid key, selects the effect
                    // category; any category other than these three plays nothing.
                    IWeaponTargetFilter filter = Targeting.GetWeaponFilters(_snapshot.playerId)[_snapshot.Orientation.GridKey()];
                    // The target's first part rigidbody is the frame used to convert the hit grid
                    // location.
                    Rigidbody body = Targeting.GetParts(entry.targetId)[0].rigidbody;
                    Vector3 localHit = CubeGeometry.TransformGridPoint(body.transform, entry.gridLocation);
                    // The hit point adds the snapshot's Position to the transformed grid point.
                    // For laser and railgun shots the direction runs from the muzzle to it, and
                    // its length is passed as the laser range.
                    Vector3 hitPoint = localHit + _snapshot.Position;

                    switch (filter.GetCategory())
                    {
                        case WeaponCategory.LaserCannon:
                        {
                            Vector3 laserOrigin = weapon.GetWeaponView().GetMuzzlePosition();
                            Vector3 laserDirection = hitPoint - laserOrigin;
                            PlayLaserEffects(weapon.GetWeaponView() as InstantProjectileWeaponController, body, laserOrigin, laserDirection, hitPoint, hitLocalPlayer, hitCube);
                            break;
                        }
                        case WeaponCategory.RailGun:
                        {
                            Vector3 railOrigin = weapon.GetWeaponView().GetMuzzlePosition();
                            Vector3 railDirection = hitPoint - railOrigin;
                            PlayRailgunEffects(weapon.GetWeaponView() as IRailgun, body, railOrigin, railDirection, hitPoint, hitLocalPlayer, hitCube);
                            break;
                        }
                        case WeaponCategory.PlasmaCannon:
                            PlayPlasmaEffects(weapon.GetWeaponView() as DamageableTarget, Vector3.up, hitPoint, localHit, hitCube);
                            break;
                    }
                }
            }
            catch (Exception exception)
            {
                // Failures here are only logged and leave the damage already applied untouched.
                Debug.LogException(exception);
            }
        }
    }

    bool ApplyDestruction(Dictionary<int, PlayerBodyData> damagedPlayers, bool isLocalShooter, int shooterId)
    {
        bool hitLocalPlayer = false;
        if (damagedPlayers == null)
        {
            return false;
        }

        foreach (KeyValuePair<int, PlayerBodyData> pair in damagedPlayers)
        {
            int playerId = pair.Key;
            PlayerBodyData bodyData = pair.Value;
            // Set once any damaged player is the local one; it decides whether impact force is
            // applied in the effects.
            if (!hitLocalPlayer && Targeting.IsLocalPlayer(playerId))
            {
                hitLocalPlayer = true;
            }

            HitResolver.DestroyChunk(bodyData, shooterId, playerId);
            // Runs after DestroyChunk for the same player.
            LockDestroyedCubes(playerId, bodyData);
        }

        return hitLocalPlayer;
    }

    void LockDestroyedCubes(int playerId, PlayerBodyData bodyData)
    {
        MachineModel model = Targeting.GetMachineModel(playerId);
        foreach (KeyValuePair<Cube, int> pair in bodyData.Counts)
        {
            // Cubes at or below zero health are locked in the machine model's cube map, found by
            // their position.
            if (pair.Key.Health <= 0)
            {
                model.GetCubeMap().GetCubeAt(pair.Key.Position).IsLocked = true;
            }
        }
    }

    void PlayLaserEffects(InstantProjectileWeaponController weapon, Rigidbody body, Vector3 origin, Vector3 direction, Vector3 hitPoint, bool applyImpact, Cube hitCube)
    {
        weapon.SpawnImpactEffects(true, true, false, Vector3.up, origin, direction, direction.magnitude, false, false, hitCube);
        if (applyImpact)
        {
            weapon.ApplyImpact(body, direction.normalized, hitPoint);
        }
    }

    void PlayRailgunEffects(IRailgun weapon, Rigidbody body, Vector3 origin, Vector3 direction, Vector3 hitPoint, bool applyImpact, Cube hitCube)
    {
        weapon.SpawnImpactEffects(true, true, false, Vector3.up, origin, direction, false, false, hitCube);
        if (applyImpact)
        {
            weapon.ApplyImpact(body, direction.normalized, hitPoint);
        }
    }

    void PlayPlasmaEffects(DamageableTarget weapon, Vector3 normal, Vector3 hitPoint, Vector3 localHit, Cube hitCube)
    {
        weapon.SpawnImpactEffects(hitPoint, localHit, normal, true, false, hitCube);
    }

    bool IsMissing(GameObject shooter)
    {
        return shooter == null;
    }

    void CollectDamage(DamageEntry entry, ref Dictionary<int, PlayerBodyData> damagedPlayers, float serverTime, int shooterId)
    {
        ChunkStorage chunks = Targeting.GetChunkStorage(entry.targetId);
        Cell cell = chunks.GetBlockAtIndex(entry.gridLocation);
        // Entries whose grid location holds no block are ignored.
        if (cell != null)
        {
            PlayerBodyData bodyData = ShotBuilder.ApplyDamage(entry.targetId, cell.GetCube(), entry.damage, entry.isSplash, serverTime, shooterId);
            // The first hit on a target stores its PlayerBodyData, and later entries copy their
            // per-cube counts into it, overwriting existing ones. Example: cube A with count 2,
            // then an entry with A at count 3, leaves 3, not 5.
            if (!damagedPlayers.ContainsKey(entry.targetId))
            {
                damagedPlayers.Add(entry.targetId, bodyData);
            }
            else
            {
                foreach (KeyValuePair<Cube, int> pair in bodyData.Counts)
                {
                    damagedPlayers[entry.targetId].Counts[pair.Key] = pair.Value;
                }
            }
        }
    }
}
