/// <summary>
/// Keeps a headlight on/off state per machine and tells per-machine listeners when it flips.
/// Machines arrive from two injected sources: the local machine's spawn index, whose input wrapper
/// is found on the machine object, and remote spawns, whose first remote input is used. Each
/// registration starts the light on and resets that machine's listener chain. Tick then polls every
/// stored control each frame. The local control toggles the light on a fresh press, while a remote
/// control's value is copied as the light state.
/// </summary>
internal sealed class MachineLightController : ControllerBase, Framework.Tick.ITickable {
    private System.Collections.Generic.Dictionary<int, bool> lightStates = new System.Collections.Generic.Dictionary<int, bool>();
    private int localMachineId;
    /// <summary>
    /// Press latch for the local machine only. It stays true while the toggle is held, so one press
    /// flips the light once.
    /// </summary>
    private bool toggleHeld;
    private System.Collections.Generic.Dictionary<int, IMachineControl> machineControls = new System.Collections.Generic.Dictionary<int, IMachineControl>();
    private System.Collections.Generic.Dictionary<int, System.Action<bool>> lightListeners = new System.Collections.Generic.Dictionary<int, System.Action<bool>>();
    private CubeSpawner machineRegistry;
    private EventBroadcaster eventRegistry;
    private ChunkRepository machineDirectory;
    [Svelto.IoC.Inject]
    public CubeSpawner MachineRegistry {
        private get {
            return machineRegistry;
        }
        set {
            machineRegistry = value;
        }
    }
    [Svelto.IoC.Inject]
    public EventBroadcaster EventRegistry {
        private get {
            return eventRegistry;
        }
        set {
            eventRegistry = value;
        }
    }
    [Svelto.IoC.Inject]
    public ChunkRepository MachineDirectory {
        private get {
            return machineDirectory;
        }
        set {
            machineDirectory = value;
        }
    }
    public void OnDependenciesInjected() {
        MachineRegistry.AddIndexListener(new System.Action<int>(OnLocalMachineSpawned));
        EventRegistry.AddCubeListener(new System.Action<int, string, MachineContext>(OnRemoteMachineSpawned));
    }
    private void OnLocalMachineSpawned(int machineId) {
        localMachineId = machineId;
        UnityEngine.GameObject machine = MachineDirectory.GetMachineObject(machineId);
        MachineInputWrapper input = machine.GetComponentInChildren<MachineInputWrapper>();
        RegisterMachine(machineId, input);
    }
    private void OnRemoteMachineSpawned(int machineId, string playerName, MachineContext context) {
        // Only the first remote input is used. With no remote inputs the machine still gets a
        // state and a listener chain but no control, so Tick never updates its light.
        if (context.RemoteInputs != null) {
            RegisterMachine(machineId, context.RemoteInputs[0]);
        } else {
            RegisterMachine(machineId, null);
        }
    }
    private void RegisterMachine(int machineId, IMachineControl control) {
        if (control != null) {
            machineControls[machineId] = control;
        }
        lightStates[machineId] = true;
        // Replaces any existing chain with a no-op. Listeners added before a re-registration of
        // the same id are dropped, and Invoke always has a target.
        lightListeners[machineId] = new System.Action<bool>((bool lightOn) => { });
    }
    public void AddLightListener(Simulation.HeadLightSwitch lightSwitch, System.Action<bool> listener) {
        UnityEngine.GameObject root = TransformUtility.FindRootGameObject(lightSwitch.transform);
        int machineId = MachineDirectory.GetMachineId(root);
        // The indexer read throws KeyNotFoundException if the switch's machine has not been
        // registered yet.
        lightListeners[machineId] += listener;
    }
    public void RemoveLightListener(Simulation.HeadLightSwitch lightSwitch, System.Action<bool> listener) {
        if (MachineDirectory != null) {
            UnityEngine.GameObject root = TransformUtility.FindRootGameObject(lightSwitch.transform);
            // HasMachine checks the directory, not lightListeners, so an id the directory knows
            // but that was never registered here still throws on the indexer.
            if (MachineDirectory.HasMachine(root)) {
                int machineId = MachineDirectory.GetMachineId(root);
                lightListeners[machineId] -= listener;
            }
        }
    }
    public void Tick(float deltaTime) {
        foreach (System.Collections.Generic.KeyValuePair<int, IMachineControl> entry in machineControls) {
            if (entry.Key == localMachineId) {
                UpdateLocalLight(entry.Value.toggleLight);
            } else {
                UpdateRemoteLight(entry.Key, entry.Value.toggleLight);
            }
        }
    }
    private void UpdateLocalLight(bool togglePressed) {
        // With toggle input true, true, false, true over four ticks, the light flips only on the
        // first and fourth tick, going from on to off and back to on.
        if (togglePressed && !toggleHeld) {
            toggleHeld = true;
            lightStates[localMachineId] = !lightStates[localMachineId];
            lightListeners[localMachineId].Invoke(lightStates[localMachineId]);
        }
        if (!togglePressed) {
            toggleHeld = false;
        }
    }
    private void UpdateRemoteLight(int machineId, bool lightOn) {
        if (lightOn != lightStates[machineId]) {
            lightStates[machineId] = lightOn;
            lightListeners[machineId].Invoke(lightOn);
        }
    }
    public bool IsLightOn(int machineId) {
        return lightStates[machineId];
    }
}
