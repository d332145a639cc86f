/*
 * Run with WeaponSpawnCommand2 when the player's robot is spawned online: tells the server the
 * robot is in play with the spawn's snapshot (its place, and the player's user id, under which the
 * server finds the robot), the RegisterNewMachine the server's MachineSpawnCommand takes from a
 * client to register it and tell the other players.
 */
using Svelto.IoC;

internal sealed class RegisterMachineCommand : CommandBase
{
    private PlayerSnapshot _snapshot;

    [Inject]
    public EventDispatcher2 EventDispatcher { private get; set; }

    public ICommand Chain<T>(T value)
    {
        _snapshot = value as PlayerSnapshot;
        return this;
    }

    public void Execute()
    {
        EventDispatcher.HandlePayload(NetworkEvents.NetworkEvent.RegisterNewMachine, _snapshot);
    }
}
