/*
 * Builds commands by parameterless constructor, by a supplied factory delegate, or from an
 * argument array.
 */
using System;

internal interface CommandFactory {
    TCommand Create<TCommand>() where TCommand : ICommand, new();
    TCommand CreateWith<TCommand>(Func<ICommand> factory) where TCommand : ICommand;
    TCommand CreateWithArgs<TCommand>(params object[] args) where TCommand : ICommand;
}
