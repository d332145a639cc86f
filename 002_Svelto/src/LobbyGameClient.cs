/*
 * Builds the lobby and game service objects. An OperationRouter2 becomes the remote router of a
 * network client component fetched or added on the network view holder. A DefaultLobbyHandler gets
 * the new IdPool as its operation router.
 */
using Svelto.ES.Legacy;
using UnityEngine;


public sealed class LobbyGameClient : MonoBehaviour
{
    private EventDispatcher2 m_lobbyRequestingService;
    private IMessageSender m_lobbyServerC;
    private IdPool m_gameClientClient;
    private EventDispatcher m_clientGameRouter;

    private void setupLobbyAndGameService()
    {
        m_gameClientClient = new IdPool();
        m_lobbyServerC = new OperationRouter2();

        UnityNetworkOperationRouterClient client = NetworkViewHolder.GetInstance().GetOrAddComponent<UnityNetworkOperationRouterClient>();
        client.RemoteRouter = m_lobbyServerC;

        m_lobbyRequestingService = new DefaultLobbyHandler();
        (m_lobbyRequestingService as DefaultLobbyHandler).OperationRouter = m_gameClientClient;
    }

    private void PrintLobbyAndGameServiceDone()
    {
        Print.Log("Servicelayers done");
    }
}
