/*
 * The session's remote robots, by machine id: their rigid-body parts and the histories of their
 * movement and of their controls, each kept for the last 30 frames. A robot is registered when it
 * is spawned, its movement history filled with where it was placed, and removed when its player
 * leaves.
 */
using System.Collections.Generic;

internal sealed class SessionMachines
{
    const int HistoryLength = 30;

    readonly Dictionary<int, List<ChunkPart>> _parts = new Dictionary<int, List<ChunkPart>>();
    readonly Dictionary<int, PlayerHistoryBuffer<MovementSnapshot>> _movements = new Dictionary<int, PlayerHistoryBuffer<MovementSnapshot>>();
    readonly Dictionary<int, PlayerHistoryBuffer<InputFrame>> _inputs = new Dictionary<int, PlayerHistoryBuffer<InputFrame>>();

    public void RegisterMachine(int machineId, List<ChunkPart> parts)
    {
        _parts[machineId] = parts;
        _movements[machineId] = new PlayerHistoryBuffer<MovementSnapshot>(HistoryLength);
        _movements[machineId].FillAll(Placed(parts));
        _inputs[machineId] = new PlayerHistoryBuffer<InputFrame>(HistoryLength);
    }

    // The robot as it was placed, stamped before any snapshot.
    static MovementSnapshot Placed(List<ChunkPart> parts)
    {
        MovementSnapshot placed = new MovementSnapshot();
        placed.stateList.Add(new MovementSnapshot.PhysicsState(parts[0].rigidbody));
        placed.timeStamp = -1f;
        return placed;
    }

    public void RemoveMachine(int machineId)
    {
        _parts.Remove(machineId);
        _movements.Remove(machineId);
        _inputs.Remove(machineId);
    }

    public PlayerHistoryBuffer<MovementSnapshot> GetMovementHistory(int machineId)
    {
        return _movements[machineId];
    }

    public PlayerHistoryBuffer<InputFrame> GetInputHistory(int machineId)
    {
        PlayerHistoryBuffer<InputFrame> history;
        _inputs.TryGetValue(machineId, out history);
        return history;
    }
}
