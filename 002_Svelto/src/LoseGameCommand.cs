/*
 * Sends a lose-game request, built by the injected factory, that carries the loss type given at
 * construction. Success does nothing. Failure shows an error window with the service's title and
 * body and the failure's retry action.
 */
using Svelto.IoC;
using Svelto.ServiceLayer;

internal sealed class LoseGameCommand : ICommand
{
	private LoseType type;

	[Inject]
	public IServiceRequestFactory RequestFactory
	{
		private get;
		set;
	}

	[Inject]
	public PremiumPresenter LoseService
	{
		private get;
		set;
	}

	public LoseGameCommand(LoseType type)
	{
		this.type = type;
	}

	public void Execute()
	{
		ServiceRequest loseGameService = RequestFactory.Create<ServiceRequest, LoseGameData>(new LoseGameData(type));
		loseGameService.SetAnswer(new ServiceAnswer(OnLoseGameSuccessful, OnLoseGameFailed));
		loseGameService.Execute();
	}

	private void OnLoseGameSuccessful()
	{
	}

	private void OnLoseGameFailed(ServiceBehaviour behaviour)
	{
		ErrorWindow.ShowErrorWindow(new GenericErrorData(behaviour.errorTitle, behaviour.errorBody, StringDecoder.GetString(-62488701), behaviour.Retry));
	}
}
