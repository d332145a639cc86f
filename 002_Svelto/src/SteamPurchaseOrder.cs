/*
 * A Steam purchase the player authorised: its order id, which FinaliseSteamTransactionRequest
 * sends to the server.
 */
internal sealed class SteamPurchaseOrder
{
    public ulong orderId;
}
