/*
 * Keeps the local player's friend list, a SavedEntries list of RemoteValue entries keyed by
 * FriendIdPrefix plus a user id, in step with the server and with an optional bound FriendLayout.
 * Initialize registers the message and room handlers and loads the saved list from BigDB;
 * Unsubscribe drops the handlers again. User actions leave through SendRequest, and the list
 * changes only when OnMessageReceived handles the replies, adding, replacing or removing entries
 * and forwarding notices to the other player's room. Added or replaced entries pass through
 * OnEntriesChanged, which redraws the layout, prunes the static cachedValues to accepted friends
 * and raises the refresh event.
 */
using System;
using System.Collections.Generic;
using PlayerIOClient;
using UnityEngine;
using Svelto.IoC;
using Svelto.Context;

sealed class FriendManager : ControllerBase, IWaitForFrameworkDestruction
{
	/// <summary>
	/// Both events start with an empty delegate, so they can be raised without a null check when
	/// nobody listens.
	/// </summary>
	event Action _onFriendsUpdatedCallback = delegate{};
	event Action _onRefreshCallback = delegate{};

	FriendLayout _friendLayout;

	/// <summary>
	/// While true, SendInvite ignores calls; it is cleared by the sent and error replies, by the
	/// send fallback in SendRequest, and by Initialize and Unsubscribe.
	/// </summary>
	bool _isInvitingFriend;
	SavedEntries _friendsData = new SavedEntries();
	/// <summary>
	/// ShowError looks codes up with the indexer, so a code outside these eight throws
	/// KeyNotFoundException.
	/// </summary>
	Dictionary<FriendErrorCode, string> _errorMessages = new Dictionary<FriendErrorCode, string>()
	{
		{ FriendErrorCode.ServerError, StringDecoder.GetString(-62496904) },
		{ FriendErrorCode.UnknownError, StringDecoder.GetString(-62496922) },
		{ FriendErrorCode.UserNotFound, StringDecoder.GetString(-62497016) },
		{ FriendErrorCode.AlreadyFriends, StringDecoder.GetString(-62496976) },
		{ FriendErrorCode.InviteAlreadySent, StringDecoder.GetString(-62498320) },
		{ FriendErrorCode.FriendListFull, StringDecoder.GetString(-62496815) },
		{ FriendErrorCode.CannotInviteSelf, StringDecoder.GetString(-62496773) },
		{ FriendErrorCode.InviteExpired, StringDecoder.GetString(-62496868) },
	};

	/// <summary>
	/// Prepended to a user name to form the entry key and player id used in every request;
	/// StripKeyPrefix removes it again.
	/// </summary>
	static string FriendIdPrefix
	{
		get { return StringDecoder.GetString(-62489476); }
	}

	#region Public interface
	/// <summary>
	/// Static, so shared by every instance; maps a player id to the info string received for it,
	/// mirrored in Storage and trimmed by PruneCachedValues.
	/// </summary>
	public static Dictionary<string, string> cachedValues = new Dictionary<string, string>();

