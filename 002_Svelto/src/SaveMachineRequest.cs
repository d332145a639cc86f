/*
 * What SaveMachineService sends: the robot, its cube count and tier (the tier the current slot
 * has cached, which a save keeps), and, when isNewRobot is set, the id to save it under instead of
 * the current one.
 */
internal sealed class SaveMachineRequest
{
    public readonly MachineModel machine;
    public readonly int robotTier;
    public readonly int numberCubes;
    public uint newRobotId;
    public bool isNewRobot;

    public SaveMachineRequest(MachineModel machine)
    {
        this.machine = machine;
        numberCubes = machine.GetCubeMap().GetCubeCount();
        robotTier = GameDataCache.slotsById[GameDataCache.pendingIds[0]].robotTier;
    }
}
