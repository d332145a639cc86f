/*
 * Command that stamps a PackedPlayerState's Flags with its revision in Chain, then sends it as a
 * GetClientPings network event in Execute, so Chain must run first.
 */
using Svelto.IoC;

sealed class ClientPingsCommand : CommandBase, ICommand
{
    PackedPlayerState _state;

    [Inject]
    public NetworkEventDispatcher NetworkRequester { private get; set; }

    public ICommand Chain<T>(T payload)
    {
        _state = payload as PackedPlayerState;
        _state.Flags = _state.revision;
        return this;
    }

    public void Execute()
    {
        NetworkRequester.SendData(NetworkEvents.NetworkEvent.GetClientPings, _state.Level, _state);
    }
}
