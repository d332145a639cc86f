/*
 * Run once the battle is done with (the victory screen played, the local robot lost offline or
 * teleported out, the connection's error dialog dismissed): switches back to the garage.
 */
using Svelto.IoC;

internal sealed class DismissErrorCommand : ICommand
{
    [Inject]
    public CommandFactory CommandFactory { private get; set; }

    [Inject]
    public GameSettings Settings { private get; set; }

    public void Execute()
    {
        CommandFactory.CreateWithArgs<RunTaskCommand2>(Settings).Execute();
    }
}
