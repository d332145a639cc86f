/*
 * An enemy that a team mate spotted, as the game server relays it (EnemySpottedCommand): the
 * spotter takes it as the player's own spotting (minimap ping, announcer); to the spotted player
 * it shows the spotted marker.
 */
using Svelto.IoC;

sealed class RemoteEnemySpottedCommand : CommandBase, ICommand
{
    private SingleByteMessage m_message;

    [Inject]
    public EnemySpotter Spotter { private get; set; }

    public ICommand Chain<T>(T value)
    {
        m_message = value as SingleByteMessage;

        return this;
    }

    public void Execute()
    {
        Spotter.ReportSpotted(m_message.Value);
    }
}
