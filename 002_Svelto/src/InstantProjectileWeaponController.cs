/*
 * Runs an instant-hit weapon. Each shot picks an aim direction, raycasts for the nearest cube or
 * shield, and resolves cube hits to a specific cube and machine. It then spawns pooled impact,
 * particle and projectile effects and sends either a fire command carrying damage entries or a
 * miss command. Damage eases from full below minDamageDistance down to minDamage beyond
 * maxDamageDistance. BindWeapon must run before firing: it sets the slot, the ownership flags and
 * the layer masks, and preallocates the effect pools. The RaycastHit field is overwritten by every
 * raycast in hitDetection.
 */
#region Usings

using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;

#endregion

internal sealed class InstantProjectileWeaponController : WeaponBase
{
    /// <summary>
    /// These defaults are replaced by the weapon's own values in the constructor.
    /// </summary>
    ObscuredFloat minDamageDistance = 50f;
    ObscuredInt minDamage = 1;
    ObscuredFloat maxDamageDistance = 80f;

    GameObject projectilePrefab;
    GameObject projectilePrefab_E;
    GameObject successfulImpactPrefab;
    GameObject successfulImpactPrefab_E;
    GameObject successfulImpactShieldsPrefab;
    GameObject successfulImpactShieldsPrefab_E;
    GameObject impactPrefab;
    GameObject impactSelfPrefab;

    readonly CommandFactory commandFactory;
    readonly CubeDamageSelector damageSelector;
    bool isAIControlled;
    RaycastHit hit;

    internal InstantProjectileWeaponController(CommandFactory commandFactory, ChunkRepository chunkRepository, CubeDamageSelector damageSelector, InstantProjectileWeapon weaponOwner)
        : base(weaponOwner)
    {
        Inventory = chunkRepository;
        this.damageSelector = damageSelector;
        this.commandFactory = commandFactory;

        // The constructor copies only tuning values and prefabs; slot, team flags and layer masks
        // wait for BindWeapon.
        setInternalFields(weaponOwner);
    }

    #region Layer Masks
    /// <summary>
    /// All three masks stay zero until BindWeapon sets them, and a raycast with a zero mask hits
    /// nothing.
    /// </summary>
    int anyHitMask;

    void setAnyHitMask(int anyHitMask)
    {
        this.anyHitMask = anyHitMask;
    }

    internal int GetAnyHitMask()
    {
        return anyHitMask;
    }

    int shieldLayerMask;

    void setShieldLayerMask(int shieldLayerMask)
    {
        this.shieldLayerMask = shieldLayerMask;
    }

    internal int GetShieldLayerMask()
    {
        return shieldLayerMask;
    }

    int cubeLayerMask;

    void setCubeLayerMask(int cubeLayerMask)
    {
        this.cubeLayerMask = cubeLayerMask;
    }

    internal int GetCubeLayerMask()
    {
        return cubeLayerMask;
    }
    #endregion

    void setInternalFields(InstantProjectileWeapon source)
    {
        minDamageDistance = source.MinDamageDistance;
        minDamage = source.MinDamage;
        maxDamageDistance = source.MaxDamageDistance;

        projectilePrefab = source.ProjectilePrefab;
        projectilePrefab_E = source.ProjectilePrefab_E;

        successfulImpactPrefab = source.SuccessfulImpactPrefab;
        successfulImpactPrefab_E = source.SuccessfulImpactPrefab_E;
        successfulImpactShieldsPrefab = source._SuccessfulImpactShieldsPrefab;
        successfulImpactShieldsPrefab_E = source._SuccessfulImpactShieldsPrefab_E;
        impactPrefab = source.ImpactPrefab;
        impactSelfPrefab = source.ImpactSelfPrefab;
    }

