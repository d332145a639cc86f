/*
 * Robot tier state: the current uint tier, a check that the tier has loaded, and listener pairs
 * for tier changes and tier limiter changes.
 */
using System;

public interface IRobotTier
{
    void OnRobotTierChanged(Action<uint> action);
    void UnregisterOnRobotTierChanged(Action<uint> action);

    void OnRobotTierLimiterChanged(Action<bool> action);
    void UnregisterOnRobotTierLimiterChanged(Action<bool> action);

    uint currentTier { get; }

    bool CurrentTierLoaded();
}
