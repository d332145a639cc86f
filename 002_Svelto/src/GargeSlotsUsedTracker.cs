/*
 * Built by MainLevel's message setup; no caller uses a member of it yet.
 */
internal sealed class GargeSlotsUsedTracker
{
}
