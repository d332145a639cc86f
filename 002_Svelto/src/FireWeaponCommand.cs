internal sealed class FireWeaponCommand : CommandBase, ICommand {
    private WeaponData weaponData;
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
    public ICommand Chain<T>(T argument) {
        weaponData = argument as WeaponData;
        return this;
    }
    public void Execute() {
        EventDispatcher.HandlePayload(NetworkEvents.NetworkEvent.FireWeapon, weaponData);
    }
}