    internal void BindWeapon(InstantProjectileWeapon source)
    {
        Transform weaponTransform = source.GetComponent<Transform>();

        GameObject weaponOwner = TransformUtility.FindRootGameObject(weaponTransform);

        // The slot is the machine ID of the weapon hierarchy's root object. Equipped means that
        // machine is the local player, and alternate effects are used for non-allies.
        SlotIndex = Inventory.GetMachineId(weaponOwner);
        IsEquipped = Inventory.IsLocalPlayer(SlotIndex);
        UsesAlternateEffect = !Inventory.IsAlly(SlotIndex);

        // Weapons under an AI mind always aim along VerticalTransform.forward in Prepare, instead
        // of at the raycaster's target point.
        isAIControlled = AIMindManager.HasMindAncestor(weaponTransform);

        Activate(source);

        // The any-hit mask is the union of the cube and shield masks, so a single raycast finds
        // whichever is nearest.
        setAnyHitMask(1 << PhysicsLayers.LayerIndexEleven | 1 << PhysicsLayers.LayerIndexNine | 1 << PhysicsLayers.LayerIndexSeven | 1 << PhysicsLayers.LayerIndexTwelve | 1 << PhysicsLayers.LayerIndexFourteen);
        setShieldLayerMask(1 << PhysicsLayers.LayerIndexTwelve | 1 << PhysicsLayers.LayerIndexFourteen);
        setCubeLayerMask(1 << PhysicsLayers.LayerIndexEleven | 1 << PhysicsLayers.LayerIndexNine | 1 << PhysicsLayers.LayerIndexSeven);

        // Pools are filled after the masks and flags are set, using the prefabs copied in the
        // constructor.
        preallocatePrefabs();
    }

    void preallocatePrefabs()
    {
        // Five instances of each prefab are pooled up front. Each disposal callback deactivates
        // the instance and attaches an AutoRecycleBehaviour tied to EffectPool.
        EffectPool.Preallocate(projectilePrefab, 5, destroyProjectilePrefab);
        EffectPool.Preallocate(projectilePrefab_E, 5, destroyProjectilePrefab);
        EffectPool.Preallocate(successfulImpactPrefab, 5, destroyDisposition);
        EffectPool.Preallocate(successfulImpactPrefab_E, 5, destroyDisposition);
        EffectPool.Preallocate(successfulImpactShieldsPrefab, 5, destroyDisposition);
        EffectPool.Preallocate(successfulImpactShieldsPrefab_E, 5, destroyDisposition);
        EffectPool.Preallocate(impactPrefab, 5, destroyDisposition);
        EffectPool.Preallocate(impactSelfPrefab, 5, destroyDisposition);
        // The string-keyed entry uses another overload with an extra argument of 1;
        // instantiateImpactEffect draws from it with the same key.
        EffectPool.Preallocate(StringDecoder.GetString(-62521081), 1, 5, destroyVisualEffectPrefab);
    }

    internal override void Prepare()
    {
        Vector3 fireOrigin = GetMuzzlePosition();
        Cube cubeLocation;
        Vector3 dir = Vector3.zero;

        // A human-controlled weapon that was not rotated this frame aims from the muzzle at the
        // raycaster's target point; otherwise it fires along the vertical transform's forward.
        // Spread is applied in both cases.
        if (!isAIControlled && !WasRotatedThisFrame())
        {
            Vector3 d = Raycaster.targetPoint - fireOrigin;
            dir = GetSpreadDirection(d.normalized);
        }
        else
        {
            dir = GetSpreadDirection(VerticalTransform.forward);
        }

        var destination = fireOrigin;
        Vector3 hitObjectNormal = Vector3.up;
        // This is the shooter's own root object; its machine ID goes into the fire and miss
        // commands and RaiseFired.
        GameObject hitObject = TransformUtility.FindRootGameObject(WeaponTransform);
        int locationCode = Inventory.GetMachineId(hitObject);

        Byte3 vtci = default(Byte3);
        bool playerHit = false, hitCube = false;
        // volume stays -1 unless the voxel raycast resolves a machine.
        int volume = -1;
        var didHit = resolveHit(locationCode, fireOrigin, dir, ref vtci, ref destination, ref hitObjectNormal,
            out hitCube, out playerHit, ref volume);

        // On a miss, destination ends at full projectile range, so distance equals
        // ProjectileRange.
        float distance = Vector3.Distance(destination, fireOrigin);

        cubeLocation = null;
        if (hitCube)
        {
            cubeLocation = CubeGeometry.FindCubeStateAt(vtci, volume, Inventory);
        }

        // Effects are spawned before any damage command. Recoil is always applied here, and the
        // camera shakes only for the local player's weapon.
        SpawnImpactEffects(hitCube, didHit, playerHit, hitObjectNormal, fireOrigin, dir, distance, true, IsEquipped, cubeLocation);

        bool damageSent = false;
        // playerHit is resolveHit's same-team flag, so cubes on the shooter's team take no damage
        // and go down the miss path.
        if (hitCube && !playerHit)
        {
            Vector3 cubePosition = CubeGeometry.GetCubeWorldPosition(cubeLocation.Position, volume, Inventory);
            Vector3 hitOffset = destination - cubePosition;
            // Distance is measured from the muzzle to the cube's centre, not to the hit point.
            int damage = getDamageByDistance(fireOrigin, cubePosition);
            if (damage > 0)
            {
                PlayerBodyData bodyData = ComputeDamage(volume, cubeLocation, damage, damageSelector, Inventory);
                List<DamageEntry> damageEntries = new List<DamageEntry>();
                CollectDamageResults(volume, bodyData, ref damageEntries, Inventory);
                WeaponData weaponData = new WeaponData(fireOrigin, destination, hitOffset, locationCode, GetSavedPosition(), damageEntries, MachineCatalog.GetElapsedSeconds());
                FireWeaponCommand fireCommand = commandFactory.Create<FireWeaponCommand>();
                fireCommand.Chain<WeaponData>(weaponData);
                fireCommand.Execute();
                damageSent = true;
            }
        }

        // The miss command covers every shot that sent no damage, including same-team hits and
        // zero damage. The didHit and playerHit flags let the receiver tell these cases apart.
        if (!damageSent)
        {
            FireMissCommand missCommand = commandFactory.CreateWithArgs<FireMissCommand>(new object[] { destination, didHit, this, locationCode, playerHit });
            missCommand.Execute();
        }

        RaiseFired(locationCode);
    }

