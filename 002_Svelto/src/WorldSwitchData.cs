/*
 * On Start, copies the inspector value worldSwitchTime into the injected settings' default
 * world-switch length.
 */
using UnityEngine;
using Svelto.IoC;
using Framework.ES;

public sealed class WorldSwitchData : MonoBehaviour {
    public float worldSwitchTime;

    [Inject]
    internal GameSettings Switcher { private get; set; }

    void Start() {
        Switcher.DefaultWorldSwitchLength = worldSwitchTime;
    }
}
