/*
 * Sets the player level on two paths, normal and after load, and each setter returns a bool. It
 * adds and removes uint level-change listeners for each path.
 */
using System;

public interface IPlayerLevel
{
    bool SetPlayerLevel(uint newLevel);

    bool SetPlayerLevelAfterLoad(uint newLevel);

    void OnPlayerLevelChanged(Action<uint> action);

    void UnregisterOnPlayerLevelChanged(Action<uint> action);

    void OnPlayerLevelChangedAfterLoading(Action<uint> action);

    void UnregisterOnPlayerLevelChangedAfterLoading(Action<uint> action);
}
