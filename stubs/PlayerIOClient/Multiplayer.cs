/*
 * Stand-in for the Player.IO client's Multiplayer service, RoomInfo and Connection. Rooms live in
 * memory for the whole process (as on the server): CreateRoom fails with RoomAlreadyExists for a
 * taken id, JoinRoom with UnknownRoom for a missing one, and a room closes when its last connection
 * leaves. There is no room logic: a message sent on a connection is answered from room.json.
 *
 * room.json (see DataFile for where it is found; Multiplayer.RoomFile or PLAYERIO_ROOM override):
 *   { "replies": { "<request type>": { "type": "<reply type>", "values": [ ... ] },
 *                  "<request type>": null } }
 * - Request types are as the code builds them; hidden ones are ids as text ("-62476254").
 * - The reply comes back on the next frame with the given type and values in order (strings,
 *   numbers, booleans; a byte array as a base64 string), followed by the request's last value when
 *   the request has values: the project's request sessions put their id last and match replies
 *   on it.
 * - null: the request gets no reply.
 * - A type not listed is answered with a reply of type "error" whose values are the PlayerIOError
 *   text (UnknownMessageType) and then, as above, the request's last value.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace PlayerIOClient
{
	public class Multiplayer
	{
		internal sealed class Room
		{
			internal string Id;
			internal string RoomType;
			internal bool Visible;
			internal Dictionary<string, string> RoomData;
			internal bool Held;
			internal List<Connection> Connections = new List<Connection>();

			internal void Leave(Connection connection)
			{
				Connections.Remove(connection);
				if (Connections.Count == 0 && !Held)
					rooms.Remove(Id);
			}
		}

		private static readonly Dictionary<string, Room> rooms = new Dictionary<string, Room>();

		private static string roomFile;

		private static Dictionary<string, Message> replies;

		// Set by tests to answer from their own file; setting it reloads the replies.
		public static string RoomFile
		{
			get { return DataFile.Locate(roomFile, "PLAYERIO_ROOM", "room.json"); }
			set { roomFile = value; replies = null; }
		}

		public void CreateRoom(string roomId, string roomType, bool visible, Dictionary<string, string> roomData, Callback<string> successCallback, Callback<PlayerIOError> errorCallback)
		{
			Replies();
			if (roomId != null && rooms.ContainsKey(roomId))
			{
				Fail(errorCallback, ErrorCode.RoomAlreadyExists, "room " + roomId + " already exists");
				return;
			}
			Room room = Open(roomId ?? Guid.NewGuid().ToString(), roomType, visible, roomData);
			Engine.Post(delegate { successCallback(room.Id); });
		}

		public void JoinRoom(string roomId, Dictionary<string, string> joinData, Callback<Connection> successCallback, Callback<PlayerIOError> errorCallback)
		{
			Replies();
			Room room;
			if (!rooms.TryGetValue(roomId, out room))
			{
				Fail(errorCallback, ErrorCode.UnknownRoom, "no room " + roomId);
				return;
			}
			Join(room, successCallback);
		}

		public void CreateJoinRoom(string roomId, string roomType, bool visible, Dictionary<string, string> roomData, Dictionary<string, string> joinData, Callback<Connection> successCallback, Callback<PlayerIOError> errorCallback)
		{
			Replies();
			Room room;
			if (roomId == null || !rooms.TryGetValue(roomId, out room))
				room = Open(roomId ?? Guid.NewGuid().ToString(), roomType, visible, roomData);
			Join(room, successCallback);
		}

		// Visible rooms of the type whose data holds every search criterion; a limit of 0 lists all.
		public void ListRooms(string roomType, Dictionary<string, string> searchCriteria, int resultLimit, int resultOffset, Callback<RoomInfo[]> successCallback, Callback<PlayerIOError> errorCallback)
		{
			Replies();
			List<RoomInfo> found = new List<RoomInfo>();
			foreach (Room room in rooms.Values)
			{
				if (!room.Visible || room.RoomType != roomType || !Matches(room.RoomData, searchCriteria))
					continue;
				found.Add(new RoomInfo(room.Id, new Dictionary<string, string>(room.RoomData)));
			}
			int offset = Math.Min(resultOffset, found.Count);
			int count = resultLimit > 0 ? Math.Min(resultLimit, found.Count - offset) : found.Count - offset;
			RoomInfo[] result = found.GetRange(offset, count).ToArray();
			Engine.Post(delegate { successCallback(result); });
		}

		private static bool Matches(Dictionary<string, string> roomData, Dictionary<string, string> searchCriteria)
		{
			if (searchCriteria == null)
				return true;
			foreach (KeyValuePair<string, string> criterion in searchCriteria)
			{
				string value;
				if (!roomData.TryGetValue(criterion.Key, out value) || value != criterion.Value)
					return false;
			}
			return true;
		}

		private static Room Open(string roomId, string roomType, bool visible, Dictionary<string, string> roomData)
		{
			Room room = new Room { Id = roomId, RoomType = roomType, Visible = visible, RoomData = roomData != null ? new Dictionary<string, string>(roomData) : new Dictionary<string, string>() };
			rooms[roomId] = room;
			return room;
		}

		private static void Join(Room room, Callback<Connection> successCallback)
		{
			Connection connection = new Connection(room);
			room.Connections.Add(connection);
			Engine.Post(delegate { successCallback(connection); });
		}

		private static void Fail(Callback<PlayerIOError> errorCallback, ErrorCode code, string text)
		{
			PlayerIOError error = new PlayerIOError(code, text);
			Engine.Post(delegate { errorCallback(error); });
		}

		// The reply room.json gives for a request, or null for none.
		internal static Message Reply(Message request)
		{
			Message reply;
			if (!Replies().TryGetValue(request.Type, out reply))
				reply = Message.Create("error", new PlayerIOError(ErrorCode.UnknownMessageType, "no reply for message type " + request.Type).Message);
			else if (reply == null)
				return null;
			List<object> values = new List<object>();
			for (int i = 0; i < reply.Count; i++)
				values.Add(reply[i]);
			if (request.Count > 0)
				values.Add(request[request.Count - 1]);
			return Message.Create(reply.Type, values.ToArray());
		}

		// The replies of room.json, read on first use; the rooms it lists are opened then.
		private static Dictionary<string, Message> Replies()
		{
			if (replies == null)
				replies = LoadReplies(RoomFile);
			return replies;
		}

		private static Dictionary<string, Message> LoadReplies(string path)
		{
			Dictionary<string, Message> loaded = new Dictionary<string, Message>();
			JsonElement? root = DataFile.Read(path);
			JsonElement entries;
			if (root != null && root.Value.TryGetProperty("rooms", out entries))
				foreach (JsonElement entry in entries.EnumerateArray())
				{
					string id = entry.GetProperty("id").GetString();
					if (rooms.ContainsKey(id))
						continue;
					Open(id, entry.GetProperty("type").GetString(), true, null).Held = true;
				}
			if (root == null || !root.Value.TryGetProperty("replies", out entries))
				return loaded;
			foreach (JsonProperty entry in entries.EnumerateObject())
			{
				if (entry.Value.ValueKind == JsonValueKind.Null)
				{
					loaded[entry.Name] = null;
					continue;
				}
				List<object> values = new List<object>();
				JsonElement valueList;
				if (entry.Value.TryGetProperty("values", out valueList))
					foreach (JsonElement value in valueList.EnumerateArray())
						values.Add(DataFile.Value(value));
				loaded[entry.Name] = Message.Create(entry.Value.GetProperty("type").GetString(), values.ToArray());
			}
			return loaded;
		}
	}

	public class RoomInfo
	{
		internal RoomInfo(string id, Dictionary<string, string> roomData)
		{
			Id = id;
			RoomData = roomData;
		}

		public string Id { get; private set; }

		public Dictionary<string, string> RoomData { get; private set; }
	}

	public class Connection
	{
		private readonly Multiplayer.Room room;

		internal Connection(Multiplayer.Room room)
		{
			this.room = room;
			Connected = true;
		}

		public event MessageReceivedEventHandler OnMessage;

		public event DisconnectEventHandler OnDisconnect;

		public bool Connected { get; private set; }

		public void AddOnMessage(MessageReceivedEventHandler handler)
		{
			OnMessage += handler;
		}

		public void AddOnDisconnect(DisconnectEventHandler handler)
		{
			OnDisconnect += handler;
		}

		public void Send(string type, params object[] parameters)
		{
			Send(Message.Create(type, parameters));
		}

		public void Send(Message message)
		{
			if (!Connected)
				return;
			Message reply = Multiplayer.Reply(message);
			if (reply != null)
				Engine.Post(delegate { Receive(reply); });
		}

		public void Disconnect()
		{
			if (!Connected)
				return;
			Connected = false;
			room.Leave(this);
			Engine.Post(delegate
			{
				if (OnDisconnect != null)
					OnDisconnect(this, "Disconnected");
			});
		}

		// Each handler gets the message; one that throws is reported and the others still run.
		private void Receive(Message message)
		{
			if (!Connected || OnMessage == null)
				return;
			foreach (MessageReceivedEventHandler handler in OnMessage.GetInvocationList())
			{
				try
				{
					handler(this, message);
				}
				catch (Exception exception)
				{
					Debug.LogError("PlayerIO: message handler failed on " + message.Type + ": " + exception);
				}
			}
		}
	}
}
