/*
 * Service request, answered with TimeSpan. Served by PremiumDataService (RelationRegistry).
 */
using System;
using Svelto.ServiceLayer;

internal interface PremiumTimeRequest : IAnswerOnComplete<TimeSpan>, IServiceRequest
{
}
