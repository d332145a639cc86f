/*
 * The offline data exchange: with no server there is nobody to exchange with, so it sends
 * nothing.
 */
internal sealed class DataExchangeRequest : IDataExchangeRequest
{
    DataExchangePayload _payload;

    public void Inject(DataExchangePayload payload)
    {
        _payload = payload;
    }

    public void Execute()
    {
    }
}
