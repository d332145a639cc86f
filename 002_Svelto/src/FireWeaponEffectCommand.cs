/*
 * Command that takes a BasePositionPacket through Chain and, on Execute, sends it over the
 * injected network dispatcher as a FireWeaponEffect event keyed by the packet's revision.
 */
using Svelto.IoC;

internal sealed class FireWeaponEffectCommand : CommandBase, ICommand {
    private BasePositionPacket packet;
    private NetworkEventDispatcher eventBus;
    public FireWeaponEffectCommand() {
    }
    [Inject]
    public NetworkEventDispatcher EventBus {
        private get {
            return eventBus;
        }
        set {
            eventBus = value;
        }
    }
    public ICommand Chain<T>(T value) {
        // Any other type yields a null packet, so Chain must receive a BasePositionPacket before
        // Execute.
        packet = value as BasePositionPacket;
        return this;
    }
    public void Execute() {
        EventBus.SendPayloadWithId(NetworkEvents.NetworkEvent.FireWeaponEffect, packet.revision, packet);
    }
}
