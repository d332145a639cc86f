/// <summary>
/// Sends two boolean flags to the service layer as an IEnterGame request built from StateFlags, and
/// shows the standard error window if the request fails.
/// </summary>
internal sealed class SettingsSubmitter
{
	private Svelto.ServiceLayer.IServiceRequestFactory serviceRequestFactory;

	public SettingsSubmitter()
	{
	}

	[Svelto.IoC.Inject]
	public Svelto.ServiceLayer.IServiceRequestFactory RequestFactory
	{
		private get
		{
			return this.serviceRequestFactory;
		}
		set
		{
			this.serviceRequestFactory = value;
		}
	}

	public void SubmitSettings(bool first, bool second)
	{
		IEnterGame serviceRequest = this.RequestFactory.Create<IEnterGame, StateFlags>(new StateFlags(first, second));
		// The success result is discarded, so only failures reach the player.
		serviceRequest.SetAnswer(new Svelto.ServiceLayer.ServiceAnswer<bool>((bool _) => {}, this.OnSubmitFailed));
		serviceRequest.Execute();
	}

	private void OnSubmitFailed(Svelto.ServiceLayer.ServiceBehaviour behaviour)
	{
		ErrorWindow.ShowStandardErrorWindow(behaviour);
	}
}
