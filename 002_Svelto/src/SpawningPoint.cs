/*
 * A place in the battle scene where a robot of a team can spawn; it adds itself to the
 * SpawnPointRegistry once injected.
 */
using Svelto.IoC;
using UnityEngine;

internal sealed class SpawningPoint : MonoBehaviour, ControllerBase
{
    public int team;

    [Inject]
    internal SpawnPointRegistry SpawnPoints { private get; set; }

    public void OnDependenciesInjected()
    {
        SpawnPoints.AddSpawnPoint(team, this);
    }
}
