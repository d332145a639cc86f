/*
 * Kicks a player as AFK when no update arrives for longer than the configured time. The
 * collaborators come in through the internal setters, which must all be called before the first
 * Update. Update grows _timeout only while the timeout checker reports HasMachine (a robot in
 * play) for the stored player id, and NotifyUpdateRecieved sets it back to zero. Crossing the
 * limit builds and runs a ClientKickCommand from the CommandFactory.
 */
using UnityEngine;

public sealed class DisconnectClientOnTimeoutServerUnity : MonoBehaviour, IDisconnectClientOnTimeOut
{
	/// <summary>
	/// Seconds since the last NotifyUpdateRecieved; it neither grows nor resets while the player is
	/// not being followed.
	/// </summary>
	float _timeout;

	CombatBalance _disconnectConfig;
	IdPool _networkWorld;
	int _localId;

	CommandFactory _assignIDsCommand;

	ChunkRepository _timeoutChecker;

	// ----------------------------------------------- Dependencies

	internal void SetTimeoutConfig(CombatBalance config)
	{
		_disconnectConfig = config;
	}

	CombatBalance GetTimeoutConfig()
	{
		return _disconnectConfig;
	}

	internal void SetConnections(IdPool connections)
	{
		_networkWorld = connections;
	}

	IdPool GetConnections()
	{
		return _networkWorld;
	}

	internal void SetPlayerId(int playerId)
	{
		_localId = playerId;
	}

	int GetPlayerId()
	{
		return _localId;
	}

	internal void SetContainer(CommandFactory container)
	{
		_assignIDsCommand = container;
	}

	CommandFactory GetContainer()
	{
		return _assignIDsCommand;
	}

	internal void SetTimeoutChecker(ChunkRepository timeoutChecker)
	{
		_timeoutChecker = timeoutChecker;
	}

	ChunkRepository GetTimeoutChecker()
	{
		return _timeoutChecker;
	}

	// ==================================================================
	// Methods
	// ------------------------------------------------- Public or Internal

	public void NotifyUpdateRecieved()
	{
		_timeout = 0;
	}

	// ==================================================================
	// Unity Methods
	// ------------------------------------------------- Update

	public void Update()
	{
		if (GetTimeoutChecker().HasMachine(GetPlayerId()))
		{
			_timeout += Time.deltaTime;

			// The limit is CombatBalance.ReloadTime: with a value of 60, about 60 seconds of
			// frames without a notify trigger the kick. Resetting the timer first keeps the kick
			// from firing again on the next frame.
			if (_timeout > GetTimeoutConfig().ReloadTime)
			{
				Print.Log("You have been AFK for " + GetTimeoutConfig().ReloadTime + " seconds!");
				_timeout = 0;
				OnTimeout(GetPlayerId(), ServiceCodes.HAX_AFK);
			}
		}
	}

	// ==================================================================
	// Helpers
	// ------------------------------------------------- On Timeout

	void OnTimeout(int playerId, ServiceCodes halt)
	{
		// Each timeout creates a fresh command and hands it the player id and reason before
		// running it.
		ClientKickCommand disconnectCommand = GetContainer().Create<ClientKickCommand>();
		disconnectCommand.Chain<DisconnectClientWithWarningDependnecy>(new DisconnectClientWithWarningDependnecy(playerId, halt));
		disconnectCommand.Execute();
	}

}
