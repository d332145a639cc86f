/*
 * The flags the server keeps on a player's robot, as one bit field.
 */
internal sealed class MachineFlags
{
    public int Value;

    public MachineFlags(int value)
    {
        Value = value;
    }
}
