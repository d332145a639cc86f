/*
 * Reports a laser shot that damaged no cube: the shooter, the firing weapon's grid location, where
 * the shot ended, whether it hit something and whether it hit a player,
 * sent as FireMiss with the time it was fired.
 */
using Svelto.IoC;
using UnityEngine;

internal sealed class FireMissCommand : ICommand
{
    private Vector3 _destination;
    private bool _didHit;
    private WeaponBase _weapon;
    private int _playerId;
    private bool _playerHit;

    public FireMissCommand(Vector3 destination, bool didHit, WeaponBase weapon, int playerId, bool playerHit)
    {
        _destination = destination;
        _didHit = didHit;
        _weapon = weapon;
        _playerId = playerId;
        _playerHit = playerHit;
    }

    [Inject]
    public EventDispatcher2 EventDispatcher { private get; set; }

    public void Execute()
    {
        ShotSnapshot shot = new ShotSnapshot(_playerId, _weapon.GetSavedPosition(), _destination, _didHit, _playerHit, MachineCatalog.GetElapsedSeconds());
        EventDispatcher.HandlePayload(NetworkEvents.NetworkEvent.FireMiss, shot);
    }
}
