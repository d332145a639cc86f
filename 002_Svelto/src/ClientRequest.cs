/*
 * Names the client a server-side request is about (a player that left, for instance).
 */
internal sealed class ClientRequest
{
    public ClientRequest(int clientId)
    {
        ClientId = clientId;
    }

    public int ClientId { get; private set; }
}
