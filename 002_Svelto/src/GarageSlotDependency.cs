/*
 * One garage slot: its robot's name, class and tier, the number of cubes in it, whether the robot
 * can still earn a reward, and the cubes sunk into it (counts by cube type id).
 */
using System.Collections.Generic;

internal sealed class GarageSlotDependency
{
    public uint slotIndex;
    public string name = string.Empty;
    public RobotClass roboClass = RobotClass.unknown;
    public uint robotTier;
    public uint numberCubes;
    public bool canBeRewarded;
    public IEnumerable<KeyValuePair<uint, uint>> sunkCubes = new Dictionary<uint, uint>();

    public GarageSlotDependency(uint slotIndex)
    {
        this.slotIndex = slotIndex;
    }
}
