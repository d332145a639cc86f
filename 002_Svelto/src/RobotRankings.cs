/*
 * The current robot's ranking and final rank. A listener is told the current values when it is
 * added; nothing in this source computes a new ranking yet, so the values stay at zero and no
 * change is announced.
 */
using System;

internal sealed class RobotRankings : IRobotRanking
{
    float _ranking;
    uint _finalRank;
    Action<float, uint> _onRankingChanged = delegate { };

    public void AddCurrentRankingChangedListener(Action<float, uint> action)
    {
        _onRankingChanged += action;
        action(_ranking, _finalRank);
    }

    public void RemoveCurrentRankingChangedListener(Action<float, uint> action)
    {
        _onRankingChanged -= action;
    }
}
