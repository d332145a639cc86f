/*
 * Service request, answered with EmptyResult. Served by EmptyResultRequest (RelationRegistry).
 */
using Svelto.ServiceLayer;

internal interface GarageDataRequest : IAnswerOnComplete<EmptyResult>, IServiceRequest
{
}
