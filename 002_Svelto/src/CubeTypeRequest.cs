/*
 * Service request, answered with Dictionary<CubeTypeID, CubeData>. Served by CubeListLoadTask
 * (RelationRegistry).
 */
using System.Collections.Generic;
using Svelto.ServiceLayer;

internal interface CubeTypeRequest : IAnswerOnComplete<Dictionary<CubeTypeID, CubeData>>, IServiceRequest
{
}
