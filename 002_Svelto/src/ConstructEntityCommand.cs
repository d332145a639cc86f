/*
 * Asks the server to construct an entity for the current user. Chain stores the incoming
 * SingleByteMessage, and Execute sends operation 0 carrying the user id. A SpawnMachineCommand
 * built from the dispatcher and the message's Value is passed as the handle for the reply.
 */
using Svelto.IoC;

sealed class ConstructEntityCommand : CommandBase, ICommand
{
    private EventDispatcher _dispatcher;
    private SingleByteMessage _request;

    public ConstructEntityCommand(EventDispatcher dispatcher)
    {
        _dispatcher = dispatcher;
    }

    [Inject]
    public IMessageSender MessageSender { private get; set; }

    [Inject]
    public CommandFactory ObjectFactory { private get; set; }

    public ICommand Chain<T>(T value)
    {
        _request = value as SingleByteMessage;

        return this;
    }

    public void Execute()
    {
        SpawnMachineCommand handle = ObjectFactory.CreateWithArgs<SpawnMachineCommand>(new object[] { _dispatcher, _request.Value });
        StringPayload payload = new StringPayload(ConnectionManager.GetInstance().GetUserId());

        MessageSender.SendOperation(0, payload.Serialize(), handle);
    }
}
