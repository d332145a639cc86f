/*
 * Sends a client-exit-world network event through the injected dispatcher, carrying the revision
 * byte of the context given to Chain, so Chain must run before Execute.
 */
using Svelto.IoC;

internal sealed class ClientExitWorldHandler : CommandBase, ICommand
{
    private ByteSerializable context;

    private NetworkEventDispatcher dispatcher;

    public ClientExitWorldHandler()
    {
    }

    [Inject]
    public NetworkEventDispatcher Dispatcher
    {
        private get
        {
            return this.dispatcher;
        }

        set
        {
            this.dispatcher = value;
        }
    }

    public ICommand Chain<T>(T context)
    {
        // Any context that is not a ByteSerializable leaves this field null.
        this.context = context as ByteSerializable;
        return this;
    }

    public void Execute()
    {
        this.Dispatcher.SendPayload(NetworkEvents.NetworkEvent.OnClientExitWorld, new SingleByteMessage(this.context.revision));
    }
}
