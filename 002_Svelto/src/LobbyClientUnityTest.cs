/*
 * Lobby-connection handlers for a MonoBehaviour whose callbacks only set flags and values, which
 * Update acts on the next frame. OnConnectedCallback stores a connection result, and on success
 * Update goes on to RegisterToLobby. Lobby failures from any handler set a reason code and a flag,
 * and Update logs that once. Each frame also checks a timeout against the room manager's
 * connection state and calls ConnectToDataServer again once it lapses. Lobby text arrives as ASCII
 * split on colons, and queue replies as comma-separated triples.
 */
using System;
using UnityEngine;

public sealed class LobbyClientUnityTest : MonoBehaviour, ControllerBase
{
	private bool m_readyForFight = false;
	private bool m_connectedResult;
	private bool m_connected = false;
	private ServiceCodes m_lobbyFailReason;
	private bool m_gotLobbyFail = false;
	private float m_startConnectionTime;
	/// <summary>
	/// Seconds, compared with Time.realtimeSinceStartup, so it ignores the time scale.
	/// </summary>
	private float TIMEOUT_TIME = 30;

	public void OnDependenciesInjected()
	{
	}

	void Start()
	{
		ConnectToDataServer();
	}
	
	private void ConnectToDataServer()
	{
	}

	void Update()
	{
		if (m_connected)
		{
			// The flag is cleared before handling, so each stored result is handled once. If two
			// callbacks land before a frame, only the later result is seen.
			m_connected = false;
			onConnected(m_connectedResult);
		}

		if(m_gotLobbyFail)
		{
			m_gotLobbyFail = false;
			Debug.LogError("Failed connecting to lobby because " + m_lobbyFailReason);
		}

		CheckForTimeout();
	}

	private void onConnected(bool success)
	{
		if (success)
		{
			RegisterToLobby();
		}
	}

	public void RegisterToLobby()
	{
	}

	private void CheckForTimeout()
	{
		// All three must hold. Example: with a start time of 10 and no connection, the check first
		// fires at 40.1 seconds of real time.
		if(!RoomManager.GetInstance().IsConnected() && !m_connected && (Time.realtimeSinceStartup - m_startConnectionTime > TIMEOUT_TIME))
		{
			ConnectToDataServer();
		}
	}

	public void ProcessServerResponse(byte[] response)
	{
	}
	
	private void gotServerData(byte[] response)
	{
		ListenForUpdate();
		connectToGameServer();
	}

	private void connectToGameServer()
	{
	}
	
	public void ListenForUpdate()
	{
	}

	private void OnLobbyMessage(byte[] response)
	{
		// Example: "GeneralMessage:hello" logs "hello", and any other first field counts as a lost
		// connection. A bare "GeneralMessage" with no colon has no second element, so the index
		// throws.
		string lobbyMessage = System.Text.Encoding.ASCII.GetString(response);
		string[] resultMessage = lobbyMessage.Split(new char[] { ':' });

		if(string.Compare(resultMessage[0],"GeneralMessage") == 0)
		{
			Debug.LogError("Lobby message received:" + resultMessage[1]);
		}
		else
		{
			m_lobbyFailReason = ServiceCodes.LOBBY_CONNECTION_LOST;
			m_gotLobbyFail = true;
		}
	}

	private void OnLobbyTemporarilyUnavailable(byte[] unused)
	{
		m_lobbyFailReason = ServiceCodes.LOBBY_TEMPORARILY_UNAVAILABLE;
		m_gotLobbyFail = true;
	}

	private void OnQuitMatchmaking(byte[] responseMessage)
	{
	}

	private void OnNewVersion(byte[] response)
	{
		// Example: "name:12" stores "name" and 12. A missing colon throws
		// IndexOutOfRangeException, and a non-numeric second field throws FormatException.
		string lobbyMessage = System.Text.Encoding.ASCII.GetString(response);
		string[] serverShutdownMessage = lobbyMessage.Split(new char[] { ':' });

		string message = serverShutdownMessage[0];
		int time = int.Parse (serverShutdownMessage[1]);

		MachineCatalog.DefaultName = message;
		MachineCatalog.DefaultIndex = time;
	}

	private void OnQueuePositionUpdate(byte[] responseMessage)
	{
	}

	public void OnConnectedCallback(bool success)
	{
		m_connected = true;
		m_connectedResult = success;
	}
	
	public void UpdateQueuePosition(int queuePosition)
	{
		if (queuePosition == -1)
		{
			Print.Log("I am in line for a new game server.");
		}
		else
		{
			Print.Log("Joined an existing game server. My queue position is " + queuePosition);
		}
	}

	private void gotLobbyError(System.Exception error)
	{
		Debug.LogError("TODO: Error while listening for lobby: " + error);
	}

	public void HandleClientError(string errorMessage)
	{
		m_lobbyFailReason = ServiceCodes.LOBBY_CONNECTION_LOST;
		m_gotLobbyFail = true;
	}

	public void HandleServerShutdown()
	{
		m_lobbyFailReason = ServiceCodes.LOBBY_CONNECTION_LOST;
		m_gotLobbyFail = true;
	}
	
	/// <summary>
	/// Examples: "0,yes,3" returns true with position 3, and "5,yes,3" returns false with position
	/// 3. "0,yes" returns false with position -1. Both TryParse calls always run, so "0,yes,abc"
	/// returns false with position 0.
	/// </summary>
	private bool IsValidMatchesAndQueueingResponse(string input, 
	                                               out string notifyWhenQueuePositionChanges,
	                                               out int position)
	{
		bool isValidResponse = false;
		notifyWhenQueuePositionChanges = string.Empty;
		position = -1;
		
		string[] components = input.Split(new char[] { ',', });
		// member 0 is error code
		if(components.Length == 3)
		{
			int errorCode = -1;
			notifyWhenQueuePositionChanges = components[1];
			position = -1;
			
			isValidResponse = int.TryParse(components[0], out errorCode);
			isValidResponse &= int.TryParse(components[2], out position);
			
			if(isValidResponse)
			{
				// 0 is Success
				return (errorCode == 0);
			}
		}
		
		return isValidResponse;
	}
	
	private void OnQuitSearchingForMatch(int queuePosition, int playersRequiredToStart)
	{
		// Only the first call logs and sets the ready flag, and later calls do nothing.
		if(!m_readyForFight)
		{
			Print.Log("we have players in queue - waiting for players");
			m_readyForFight = true;
		}
	}
}
