/*
 * Relays lobby join and leave events to every registered player-list view. The presenter starts
 * hidden outside multiplayer, and each view is activated only in multiplayer. CloseAllViews closes
 * the views, marks the presenter hidden and fires onClosed once before resetting it. Listeners are
 * added when dependencies are injected and removed when the framework is destroyed.
 */
using System;
using System.Collections.Generic;
using Svelto.Context;
using Svelto.IoC;

internal sealed class LobbyPlayerListPresenter : ControllerBase, IWaitForFrameworkDestruction
{
	private List<LobbyPlayerListView> mPlayerlist = new List<LobbyPlayerListView>();

	private bool mIsHidden;

	/// <summary>
	/// Starts as an empty delegate so that CloseAllViews can call it without a null check.
	/// </summary>
	public Action onClosed = delegate
	{
	};

	public LobbyPlayerListPresenter()
	{
		// Hidden is set from the game mode at construction. After that only CloseAllViews changes
		// it.
		SetHidden(!GameSettings.IsMultiplayer());
	}

	[Inject]
	public EventBroadcaster LobbyService { private get; set; }

	private void SetHidden(bool onOff)
	{
		mIsHidden = onOff;
	}

	public bool IsHidden()
	{
		return mIsHidden;
	}

	public void OnDependenciesInjected()
	{
		LobbyService.AddCubeListener(OnPlayerJoined);
		LobbyService.AddMessageListener(OnPlayerLeft);
	}

	public void AddPlayerView(LobbyPlayerListView lobbyPlayerView)
	{
		mPlayerlist.Add(lobbyPlayerView);
		// Views added outside multiplayer are registered but kept inactive.
		lobbyPlayerView.gameObject.SetActive(GameSettings.IsMultiplayer());
	}

	public void RemovePlayerView(LobbyPlayerListView lobbyPlayerView)
	{
		mPlayerlist.Remove(lobbyPlayerView);
	}

	public void OnPlayerJoined(int slotID, string playerName, MachineContext context)
	{
		for (int i = 0; i < mPlayerlist.Count; i++)
		{
			// Each view receives every join, whichever slot it concerns.
			mPlayerlist[i].PlayerJoined(playerName, slotID);
		}
	}

	public void OnPlayerLeft(int slotID, string playerName)
	{
		for (int i = 0; i < mPlayerlist.Count; i++)
		{
			mPlayerlist[i].PlayerLeft(playerName, slotID);
		}
	}

	public void CloseAllViews()
	{
		for (int i = 0; i < mPlayerlist.Count; i++)
		{
			mPlayerlist[i].Close();
		}
		SetHidden(true);
		// Subscribers run once, then the delegate is reset, so a later close does not call them
		// again.
		onClosed();
		onClosed = delegate
		{
		};
		Print.Log(StringDecoder.GetString(-62517251));
	}

	public void OnFrameworkDestroyed()
	{
		LobbyService.RemoveCubeListener(OnPlayerJoined);
		LobbyService.RemoveMessageListener(OnPlayerLeft);
	}
}
