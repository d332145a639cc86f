/*
 * Models one electroplate's shield, which absorbs hits and refills after a delay. After
 * Initialize, the first cube event whose setup holds this plate's GameObject at its grid location
 * binds the shield cube. That event also reads the maximum from the cube's tag and switches the
 * controller to tick updates. The current value is computed from the value and time of the last
 * hit rather than stored continuously. Dispose clears every reference, so no other method may be
 * called afterwards.
 */
using System;
using Fabric;

internal sealed class ShieldRechargeController {
    private float maxShield;
    private ElectroplateCube electroplate;
    private ShieldChargeRegistry chargeRegistry;
    private EventBroadcaster eventBroadcaster;
    private ChunkRepository chunkRepository;
    private bool isRecharging;
    private float lastHitTime;
    private float shieldAtLastHit;
    private int machineId;
    private Cube shieldStorage;
    public ShieldRechargeController(ElectroplateCube electroplateCube) {
        electroplate = electroplateCube;
    }
    public Cube GetShieldStorage() {
        return shieldStorage;
    }
    private void SetShieldStorage(Cube cube) {
        shieldStorage = cube;
    }
    public void Initialize(EventBroadcaster broadcaster, ChunkRepository repository, ShieldChargeRegistry registry) {
        eventBroadcaster = broadcaster;
        chargeRegistry = registry;
        chunkRepository = repository;
        eventBroadcaster.AddCubeListener(OnCubeEvent);
    }
    public void Dispose() {
        if (EventManager.Instance != null) {
            electroplate.StopZeroShieldWarningLoop();
            electroplate.StopRechargingSound();
        }
        electroplate.OnElectroPlateTick -= OnTick;
        eventBroadcaster.RemoveCubeListener(OnCubeEvent);
        chargeRegistry.UnregisterShield(machineId, this);
        electroplate = null;
        SetShieldStorage(null);
        eventBroadcaster = null;
        chargeRegistry = null;
        chunkRepository = null;
    }
    private void OnTick() {
        float total = CalculateShield(MachineCatalog.GetElapsedSeconds());
        // The recharge sound starts only once the post-hit delay has passed and the shield is
        // below maximum. isRecharging stops it restarting every tick and is cleared when the
        // shield is full.
        if (MachineCatalog.GetElapsedSeconds() - lastHitTime > electroplate.chargingDisabledTime) {
            if (total < maxShield && !isRecharging) {
                electroplate.StartRechargingSound();
                electroplate.StopZeroShieldWarningLoop();
                isRecharging = true;
            } else if (total >= maxShield) {
                isRecharging = false;
            }
        }
        electroplate.UpdateShields(total / maxShield);
        GetShieldStorage().SetTag((int)total);
    }
    private void OnCubeEvent(int id, string name, MachineContext context) {
        CubeGridLocation component = electroplate.GetComponent<CubeGridLocation>();
        Cell grid = context.Setup.GetBlockAtIndex(component.gridLocation);
        if (grid != null && grid.GetGameObject() == electroplate.gameObject) {
            SetShieldStorage(grid.GetCube());
            machineId = id;
            // The tag holds the maximum at this point. lastHitTime is set one delay in the past so
            // CalculateShield returns the full value at once.
            maxShield = GetShieldStorage().GetTag();
            shieldAtLastHit = maxShield;
            lastHitTime = MachineCatalog.GetElapsedSeconds() - electroplate.chargingDisabledTime;
            // Unsubscribes after the first match, so later cube events are ignored.
            eventBroadcaster.RemoveCubeListener(OnCubeEvent);
            electroplate.OnElectroPlateTick += OnTick;
            isRecharging = false;
            chargeRegistry.RegisterShield(id, this);
        }
    }
    public void ProcessRecharge(Cube cube, CubeDamageSelector.DamageContext damage) {
        float time = damage.Impact;
        // A hit timed before the last one is moved up to it, so the stored hit time never goes
        // backwards.
        if (time < lastHitTime) {
            time = lastHitTime;
        }
        float chargedTime = CalculateShield(time);
        // Absorbs up to the whole-number shield. Example: a shield of 60.7 against 25 raw damage
        // absorbs 25 and leaves 35.7, while 80 raw damage absorbs 60 and leaves 0.7.
        damage.Absorbed = Math.Min((int)chargedTime, damage.RawDamage);
        chargedTime -= damage.Absorbed;
        lastHitTime = time;
        shieldAtLastHit = chargedTime;
        float afterTime = CalculateShield(MachineCatalog.GetElapsedSeconds());
        // Zero-shield sounds play only when a positive tag drops to an empty shield. The feedback
        // variant plays when the damage kind equals the local player id.
        if (cube.GetTag() > 0 && afterTime <= 0f) {
            if (chunkRepository.GetLocalPlayerId() == damage.DamageKind) {
                electroplate.PlayZeroShieldsSoundFeedback();
            } else {
                electroplate.PlayZeroShieldsSound();
            }
            electroplate.PlayZeroShieldWarningLoop();
        }
        cube.SetTag((int)afterTime);
        electroplate.StopRechargingSound();
        isRecharging = false;
    }
    private float CalculateShield(float time) {
        float b;
        // Refill is linear after the delay and capped at maximum. Example: with max 100,
        // rechargeTime 10, a delay of 2 and 40 left after a hit at t 5, t 6 gives 40, t 9 gives 60
        // and t 20 gives 100.
        b = time - (lastHitTime + electroplate.chargingDisabledTime);
        float c = shieldAtLastHit;
        if (b > 0f) {
            c = Math.Min(shieldAtLastHit + b * maxShield / electroplate.rechargeTime, maxShield);
        }
        return c;
    }
}
