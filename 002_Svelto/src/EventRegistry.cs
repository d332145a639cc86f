/*
 * Local event registry behind EventDispatcher: Route and RouteWithCommand register a command for
 * an event; Dispatch runs the commands registered for it, DispatchPair first chains the value to
 * those that take one, DispatchWithArgs chains the argument array.
 */
using System.Collections.Generic;

internal sealed class EventRegistry : EventDispatcher
{
    private readonly Dictionary<object, List<ICommand>> _commands = new Dictionary<object, List<ICommand>>();

    public void Route<T>(T eventType, ICommand command)
    {
        List<ICommand> commands;
        if (!_commands.TryGetValue(eventType, out commands))
        {
            commands = new List<ICommand>();
            _commands.Add(eventType, commands);
        }
        commands.Add(command);
    }

    public void RouteWithCommand<T>(T eventType, ICommand command)
    {
        Route(eventType, command);
    }

    public void Dispatch<T>(T eventType)
    {
        Run(eventType, false, null);
    }

    public void DispatchPair<T, U>(T eventType, U value)
    {
        Run(eventType, true, value);
    }

    public void DispatchWithArgs<T>(T eventType, object[] args)
    {
        Run(eventType, true, args);
    }

    private void Run(object eventType, bool chain, object value)
    {
        List<ICommand> commands;
        if (!_commands.TryGetValue(eventType, out commands))
            return;
        foreach (ICommand command in commands.ToArray())
        {
            if (chain && command is CommandBase)
                (command as CommandBase).Chain(value).Execute();
            else
                command.Execute();
        }
    }
}
