/*
 * Service request given the purchase, answered with the Steam order to finalise. Served by
 * BuyCoinsService (RelationRegistry).
 */
using Svelto.ServiceLayer;

internal interface IBuyCoinsRequest : IServiceRequest<LobbyInvite>, IAnswerOnComplete<SteamPurchaseOrder>
{
}
