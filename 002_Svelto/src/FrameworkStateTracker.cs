/// <summary>
/// Combines the party's ready counts with the room connection flag into one FrameworkState and
/// raises StateChanged only when that state changes. Listeners are attached in
/// OnFrameworkInitialized and detached in OnFrameworkDestroyed. The tracker starts out solo, so the
/// state stays None until the counts arrive.
/// </summary>
internal sealed class FrameworkStateTracker : Svelto.Context.IWaitForFrameworkDestruction, Svelto.Context.IWaitForFrameworkInitialization
{
	public FrameworkStateTracker()
	{
		this.StateChanged = delegate(FrameworkState state)
		{
		};
		this.isSolo = true;
	}

	public void OnFrameworkInitialized()
	{
		this.PlayerCounter.AddReadyCountListener(new System.Action<int, int>(this.OnReadyCountChanged));
		this.ConnectionEvents.OnConnectionStateChanged += new System.Action<bool>(this.OnConnectionChanged);
	}

	public void OnFrameworkDestroyed()
	{
		// A new delegate for the same method and instance compares equal, so this removes the one
		// added at initialisation.
		this.PlayerCounter.RemoveReadyCountListener(new System.Action<int, int>(this.OnReadyCountChanged));
		this.ConnectionEvents.OnConnectionStateChanged -= new System.Action<bool>(this.OnConnectionChanged);
	}

	private void OnReadyCountChanged(int readyCount, int memberCount)
	{
		this.isSolo = (memberCount == 1);
		this.anyReady = (readyCount > 0);
		this.allReady = (readyCount == memberCount);
		this.UpdateState();
	}

	private void OnConnectionChanged(bool connected)
	{
		this.isConnected = connected;
		this.UpdateState();
	}

	private void UpdateState()
	{
		// Solo gives None. Disconnected gives WaitingForConnection if anyone is ready, else None.
		// Connected gives AllReady or WaitingForPlayers; for example, two members with one ready
		// gives WaitingForPlayers.
		FrameworkState state = FrameworkState.None;
		if (this.isSolo)
		{
			state = FrameworkState.None;
		}
		else if (!this.isConnected)
		{
			if (this.anyReady)
			{
				state = FrameworkState.WaitingForConnection;
			}
		}
		else if (this.allReady)
		{
			state = FrameworkState.AllReady;
		}
		else
		{
			state = FrameworkState.WaitingForPlayers;
		}
		if (this.currentState != state)
		{
			this.StateChanged(state);
			this.currentState = state;
		}
	}

	public System.Action<FrameworkState> StateChanged;
	private bool isSolo;
	private bool isConnected;
	private bool anyReady;
	private bool allReady;
	private FrameworkState currentState;

	[Svelto.IoC.Inject]
	public RoomSessionController ConnectionEvents { private get; set; }

	[Svelto.IoC.Inject]
	public PlatoonSession PlayerCounter { private get; set; }
}
