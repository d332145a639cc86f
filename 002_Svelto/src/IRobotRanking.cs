/*
 * Adds or removes listeners for ranking changes, each of which carries a float and a uint.
 */
using System;

public interface IRobotRanking
{
    void AddCurrentRankingChangedListener(Action<float, uint> action);

    void RemoveCurrentRankingChangedListener(Action<float, uint> action);
}
