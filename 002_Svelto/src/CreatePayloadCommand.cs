internal sealed class CreatePayloadCommand : RemoteMachineSpawner, CommandBase, ICommand
{
    aix payload;

    public ICommand Chain<T>(T argument)
    {
        payload = (object)argument as aix;
        return this;
    }

    public void Execute()
    {
        SpawnMachine(payload.mrd, payload.mre, payload.mrc, payload.mrf, payload.mrg, payload.mrh, payload.mri);
    }
}
