/*
 * The session's remote robots, by machine id: their rigid-body parts and the histories of their
 * movement and of their controls, each kept for the last 30 frames. A robot is registered when it
 * is spawned and removed when its player leaves.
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
        _inputs[machineId] = new PlayerHistoryBuffer<InputFrame>(HistoryLength);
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
