/// <summary>
/// Basic command contract: one parameterless Execute with no result.
/// </summary>
internal interface ICommand {
    void Execute();
}
