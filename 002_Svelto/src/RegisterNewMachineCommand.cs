/*
 * A player who joins after this one: the server tells the players already in the room of the new
 * robot (MachineSpawnCommand, RegisterNewMachine), which is spawned as the robots already there are
 * (CreatePayloadCommand), from its id, score, place, name and board number.
 */
internal sealed class RegisterNewMachineCommand : RemoteMachineSpawner, CommandBase, ICommand
{
    PlayerSnapshot payload;

    public ICommand Chain<T>(T argument)
    {
        payload = (object)argument as PlayerSnapshot;
        return this;
    }

    public void Execute()
    {
        SpawnMachine(payload.Kind, payload.Variant, null, payload.Position, payload.Rotation, payload.Label, payload.Sequence);
    }
}
