/*
 * Service request given a DataExchangePayload.
 */
using Svelto.ServiceLayer;

internal interface IDataExchangeRequest : IServiceRequest<DataExchangePayload>
{
}
