/*
 * The battle's ISpawnLocator: the object at a grid location of the player's robot, as the
 * robot's chunk storage holds it.
 */
using Svelto.IoC;
using UnityEngine;

internal sealed class SpawnLocator : ISpawnLocator
{
    [Inject]
    public ChunkRepository Machines { private get; set; }

    public GameObject FindWeaponObject(Byte3 gridLocation, int playerId)
    {
        return Machines.GetChunkStorage(playerId).GetObjectAtIndex(gridLocation);
    }
}
