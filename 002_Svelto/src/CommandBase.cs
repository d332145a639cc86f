/// <summary>
/// Command whose Chain takes one value of any type, returning a command.
/// </summary>
internal interface CommandBase : ICommand {
    ICommand Chain<T>(T value);
}
