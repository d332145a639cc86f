/*
 * Service request given a int, answered with ItemBatch.
 */
using Svelto.ServiceLayer;

internal interface LevelRequest : IServiceRequest<int>, IAnswerOnComplete<ItemBatch>
{
}
