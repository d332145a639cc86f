/// <summary>
/// A command that stores the ExistingMachineInfo passed to Chain and, on Execute, spawns a remote
/// machine from its fields; Chain must be called first, and an argument of another type leaves
/// payload null.
/// </summary>
internal sealed class CreatePayloadCommand : RemoteMachineSpawner, CommandBase, ICommand
{
    ExistingMachineInfo payload;

    public ICommand Chain<T>(T argument)
    {
        payload = (object)argument as ExistingMachineInfo;
        return this;
    }

    public void Execute()
    {
        SpawnMachine(payload.PlayerId, payload.Score, payload.PredictionIds, payload.Position, payload.Rotation, payload.MachineString, payload.BoardNumber);
    }
}
