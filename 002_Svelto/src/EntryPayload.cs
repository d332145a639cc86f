/*
 * The value an entry of an EntryList carries; nothing reads it yet.
 */
internal sealed class EntryPayload
{
}
