/*
 * The server's answer to a robot purchase: the garage slot the robot went into, the CPU bonus the
 * player now has, and the cubes added with the robot (counts by cube type id).
 */
using System.Collections.Generic;

internal sealed class BuyRobotResponse
{
    public uint _newGarageSlotIndex;
    public uint _cpuBonus;
    public IEnumerable<KeyValuePair<uint, uint>> _addedCubes;

    public BuyRobotResponse(uint newGarageSlotIndex, uint cpuBonus, Dictionary<uint, uint> addedCubes)
    {
        _newGarageSlotIndex = newGarageSlotIndex;
        _cpuBonus = cpuBonus;
        _addedCubes = addedCubes;
    }
}
