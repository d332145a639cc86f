/*
 * What GameDataCache keeps of one garage slot: its robot (as loaded or last saved), name, cube
 * count and tier.
 */
internal sealed class GarageSlotData
{
    public MachineModel machineModel;
    public string name;
    public int numberCubes;
    public int robotTier;
}
