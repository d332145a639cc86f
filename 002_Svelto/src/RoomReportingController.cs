/// <summary>
/// Sends a room report through the service layer when the room's start or reset events fire while
/// reporting is enabled, and holds up world switching while that report is in flight. ReportRoom
/// raises mBonusScreenActive and either answer of the request lowers it; WaitForReport, registered
/// with the world-switching service, keeps yielding until then. SetEnabled decides whether the
/// handlers do anything at all.
/// </summary>
internal sealed class RoomReportingController : ControllerBase
{
	private bool mLevelOver;

	private bool mBonusScreenActive;

	private uint mLevelID;

	private ChunkRepository killCameraService;

	private KeyedEventHub mLevelRules;

	private Svelto.ServiceLayer.IServiceRequestFactory subServices;

	private IDispatchWorldSwitching worldSwitchingService;

	private PremiumPresenter matchMakingService;

	public RoomReportingController()
	{
	}

	[Svelto.IoC.Inject]
	public ChunkRepository PlayerStore
	{
		private get
		{
			return this.killCameraService;
		}
		set
		{
			this.killCameraService = value;
		}
	}

	[Svelto.IoC.Inject]
	public KeyedEventHub RoomEvents
	{
		private get
		{
			return this.mLevelRules;
		}
		set
		{
			this.mLevelRules = value;
		}
	}

	[Svelto.IoC.Inject]
	public Svelto.ServiceLayer.IServiceRequestFactory ServiceRequests
	{
		private get
		{
			return this.subServices;
		}
		set
		{
			this.subServices = value;
		}
	}

	[Svelto.IoC.Inject]
	public IDispatchWorldSwitching WorldSwitching
	{
		private get
		{
			return this.worldSwitchingService;
		}
		set
		{
			this.worldSwitchingService = value;
		}
	}

	[Svelto.IoC.Inject]
	public PremiumPresenter Settings
	{
		private get
		{
			return this.matchMakingService;
		}
		set
		{
			this.matchMakingService = value;
		}
	}

	public void OnDependenciesInjected()
	{
		// The enumerator is created here, but its loop only runs when the switching service
		// iterates it, so it reads the flag at switch time.
		this.WorldSwitching.OnWorldIsSwitching.Add(this.WaitForReport());
		this.mLevelID = MachineCatalog.GetCurrentOrder();
	}

	public void SetEnabled(bool value)
	{
		this.mLevelOver = value;
	}

	public void SubscribeRoomEvents(int winner)
	{
		// Without a RoomEvents hub, no handlers are registered and room events trigger no reports.
		if (this.RoomEvents != null)
		{
			this.RoomEvents.AddResetHandler(winner, new KeyedEventHub.ResetHandler(this.ReportRoom));
			this.RoomEvents.AddStartHandler(winner, new KeyedEventHub.StartHandler(this.ReportRoom));
		}
	}

	private System.Collections.IEnumerator WaitForReport()
	{
		while (this.mBonusScreenActive)
		{
			yield return null;
		}
	}

	private void ReportRoom()
	{
		if (this.mLevelOver)
		{
			// The flag is raised before the request is created, so a world switch that starts
			// meanwhile waits for the answer.
			this.mBonusScreenActive = true;
			ReportRoomRequest service = this.ServiceRequests.Create<ReportRoomRequest>();
			service.SetAnswer(new Svelto.ServiceLayer.ServiceAnswer(delegate()
			{
				this.mBonusScreenActive = false;
			}, this.OnReportFailed));
			service.Execute();
		}
	}

	private void OnReportFailed(Svelto.ServiceLayer.ServiceBehaviour behaviour)
	{
		this.mBonusScreenActive = false;
		ErrorWindow.ShowStandardErrorWindow(behaviour);
	}
}
