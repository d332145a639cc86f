/// <summary>
/// Command that can also run with an argument array, returning a command.
/// </summary>
internal interface ICommandWithArgs : ICommand {
    ICommand ExecuteWithArgs(object[] args);
}
