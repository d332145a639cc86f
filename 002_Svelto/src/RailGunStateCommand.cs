/// <summary>
/// Forwards a stored CubeStateData payload to the injected dispatcher as a RailGunState event;
/// Chain must run before Execute, and data of any other type is stored as null.
/// </summary>
internal sealed class RailGunStateCommand : CommandBase, ICommand
{
    private CubeStateData payload;
    private EventDispatcher2 dispatcher;

    [Svelto.IoC.Inject]
    public EventDispatcher2 Dispatcher
    {
        private get => this.dispatcher;
        set => this.dispatcher = value;
    }

    public ICommand Chain<T>(T data)
    {
        this.payload = data as CubeStateData;
        return (ICommand)this;
    }

    public void Execute() => this.Dispatcher.HandlePayload(NetworkEvents.NetworkEvent.RailGunState, this.payload);
}
