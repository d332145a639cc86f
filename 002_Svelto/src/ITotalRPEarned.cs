/*
 * Total RP earned: listeners for the loaded value and for changes, plus an increment that can be
 * negative because it is a signed int.
 */
using System;

public interface ITotalRPEarned
{
    void OnTotalRPEarnedLoaded(Action<uint> action);

    void OnTotalRPEarnedChanged(Action<uint> action);

    void ChangeTotalRPEarned(int incrementAmount);
}
