/*
 * The answer of a request that returns no data (GarageDataRequest).
 */
internal sealed class EmptyResult
{
}
