/*
 * Plays an audio cue when the game state service reports a platoon connection change. It
 * subscribes once injection is done, unsubscribes when the framework is destroyed, and posts a
 * connect or disconnect sound event.
 */
using Fabric;

using Svelto.Context;
using Svelto.IoC;

using UnityEngine;

internal sealed class AudioStateBridge: ControllerBase, IWaitForFrameworkDestruction
{
	[Inject]
	internal GameStateService GameState
	{
		private get
		{
			return _gameState;
		}

		set
		{
			_gameState = value;
		}
	}

	/// <summary>
	/// Runs after injection has set GameState, which the subscription needs.
	/// </summary>
	public void OnDependenciesInjected()
	{
		GameState.AddConnectionChange(OnPlatoonConnectionChanged);
	}

	public void OnFrameworkDestroyed()
	{
		GameState.RemoveConnectionChange(OnPlatoonConnectionChanged);
	}

	void OnPlatoonConnectionChanged(bool isConnected)
	{
		// A sound plays only if the service reports a connection at callback time. The argument
		// still picks which event is posted.
		if (GameState.IsConnected())
		{
			TriggerConnection(isConnected);
		}
	}

	void TriggerConnection(bool isConnected)
	{
		if (isConnected)
		{
			EventManager.Instance.PostEvent(ON_CONNECTION_EVENT_NAME, EventAction.PlaySound, null, null);
		}
		else
		{
			EventManager.Instance.PostEvent(ON_DISCONNECTION_EVENT_NAME, EventAction.PlaySound, null, null);
		}
	}
	
	GameStateService _gameState;
	string ON_CONNECTION_EVENT_NAME = StringDecoder.GetString(-62467463);
	string ON_DISCONNECTION_EVENT_NAME = StringDecoder.GetString(-62467575);
}
