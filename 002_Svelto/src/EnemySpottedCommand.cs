/*
 * Forwards an enemy-spotted message to the sender's team: Chain stores the message, and Execute
 * sends it as RemoteEnemySpotted to the chosen recipients.
 */
using Svelto.IoC;

sealed class EnemySpottedCommand : CommandBase, ICommand
{
    private SingleByteMessage m_message;

    [Inject]
    public EnemySpotter EnemyRegistry { private get; set; }

    [Inject]
    public NetworkEventDispatcher NetworkDispatcher { private get; set; }

    [Inject]
    public ChunkRepository TeamRegistry { private get; set; }

    public ICommand Chain<T>(T value)
    {
        m_message = value as SingleByteMessage;

        return this;
    }

    public void Execute()
    {
        int groupId = TeamRegistry.GetTeamOf(m_message.revision);
        // Copied into a new list so the Remove and Add below leave the collection from
        // TeamRegistry untouched. Example: team [1, 2, 3] with revision 2 and Value 7 gives
        // recipients [1, 3, 7]; Remove drops only the first match.
        var nearbyPeers = new System.Collections.Generic.List<int>(TeamRegistry.GetTeamMembers(groupId));

        nearbyPeers.Remove(m_message.revision);
        nearbyPeers.Add(m_message.Value);

        NetworkDispatcher.SendDataArray(NetworkEvents.NetworkEvent.RemoteEnemySpotted, nearbyPeers.ToArray(), m_message);
    }
}