    /// <summary>
    /// Prepare passes the muzzle position as impactPoint.
    /// </summary>
    int getDamageByDistance(Vector3 impactPoint, Vector3 cubePosition)
    {
        float sqrDistance = (impactPoint - cubePosition).sqrMagnitude;

        // Both end ranges compare squared distances, so a square root is only taken between them.
        if (sqrDistance < minDamageDistance * minDamageDistance)
        {
            return Stats.DamageInflicted;
        }
        if (sqrDistance > maxDamageDistance * maxDamageDistance)
        {
            return minDamage;
        }

        // With t = (d - min)/(max - min), sin(pi/2 + pi*t) equals cos(pi*t), which runs from 1 to
        // -1, so the factor (cos + 1)/2 eases from 1 to 0. For example, with distances 50 and 80,
        // minDamage 1 and DamageInflicted 100, d = 65 gives t = 0.5, factor 0.5, and ceil(1 +
        // 0.5*99) = 51.
        float distance = Mathf.Sqrt(sqrDistance);
        float stlerp = (distance - minDamageDistance) / (maxDamageDistance - minDamageDistance);
        float mod = Mathf.Sin((Mathf.PI / 2.0f) + (Mathf.PI * stlerp));
        float sntlerp = (mod + 1f) * 0.5f;
        return Mathf.CeilToInt(minDamage + (sntlerp * (Stats.DamageInflicted - minDamage)));
    }

    bool resolveHit(int locationCode, Vector3 pos, Vector3 fwd, ref Byte3 vtci, ref Vector3 destination, ref Vector3 destinationNormal, out bool hitCube, out bool isSelf, ref int volume)
    {
        bool didHit = false;
        hitCube = false;
        isSelf = false;

        if (hitDetection(pos, fwd, ref vtci, ref destination, ref destinationNormal, ref volume, out hitCube))
        {
            // isSelf is set for any cube whose machine is on the shooter's team, which includes
            // the shooter's own machine.
            if (hitCube && Inventory.GetTeamOf(volume) == Inventory.GetTeamOf(SlotIndex))
            {
                isSelf = true;
            }
            didHit = true;
        }
        else
        {
            destination = Stats.ProjectileRange * fwd.normalized + pos;
        }

        return didHit;
    }

    void destroyDisposition(GameObject prefab)
    {
        prefab.SetActive(false);
        AutoRecycleBehaviour autoRecycle = prefab.AddComponent<AutoRecycleBehaviour>();
        autoRecycle.SetPool(EffectPool);
    }

    void destroyProjectilePrefab(GameObject prefab)
    {
        prefab.SetActive(false);
        AutoRecycleBehaviour autoRecycle = prefab.AddComponent<AutoRecycleBehaviour>();
        autoRecycle.SetPool(EffectPool);
    }

