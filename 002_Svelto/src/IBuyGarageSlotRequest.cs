/*
 * Service request, answered with SlotRecord. Served by GarageSlotPurchaseRequest
 * (RelationRegistry).
 */
using Svelto.ServiceLayer;

internal interface IBuyGarageSlotRequest : IAnswerOnComplete<SlotRecord>, IServiceRequest
{
}
