/*
 * The platoon player list of the scene: it registers itself with the PlatoonSession on Start.
 */
using Svelto.IoC;
using UnityEngine;

internal sealed class PlatoonPlayerList : MonoBehaviour
{
    [Inject]
    internal PlatoonSession Platoon { private get; set; }

    void Start()
    {
        Platoon.SetPlayerList(this);
    }
}
