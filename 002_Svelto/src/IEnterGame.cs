/*
 * Service request given a StateFlags, answered with bool. Served by RecordEnterGameService
 * (RelationRegistry).
 */
using Svelto.ServiceLayer;

internal interface IEnterGame : IServiceRequest<StateFlags>, IAnswerOnComplete<bool>
{
}
