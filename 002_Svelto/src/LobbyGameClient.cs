/*
 * Builds the lobby and game service objects, as the online session does: an OperationRouter2
 * becomes the remote router of a network client component fetched or added on the network view
 * holder. A NetworkEventBroker gets the new NetworkEventDispatcher2 as its event dispatcher.
 */
using Svelto.ES.Legacy;
using UnityEngine;


public sealed class LobbyGameClient : MonoBehaviour
{
    private EventDispatcher2 m_lobbyRequestingService;
    private IMessageSender m_lobbyServerC;
    private NetworkEventDispatcher m_gameClientClient;
    private EventDispatcher m_clientGameRouter;

    private void setupLobbyAndGameService()
    {
        m_gameClientClient = new NetworkEventDispatcher2();
        m_lobbyServerC = new OperationRouter2();

        UnityNetworkOperationRouterClient client = NetworkViewHolder.GetInstance().GetOrAddComponent<UnityNetworkOperationRouterClient>();
        client.RemoteRouter = m_lobbyServerC;

        m_lobbyRequestingService = new NetworkEventBroker();
        (m_lobbyRequestingService as NetworkEventBroker).EventDispatcher = m_gameClientClient;
    }

    private void PrintLobbyAndGameServiceDone()
    {
        Print.Log("Servicelayers done");
    }
}
