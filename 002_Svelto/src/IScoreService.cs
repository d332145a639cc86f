/*
 * Service request, answered with RoomStats. Served by LastBattleScoreService (RelationRegistry).
 */
using Svelto.ServiceLayer;

internal interface IScoreService : IAnswerOnComplete<RoomStats>, IServiceRequest
{
}
