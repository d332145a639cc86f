/// <summary>
/// Tracks the weapon components under one weapon GameObject and relays per-frame weapon state to
/// registered listeners. SetWeaponObject collects the BaseWeapon components, the raycast and the
/// fire timing, then signals ready listeners. UpdateAll pushes charge, firing and hit to each
/// IWeaponListener and, while firing, tells firing listeners whether the shot hit. The first weapon
/// decides the weapon kind, and charge and shot queries read the fire timing.
/// </summary>
internal sealed class WeaponTracker {
    private System.Collections.Generic.List<IWeaponListener> listeners;
    private System.Collections.Generic.List<BaseWeapon> weapons;
    private UnityEngine.GameObject weaponObject;
    private WeaponRaycast raycast;
    private FireTiming fireTiming;
    private System.Action readyCallbacks;
    private System.Action<bool> firingCallbacks;
    private ChunkRepository gameSettings;
    private ScopeController session;
    public WeaponTracker() {
        listeners = new System.Collections.Generic.List<IWeaponListener>();
        weapons = new System.Collections.Generic.List<BaseWeapon>();
        // No-op starting delegates mean Invoke always has a target, even with no listeners.
        readyCallbacks = new System.Action(() => { });
        firingCallbacks = new System.Action<bool>((bool hit) => { });
    }
    public void AddReadyListener(System.Action listener) {
        readyCallbacks += listener;
    }
    public void RemoveReadyListener(System.Action listener) {
        readyCallbacks -= listener;
    }
    public void AddFiringListener(System.Action<bool> listener) {
        firingCallbacks += listener;
    }
    public void RemoveFiringListener(System.Action<bool> listener) {
        firingCallbacks -= listener;
    }
    [Svelto.IoC.Inject]
    public ChunkRepository GameSettings {
        private get {
            return gameSettings;
        }
        set {
            gameSettings = value;
        }
    }
    [Svelto.IoC.Inject]
    public ScopeController Session {
        private get {
            return session;
        }
        set {
            session = value;
        }
    }
    public void SetWeaponObject(UnityEngine.GameObject target) {
        weaponObject = target;
        weapons = new System.Collections.Generic.List<BaseWeapon>(weaponObject.GetComponentsInChildren<BaseWeapon>());
        raycast = weaponObject.GetComponentInChildren<WeaponRaycast>();
        FireTimingMonoBehaviour timing = weaponObject.GetComponent<FireTimingMonoBehaviour>();
        // Without a FireTimingMonoBehaviour the previous fireTiming stays. Charge and shot queries
        // then read the old weapon's timing, or throw if none was ever found.
        if (timing != null) {
            fireTiming = timing.fireTiming;
        }
        readyCallbacks.Invoke();
    }
    public void ClearRaycast(UnityEngine.GameObject target) {
        // The argument is not used; the raycast is cleared whichever object is passed.
        raycast = null;
    }
    public void AddUpdatable(IWeaponListener listener) {
        listeners.Add(listener);
    }
    public void RemoveUpdatable(IWeaponListener listener) {
        listeners.Remove(listener);
    }
    public void UpdateAll(float charge, bool firing, bool hit) {
        // Listeners must not add or remove themselves inside these calls, since changing the list
        // during foreach throws InvalidOperationException.
        foreach (IWeaponListener listener in listeners) {
            listener.SetCharge(charge);
            listener.SetFiring(firing);
            listener.SetHit(hit);
            listener.UpdateCrosshairView();
            listener.UpdateMovables();
        }
        if (firing) {
            firingCallbacks.Invoke(hit);
        }
    }
    public WeaponKind GetWeaponKind() {
        // Only weapons[0] is checked; an empty list or any other weapon type counts as Instant.
        if (weapons.Count == 0) {
            return WeaponKind.Instant;
        }
        if (weapons[0] is InstantProjectileWeapon) {
            return WeaponKind.Instant;
        }
        if (weapons[0] is PlasmaCannon) {
            return WeaponKind.Plasma;
        }
        if (weapons[0] is RailGun) {
            return WeaponKind.Rail;
        }
        return WeaponKind.Instant;
    }
    public float GetChargeLevel() {
        return fireTiming.GetCharge();
    }
    public int GetShotCount() {
        return fireTiming.GetShotCount();
    }
    public int GetWeaponCount() {
        return weapons.Count;
    }
    public bool IsCharging() {
        return fireTiming.GetCharge() > 0f;
    }
    public bool IsOnline() {
        return Session.IsScoped();
    }
}
