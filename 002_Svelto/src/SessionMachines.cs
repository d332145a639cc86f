/*
 * The rigid-body parts of each remote robot in the session, by machine id: registered when the
 * robot is spawned, removed when its player leaves.
 */
using System.Collections.Generic;

internal sealed class SessionMachines
{
    readonly Dictionary<int, List<ChunkPart>> _parts = new Dictionary<int, List<ChunkPart>>();

    public void RegisterMachine(int machineId, List<ChunkPart> parts)
    {
        _parts[machineId] = parts;
    }

    public void RemoveMachine(int machineId)
    {
        _parts.Remove(machineId);
    }
}
