internal sealed class CreatePayloadCommand : RemoteMachineSpawner, CommandBase, ICommand
{
    SpawnMachinePayload payload;

    public ICommand Chain<T>(T argument)
    {
        payload = (object)argument as SpawnMachinePayload;
        return this;
    }

    public void Execute()
    {
        SpawnMachine(payload.MachineId, payload.OwnerId, payload.CubeData, payload.Position, payload.Rotation, payload.MachineName, payload.Extra);
    }
}