    /// <summary>
    /// Unlike the other two disposals, this one also adds a two-second DisableAfterTime and passes
    /// 1 to SetPool.
    /// </summary>
    void destroyVisualEffectPrefab(GameObject prefab)
    {
        prefab.SetActive(false);
        DisableAfterTime disableAfterTime = prefab.AddComponent<DisableAfterTime>();
        disableAfterTime.life = 2f;
        AutoRecycleBehaviour autoRecycle = prefab.AddComponent<AutoRecycleBehaviour>();
        autoRecycle.SetPool(EffectPool, 1);
    }

    /// <summary>
    /// For a shot that did not hit the shooter's team: a cube hit picks the success prefab, the
    /// shields variant when the cube's tag is above zero, and the _E variants when
    /// UsesAlternateEffect is set. Any other hit picks the plain impact prefab, and a miss leaves
    /// the prefab null. A team hit uses the self prefab unless suppressed.
    /// </summary>
    void impactPrefabInstantiate(bool hitCube, bool didHit, bool impactIsSelf, ref GameObject impactPrefab, Cube hit)
    {
        if (!impactIsSelf)
        {
            if (hitCube)
            {
                bool isUsingElectroplate = false;

                if (hit != null && hit.GetTag() > 0)
                {
                    isUsingElectroplate = true;
                }

                if (UsesAlternateEffect)
                {
                    if (isUsingElectroplate)
                    {
                        impactPrefab = successfulImpactShieldsPrefab_E;
                    }
                    else
                    {
                        impactPrefab = successfulImpactPrefab_E;
                    }
                }
                else
                {
                    if (isUsingElectroplate)
                    {
                        impactPrefab = successfulImpactShieldsPrefab;
                    }
                    else
                    {
                        impactPrefab = successfulImpactPrefab;
                    }
                }
            }
            else if (didHit)
            {
                impactPrefab = this.impactPrefab;
            }
        }
        else if (!IsSuppressed)
        {
            impactPrefab = this.impactSelfPrefab;
        }
    }

    internal void SpawnImpactEffects(bool hitCube, bool didHit, bool impactIsSelf, Vector3 hitNormal, Vector3 fireOrigin, Vector3 direction, float distance, bool applyRecoil, bool shakeCamera, Cube hitBrick)
    {
        // This equals the raycast destination, because distance was measured to it along the same
        // direction.
        Vector3 projectileEndPosition = fireOrigin + direction.normalized * distance;

        GameObject impactPrefab = null;
        Quaternion impactOrientation = Quaternion.LookRotation(hitNormal);
        impactPrefabInstantiate(hitCube, didHit, impactIsSelf, ref impactPrefab, hitBrick);
        if (impactPrefab != null)
        {
            // The pool gets the same disposal callback used for preallocation.
            GameObject impactInstance = EffectPool.Use(impactPrefab, null, (visualEffect) =>
            {
                destroyDisposition(visualEffect);
            });
            impactInstance.SetActive(true);
            impactInstance.transform.position = projectileEndPosition;
            impactInstance.transform.rotation = impactOrientation;
            impactInstance.particleSystem.Play(true);
        }

        // The arguments land in instantiateImpactEffect's didHit and breakFlag parameters, so
        // there didHit means a cube was hit and breakFlag means the hit was on the shooter's team.
        instantiateImpactEffect(hitCube, impactIsSelf, projectileEndPosition, hitBrick);

        // Only hits on cubes outside the shooter's team count toward a burst, and the current cube
        // is recorded only while bursting.
        UpdateBurst(hitCube && !impactIsSelf);
        if (IsBursting())
        {
            SetCurrentCube(hitBrick);
        }

        GameObject projectileInstance = null;

        if (UsesAlternateEffect)
        {
            projectileInstance = EffectPool.Use(projectilePrefab_E, null, (a) => { destroyProjectilePrefab(a); });
        }
        else
        {
            projectileInstance = EffectPool.Use(projectilePrefab, null, (a) => { destroyProjectilePrefab(a); });
        }
        // A projectile effect is spawned on every shot, misses included, and travels from the
        // muzzle to the end point.
        projectileInstance.SetActive(true);

        InstantProjectile instantProjectile = projectileInstance.GetComponent<InstantProjectile>();

        // minDamageDistance is also passed to the projectile's Fire as its third argument.
        instantProjectile.Fire(fireOrigin, projectileEndPosition, minDamageDistance, Stats.ProjectileSpeed);
        if (applyRecoil)
        {
            ApplyRecoil();
        }

        if (shakeCamera)
        {
            ShakeCamera();
        }

        PlayMuzzleFlash(EffectSet.MuzzleFlashLocation, Quaternion.identity);
        playFireAudio();
    }

