/*
 * Keeps the local player's platoon state in step with other players by exchanging typed messages
 * through the room connection manager. Both SetPlayerList and SetLayout must be called before
 * RefreshLayout runs and the message, disconnect and connection-state handlers are registered. The
 * leader owns the member, invite and tier lists and pushes them with AppendPlatoonState. Other
 * players rebuild their copy in ApplyPlatoonUpdate or OnJoinedPlatoon. Tier changes lead to
 * ValidateRoom, whose result becomes the forced room that the leader then sends to members.
 * Membership, leadership and size are static and shared by every instance, while tiers and ready
 * players belong to each instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Svelto.Context;
using PlayerIOClient;
using UnityEngine;
using Svelto.IoC;
using Debug = UnityEngine.Debug;

/// <summary>
/// Multiplayer interactions from the server when active in a platoon.
/// </summary>
sealed partial class PlatoonSession : IWaitForFrameworkDestruction
{
	/// <summary>
	/// Tiers of other players, keyed by player id. The handlers that parse member lists skip the
	/// local id, and the local tier is read from CurrentRobot.
	/// </summary>
	Dictionary<string, uint> tiersById = new Dictionary<string, uint>();
	/// <summary>
	/// Listeners and ready-count messages carry only this set's count, not its ids.
	/// </summary>
	HashSet<string> readyPlayers = new HashSet<string>();

	/// <summary>
	/// Starts with an empty handler so it can be invoked without a null check. onSizeChanged has no
	/// default and is null-checked in UpdateSize.
	/// </summary>
	Action<int,int> onReadyCountChanged = new Action<int,int>((int a, int b) => { });
	Action<int,int> onSizeChanged;
	Action<Dictionary<string,uint>> onTiersChanged = new Action<Dictionary<string,uint>>((Dictionary<string,uint> a) => { });

	/// <summary>
	/// Static fields are shared by every instance. members holds the other players, which is why
	/// the member count adds one for the local player.
	/// </summary>
	static bool inPlatoon = false;
	static bool isLeader = false;
	static string leaderId = string.Empty;
	static HashSet<string> members = new HashSet<string>();
	static HashSet<string> invitedPlayers = new HashSet<string>();
	static HashSet<string> incomingInvites = new HashSet<string>();
	/// <summary>
	/// Holds the last value from UpdateSize, which compares it with the new one so that size
	/// listeners fire only on a change.
	/// </summary>
	static int cachedSize = 0;

	#region IContext actions
	/// <summary>
	/// Synchronized locks the instance while the delegate is combined, so concurrent add and remove
	/// calls cannot lose a listener.
	/// </summary>
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void AddReadyCountListener(Action<int,int> action)
	{
		onReadyCountChanged += action;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void RemoveReadyCountListener(Action<int,int> action)
	{
		onReadyCountChanged -= action;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void AddSizeListener(Action<int,int> action)
	{
		onSizeChanged += action;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void RemoveSizeListener(Action<int,int> action)
	{
		onSizeChanged -= action;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void AddTiersListener(Action<Dictionary<string,uint>> action)
	{
		onTiersChanged += action;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void RemoveTiersListener(Action<Dictionary<string,uint>> action)
	{
		onTiersChanged -= action;
	}
	#endregion

	/// <summary>
	/// Set by the IoC container. GetMaxPlatoonSize asks it whether a countdown is running.
	/// </summary>
	[Inject]
	public PremiumPresenter Rules
	{
		private get
		{
			return rules;
		}
		set
		{
			rules = value;
		}
	}

	/// <summary>
	/// Its connection-state event drives ready messages, and CancelMismatchedJoin uses it to abort
	/// a join to another room.
	/// </summary>
	[Inject]
	public RoomSessionController Connection
	{
		private get
		{
			return connection;
		}
		set
		{
			connection = value;
		}
	}

	/// <summary>
	/// Runs asynchronous room validation and is passed to FindRoom when validation fails.
	/// </summary>
	[Inject]
	public RoomJoiner Upgrades
	{
		private get
		{
			return upgrades;
		}
		set
		{
			upgrades = value;
		}
	}

	/// <summary>
	/// Supplies the local tier for outgoing messages and as the starting value of GetHighestTier.
	/// </summary>
	[Inject]
	public IRobotTier CurrentRobot
	{
		private get
		{
			return currentRobot;
		}
		set
		{
			currentRobot = value;
		}
	}

	public bool IsPlatoonActive() 
	{
		return inPlatoon;
	}

	public string GetLeader()
	{
		return leaderId;
	}

	/// <summary>
	/// Adds one for the local player, so a solo player gives 1 and two other members give 3.
	/// Invited players are not counted.
	/// </summary>
	public int GetMemberCount()
	{
		return members.Count + 1;
	}

	public static string GetLeaderName()
	{
		return leaderId;
	}

	public static int GetCachedSize()
	{
		return cachedSize;
	}

	/// <summary>
	/// Starts from the local tier and takes the maximum over tiersById. For a local tier of 2 and
	/// others at 3 and 1, it returns 3. With no other players it returns the local tier.
	/// </summary>
	public uint GetHighestTier()
	{
		uint bestTier = CurrentRobot.currentTier;
		foreach (var pair in tiersById)
		{
			var tier = pair.Value;
			if (tier > bestTier)
			{
				bestTier = tier;
			}
		}
		
		return bestTier;
	}

	/// <summary>
	/// Passes the new size and a direction of +1 or -1 from Mathf.Sign, so going from 1 to 3 passes
	/// (3, 1).
	/// </summary>
	void UpdateSize() 
	{
		int oldSize = cachedSize;
		cachedSize = GetMemberCount();

		if (oldSize != cachedSize && onSizeChanged != null)
			onSizeChanged(cachedSize, (int)Mathf.Sign(cachedSize - oldSize));
	}

	/// <summary>
	/// Either setter can come first, because TryInitialise waits until both objects are set.
	/// </summary>
	public void SetPlayerList(PlatoonPlayerList list) 
	{
		platoonPlayerList = list;
		TryInitialise();
	}

	public void SetLayout(PlatoonLayout plat)
	{
		platoonLayout = plat;
		TryInitialise();
	}

	/// <summary>
	/// The leader revalidates the room with the highest tier. A member sends its tier to the
	/// leader, whose OnTierUpdate then validates.
	/// </summary>
	public void SendTierUpdate()
	{
		if (isLeader) 
		{
			ValidateRoom();
		}
		else 
		{
			SendTierToLeader();
		}
	}

	void TryInitialise()
	{
		// RefreshLayout dereferences platoonLayout, so both objects must exist before it runs.
		if (platoonPlayerList != null && platoonLayout != null) 
		{
			RefreshLayout();
			RegisterHandlers();
		}
	}

	public void ClearLayout()
	{
		platoonLayout = null;
	}

	public PlatoonLayout GetLayout()
	{
		return platoonLayout;
	}
	
	/// <summary>
	/// Hooks room messages, player disconnects and the connection's ready-state event.
	/// </summary>
	void RegisterHandlers() 
	{
		RoomConnectionManager.GetInstance().AddMessageHandler(OnMessage);
		RoomConnectionManager.GetInstance().SubscribeRoomCallbacks(null, OnPlayerDisconnected);
		Connection.OnConnectionStateChanged += OnConnectionStateChanged;
	}

	#region IContext callbacks
	/// <summary>
	/// Removes the message and disconnect callbacks added in RegisterHandlers.
	/// </summary>
	public void OnFrameworkDestroyed()
	{
		RoomConnectionManager.GetInstance().RemoveMessageHandler(OnMessage);
		RoomConnectionManager.GetInstance().UnsubscribeRoomCallbacks(null, OnPlayerDisconnected);
	}
	#endregion
	
	/// <summary>
	/// Dispatches on the message type string. Payload fields are read by position, so their order
	/// must match what the sender added. Unknown types are ignored.
	/// </summary>
	void OnMessage(Message m)
	{
		Debug.Log(StringDecoder.GetString(-62462079) + m);
		string type = m.Type;

		if (type == StringDecoder.GetString(-62462053))
		{
			OnInviteReceived(m.GetString(0U));
		}
		else if (type == StringDecoder.GetString(-62462030))
		{
			// The sender id is read at index 2, after the accepted flag and tier that AnswerInvite
			// adds.
			bool accepted = m.GetBoolean(0U);
			uint tier = m.GetUInt(1U);
			string playerId = m.GetString(2U);
			OnInviteAnswer(playerId, accepted, tier);
		}
		else if (type == StringDecoder.GetString(-62461955))
		{
			OnJoinedPlatoon(m);
		}
		else if (type == StringDecoder.GetString(-62462378))
		{
			OnMemberLeft(m.GetString(0U));
		}
		else if (type == StringDecoder.GetString(-62462400))
		{
			OnKicked(m.GetString(0U));
		}
		else if (type == StringDecoder.GetString(-62462354))
		{
			// Index 0 holds the new leader. Index 1 holds the sender, which OnLeaderChanged
			// compares with leaderId.
			string newLeader = m.GetString(0U);
			string sender = m.GetString(1U);
			OnLeaderChanged(newLeader, sender);
		}
		else if (type == StringDecoder.GetString(-62462438))
		{
			OnLeadershipUpdate(m);
		}
		else if (type == StringDecoder.GetString(-62462462))
		{
			ApplyPlatoonUpdate(m);
		}
		else if (type == StringDecoder.GetString(-62462423))
		{
			OnRoomUpdate(m);
		}
		else if (type == StringDecoder.GetString(-62462256))
		{
			OnReadyStateMessage(m);
		}
		else if (type == StringDecoder.GetString(-62462212))
		{
			OnReadyCount(m);
		}
		else if (type == StringDecoder.GetString(-62462232))
		{
			OnTierUpdate(m);
		}
	}

	/// <summary>
	/// Only a leader, or a player outside a platoon such as one who has just sent an invite, sends
	/// state. Every recipient gets the same message, then the local layout refreshes.
	/// </summary>
	void BroadcastPlatoonUpdate(IEnumerable<string> recipients)
	{
		if (isLeader || !inPlatoon)
		{
			Message message = Message.Create(StringDecoder.GetString(-62462462));
			AppendPlatoonState(message);

			foreach (string recipient in recipients)
			{
				RoomConnectionManager.GetInstance().SendToRoom(recipient, message);
			}

			RefreshLayout();
		}
	}

	/// <summary>
	/// Reads the member count, then id and tier pairs, then the invite count and ids. The local id
	/// is skipped, so a list of 3 that includes the local player leaves 2 in members.
	/// </summary>
	void ApplyPlatoonUpdate(Message m)
	{
		uint index = 0U;
		members.Clear();
		invitedPlayers.Clear();
		tiersById.Clear();

		int membersCount = m.GetInt(index++);
		for (int i = 0; i < membersCount; ++i)
		{
			string memberId = m.GetString(index++);
			uint memberTier = m.GetUInt(index++);

			if (memberId != RoomConnectionManager.GetInstance().GetUserId())
			{
				members.Add(memberId);
				tiersById.Add(memberId, memberTier);
			}
		}

		onTiersChanged(tiersById);

		int invitedCount = m.GetInt(index++);
		for (int i = 0; i < invitedCount; ++i)
		{
			string invitedId = m.GetString(index++);

			if (invitedId != RoomConnectionManager.GetInstance().GetUserId())
			{
				invitedPlayers.Add(invitedId);
			}
		}

		RefreshLayout();
	}

	/// <summary>
	/// Member mode applies only to a non-leader inside a platoon. A player outside any platoon gets
	/// the leader layout. UpdateSize runs on every refresh, so size listeners follow layout
	/// changes.
	/// </summary>
	void RefreshLayout()
	{
		PlatoonLayout.LayoutMode mode = !isLeader && inPlatoon ? PlatoonLayout.LayoutMode.Member : PlatoonLayout.LayoutMode.Leader;
		platoonLayout.SetMode(mode);
		platoonLayout.SetLeader(leaderId);
		platoonLayout.UpdateMembers(RoomConnectionManager.GetInstance().GetUserId(), leaderId, members, invitedPlayers);
		UpdateSize();
	}

	/// <summary>
	/// Ids are the prefix plus the player name. The checks run in order: self, full platoon
	/// (members plus invites plus self, against 3 or 4), duplicate, and then an asynchronous
	/// existence check.
	/// </summary>
	public void TryInvite(string playerName)
	{
		string inviteName = StringDecoder.GetString(-62489476) + playerName;

		if (inviteName == RoomConnectionManager.GetInstance().GetUserId())
		{
			platoonLayout.ShowResult(PlatoonActionResult.CannotInviteSelf);
			return;
		}

		if (GetPlatoonSize() >= GetMaxPlatoonSize())
		{
			platoonLayout.ShowResult(PlatoonActionResult.PlatoonFull);
			return;
		}

		if (members.Contains(inviteName) || invitedPlayers.Contains(inviteName))
		{
			platoonLayout.ShowResult(PlatoonActionResult.AlreadyInvited);
			return;
		}

		RoomConnectionManager.GetInstance().CheckRoomExists(inviteName, exists =>
		{
			if (!exists)
			{
				platoonLayout.ShowResult(PlatoonActionResult.PlayerNotFound);
			}
			else
			{
				// The invite counts as pending only after delivery succeeds. A player outside a
				// platoon becomes leader at that point.
				RoomConnectionManager.GetInstance().SendToRoomWithCallbacks(inviteName, Message.Create(StringDecoder.GetString(-62462053)),
					() =>
					{
						if (!inPlatoon)
						{
							isLeader = true;
						}

						invitedPlayers.Add(inviteName);
						BroadcastPlatoonUpdate(members);
					},
					() =>
					{
						invitedPlayers.Remove(inviteName);
						platoonLayout.ShowResult(PlatoonActionResult.InviteFailed);
					});
			}
		});
	}

	void OnInviteReceived(string inviter)
	{
		// Invites are held in a set, so repeated invites from one inviter queue once.
		incomingInvites.Add(inviter);
		ShowNextInvite();
	}

	/// <summary>
	/// Accepting first leaves any current platoon or pending invites, then resets to non-member.
	/// Membership arrives later through the joined message. Declining shows the next queued invite.
	/// The answer carries the local tier, and a failed send also moves on to the next invite.
	/// </summary>
	void AnswerInvite(string inviter, bool accepted)
	{
		incomingInvites.Remove(inviter);

		if (accepted)
		{
			if (inPlatoon || invitedPlayers.Count > 0)
			{
				LeavePlatoon();
			}

			isLeader = false;
			inPlatoon = false;
			leaderId = string.Empty;
		}
		else
		{
			ShowNextInvite();
		}

		RoomConnectionManager.GetInstance().SendToRoomWithCallbacks(inviter, Message.Create(StringDecoder.GetString(-62462030), accepted, CurrentRobot.currentTier), null, ShowNextInvite);
	}

	/// <summary>
	/// Waits until a room name exists, then sends the full state followed by the ready count and
	/// ids, the order in which OnJoinedPlatoon reads them.
	/// </summary>
	void SendReadyListTo(string playerId)
	{
		RunWhenRoomKnown(roomName =>
		{
			Message message = Message.Create(StringDecoder.GetString(-62461955));
			AppendPlatoonState(message);
			message.Add(readyPlayers.Count);

			foreach (string ready in readyPlayers)
			{
				message.Add(ready);
			}

			RoomConnectionManager.GetInstance().SendToRoom(playerId, message);
		});
	}

	void ShowNextInvite()
	{
		if (incomingInvites.Count > 0)
		{
			string inviter = incomingInvites.First();
			platoonLayout.ShowInvitePrompt(StripPrefix(inviter), accepted => AnswerInvite(inviter, accepted));
		}
	}

	/// <summary>
	/// Ignored unless the id is a pending invite, which drops duplicate or stale answers. On
	/// acceptance the local player becomes leader, the newcomer is marked not ready, the room is
	/// revalidated with the new tier, and the newcomer gets full state.
	/// </summary>
	void OnInviteAnswer(string playerId, bool accepted, uint tier)
	{
		if (invitedPlayers.Contains(playerId))
		{
			invitedPlayers.Remove(playerId);

			if (accepted)
			{
				leaderId = RoomConnectionManager.GetInstance().GetUserId();
				inPlatoon = true;

				// Copied before the newcomer is added, so the broadcast reaches only the older
				// members.
				List<string> previousMembers = new List<string>(members);
				members.Add(playerId);
				tiersById.Add(playerId, tier);
				onTiersChanged(tiersById);

				SetReady(playerId, false);
				ValidateRoom();
				SendReadyListTo(playerId);
				BroadcastPlatoonUpdate(previousMembers);
			}
			else
			{
				BroadcastPlatoonUpdate(members);
			}
		}
	}

	/// <summary>
	/// Same layout as ApplyPlatoonUpdate, followed by the ready count and ids, with the leader id
	/// last.
	/// </summary>
	void OnJoinedPlatoon(Message m)
	{
		inPlatoon = true;
		uint index = 0U;
		members.Clear();
		invitedPlayers.Clear();
		tiersById.Clear();

		int membersCount = m.GetInt(index++);
		for (int i = 0; i < membersCount; ++i)
		{
			string memberId = m.GetString(index++);
			uint memberTier = m.GetUInt(index++);

			if (memberId != RoomConnectionManager.GetInstance().GetUserId())
			{
				members.Add(memberId);
				tiersById.Add(memberId, memberTier);
			}
		}

		onTiersChanged(tiersById);

		int invitedCount = m.GetInt(index++);
		for (int i = 0; i < invitedCount; ++i)
		{
			string invitedId = m.GetString(index++);

			if (invitedId != RoomConnectionManager.GetInstance().GetUserId())
			{
				invitedPlayers.Add(invitedId);
			}
		}

		readyPlayers.Clear();
		int readyCount = m.GetInt(index++);
		for (int i = 0; i < readyCount; ++i)
		{
			string readyId = m.GetString(index++);

			if (readyId != RoomConnectionManager.GetInstance().GetUserId())
			{
				readyPlayers.Add(readyId);
			}
		}

		leaderId = m.GetString(index++);
		RefreshLayout();
	}

	/// <summary>
	/// Checks the current room against the highest platoon tier. OnRoomValidated either keeps the
	/// room or searches for another.
	/// </summary>
	void ValidateRoom()
	{
		RequestRoomValidation(RoomManager.GetInstance().GetRoomName(), GetHighestTier(), OnRoomValidated);
	}

	void SendTierToLeader()
	{
		Message message = Message.Create(StringDecoder.GetString(-62462232));
		message.Add(CurrentRobot.currentTier);
		RoomConnectionManager.GetInstance().SendToRoom(leaderId, message);
	}

	/// <summary>
	/// Leader-side handler. The tier is at index 0 and the sender id is in the last field. Indexer
	/// assignment adds a new sender or overwrites an existing one.
	/// </summary>
	void OnTierUpdate(Message m)
	{
		uint tier = m.GetUInt(0U);
		string sender = m.GetString(m.Count - 1U);
		tiersById[sender] = tier;
		onTiersChanged(tiersById);
		ValidateRoom();
	}

	void RequestRoomValidation(string roomName, uint tier, Action<bool> result)
	{
		Upgrades.ValidateRoomAsync(roomName, tier, result);
	}

#region Leave Platoon

	/// <summary>
	/// A leader hands over through DisbandAsLeader, while a member tells the leader and clears its
	/// local lists. Both then clear the leader id, refresh, report zero ready against a size of 1,
	/// and clear the forced room.
	/// </summary>
	public void LeavePlatoon()
	{
		inPlatoon = false;

		if (isLeader)
		{
			DisbandAsLeader();
			isLeader = false;
		}
		else
		{
			// With an empty leader id, an exception is logged and no message is sent, but local
			// state is still cleared.
			if (string.IsNullOrEmpty(leaderId))
			{
				Debug.LogException(new Exception(StringDecoder.GetString(-62462309)));
			}
			else
			{
				RoomConnectionManager.GetInstance().SendToRoom(leaderId, Message.Create(StringDecoder.GetString(-62462378)));
			}

			members.Clear();
			invitedPlayers.Clear();
			readyPlayers.Clear();
			tiersById.Clear();
			onTiersChanged(tiersById);
		}

		leaderId = string.Empty;
		RefreshLayout();
		onReadyCountChanged(0, GetMemberCount());
		SetForcedRoom(string.Empty);
	}

	void OnMemberLeft(string playerId)
	{
		RemoveMember(playerId);
	}

	public void KickMember(string playerName)
	{
		// Builds the id with the same prefix as TryInvite, tells the player, then removes them
		// locally.
		string playerId = StringDecoder.GetString(-62489476) + playerName;
		RoomConnectionManager.GetInstance().SendToRoom(playerId, Message.Create(StringDecoder.GetString(-62462400)));
		RemoveMember(playerId);
	}

	/// <summary>
	/// Removing the last member resets the platoon. Otherwise the room is revalidated, since the
	/// highest tier may drop. In both cases the remaining members get the new state and ready
	/// listeners get new counts.
	/// </summary>
	void RemoveMember(string playerId)
	{
		members.Remove(playerId);
		invitedPlayers.Remove(playerId);
		readyPlayers.Remove(playerId);
		tiersById.Remove(playerId);
		onTiersChanged(tiersById);

		if (members.Count == 0)
		{
			ResetPlatoon();
		}
		else
		{
			ValidateRoom();
		}

		BroadcastPlatoonUpdate(members);
		onReadyCountChanged(readyPlayers.Count, GetMemberCount());
	}

	void OnKicked(string sender)
	{
		// ResetPlatoon runs first, so the forced room is cleared while isLeader is already false
		// and nothing is sent to members.
		ResetPlatoon();
		incomingInvites.Remove(sender);
		members.Clear();
		invitedPlayers.Clear();
		readyPlayers.Clear();
		tiersById.Clear();
		onReadyCountChanged(0, GetMemberCount());
		RefreshLayout();
	}

#endregion

	/// <summary>
	/// Sends the forced room id, then a count of members with a known tier plus one for the leader,
	/// then those pairs and the leader's own id and tier. With two members of which one has a tier,
	/// the count is 2.
	/// </summary>
	void SendRoomToMembers()
	{
		Message message = Message.Create(StringDecoder.GetString(-62462423), RoomJoiner.forcedRoomId);
		int tiered = 1;
		foreach (string member in members)
		{
			if (tiersById.ContainsKey(member))
			{
				tiered++;
			}
		}
		message.Add(tiered);

		foreach (string member in members)
		{
			if (tiersById.ContainsKey(member))
			{
				message.Add(member);
				message.Add(tiersById[member]);
			}
		}

		message.Add(RoomConnectionManager.GetInstance().GetUserId());
		message.Add(CurrentRobot.currentTier);

		foreach (string member in members)
		{
			RoomConnectionManager.GetInstance().SendToRoom(member, message);
		}
	}

	/// <summary>
	/// Reads the room name, then id and tier pairs, skipping the local id and overwriting the
	/// others. Applying the room may cancel a join in progress.
	/// </summary>
	void OnRoomUpdate(Message m)
	{
		uint index = 0U;
		string roomName = m.GetString(index++);

		int count = m.GetInt(index++);
		for (int i = 0; i < count; ++i)
		{
			string memberId = m.GetString(index++);
			uint memberTier = m.GetUInt(index++);

			if (memberId != RoomConnectionManager.GetInstance().GetUserId())
			{
				tiersById[memberId] = memberTier;
			}
		}

		onTiersChanged(tiersById);
		SetForcedRoom(roomName);
	}

	/// <summary>
	/// Ignored outside a platoon. A member reports its ready state to the leader, and the leader
	/// records its own state directly.
	/// </summary>
	void OnConnectionStateChanged(bool ready)
	{
		if (inPlatoon)
		{
			if (!isLeader)
			{
				RoomConnectionManager.GetInstance().SendToRoom(leaderId, Message.Create(StringDecoder.GetString(-62462256), ready));
			}
			else
			{
				SetReady(leaderId, ready);
			}
		}
	}

	void OnReadyStateMessage(Message m)
	{
		bool ready = m.GetBoolean(0U);
		string playerId = m.GetString(1U);
		SetReady(playerId, ready);
	}

	/// <summary>
	/// Set semantics make repeated calls with the same value harmless. The new count goes to every
	/// member and is applied locally through OnReadyCount.
	/// </summary>
	void SetReady(string playerId, bool ready)
	{
		if (ready)
		{
			readyPlayers.Add(playerId);
		}
		else
		{
			readyPlayers.Remove(playerId);
		}

		Message message = Message.Create(StringDecoder.GetString(-62462212), readyPlayers.Count);

		foreach (string member in members)
		{
			RoomConnectionManager.GetInstance().SendToRoom(member, message);
		}

		OnReadyCount(message);
	}

	/// <summary>
	/// Listeners receive the ready count and the member total including self, for example (1, 3).
	/// </summary>
	void OnReadyCount(Message m)
	{
		int readyCount = m.GetInt(0U);
		onReadyCountChanged(readyCount, GetMemberCount());
	}

	/// <summary>
	/// Kicks every pending invitee, then names the first member as the new leader to all members,
	/// including that member. With no members, no handover is sent.
	/// </summary>
	void DisbandAsLeader()
	{
		string newLeader = GetFirstMember();
		Message kick = Message.Create(StringDecoder.GetString(-62462400));

		foreach (string invited in invitedPlayers)
		{
			RoomConnectionManager.GetInstance().SendToRoom(invited, kick);
		}

		if (!string.IsNullOrEmpty(newLeader))
		{
			Message handOver = Message.Create(StringDecoder.GetString(-62462354));
			handOver.Add(newLeader);

			foreach (string member in members)
			{
				RoomConnectionManager.GetInstance().SendToRoom(member, handOver);
			}
		}

		invitedPlayers.Clear();
		members.Clear();
		tiersById.Clear();
		onTiersChanged(tiersById);
	}

	/// <summary>
	/// Accepted only from the current leader. The old leader is dropped. If anyone else remains,
	/// the local player takes over when named, otherwise the platoon is reset.
	/// </summary>
	void OnLeaderChanged(string newLeader, string sender)
	{
		if (sender == leaderId)
		{
			members.Remove(sender);
			tiersById.Remove(sender);
			onTiersChanged(tiersById);

			if (GetPlatoonSize() > 1)
			{
				leaderId = newLeader;

				if (leaderId == RoomConnectionManager.GetInstance().GetUserId())
				{
					isLeader = true;
					TakeLeadership();
					ValidateRoom();
				}
				else
				{
					// ResetPlatoon clears leaderId and inPlatoon, so both are set again after it.
					ResetPlatoon();
					inPlatoon = true;
					leaderId = newLeader;
				}
			}
			else
			{
				ResetPlatoon();
			}

			RefreshLayout();
		}
	}

	/// <summary>
	/// The new leader's id is the last field. The rest parses like a platoon update.
	/// </summary>
	void OnLeadershipUpdate(Message m)
	{
		leaderId = m.GetString(m.Count - 1U);
		ApplyPlatoonUpdate(m);
	}

	/// <summary>
	/// As the new leader, re-sends invites to pending invitees and full state to members. A failed
	/// send drops that player and rebroadcasts.
	/// </summary>
	void TakeLeadership()
	{
		foreach (string invited in invitedPlayers)
		{
			// Copied to a local so that each callback captures its own id.
			string invitedId = invited;
			RoomConnectionManager.GetInstance().SendToRoomWithCallbacks(invitedId, Message.Create(StringDecoder.GetString(-62462053)), null, () =>
			{
				invitedPlayers.Remove(invitedId);
				BroadcastPlatoonUpdate(members);
			});
		}

		Message message = Message.Create(StringDecoder.GetString(-62462438));
		AppendPlatoonState(message);

		foreach (string member in members)
		{
			string memberId = member;
			RoomConnectionManager.GetInstance().SendToRoomWithCallbacks(memberId, message, null, () =>
			{
				members.Remove(memberId);
				tiersById.Remove(memberId);
				BroadcastPlatoonUpdate(members);
				onTiersChanged(tiersById);
			});
		}
	}

	/// <summary>
	/// Returns true when the local id compares no greater than every member id, so the remaining
	/// players agree on the lowest id. With no members it returns true.
	/// </summary>
	bool ShouldBecomeLeader()
	{
		foreach (string member in members)
		{
			if (string.Compare(RoomConnectionManager.GetInstance().GetUserId(), member) > 0)
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Writes the member count plus one, then member id and tier pairs, the local id and tier, and
	/// then the invite count and ids. Every member needs a tiersById entry, or the indexer throws.
	/// </summary>
	void AppendPlatoonState(Message message)
	{
		message.Add(members.Count + 1);

		foreach (string member in members)
		{
			message.Add(member);
			message.Add(tiersById[member]);
		}

		message.Add(RoomConnectionManager.GetInstance().GetUserId());
		message.Add(CurrentRobot.currentTier);
		message.Add(invitedPlayers.Count);

		foreach (string invited in invitedPlayers)
		{
			message.Add(invited);
		}
	}

	string GetFirstMember()
	{
		if (members.Count > 0)
		{
			return members.First();
		}

		return string.Empty;
	}

	/// <summary>
	/// Uses a case-insensitive comparison, unlike the == checks elsewhere.
	/// </summary>
	public static bool IsLocalPlayer(string playerId)
	{
		return string.Compare(playerId, RoomConnectionManager.GetInstance().GetUserId(), true) == 0;
	}

	public bool IsLeaderLocal()
	{
		return IsLocalPlayer(leaderId);
	}

	/// <summary>
	/// A coroutine polls once per frame until the room name is non-empty, then calls back with it.
	/// </summary>
	void RunWhenRoomKnown(Action<string> callback)
	{
		TaskRunner.Instance.Run(WaitForRoomName(callback));
	}

	IEnumerator WaitForRoomName(Action<string> callback)
	{
		while (string.IsNullOrEmpty(RoomManager.GetInstance().GetRoomName()))
		{
			yield return null;
		}

		callback(RoomManager.GetInstance().GetRoomName());
	}

	/// <summary>
	/// Stores the room for RoomJoiner and aborts a join to any other room. A leader also sends the
	/// room to members. An empty name clears it.
	/// </summary>
	void SetForcedRoom(string roomName)
	{
		RoomJoiner.forcedRoomId = roomName;
		CancelMismatchedJoin();

		if (isLeader)
		{
			SendRoomToMembers();
		}
	}

	void CancelMismatchedJoin()
	{
		// Cancels only when the current room differs and a login is both connected and still
		// joining.
		if (RoomManager.GetInstance().GetRoomName() != RoomJoiner.forcedRoomId && Connection.IsConnected() && Connection.IsJoining())
		{
			Connection.CancelLogin();
		}
	}

	/// <summary>
	/// Drops the player from every list, and the platoon resets once no members or invites remain.
	/// If the leader left, the lowest id takes over. Otherwise the remaining members get the
	/// update.
	/// </summary>
	void OnPlayerDisconnected(string playerId)
	{
		members.Remove(playerId);
		incomingInvites.Remove(playerId);
		invitedPlayers.Remove(playerId);
		tiersById.Remove(playerId);
		onTiersChanged(tiersById);

		if (members.Count + invitedPlayers.Count <= 0)
		{
			ResetPlatoon();
		}

		if (playerId == leaderId)
		{
			if (ShouldBecomeLeader())
			{
				leaderId = RoomConnectionManager.GetInstance().GetUserId();
				isLeader = true;
				TakeLeadership();
				RefreshLayout();
			}
		}
		else
		{
			BroadcastPlatoonUpdate(members);
		}
	}

	void ResetPlatoon() 
	{
		inPlatoon = false;
		isLeader = false;
		leaderId = string.Empty;
		// Runs after isLeader is cleared, so no room message goes out.
		SetForcedRoom(string.Empty);
	}

	/// <summary>
	/// Removes the id prefix for display. Ids without the prefix are returned unchanged.
	/// </summary>
	internal static string StripPrefix(string playerId)
	{
		string prefix = StringDecoder.GetString(-62489476);

		if (playerId.StartsWith(prefix))
		{
			return playerId.Substring(prefix.Length);
		}

		return playerId;
	}

	/// <summary>
	/// Includes pending invites, so two members and one invite give 4.
	/// </summary>
	int GetPlatoonSize()
	{
		return members.Count + invitedPlayers.Count + 1;
	}

	int GetMaxPlatoonSize()
	{
		// The cap is 3 normally and 4 while Rules reports a countdown.
		return !Rules.IsCountingDown() ? 3 : 4;
	}

	/// <summary>
	/// A valid room becomes the forced room. Otherwise a room for the highest tier is searched for
	/// and passed to SetForcedRoom.
	/// </summary>
	void OnRoomValidated(bool valid)
	{
		Print.Log(StringDecoder.GetString(-62462297) + valid);

		if (valid)
		{
			SetForcedRoom(RoomManager.GetInstance().GetRoomName());
		}
		else
		{
			RoomManager.GetInstance().FindRoom(Upgrades, GetHighestTier(), SetForcedRoom);
		}
	}
	
	PlatoonLayout platoonLayout;
	PlatoonPlayerList platoonPlayerList;
	PremiumPresenter rules;
	RoomSessionController connection;
	RoomJoiner upgrades;
	IRobotTier currentRobot;
}
