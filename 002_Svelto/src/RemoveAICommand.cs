/*
 * Takes an AI player out of the battle, as a player who leaves is taken out.
 */
using Svelto.IoC;

internal sealed class RemoveAICommand : ICommand
{
    private int _aiIndex;

    public RemoveAICommand(int aiIndex)
    {
        _aiIndex = aiIndex;
    }

    [Inject]
    public CommandFactory CommandFactory { private get; set; }

    public void Execute()
    {
        CommandFactory.Create<RemoveCubeCommand>().Chain(new IntPayload(_aiIndex)).Execute();
    }
}
