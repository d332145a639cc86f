/*
 * Service request, answered with GalaxyCashEntryPointTable. Served by CashPointLoader
 * (RelationRegistry).
 */
using Svelto.ServiceLayer;

internal interface ICashPointLoader : IAnswerOnComplete<GalaxyCashEntryPointTable>, IServiceRequest
{
}
