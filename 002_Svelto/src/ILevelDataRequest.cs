/*
 * Service request, answered with List<LevelUpData>. Served by LoadPlayerLevelDataTask
 * (RelationRegistry).
 */
using System.Collections.Generic;
using Svelto.ServiceLayer;

internal interface ILevelDataRequest : IAnswerOnComplete<List<LevelUpData>>, IServiceRequest
{
}
