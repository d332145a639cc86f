/*
 * Service request, answered with Dictionary<CubeTypeID,CubeAssetData>. Served by
 * LoadTechTreeService (RelationRegistry).
 */
using System.Collections.Generic;
using Svelto.ServiceLayer;

internal interface CubeAssetRequest : IAnswerOnComplete<Dictionary<CubeTypeID,CubeAssetData>>, IServiceRequest
{
}
