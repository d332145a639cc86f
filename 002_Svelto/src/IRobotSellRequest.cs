/*
 * Service request given a uint, answered with uint.
 */
using Svelto.ServiceLayer;

internal interface IRobotSellRequest : IServiceRequest<uint>, IAnswerOnComplete<uint>
{
}
