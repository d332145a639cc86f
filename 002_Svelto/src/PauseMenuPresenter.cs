/*
 * Presents a modal pause screen for the screen manager. Showing it opens the widget, sets the
 * paused flag on the injected listener and notifies registered callbacks; hiding reverses the
 * first two steps without notifying anyone. Button clicks drive a two-step quit: the quit button
 * opens a confirmation dialog, Confirm quits through the injected quitter, and Cancel closes the
 * dialog, each playing a select sound.
 */
using System;
using System.Runtime.CompilerServices;
using Fabric;
using Framework.ES;
using Svelto.IoC;
using UnityEngine;

internal sealed class PauseMenuPresenter : ScreenBase, IComponent, IPauseMenuController
{
	private PauseMenuWidget pauseMenuWidget;
	/// <summary>
	/// Starts as an empty delegate so ShowScreen can invoke it when no observer is registered.
	/// </summary>
	private Action _pausedControllerStateWillChange = () => { };
	private ApplicationQuitter _navigationService;
	private ListenerBase _menuVisibility;
	private GuiScreenManager _sceneRegistry;
	/// <summary>
	/// Synchronized locks on this instance, so concurrent adds and removes cannot lose each other's
	/// combined delegate.
	/// </summary>
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void AddShowCallback(Action observer)
	{
		this._pausedControllerStateWillChange = (Action)Delegate.Combine(this._pausedControllerStateWillChange, observer);
	}
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void RemoveShowCallback(Action observer)
	{
		this._pausedControllerStateWillChange = (Action)Delegate.Remove(this._pausedControllerStateWillChange, observer);
	}
	/// <summary>
	/// Getters are private, so these dependencies are only set from outside, by injection.
	/// </summary>
	[Inject]
	public ApplicationQuitter NavigationService
	{
		private get
		{
			return this._navigationService;
		}
		set
		{
			this._navigationService = value;
		}
	}
	[Inject]
	public ListenerBase MenuVisibility
	{
		private get
		{
			return this._menuVisibility;
		}
		set
		{
			this._menuVisibility = value;
		}
	}
	[Inject]
	public GuiScreenManager SceneRegistry
	{
		private get
		{
			return this._sceneRegistry;
		}
		set
		{
			this._sceneRegistry = value;
		}
	}
	public GuiScreens GetScreen()
	{
		return GuiScreens.PauseMenu;
	}
	public TopBarStyle GetTopBarStyle()
	{
		return TopBarStyle.OffScreen;
	}
	public ShortCutMode GetShortCutMode()
	{
		return ShortCutMode.OnlyEsc;
	}
	public bool IsModal()
	{
		return true;
	}
	public PauseMenuWidget pauseMenu
	{
		set
		{
			this.pauseMenuWidget = value;
		}
	}
	/// <summary>
	/// Callbacks run after the paused flag is set, so observers already see the paused state.
	/// </summary>
	public ScreenResult ShowScreen()
	{
		this.pauseMenuWidget.Show(MenuType.Mothership);
		this.MenuVisibility.SetPaused(true);
		this._pausedControllerStateWillChange();
		return ScreenResult.Opened;
	}
	public bool HideScreen()
	{
		this.pauseMenuWidget.Hide();
		this.MenuVisibility.SetPaused(false);
		return true;
	}
	public bool IsScreenActive()
	{
		return this.pauseMenuWidget.IsActive();
	}
	public void RequestQuit()
	{
		EventManager.Instance.PostEvent(AudioFabricEvent.Name(AudioFabricGameEvents.UIButtonSelect));
		this.pauseMenuWidget.ShowConfirmQuitDialog(true);
	}
	public void QuitGame()
	{
		EventManager.Instance.PostEvent(AudioFabricEvent.Name(AudioFabricGameEvents.UIButtonSelect));
		this.NavigationService.Quit();
	}
	public void CancelQuit()
	{
		EventManager.Instance.PostEvent(AudioFabricEvent.Name(AudioFabricGameEvents.UIButtonSelect));
		this.pauseMenuWidget.ShowConfirmQuitDialog(false);
	}
	/// <summary>
	/// These are separate checks, but each button type matches at most one branch.
	/// </summary>
	public void Clicked(ButtonType buttonType)
	{
		if (buttonType == ButtonType.QuitGame)
		{
			this.RequestQuit();
		}
		if (buttonType == ButtonType.Confirm)
		{
			this.QuitGame();
		}
		if (buttonType == ButtonType.Cancel)
		{
			this.CancelQuit();
		}
	}
}
