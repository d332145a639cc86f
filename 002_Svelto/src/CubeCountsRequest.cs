/*
 * Service request, answered with Dictionary<uint, uint>. Served by LoadInventoryService
 * (RelationRegistry).
 */
using System.Collections.Generic;
using Svelto.ServiceLayer;

internal interface CubeCountsRequest : IAnswerOnComplete<Dictionary<uint, uint>>, IServiceRequest
{
}
