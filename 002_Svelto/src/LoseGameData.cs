/*
 * What is reported when the local player loses a battle: how it was lost.
 */
internal sealed class LoseGameData
{
    public LoseType loseType;

    public LoseGameData(LoseType loseType)
    {
        this.loseType = loseType;
    }
}
