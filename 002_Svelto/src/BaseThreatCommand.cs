/*
 * The server's word to this player that its robot is threatening an enemy base, or no longer is
 * (ThreatStateTracker): while it is, the cubes the player's robot loses are counted for the
 * players who hit it, whose defend-the-base bonus CubeUsageReporter reports.
 */
using Svelto.IoC;

internal sealed class BaseThreatCommand : CommandBase
{
    private BoolMessage _threatening;

    [Inject]
    public CubeUsageReporter DefendBonusReporter { private get; set; }

    public ICommand Chain<T>(T value)
    {
        _threatening = value as BoolMessage;
        return this;
    }

    public void Execute()
    {
        if (_threatening.IsFlagSet())
            DefendBonusReporter.EnableReporting();
        else
            DefendBonusReporter.DisableReporting();
    }
}
