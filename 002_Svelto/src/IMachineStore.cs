/*
 * Holds the battle's time: set when the match starts, then run down from there.
 */
internal interface IMachineStore
{
    void SetTime(float seconds);
    void Start();
}
