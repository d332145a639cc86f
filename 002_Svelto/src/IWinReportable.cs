/*
 * Service request, answered with uint. Served by WinReportService (RelationRegistry).
 */
using Svelto.ServiceLayer;

internal interface IWinReportable : IAnswerOnComplete<uint>, IServiceRequest
{
}
