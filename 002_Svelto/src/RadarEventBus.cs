/*
 * Radar events of the battle: a radar cube registering and unregistering (with whether it is
 * gone for good), and a player entering or leaving a radar's range. Listeners are told each
 * event with the player's id and the radar.
 */
using System;

internal sealed class RadarEventBus
{
    Action<int, CubeEnemyRadar> _radarRegistered = delegate { };
    Action<int, bool, CubeEnemyRadar> _radarStateChanged = delegate { };
    Action<int, CubeEnemyRadar> _playerEnteredRange = delegate { };
    Action<int, CubeEnemyRadar> _playerLeftRange = delegate { };

    public void RegisterCubeRadar(int playerId, CubeEnemyRadar radar)
    {
        _radarRegistered(playerId, radar);
    }

    public void UnRegisterCubeRadar(int playerId, bool destroyed, CubeEnemyRadar radar)
    {
        _radarStateChanged(playerId, destroyed, radar);
    }

    public void OnPlayerInRadar(int playerId, CubeEnemyRadar radar)
    {
        _playerEnteredRange(playerId, radar);
    }

    public void OnPlayerOutOfRadar(int playerId, CubeEnemyRadar radar)
    {
        _playerLeftRange(playerId, radar);
    }

    public void AddRadarRegisteredListener(Action<int, CubeEnemyRadar> listener)
    {
        _radarRegistered += listener;
    }

    public void RemoveRadarRegisteredListener(Action<int, CubeEnemyRadar> listener)
    {
        _radarRegistered -= listener;
    }

    public void AddRadarStateChangedListener(Action<int, bool, CubeEnemyRadar> listener)
    {
        _radarStateChanged += listener;
    }

    public void RemoveRadarStateChangedListener(Action<int, bool, CubeEnemyRadar> listener)
    {
        _radarStateChanged -= listener;
    }

    public void AddPlayerEnteredRangeListener(Action<int, CubeEnemyRadar> listener)
    {
        _playerEnteredRange += listener;
    }

    public void RemovePlayerEnteredRangeListener(Action<int, CubeEnemyRadar> listener)
    {
        _playerEnteredRange -= listener;
    }

    public void AddPlayerLeftRangeListener(Action<int, CubeEnemyRadar> listener)
    {
        _playerLeftRange += listener;
    }

    public void RemovePlayerLeftRangeListener(Action<int, CubeEnemyRadar> listener)
    {
        _playerLeftRange -= listener;
    }
}
