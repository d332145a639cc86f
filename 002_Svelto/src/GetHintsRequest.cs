/*
 * Service request, answered with List<byte>. Served by LocalFileReadRequest (RelationRegistry).
 */
using System.Collections.Generic;
using Svelto.ServiceLayer;

internal interface GetHintsRequest : IAnswerOnComplete<List<byte>>, IServiceRequest
{
}
