/*
 * World-switch hook that respawns the machine's cubes at this object's transform from the injected
 * chunk storage, reporting the spawner's SpeedMultiplier as its duration; its default priority is
 * 1, the animation hook's 2.
 */
using UnityEngine;
using Svelto.IoC;

public sealed class WorldSwitchTeleport : MonoBehaviour, 
    Framework.ES.IComponent, IRunOnWorldSwitching {
    [Inject]
    internal MachineCubeSpawner Teleporter
    { private get; set; }

    [Inject]
    internal ChunkStorage TargetMap
    { private get; set; }

    /**
     * Whether the camera is fading in.
     */
    public bool fadeIn;
    public bool FadeIn {
        get {
            return fadeIn;
        }
    }

    /**
     * Priority of executing the effect when teleporting.
     * One and two are the default priorities.
     */
    public int priority = 1;
    public int Priority {
        get {
            return priority;
        }
        set {
            priority = value;
        }
    }

    public float Duration {
        get {
            return Teleporter.SpeedMultiplier;
        }
    }

    public void Execute(bool isWorkshop) {
        // Unity's == reports true for a destroyed object, so a hook destroyed before the switch
        // does nothing.
        if (this == null)
            return;

        Teleporter.SpawnCubesAt(transform, TargetMap);
    }
}
