/*
 * Service request given a string[], answered with Dictionary<string, Dictionary<uint, uint>>.
 * Served by LoadExpectedPlayersDamagedCubesRequest (RelationRegistry).
 */
using System.Collections.Generic;
using Svelto.ServiceLayer;

internal interface IDamagedCubesRequest : IServiceRequest<string[]>, IAnswerOnComplete<Dictionary<string, Dictionary<uint, uint>>>
{
}
