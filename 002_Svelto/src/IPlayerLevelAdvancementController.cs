/*
 * Adds and removes float listeners for player level progress. There is one pair of calls for the
 * loaded value and another pair for later changes.
 */
using System;

public interface IPlayerLevelAdvancementController
{
    void OnPlayerLevelProgressLoaded(Action<float> action);

    void OnPlayerLevelProgressChanged(Action<float> action);

    void RemovePlayerLevelProgressLoaded(Action<float> action);

    void RemovePlayerLevelProgressChanged(Action<float> action);
}
