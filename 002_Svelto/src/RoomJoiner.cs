/*
 * Picks a multiplayer room id for a level by listing existing rooms, keeping those whose id
 * carries the wanted published tier, and choosing the one reporting the lowest count, or otherwise
 * building the first free generated name. Every public lookup is deferred through OnReady until
 * the room settings answer has filled hostByTier and hostTemplate. FindRoomForTier also waits for
 * the robot tier to finish loading first. A forced room id bypasses the search, and
 * CheckRoomFreshness disconnects from a room whose listed time is missing or later than the given
 * time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using PlayerIOClient;
using Svelto.IoC;
using Svelto.ServiceLayer;
using UnityEngine;

internal sealed class RoomJoiner : ControllerBase
{
    /// <summary>
    /// Set only by the settings success callback; every OnReady action polls it each frame, so if
    /// the settings request fails those actions never run.
    /// </summary>
    private bool ready;
    Dictionary<uint, uint> hostByTier;
    /// <summary>
    /// When non-empty, ResolveRoomId returns this id unchanged and IsWrongTier always answers
    /// false.
    /// </summary>
    static public string forcedRoomId = string.Empty;
    /// <summary>
    /// Replaced by the settings answer; it is the prefix of every generated room name.
    /// </summary>
    string hostTemplate = StringDecoder.GetString(-62519809);
	
	IRobotTier robotTier;
	Svelto.ServiceLayer.IServiceRequestFactory serviceRequestFactory;
	
    [Inject] internal IRobotTier RobotTier { private get { return robotTier; } set { robotTier = value; } }
    [Inject] internal Svelto.ServiceLayer.IServiceRequestFactory RequestFactory { private get { return serviceRequestFactory; } set { serviceRequestFactory = value; } }

    /// <summary>
    /// Needs RequestFactory set beforehand, because it uses the backing field directly; the answer
    /// either enables waiting actions or shows an error window.
    /// </summary>
    public void OnDependenciesInjected()
    {
		var request = serviceRequestFactory.Create<RoomSettingsRequest>().SetAnswer(
				new ServiceAnswer<RoomSettingsAnswer>(OnGetHostTemplateSuccess, OnGetHostTemplateError)
		);

		request.Execute();
	}
	
	void OnGetHostTemplateSuccess(RoomSettingsAnswer answer)
	{
		hostTemplate = answer.hostTemplate;
		hostByTier = answer.hostByTier;
		ready = true;
	}
	
	void OnGetHostTemplateError(Svelto.ServiceLayer.ServiceBehaviour error)
	{
		ErrorWindow.ShowStandardErrorWindow(error);
	}
	
	/// <summary>
	/// Uses the robot's current tier both to filter listed rooms and to name a new one; onSuccess
	/// is invoked on list failure too, so callers always receive an id once settings are ready.
	/// </summary>
	public void ResolveRoomId(Client client, string levelId, Action<string> onSuccess)
    {
		if (!string.IsNullOrEmpty(forcedRoomId))
        {
			onSuccess(forcedRoomId);
			return;
		}
		
		OnReady(() =>
		        client.Multiplayer.ListRooms(levelId, null, 0, 0,
		                delegate (RoomInfo[] roomArray)
		                {
		                    uint registeredTier = robotTier.currentTier;
		                    uint publishedTier = GetPublishedTier(registeredTier);
		                    string id = string.Empty;
		                    RoomInfo r = FindRoomWithLessPlayers(roomArray, registeredTier);
		                    if (r == null)
		                    {
		                        id = GetRandomUnusedRoomName(roomArray, publishedTier);
		                    }
		                    else
		                        id = r.Id;
		                    onSuccess(id);
		                },
		                delegate (PlayerIOError error)
		                {
		                    // On a list error the empty array makes the generated name use room
		                    // number 0.
		                    onSuccess(GetRandomUnusedRoomName(new RoomInfo[0], GetPublishedTier(robotTier.currentTier)));
		                }));
    }

	/// <summary>
	/// Waits for the tier to load and then for settings, in that order, and searches for the given
	/// tier instead of the robot's current one.
	/// </summary>
	public void FindRoomForTier(Client client, uint levelPro, string levelId, Action<string> onSuccess)
	{
		OnTierLoaded(() =>
		        OnReady(() =>
		        		client.Multiplayer.ListRooms(levelId, null, 0, 0,
		        		        delegate (RoomInfo[] roomArray)
		        		        {
		        		            uint publishedTier = GetPublishedTier(levelPro);
		        		            string id = string.Empty;
		        		            RoomInfo r = FindRoomWithLessPlayers(roomArray, levelPro);
		        		            if (r == null)
		        		            {
		        		                id = GetRandomUnusedRoomName(roomArray, publishedTier);
		        		            }
		        		            else
		        		                id = r.Id;
		        		            onSuccess(id);
		        		        },
		        		        delegate (PlayerIOError error)
		        		        {
		        		            onSuccess(GetRandomUnusedRoomName(new RoomInfo[0], GetPublishedTier(levelPro)));
		        		        })));
	}

	/// <summary>
	/// Answers false before settings arrive, with a forced id, or for an empty id; otherwise
	/// compares the id's tier segment to the current published tier.
	/// </summary>
	public bool IsWrongTier(string roomId)
	{
		if (!ready)
			return false;

		return string.IsNullOrEmpty(forcedRoomId) && !string.IsNullOrEmpty(roomId) && ParseRoomTier(roomId) != GetPublishedTier(robotTier.currentTier);
	}

	/// <summary>
	/// Takes the second underscore-separated segment, so "x_5_y" yields 5; an id without an
	/// underscore or with a non-numeric segment throws.
	/// </summary>
	uint ParseRoomTier(string roomId)
	{
		string[] roomIdSplit = roomId.Split('_');
		return uint.Parse(roomIdSplit[1]);
	}

	/// <summary>
	/// Dictionary lookup, so a tier missing from hostByTier throws KeyNotFoundException.
	/// </summary>
	uint GetPublishedTier(uint tier)
	{
		return hostByTier[tier];
	}

	internal void CheckRoomFreshness(Client client, GameConnection connection, DateTime time, string roomId, string roomType)
	{
		if (client == null || connection == null)
			return;

		OnReady(() =>
		        client.Multiplayer.ListRooms(roomType, null, 0, 0,
		                delegate (RoomInfo[] roomArray)
		                {
		                    VerifyRoomFreshness(connection, time, roomId, roomArray);
		                },
		                delegate (PlayerIOError error) {}));
	}

	void VerifyRoomFreshness(GameConnection connection, DateTime time, string roomId, RoomInfo[] roomArray)
	{
		// The room stays invalid unless it is in the list and its stored time is at or before the
		// given time; a listed room lacking that data key throws.
		bool invalid = true;
		for (int i = 0; i < roomArray.Length; i++)
		{
			RoomInfo room = roomArray[i];
			if (roomId == room.Id)
			{
				DateTime roomTime = ParseRoomTime(room.RoomData[StringDecoder.GetString(-62519829)]);
				if (roomTime <= time)
				{
					invalid = false;
					break;
				}
			}
		}

		if (invalid)
		{
			ConnectionManager.GetInstance().GetClient().ErrorLog.WriteError(StringDecoder.GetString(-62519914) + roomId);
			Debug.LogError(StringDecoder.GetString(-62519914) + roomId);
			connection.Disconnect();
		}
	}

	public static DateTime ParseRoomTime(string time)
	{
		// A fixed culture with user overrides off keeps parsing independent of the machine's
		// regional settings.
		return DateTime.Parse(time, new CultureInfo(StringDecoder.GetString(-62519888), false));
	}
	
	/// <summary>
	/// Tries numbers 0, 1, 2 and so on; if names numbered 0 and 1 are already listed, the name
	/// numbered 2 is returned.
	/// </summary>
	string GetRandomUnusedRoomName(RoomInfo[] roomArray, uint publishedTier)
	{
		int roomNumber= 0;
		string nextRoomName = string.Empty;
		while(true)
		{
			nextRoomName = RabbitProGameWorldId(publishedTier, roomNumber++);
			if (!RoomNameInList(roomArray, nextRoomName))
				break;
		}
		return nextRoomName;
	}
	
	string RabbitProGameWorldId(uint levelPro, int number)
	{
		return hostTemplate + levelPro.ToString() + StringDecoder.GetString(-62519900) + number.ToString();
	}
	
	bool RoomNameInList(RoomInfo[] roomArray, string name)
	{
		for(int count= 0; count < roomArray.Length; count++)
		{
			if ( roomArray[count].Id == name )
				return true;
		}
		return false;
	}
	
	List<RoomInfo> FilterRoomsByLevel(RoomInfo[] roomArray, uint levelPro)
	{
		List<RoomInfo> roomFilteredList = new List<RoomInfo>();
		for (int i = 0; i < roomArray.Length; i++)
		{
			// The callback runs synchronously inside CallbackRoomByLevel, so the captured index
			// still points at the current room; closed rooms are dropped.
			CallbackRoomByLevel(roomArray[i].Id, levelPro, delegate (bool sameLevel)
			{
				if (sameLevel && IsRoomClient(roomArray[i].RoomData))
				{
					roomFilteredList.Add(roomArray[i]);
				}
			});
		}
		return roomFilteredList;
	}
	
	List<RoomInfo> FilterRoomsWithAvailableSpace(RoomInfo[] roomArray)
	{
		List<RoomInfo> roomFilteredList = new List<RoomInfo>();
		for (int i= 0; i < roomArray.Length; i++)
		{
			if (IsRoomHost(roomArray[i].RoomData))
			{
				roomFilteredList.Add(roomArray[i]);
			}
		}
		return roomFilteredList;
	}
	
	bool IsRoomClient(Dictionary<string, string> roomData)
	{
		return !IsRoomClosed(roomData);
	}
	
	bool IsRoomHost(Dictionary<string, string> roomData)
	{
		return !IsRoomTraining(roomData);
	}

    /// <summary>
    /// Runs the action on the task runner as soon as settings are ready, possibly in a later frame.
    /// </summary>
    void OnReady(Action onReady)
    {
        TaskRunner.Instance.Run(WaitReady(onReady));
    }

    IEnumerator WaitReady(Action onReady)
    {
        while (!ready)
        {
            yield return null;
        }

        onReady();
    }

    void OnTierLoaded(Action onLoaded)
    {
        TaskRunner.Instance.Run(WaitTierLoaded(onLoaded));
    }

    IEnumerator WaitTierLoaded(Action onLoaded)
    {
        while (!robotTier.CurrentTierLoaded())
        {
            yield return null;
        }

        onLoaded();
    }

    /// <summary>
    /// Counts the timeout down by frame time, then lists rooms again.
    /// </summary>
    IEnumerable FilterRoomsScheduled(float timeout, Client client, string levelId, Action<string> onSuccess, Action onFail)
    {
        while ((timeout -= Time.deltaTime) >= 0.0f)
        {
            yield return null;
        }
        ListRoomsWithRetry(client, levelId, onSuccess, onFail);
    }

    /// <summary>
    /// Looks only for non-training rooms; when none has the count key, onFail runs and a new
    /// attempt is scheduled after one second, repeating until a room is found, while a list error
    /// calls onFail without rescheduling.
    /// </summary>
    public void ListRoomsWithRetry(Client client, string levelId, Action<string> onSuccess, Action onFail)
    {
		OnReady(
				()=>
		        		client.Multiplayer.ListRooms(
		        				levelId, null, 0, 0,
		        				delegate (RoomInfo[] roomArray)
		        {
		            RoomInfo homeNodeRoom = FindRoomWithLessPlayers(roomArray);
		            if (homeNodeRoom != null)
		            {
		                onSuccess(homeNodeRoom.Id);
		            }
		            else
		            {
		                onFail();
		                TaskRunner.Instance.Run(FilterRoomsScheduled(1.0f, client, levelId, onSuccess, onFail));
		            }
		        },
        		delegate (PlayerIOError error)
        		{
		                ConnectionManager.GetInstance().GetClient().ErrorLog.WriteError(StringDecoder.GetString(-62520017) + error.Message, error);
		                onFail();
		        }
		));

    }

    RoomInfo FindRoomWithLessPlayers(RoomInfo[] roomArray, uint levelPro)
    {
        List<RoomInfo> roomsFiltered = FilterRoomsByLevel(roomArray, levelPro);
        return FindClientRoomWithLessPlayersOnPublishedLevel(roomsFiltered);
    }

    RoomInfo FindRoomWithLessPlayers(RoomInfo[] roomArray)
    {
        List<RoomInfo> roomsFiltered = FilterRoomsWithAvailableSpace(roomArray);
        RoomInfo room = 	FindHostRoomWithLessPlayers(roomsFiltered);
        return room;
    }

    /// <summary>
    /// Delivers the tier check to the callback only after settings are ready.
    /// </summary>
    public void ValidateRoomAsync(string levelId, uint levelPro, Action<bool> CallbackAnswer)
    {
        string l = levelId;
        uint lp = levelPro;
        Action<bool> a = CallbackAnswer;
        OnReady(delegate {
		        					CallbackRoomByLevel(l, lp, a);
        							});
    }
    /// <summary>
    /// Compares the id's second segment with the published tier of levelPro; with hostByTier[2] =
    /// 4, id "a_4" and levelPro 2 answer true, and an id without an underscore answers false.
    /// </summary>
    private void CallbackRoomByLevel(string levelId, uint levelPro, Action<bool> CallbackAnswer)
    {
        string[] rabbitProLevelSplit = levelId.Split('_');
        if (rabbitProLevelSplit.Length > 1)
        {
            uint levelIdRoomPro = uint.Parse(rabbitProLevelSplit[1]);
            uint levelIdPublishedPro = GetPublishedTier(levelPro);
            CallbackAnswer(levelIdRoomPro == levelIdPublishedPro);
        }
        else
        {
            CallbackAnswer(false);
        }
     
    }

    private bool IsRoomClosed(Dictionary<string, string> roomData)
    {
        return roomData.ContainsKey(StringDecoder.GetString(-62520228)) && roomData[StringDecoder.GetString(-62520228)] == StringDecoder.GetString(-62501947);
    }

    private static bool IsRoomTraining(Dictionary<string, string> roomData)
    {
        return roomData.ContainsKey(StringDecoder.GetString(-62520241)) && roomData[StringDecoder.GetString(-62520241)] == StringDecoder.GetString(-62501947);
    }

    private RoomInfo FindClientRoomWithLessPlayersOnPublishedLevel (List<RoomInfo> roomList)
    {
		return FindRoomWithLessClients(roomList);
    }

    private RoomInfo FindHostRoomWithLessPlayers(List<RoomInfo> roomList)
    {
		return FindRoomWithLessHosts(roomList);
    }

    /// <summary>
    /// A room without the count key is returned at once; otherwise the lowest parsed count wins,
    /// with ties kept by the earlier room, and an empty list yields null.
    /// </summary>
    private static RoomInfo FindRoomWithLessClients (List<RoomInfo> roomList)
    {
        int minimumPlayersInARoom = int.MaxValue;
        RoomInfo selectedRoom = null;

        for (int i = 0; i < roomList.Count; i++)
        {
            if (!roomList[i].RoomData.ContainsKey(StringDecoder.GetString(-62520193)))
            {
                return roomList[i];
            }

            int count = int.Parse(roomList[i].RoomData[StringDecoder.GetString(-62520193)]);
            if (count < minimumPlayersInARoom)
            {
                minimumPlayersInARoom = count;
                selectedRoom = roomList[i];
            }
        }

        return selectedRoom;
    }

    /// <summary>
    /// Unlike the client search, rooms without the count key are skipped, so a list where none has
    /// it yields null.
    /// </summary>
    private static RoomInfo FindRoomWithLessHosts (List<RoomInfo> roomList)
    {
        int minimumPlayersInARoom = int.MaxValue;
        RoomInfo selectedRoom = null;

        for (int i = 0; i < roomList.Count; i++)
        {

            if (!roomList[i].RoomData.ContainsKey(StringDecoder.GetString(-62520215)))
            {
                continue; 
            }

            int count = int.Parse(roomList[i].RoomData[StringDecoder.GetString(-62520215)]);
            if (count < minimumPlayersInARoom)
            {
                minimumPlayersInARoom = count;
                selectedRoom = roomList[i];
            }
        }

        return selectedRoom;
    }
}
