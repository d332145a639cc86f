/*
 * Sends a win-report request and records its result in analytics. Execute stores the current order
 * from MachineCatalog before sending. The success callback then reports that stored order,
 * together with the returned value and the session's countdown state. A failure opens an error
 * window whose retry action is the behaviour's Retry.
 */
using Svelto.IoC;
using Svelto.ServiceLayer;

internal sealed class ServerCommand : ICommand
{
    private uint _currentOrder;

    private IServiceRequestFactory _requestFactory;

    private PremiumPresenter _session;

    [Inject]
    public IServiceRequestFactory RequestFactory
    {
        private get
        {
            return this._requestFactory;
        }
        set
        {
            this._requestFactory = value;
        }
    }

    [Inject]
    public PremiumPresenter Session
    {
        private get
        {
            return this._session;
        }
        set
        {
            this._session = value;
        }
    }

    public void Execute()
    {
        this._currentOrder = MachineCatalog.GetCurrentOrder();
        IWinReportable request = this.RequestFactory.Create<IWinReportable>();
        request.SetAnswer(new ServiceAnswer<uint>(delegate(uint hiscore)
        {
            Analytics.TrackSizedEventH(hiscore, this._currentOrder, this.Session.IsCountingDown());
        }, delegate(ServiceBehaviour errorData)
        {
            ErrorWindow.ShowErrorWindow(new GenericErrorData(errorData.errorTitle, errorData.errorBody, StringDecoder.GetString(-62488701), errorData.Retry));
        }));
        request.Execute();
    }
}
