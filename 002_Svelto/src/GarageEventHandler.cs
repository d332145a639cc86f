/*
 * Bound by MainLevel as a single instance; no caller uses a member of it yet.
 */
internal sealed class GarageEventHandler
{
}
