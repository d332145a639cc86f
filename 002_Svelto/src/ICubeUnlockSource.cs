/*
 * Service request, answered with System.Collections.Generic.List<uint>. Served by
 * UnlockedCubesRequest (RelationRegistry).
 */
using System.Collections.Generic;
using Svelto.ServiceLayer;

internal interface ICubeUnlockSource : IAnswerOnComplete<System.Collections.Generic.List<uint>>, IServiceRequest
{
}
