/*
 * Shows or hides the first-victory bonus view as repair state, open screens and the garage change.
 * Events that signal pending repairs or a connection action hide the view directly, while the
 * no-repairs, menu-closed and garage-cancel events re-check every condition in UpdateVisibility.
 * SetView must be called before any of these events fire, and Unsubscribe removes exactly the
 * listeners that OnDependenciesInjected adds.
 */
using Svelto.IoC;

internal sealed class FirstVictoryBonusPresenter : ControllerBase
{
    private FirstVictoryBonusView view;

    private AutoRepairModel guiEvents;

    private GuiScreenManager screens;

    private GarageController lobby;

    private ActionBroadcaster connection;

    public FirstVictoryBonusPresenter()
    {
    }

    [Inject]
    internal AutoRepairModel GuiEvents
    {
        private get
        {
            return this.guiEvents;
        }

        set
        {
            this.guiEvents = value;
        }
    }

    [Inject]
    internal GuiScreenManager Screens
    {
        private get
        {
            return this.screens;
        }

        set
        {
            this.screens = value;
        }
    }

    [Inject]
    internal GarageController Lobby
    {
        private get
        {
            return this.lobby;
        }

        set
        {
            this.lobby = value;
        }
    }

    [Inject]
    internal ActionBroadcaster Connection
    {
        private get
        {
            return this.connection;
        }

        set
        {
            this.connection = value;
        }
    }

    public void SetView(FirstVictoryBonusView view)
    {
        this.view = view;
    }

    public void OnDependenciesInjected()
    {
        this.GuiEvents.AddHasRepairsListener(this.HideView);
        this.GuiEvents.AddNoRepairsListener(this.UpdateVisibility);
        this.Screens.AddMenuClosedListener(this.UpdateVisibility);
        this.Lobby.AddCancelListener(this.UpdateVisibility);
        this.Connection.AddListener(this.HideView);
    }

    private void HideView()
    {
        this.view.Hide();
    }

    private void UpdateVisibility()
    {
        // The view is shown only when no screen or just chat is open, no parts need repair, no
        // repair is running and the lobby says the player can be rewarded; any failed condition
        // hides it.
        if((this.Screens.GetOpenScreen() == GuiScreens.None || this.Screens.GetOpenScreen() == GuiScreens.Chat) && (!this.GuiEvents.HasPartsToRepair() && !this.GuiEvents.IsRepairing() && this.Lobby.GetCanBeRewarded()))
        {
            this.view.Show();
        }
        else
        {
            this.view.Hide();
        }

        return;
    }

    /// <summary>
    /// The same method groups are passed as when adding, so each listener is matched and removed.
    /// </summary>
    public void Unsubscribe()
    {
        this.GuiEvents.RemoveHasRepairsListener(this.HideView);
        this.GuiEvents.RemoveNoRepairsListener(this.UpdateVisibility);
        this.Screens.RemoveMenuClosedListener(this.UpdateVisibility);
        this.Lobby.RemoveCancelListener(this.UpdateVisibility);
        this.Connection.RemoveListener(this.HideView);
    }
}
