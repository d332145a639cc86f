/*
 * The data a data exchange request sends; nothing fills it yet.
 */
internal sealed class DataExchangePayload
{
}
