/*
 * A camera of the battle scene, such as the minimap's: it hands itself to the minimap's controller
 * when the scene starts.
 */
using Svelto.IoC;
using UnityEngine;

internal sealed class SimulationCamera : MonoBehaviour
{
    [Inject]
    internal MinimapController Minimap { private get; set; }

    void Start()
    {
        Minimap.SetCamera(this);
    }
}
