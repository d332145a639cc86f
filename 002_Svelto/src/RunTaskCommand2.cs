/// <summary>
/// Command that passes the given settings' ApplySettings result to TaskRunner.Instance.Run.
/// </summary>
sealed class RunTaskCommand2 : ICommand
{
    GameSettings _settings;

    public RunTaskCommand2(GameSettings settings)
    {
        _settings = settings;
    }

    public void Execute()
    {
        TaskRunner.Instance.Run(_settings.ApplySettings());
    }
}
