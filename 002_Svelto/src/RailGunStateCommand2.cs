/*
 * Sends a rail gun's state over the network. Execute copies Rank, Position and Kind into a new
 * CubeStateData and sends it as RailGunState, addressed by the original state's revision.
 */
using Svelto.IoC;

sealed class RailGunStateCommand2 : CommandBase, ICommand
{
    private CubeStateData m_state;

    [Inject]
    public NetworkEventDispatcher NetworkDispatcher { private get; set; }

    public ICommand Chain<T>(T value)
    {
        m_state = value as CubeStateData;

        return this;
    }

    public void Execute()
    {
        var syncState = new CubeStateData(m_state.Rank, m_state.Position, m_state.Kind);

        NetworkDispatcher.SendPayloadWithId(NetworkEvents.NetworkEvent.RailGunState, m_state.revision, syncState);
    }
}
