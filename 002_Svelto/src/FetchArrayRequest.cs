/*
 * Service request given a uint, answered with ArrayDataModel.
 */
using Svelto.ServiceLayer;

internal interface FetchArrayRequest : IServiceRequest<uint>, IAnswerOnComplete<ArrayDataModel>
{
}
