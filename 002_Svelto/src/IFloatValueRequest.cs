/*
 * Service request given a float, answered with a bool.
 */
using Svelto.ServiceLayer;

internal interface IFloatValueRequest : IServiceRequest<float>, IAnswerOnComplete<bool>
{
}
