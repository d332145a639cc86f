/*
 * Starts up by creating a LoseSequenceCommand through the injected command factory and running it
 * immediately.
 */
using Svelto.IoC;

internal sealed class RequestDispatcher
{
    [Inject]
    public ChunkRepository MachineDataStore { private get; set; }

    [Inject]
    public CommandFactory ServiceRequests { private get; set; }

    public void RequestStartup()
    {
        LoseSequenceCommand command = ServiceRequests.Create<LoseSequenceCommand>();
        command.Execute();
    }
}
