/*
 * Spawns a player's robot once its spawn point is known: given the point's position and rotation,
 * it tells the local events that the player's machine is spawned there.
 */
using UnityEngine;

internal sealed class SpawnMachineCommand : CommandBase
{
    private EventDispatcher _dispatcher;
    private int _playerId;
    private PositionRotationMessage _spawnPoint;

    public SpawnMachineCommand(EventDispatcher dispatcher, int playerId)
    {
        _dispatcher = dispatcher;
        _playerId = playerId;
    }

    public ICommand Chain<T>(T value)
    {
        _spawnPoint = value as PositionRotationMessage;
        return this;
    }

    public void Execute()
    {
        PlayerSnapshot snapshot = new PlayerSnapshot(_playerId, 0, _spawnPoint.position, _spawnPoint.rotation, ConnectionManager.GetInstance().GetUserId(), 0, Vector3.zero);
        _dispatcher.DispatchPair<NetworkEvents.NetworkLocalEvent, PlayerSnapshot>(NetworkEvents.NetworkLocalEvent.OnMachineSpawned, snapshot);
    }
}
