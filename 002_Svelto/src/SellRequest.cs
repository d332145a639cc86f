/*
 * Service request given a Dictionary<uint, uint>, answered with IdMapData.
 */
using System.Collections.Generic;
using Svelto.ServiceLayer;

internal interface SellRequest : IServiceRequest<Dictionary<uint, uint>>, IAnswerOnComplete<IdMapData>
{
}
