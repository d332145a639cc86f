/*
 * A frame kept in a player's history buffer, stamped with its time.
 */
internal class PlayerHistoryFrame
{
    public float timeStamp;
}