    internal override void UpdateWeapon()
    {
        base.UpdateWeapon();
        checkHolderRelease();
    }

    void checkHolderRelease()
    {
        // Fire input or an armed state asks the holder to fire. Only when the holder accepts is
        // the weapon disarmed and the invoke command run; with no holder, IsArmed stays set.
        if (GetCubeInput().Fire || IsArmed)
        {
            if (Holder != null && Holder.TryFire(this))
            {
                IsArmed = false;
                InvokeActionCommand command = commandFactory.CreateWithArgs<InvokeActionCommand>(new object[] { this });
                command.Execute();
            }
        }
    }

    void playFireAudio()
    {
        Fabric.EventManager.Instance.PostEvent(EffectSet.AudioFire, Fabric.EventAction.PlaySound, null, WeaponTransform.gameObject);
    }

    void instantiateImpactEffect(bool didHit, bool breakFlag, Vector3 point, Cube hit)
    {
        // Every shot spawns this particle effect at the end point, and the sound posted on it is
        // chosen below.
        GameObject particlePrefab = EffectPool.Use(StringDecoder.GetString(-62521081), 1, null, (a) =>
                {
                    destroyVisualEffectPrefab(a as GameObject);
                });

        particlePrefab.SetActive(true);
        particlePrefab.transform.position = point;

        if (breakFlag)
        {
            Fabric.EventManager.Instance.PostEvent(EffectSet.AudioImpactSelf, Fabric.EventAction.PlaySound, null, particlePrefab);
        }
        else if (didHit)
        {
            bool isUsingElectroplate = false;

            if (hit != null && hit.GetTag() > 0)
            {
                isUsingElectroplate = true;
            }

            if (isUsingElectroplate)
            {
                // The local player's own hits use the feedback sound variants; other players'
                // weapons use the plain variants.
                Fabric.EventManager.Instance.PostEvent(!IsEquipped ? EffectSet.AudioImpactElectroplate : EffectSet.AudioImpactFeedbackElectroplate, Fabric.EventAction.PlaySound, null, particlePrefab);
            }
            else
            {
                Fabric.EventManager.Instance.PostEvent(!IsEquipped ? EffectSet.AudioImpactCube : EffectSet.AudioImpactPlayerCube, Fabric.EventAction.PlaySound, null, particlePrefab);
            }
        }
        else
        {
            Fabric.EventManager.Instance.PostEvent(EffectSet.AudioImpactMiss, Fabric.EventAction.PlaySound, null, particlePrefab);
        }
    }

    bool hitDetection(Vector3 pos, Vector3 fwd, ref Byte3 vtci, ref Vector3 destination, ref Vector3 destinationNormal, ref int volume, out bool _success)
    {
        // Defaults assume a miss: a point at full range, with the normal facing back along the
        // shot.
        destination = pos + fwd.normalized * Stats.ProjectileRange;
        destinationNormal = -fwd;

        bool result = Physics.Raycast(pos, fwd, out hit, Stats.ProjectileRange, this.GetAnyHitMask());
        if (result)
        {
            destination = hit.point;

            // When the collider is on a cube layer, a voxel raycast resolves which cube (vtci) and
            // which machine (volume) were hit.
            if (((1 << hit.collider.gameObject.layer) & this.GetCubeLayerMask()) != 0)
            {
                ChunkStorage hitGrid = null;
                _success = VoxelRaycaster.TryRaycastVoxel(hit, pos, fwd,
                    Stats.ProjectileRange, Inventory, GetSavedPosition(), ref vtci, ref volume, ref hitGrid);
            }
            else
            {
                _success = false;
            }

            // If no cube was resolved, a shield-only raycast runs. If that also misses, result
            // becomes false, and resolveHit then treats the shot as a miss at full range, even
            // though a cube-layer collider was struck.
            if (!_success)
            {
                result = Physics.Raycast(pos, fwd, out hit, Stats.ProjectileRange, this.GetShieldLayerMask());
                if (result)
                {
                    destination = hit.point;
                }
            }

            if (result)
            {
                // The normal comes from whichever raycast last filled hit.
                destinationNormal = hit.normal;
            }
        }
        else
        {
            _success = false;
        }

        return result;
    }
}
