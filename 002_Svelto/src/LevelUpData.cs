/*
 * Holds the points needed to reach the next level together with the CPU power for that level.
 */
using UnityEngine;

public sealed class LevelUpData {
    public uint pointsRequiredToGetNextLevel;
    public uint cpuPower;

    public LevelUpData()
    {
    }

    public LevelUpData( uint _pointsRequired, uint _cpuPower )
    {
        pointsRequiredToGetNextLevel = _pointsRequired;
        cpuPower = _cpuPower;
    }
}
