/// <summary>
/// A ListenerBase whose SetPaused ignores its argument and does nothing.
/// </summary>
sealed class NoOpListener : ListenerBase
{
    public void SetPaused(bool value)
    {
    }
}
