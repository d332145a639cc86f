/*
 * The current robot as a saved machine needs it: its garage slot and name from the garage, the
 * player level, the robot tier and its ranking, each kept as last announced. RunWhenReady runs
 * its action once the garage is ready (at once if it already is).
 */
using System;
using Svelto.IoC;

internal sealed class RoboData : ControllerBase
{
    uint _garageSlot;
    string _robotName = string.Empty;
    uint _level;
    uint _tier;
    float _rank;

    [Inject]
    internal GarageController Garage { private get; set; }

    [Inject]
    internal IPlayerLevel PlayerLevel { private get; set; }

    [Inject]
    internal IRobotTier RobotTier { private get; set; }

    [Inject]
    internal IRobotRanking RobotRanking { private get; set; }

    public Action RunWhenReady
    {
        set { Garage.WhenReady(value); }
    }

    public void OnDependenciesInjected()
    {
        Garage.AddSlotListener(slot => _garageSlot = slot);
        Garage.AddNameListener(robotName => _robotName = robotName);
        PlayerLevel.OnPlayerLevelChanged(level => _level = level);
        RobotTier.OnRobotTierChanged(tier => _tier = tier);
        RobotRanking.AddCurrentRankingChangedListener((ranking, finalRank) => _rank = ranking);
    }

    public uint GetCurrentGarageSlot()
    {
        return _garageSlot;
    }

    public void GetLastRobotName(out string robotName)
    {
        robotName = _robotName;
    }

    public void GetLevel(out uint level)
    {
        level = _level;
    }

    public void GetTier(out uint tier)
    {
        tier = _tier;
    }

    public void GetRank(out float rank)
    {
        rank = _rank;
    }
}
