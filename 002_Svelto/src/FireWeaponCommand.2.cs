internal sealed partial class FireWeaponCommand : CommandBase, ICommand {
    private EventDispatcher2 eventDispatcher;
    private ChunkRepository gameConfig;
    [Svelto.IoC.Inject]
    public EventDispatcher2 EventDispatcher {
        private get {
            return eventDispatcher;
        }
        set {
            eventDispatcher = value;
        }
    }
    [Svelto.IoC.Inject]
    public ChunkRepository GameConfig {
        private get {
            return gameConfig;
        }
        set {
            gameConfig = value;
        }
    }
    private void DispatchFireWeapon() {
        EventDispatcher.HandlePayload(NetworkEvents.NetworkEvent.FireWeapon, _weaponData);
    }
}