	/// <summary>
	/// Synchronized locks the instance for the call, so listener changes from several threads do
	/// not interleave; the three methods below do the same.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void AddFriendsChangedListener(Action action)
	{
		_onFriendsUpdatedCallback += action;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void RemoveFriendsChangedListener(Action action)
	{
		_onFriendsUpdatedCallback -= action;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void AddRefreshListener(Action action)
	{
		_onRefreshCallback += action;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void RemoveRefreshListener(Action action)
	{
		_onRefreshCallback -= action;
	}
	#endregion

	#region Injection & initialization
	[Inject] public ConfigStore Storage { private get; set; }
	[Inject] public SocialScreen SceneEvents { private get; set; }

	/// <summary>
	/// Each time the screen is shown, OnShown re-subscribes OnEntriesChanged on all current
	/// entries.
	/// </summary>
	public void OnDependenciesInjected()
	{ 
		SceneEvents.AddShownListener(OnShown);
	}
	
	public void OnFrameworkDestroyed()
	{
		if (SceneEvents != null)
		{
			SceneEvents.RemoveShownListener(OnShown);
		}		
	}

	void OnShown()
	{
		SubscribeToEntries();
	}
	#endregion

	/// <summary>
	/// Shows the pending invite count right away when there is at least one, then draws the current
	/// list; the dialog's button result is ignored.
	/// </summary>
	public void BindLayout(FriendLayout friendLayout)
	{
		_friendLayout = friendLayout;

		int pendingInvites = GetNumPendingInvites();
		if (pendingInvites > 0 && _friendLayout != null)
		{
			Print.Log(StringDecoder.GetString(-62496838));

			_friendLayout.ShowPendingInvites(pendingInvites, delegate(bool okPressed) { });
		}
		RefreshLayout();
	}

	public void UnbindLayout()
	{
		_friendLayout = null;
	}

	public void SendInvite(string friendUserName)
	{
		// A call while an invite is outstanding is dropped entirely, analytics call included.
		if (!_isInvitingFriend)
		{
			string userName = RoomConnectionManager.GetInstance().GetUserId();
			string recipientID = FriendIdPrefix + friendUserName;

			// Compares case-insensitively against the local user id; on a match only the
			// CannotInviteSelf feedback is shown and nothing is sent.
			if (String.Compare(recipientID, RoomConnectionManager.GetInstance().GetUserId(), true) == 0)
			{
				FriendErrorCode error = FriendErrorCode.CannotInviteSelf;
				_friendLayout.ShowFeedback(error, _errorMessages[error]);
			}
			else
			{
				// Set before sending so repeated calls are dropped until a reply or the send
				// fallback clears it.
				_isInvitingFriend = true;
				Print.Log(StringDecoder.GetString(-62497201));
				SendRequest(StringDecoder.GetString(-62491575), userName, recipientID);
			}

			Analytics.TrackPromoShown();
		}
	}

	/// <summary>
	/// Like RemoveFriend and BlockFriend, this only sends a request from the local user id to the
	/// prefixed friend id; the local list changes when the server's reply reaches
	/// OnMessageReceived.
	/// </summary>
	public void DeclineInvite(string friendUserName)
	{
		SendRequest(StringDecoder.GetString(-62491526), RoomConnectionManager.GetInstance().GetUserId(), FriendIdPrefix + friendUserName);

		Analytics.TrackPromoDismissed();
	}
	
	public void RemoveFriend(string friendUserName)
	{
		SendRequest(StringDecoder.GetString(-62491547), RoomConnectionManager.GetInstance().GetUserId(), FriendIdPrefix + friendUserName);

		Analytics.TrackPromoBought();
	}
	
	public void BlockFriend(string friendUserName)
	{
		SendRequest(StringDecoder.GetString(-62497172), RoomConnectionManager.GetInstance().GetUserId(), FriendIdPrefix + friendUserName);

		Analytics.TrackPromoSkipped();
	}

	/// <summary>
	/// On success the returned info is cached under the prefixed id; on failure the failure id is
	/// shown as info feedback.
	/// </summary>
	public void LoadFriendProfile(string friendUserName)
	{
		string playerID = FriendIdPrefix + friendUserName;
		FriendListStore.RequestFriendConfirmation(RoomConnectionManager.GetInstance().GetUserId(), playerID, 
		                   delegate(string playerInfo) 
		                   { 
			CacheValue(playerID, playerInfo); 
		}, delegate(string failureID) 
		                   { 
			_friendLayout.ShowInfoFeedback(failureID);
		});
	}

	/// <summary>
	/// The same handler serves both room callbacks; the saved list arrives later, through
	/// OnEntriesLoaded.
	/// </summary>
	internal void Initialize(GameConnection connection)
	{
		_isInvitingFriend = false;
		RoomConnectionManager.GetInstance().AddMessageHandler(OnMessageReceived);
		RoomConnectionManager.GetInstance().SubscribeRoomCallbacks(OnRoomValueChanged, OnRoomValueChanged);
		LoadSavedEntries(connection);
	}

	internal void Unsubscribe(GameConnection connection)
	{
		_isInvitingFriend = false;
		RoomConnectionManager.GetInstance().RemoveMessageHandler(OnMessageReceived);
		RoomConnectionManager.GetInstance().UnsubscribeRoomCallbacks(OnRoomValueChanged, OnRoomValueChanged);
	}

	/// <summary>
	/// Finds the first entry whose key matches ignoring case and returns its IsLoaded state; false
	/// when none matches.
	/// </summary>
	internal bool IsFriendAccepted(string friendUserName)
	{
		string friendID = FriendIdPrefix + friendUserName;
		for (int i = 0; i < _friendsData.Entries.Count; i++)
		{
			if (string.Compare(_friendsData.Entries[i].GetKey(), friendID, true) == 0)
			{
				return _friendsData.Entries[i].IsLoaded();
			}
		}
		return false;
	}

	/// <summary>
	/// In most handled messages index 0 holds the other player's id; the error branch carries an
	/// int code and the last branch info then id. A null or unknown type is ignored.
	/// </summary>
	void OnMessageReceived(Message msg)
	{
		string type = msg.Type;
		if (type == null)
			return;

		if (type == StringDecoder.GetString(-62497249))
		{
			// Sent invite confirmed: the recipient gets a message of the type handled by the next
			// branch, so on their side it becomes an InvitePending entry.
			_isInvitingFriend = false;
			string recipientID = msg.GetString(0);
			AddSentInvite(recipientID);
			NotifyInviteReceived(recipientID);
		}
		else if (type == StringDecoder.GetString(-62497274))
		{
			AddPendingInvite(msg.GetString(0));
		}
		else if (type == StringDecoder.GetString(-62497240))
		{
			// The notice sent to the other player uses the type of the next branch, which removes
			// without replying, so the exchange stops after one hop.
			string friendID = msg.GetString(0);
			RemoveEntry(friendID);
			NotifyRemoved(friendID);
			_onFriendsUpdatedCallback();
		}
		else if (type == StringDecoder.GetString(-62497066))
		{
			RemoveEntry(msg.GetString(0));
			_onFriendsUpdatedCallback();
		}
		else if (type == StringDecoder.GetString(-62497086))
		{
			_isInvitingFriend = false;
			ShowError(msg.GetInt(0));
		}
		else if (type == StringDecoder.GetString(-62497038))
		{
			// Same pattern as removal: the notice uses the type of the next branch, which adds the
			// friend without notifying back.
			string friendID = msg.GetString(0);
			AddAcceptedFriend(friendID);
			NotifyAccepted(friendID);
			_onFriendsUpdatedCallback();
		}
		else if (type == StringDecoder.GetString(-62497127))
		{
			AddAcceptedFriend(msg.GetString(0));
			_onFriendsUpdatedCallback();
		}
		else if (type == StringDecoder.GetString(-62498409))
		{
			string playerInfo = msg.GetString(0);
			string playerID = msg.GetString(1);
			CacheValue(playerID, playerInfo);
		}
	}

	void OnRoomValueChanged(string key)
	{
		// Does not stop at the first match; every entry with that key is subscribed again.
		for (int i = 0; i < _friendsData.Entries.Count; i++)
		{
			if (string.Compare(_friendsData.Entries[i].GetKey(), key, true) == 0)
			{
				_friendsData.Entries[i].Subscribe(OnEntriesChanged);
			}
		}
	}

	void LoadSavedEntries(GameConnection connection)
	{
		// Loads or creates the record keyed by the local user's prefixed id; a failure is only
		// logged and the current list stays as it is.
		BigDB bigDB = connection.GetClient().BigDB;
		string table = StringDecoder.GetString(-62498361);
		string key = GetLocalUserKey();
		bigDB.LoadOrCreate(table, key, OnEntriesLoaded, OnEntriesLoadFailed);
	}

	void CacheValue(string playerID, string playerInfo)
	{
		// Written to both the static dictionary and Storage so PruneCachedValues can drop both
		// together.
		cachedValues[playerID] = playerInfo;
		Storage.SetValue(playerID, playerInfo, true);
		Print.Log(StringDecoder.GetString(-62497092) + playerInfo + StringDecoder.GetString(-62497118) + playerID);
	}

	void AddSentInvite(string friendID)
	{
		Print.Log(StringDecoder.GetString(-62497449));
		RemoteValue entry = new RemoteValue(friendID, ConfigValue.InviteSent);
		AddOrReplaceEntry(entry);
	}

	void AddPendingInvite(string friendID)
	{
		RemoteValue entry = new RemoteValue(friendID, ConfigValue.InvitePending);
		AddOrReplaceEntry(entry);
		if (_friendLayout != null)
		{
			_friendLayout.ShowPendingInvites(GetNumPendingInvites(), delegate(bool okPressed) { });
		}
	}

	void RemoveEntry(string friendID)
	{
		// The stored value is removed even when no entry matches.
		Storage.RemoveValue(friendID);
		
		// Removes only the first matching entry, then redraws; OnEntriesChanged is not run, so the
		// cache is not pruned and the refresh event is not raised here.
		for (int i = 0; i < _friendsData.Entries.Count; i++)
		{
			if (string.Compare(_friendsData.Entries[i].GetKey(), friendID, true) == 0)
			{
				_friendsData.Entries.RemoveAt(i);
				
				RefreshLayout();
				return;
			}
		}
	}

	void ShowError(int errorCode)
	{
		// The int is cast without a range check; with no layout bound the error is dropped.
		FriendErrorCode error = (FriendErrorCode)errorCode;
		if (_friendLayout != null)
		{
			_friendLayout.ShowFeedback(error, _errorMessages[error]);
		}
	}

	void AddAcceptedFriend(string friendID)
	{
		RemoteValue entry = new RemoteValue(friendID, ConfigValue.Accepted);
		AddOrReplaceEntry(entry);
	}

	/// <summary>
	/// Replaces the whole list, shows the pending count, runs the change pass, then subscribes each
	/// entry.
	/// </summary>
	void OnEntriesReceived(SavedEntries friendsData)
	{
		_friendsData = friendsData;

		int pendingInvites = GetNumPendingInvites();
		if (pendingInvites > 0 && _friendLayout != null)
		{
			Print.Log(StringDecoder.GetString(-62497411));
			_friendLayout.ShowPendingInvites(pendingInvites, delegate(bool okPressed) { });
		}
		OnEntriesChanged();
		SubscribeToEntries();
	}

	/// <summary>
	/// By the time the refresh event fires, the layout and the cache already reflect the new list.
	/// </summary>
	void OnEntriesChanged()
	{
		RefreshLayout();
		PruneCachedValues();
		_onRefreshCallback();
	}

	void SubscribeToEntries()
	{
		for (int i = 0; i < _friendsData.Entries.Count; i++)
		{
			_friendsData.Entries[i].Subscribe(OnEntriesChanged);
		}
	}

	void AddOrReplaceEntry(RemoteValue newEntry)
	{
		// A key match, ignoring case, is replaced in place, otherwise the entry is appended;
		// either way the change pass runs before the new entry is subscribed.
		for (int i = 0; i < _friendsData.Entries.Count; i++)
		{
			if (string.Compare(_friendsData.Entries[i].GetKey(), newEntry.GetKey(), true) == 0)
			{
				_friendsData.Entries[i] = newEntry;
				OnEntriesChanged();
				newEntry.Subscribe(OnEntriesChanged);
				return;
			}
		}
		_friendsData.Entries.Add(newEntry);
		OnEntriesChanged();
		newEntry.Subscribe(OnEntriesChanged);
	}

	void PruneCachedValues()
	{
		// Keys are collected first because removing from a Dictionary while enumerating its Keys
		// throws InvalidOperationException.
		List<string> removeIDs = new List<string>();

		foreach (string key in cachedValues.Keys)
		{
			RemoteValue friend = _friendsData.Entries.Find(entry => string.Compare(entry.GetKey(), key, true) == 0);
			// Keeps only ids with a loaded entry whose value is Accepted; an id whose entry is
			// InviteSent, for example, is dropped from both stores.
			if (friend == null || !friend.IsLoaded() || friend.GetValue() != ConfigValue.Accepted)
			{
				removeIDs.Add(key);
			}
		}
		foreach (string key in removeIDs)
		{
			Storage.RemoveValue(key);
			cachedValues.Remove(key);
		}
	}
	
	private int GetNumPendingInvites()
	{
		int numPendingInvites = 0;
		// Counts InvitePending entries whether or not they are loaded.
		foreach(RemoteValue friendData in _friendsData.Entries)
		{
			if(friendData.GetValue() == ConfigValue.InvitePending)
				numPendingInvites++;
		}
		
		return numPendingInvites;
	}
	
	void RefreshLayout()
	{
		if(_friendLayout != null)
        {
    		_friendLayout.RefreshUI(_friendsData);
        }
	}

	static string GetLocalUserKey()
	{
		// Uses ConnectionManager, not RoomConnectionManager, for the user id.
		return FriendIdPrefix + ConnectionManager.GetInstance().GetUserId();
	}
	
	public static bool IsLocalUser(string friendID)
	{
		string localUserKey = GetLocalUserKey();
		return string.Compare(friendID, localUserKey, true) == 0;
	}

	/// <summary>
	/// The prefix test is case-sensitive: prefix plus "Bob" becomes "Bob", while "Bob" alone is
	/// returned unchanged.
	/// </summary>
	internal static string StripKeyPrefix(string friendUserNameOrMail)
	{
		string friendIdPrefix = FriendIdPrefix;
		if (friendUserNameOrMail.StartsWith(friendIdPrefix))
			return friendUserNameOrMail.Substring(friendIdPrefix.Length);
		return friendUserNameOrMail;
	}

	void SendRequest(string requestType, string senderPlayerID, string recipientPlayerID)
	{
		Message requestMessage = MessageFactory.CreateMessage(requestType, senderPlayerID, recipientPlayerID);
		// The fallback runs for any request type and clears the invite lock every time.
		RoomConnectionManager.GetInstance().SendOrFallback(requestMessage, delegate()
		{
			_isInvitingFriend = false;
			Debug.LogError(StringDecoder.GetString(-62497526));
		});
	}

	/// <summary>
	/// Each notice carries only the local user id and goes to the other player's room.
	/// </summary>
	void NotifyInviteReceived(string recipientPlayerID)
	{
		Message msg = Message.Create(StringDecoder.GetString(-62497274), new object[0]);
		msg.Add(RoomConnectionManager.GetInstance().GetUserId());
		RoomConnectionManager.GetInstance().SendToRoom(recipientPlayerID, msg);
	}

	void NotifyAccepted(string recipientPlayerID)
	{
		Message msg = Message.Create(StringDecoder.GetString(-62497127), new object[0]);
		msg.Add(RoomConnectionManager.GetInstance().GetUserId());
		RoomConnectionManager.GetInstance().SendToRoom(recipientPlayerID, msg);
	}

	void NotifyRemoved(string recipientPlayerID)
	{
		Message msg = Message.Create(StringDecoder.GetString(-62497066), new object[0]);
		msg.Add(RoomConnectionManager.GetInstance().GetUserId());
		RoomConnectionManager.GetInstance().SendToRoom(recipientPlayerID, msg);
	}

	void OnEntriesLoaded(DatabaseObject databaseObject)
	{
		SavedEntries friendsData = new SavedEntries(databaseObject);
		OnEntriesReceived(friendsData);
	}

	static void OnEntriesLoadFailed(PlayerIOError error)
	{
		Debug.LogException(error);
	}
}
