/*
 * Keeps the client connected to its own multiplayer room and to other players' rooms. Rooms are
 * keyed by lower-cased room key, and "BW" is prefixed to form the room id. ConnectToOwnRoom
 * creates or joins the own room and wires its messages to OnMessageReceived. That method handles
 * control messages first, then passes every message to subscribers, buffering it while none exist.
 * Sends to other rooms go through GetRoomConnection: it waits out any join in flight for that key,
 * then reuses a live connection or joins again. Lost connections are retried after one second, and
 * a failed room rejoin raises the offline callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PlayerIOClient;
using Svelto.DataStructures;
using Svelto.Tasks;
using UnityEngine;

internal sealed class RoomConnectionManager
{
	private static RoomConnectionManager instance;

	/// <summary>
	/// Empty until OnClientReady sets it from the client's connect user id.
	/// </summary>
	private string userId = string.Empty;

	/// <summary>
	/// Keyed by lower-cased room key. A lost connection stays in the map until a rejoin replaces
	/// it.
	/// </summary>
	private Dictionary<string, Connection> roomConnections = new Dictionary<string, Connection>();

	/// <summary>
	/// Blocks overlapping own-room attempts. It is cleared on join success, join failure, or a room
	/// creation failure other than an existing room.
	/// </summary>
	private bool isConnecting;

	private Connection connection;

	private Action<string> roomOnlineCallback;

	private Action<string> roomOfflineCallback;

	private Action<Message> messageHandlers;

	/// <summary>
	/// Messages received while no handler was subscribed. Each handler added later gets them
	/// replayed. The list is cleared only when the last handler is removed.
	/// </summary>
	private FasterList<Message> pendingMessages = new FasterList<Message>();

	/// <summary>
	/// Room keys with a join in flight. GetRoomConnection waits while its key is listed before it
	/// reuses a connection or joins.
	/// </summary>
	private HashSet<string> joiningRooms = new HashSet<string>();

	private RoomConnectionManager()
	{
	}

	/// <summary>
	/// Lazily creates the single shared instance on first call.
	/// </summary>
	public static RoomConnectionManager GetInstance()
	{
		if (instance == null)
		{
			instance = new RoomConnectionManager();
		}
		return instance;
	}

	public void ConnectToOwnRoom()
	{
		// Does nothing while a connect is running, while the own connection is live, or once the
		// error handler reports the error as handled.
		if (!isConnecting && (connection == null || !connection.Connected) && !ConnectionErrorHandler.Instance().IsHandled())
		{
			isConnecting = true;
			ConnectionManager.GetInstance().RunWithClient(OnClientReady);
		}
	}

	private void JoinOwnRoom(Client client, string roomId)
	{
		client.Multiplayer.JoinRoom(roomId, null, OnOwnRoomJoined, OnOwnRoomJoinFailed);
	}

	public void SendToRoom(string roomKey, Message message)
	{
		SendToRoomWithCallbacks(roomKey, message, null, null);
	}

	public void SendToRoomWithCallbacks(string roomKey, Message message, Action onSent, Action onFallback)
	{
		// A message for one's own key never goes over the network. The user id is appended and the
		// message is fed straight into OnMessageReceived. onSent is not called on this path.
		if (roomKey.ToLower() == userId.ToLower())
		{
			message.Add(userId);
			OnMessageReceived(connection, message);
		}
		else
		{
			GetRoomConnection(roomKey, delegate(Connection roomConnection)
			{
				roomConnection.Send(message);
				if (onSent != null)
				{
					onSent();
				}
			}, delegate
			{
				if (onFallback != null)
				{
					onFallback();
				}
			});
		}
	}

	public void SendOrFallback(Message message, Action onFallback)
	{
		// Sends on the own-room connection whenever one was ever set, even if it is now
		// disconnected, because connection is never reset to null. The fallback runs only when no
		// connection exists.
		if (connection != null)
		{
			connection.Send(message);
		}
		else if (onFallback != null)
		{
			onFallback.Invoke();
		}
	}

	public void CheckRoomOnline(string roomKey, Action<bool> onResult)
	{
		// Joins the room if no live connection exists, so a check can open a connection as a side
		// effect. A failed join reports false.
		GetRoomConnection(roomKey, delegate(Connection roomConnection)
		{
			onResult(roomConnection.Connected);
		}, delegate
		{
			onResult(false);
		});
	}

	public void CheckRoomExists(string roomKey, Action<bool> onResult)
	{
		ConnectionManager.GetInstance().RunWithClient(delegate(Client client)
		{
			client.BigDB.Load(StringDecoder.GetString(-62461270), roomKey, delegate(DatabaseObject databaseObject)
			{
				// A missing object and a load error are treated alike: both report false.
				onResult(databaseObject != null);
			}, delegate(PlayerIOError error)
			{
				onResult(false);
			});
		});
	}

	public void AddMessageHandler(Action<Message> handler)
	{
		messageHandlers = (Action<Message>)Delegate.Combine(messageHandlers, handler);
		// The new handler gets every buffered message at once. The buffer is kept, so a handler
		// added later receives the same messages again.
		if (pendingMessages.Count > 0)
		{
			for (int i = 0; i < pendingMessages.Count; i++)
			{
				handler(pendingMessages[i]);
			}
		}
	}

	public void RemoveMessageHandler(Action<Message> handler)
	{
		if (messageHandlers != null)
		{
			Delegate[] invocationList = messageHandlers.GetInvocationList();
			bool hadHandlers = invocationList.Length > 0;
			messageHandlers = (Action<Message>)Delegate.Remove(messageHandlers, handler);
			// The buffer is cleared only when this removal takes the list from at least one
			// handler down to none.
			if (hadHandlers && (messageHandlers == null || messageHandlers.GetInvocationList().Length <= 0))
			{
				pendingMessages.Clear();
			}
		}
		else
		{
			// With no handlers, Delegate.Remove returns null and the field stays null.
			messageHandlers = (Action<Message>)Delegate.Remove(messageHandlers, handler);
		}
	}

	public void SubscribeRoomCallbacks(Action<string> onRoomOnline, Action<string> onRoomOffline)
	{
		if (onRoomOnline != null)
		{
			roomOnlineCallback = (Action<string>)Delegate.Combine(roomOnlineCallback, onRoomOnline);
		}
		if (onRoomOffline != null)
		{
			roomOfflineCallback = (Action<string>)Delegate.Combine(roomOfflineCallback, onRoomOffline);
		}
	}

	public void UnsubscribeRoomCallbacks(Action<string> onRoomOnline, Action<string> onRoomOffline)
	{
		// Delegate.Remove accepts null arguments, so either callback may be omitted.
		roomOnlineCallback = (Action<string>)Delegate.Remove(roomOnlineCallback, onRoomOnline);
		roomOfflineCallback = (Action<string>)Delegate.Remove(roomOfflineCallback, onRoomOffline);
	}

	private void GetRoomConnection(string roomKey, Action<Connection> onConnected, Action onFailed)
	{
		// Lower-casing makes keys case-insensitive and matches the form JoinRoom stores in
		// roomConnections and joiningRooms.
		roomKey = roomKey.ToLower();
		// Deferring the lookup until no join is in flight for this key keeps a second join from
		// starting while one is still pending.
		TaskRunner.Instance.Run(WaitForPendingJoin(roomKey, delegate
		{
			if (roomConnections.ContainsKey(roomKey))
			{
				Connection existing = roomConnections[roomKey];
				if (existing != null && existing.Connected)
				{
					onConnected(roomConnections[roomKey]);
					return;
				}
			}
			JoinRoom(roomKey, onConnected, onFailed);
		}));
	}

	private void JoinRoom(string roomKey, Action<Connection> onConnected, Action onFailed)
	{
		// The key is marked before the asynchronous join so waiting lookups hold off. Both result
		// callbacks unmark it.
		joiningRooms.Add(roomKey);
		ConnectionManager.GetInstance().RunWithClient(delegate(Client client)
		{
			// For example, key "abc" joins the room "BWabc".
			string roomId = "BW" + roomKey;
			client.Multiplayer.JoinRoom(roomId, null, delegate(Connection joined)
			{
				joiningRooms.Remove(roomKey);
				if (roomConnections.ContainsKey(roomKey) && roomConnections[roomKey] != null)
				{
					// Unhooks the replaced connection so its later disconnect no longer triggers a
					// reconnect for this key.
					roomConnections[roomKey].OnDisconnect -= OnRoomConnectionLost;
				}
				// The result is stored even when not connected. The next lookup then sees it is
				// not live and joins again.
				roomConnections[roomKey] = joined;
				joined.OnDisconnect += OnRoomConnectionLost;
				if (joined != null && joined.Connected)
				{
					onConnected(joined);
				}
				else
				{
					onFailed();
				}
			}, delegate(PlayerIOError error)
			{
				joiningRooms.Remove(roomKey);
				onFailed();
			});
		});
	}

	private IEnumerator WaitForPendingJoin(string roomKey, Action onReady)
	{
		while (joiningRooms.Contains(roomKey))
		{
			yield return null;
		}
		onReady();
	}

	private void SetOwnConnection(Connection ownConnection)
	{
		// Once the error handler reports handled, the join result is ignored; isConnecting has
		// already been cleared by the caller.
		if (!ConnectionErrorHandler.Instance().IsHandled())
		{
			connection = ownConnection;
			connection.OnMessage += OnMessageReceived;
			connection.OnDisconnect += OnOwnConnectionLost;
		}
	}

	private void OnMessageReceived(object sender, Message message)
	{
		// Control messages are handled first and are then still delivered to subscribers or
		// buffered like any other message.
		HandleControlMessage(message);
		if (messageHandlers != null)
		{
			Delegate[] invocationList = messageHandlers.GetInvocationList();
			if (invocationList.Length > 0)
			{
				messageHandlers(message);
				return;
			}
		}
		pendingMessages.Add(message);
	}

	private void HandleControlMessage(Message message)
	{
		if (message.Type != null)
		{
			switch (message.Type)
			{
			// Field 0 carries a room key. The online callback fires only if that room can actually
			// be reached.
			case "c000":
				NotifyIfRoomOnline(message.GetString(0u));
				break;
			// Field 0 carries a room key to reconnect to after a one-second delay.
			case "c001":
				StartRoomReconnect(message.GetString(0u));
				break;
			// Answers a ping on the own-room connection.
			case "ping":
				SendPing();
				break;
			}
		}
	}

	private void NotifyIfRoomOnline(string roomKey)
	{
		CheckRoomOnline(roomKey, delegate(bool online)
		{
			if (online && roomOnlineCallback != null)
			{
				roomOnlineCallback(roomKey);
			}
		});
	}

	private void StartRoomReconnect(string roomKey)
	{
		TaskRunner.Instance.Run(ReconnectToRoom(roomKey));
	}

	private void SendPing()
	{
		if (connection != null)
		{
			connection.Send("ping");
		}
	}

	private void OnOwnConnectionLost(object sender, string reason)
	{
		if (connection != null)
		{
			// Unhooks both handlers so the dead connection delivers nothing more. SetOwnConnection
			// hooks up the next one.
			connection.OnDisconnect -= OnOwnConnectionLost;
			connection.OnMessage -= OnMessageReceived;
		}
		Debug.LogError("Connection lost: " + reason);
		ScheduleReconnect();
	}

	private void OnRoomConnectionLost(object sender, string reason)
	{
		Connection lostConnection = sender as Connection;
		// The disconnect event supplies only the connection, so the key is found by scanning the
		// map for that value.
		if (lostConnection != null && roomConnections.ContainsValue(lostConnection))
		{
			string roomKey = null;
			foreach (KeyValuePair<string, Connection> item in roomConnections)
			{
				if (item.Value == lostConnection)
				{
					roomKey = item.Key;
					break;
				}
			}
			if (roomKey != null)
			{
				TaskRunner.Instance.Run(ReconnectToRoom(roomKey));
			}
		}
	}

	private IEnumerator ReconnectToRoom(string roomKey)
	{
		// Waits one second, then tries to reach the room. Success does nothing; only failure
		// passes the key to the offline callback.
		yield return new WaitForSeconds(1f);
		GetRoomConnection(roomKey, delegate(Connection roomConnection)
		{
		}, delegate
		{
			if (roomOfflineCallback != null)
			{
				roomOfflineCallback(roomKey);
			}
		});
	}

	private void ScheduleReconnect()
	{
		// ConnectToOwnRoom checks its guards again when the delay ends, so a reconnect that is no
		// longer needed does nothing.
		RunAfterDelay(1f, ConnectToOwnRoom);
	}

	private void RunAfterDelay(float delaySeconds, Action onDelayElapsed)
	{
		TaskRunner.Instance.Run(DelayRoutine(delaySeconds, onDelayElapsed));
	}

	private IEnumerator DelayRoutine(float delaySeconds, Action onDelayElapsed)
	{
		yield return new WaitForSeconds(delaySeconds);
		onDelayElapsed();
	}

	public string GetUserId()
	{
		return userId;
	}

	private void OnClientReady(Client client)
	{
		// The own room id is "BW" plus the lower-cased user id, and the room data stores that same
		// lower-cased id under "user".
		userId = client.ConnectUserId;
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary["user"] = userId.ToLower();
		string roomId = "BW" + userId.ToLower();
		client.Multiplayer.CreateRoom(roomId, "LotteryServer", true, dictionary, delegate(string createdRoomId)
		{
			JoinOwnRoom(client, roomId);
		}, delegate(PlayerIOError error)
		{
			// An existing room is joined as if creation had succeeded. Any other error clears
			// isConnecting and retries after one second.
			if (error.ErrorCode == ErrorCode.RoomAlreadyExists)
			{
				JoinOwnRoom(client, roomId);
			}
			else
			{
				isConnecting = false;
				ScheduleReconnect();
			}
		});
	}

	private void OnOwnRoomJoined(Connection joined)
	{
		isConnecting = false;
		SetOwnConnection(joined);
	}

	private void OnOwnRoomJoinFailed(PlayerIOError error)
	{
		isConnecting = false;
		ScheduleReconnect();
	}
}
