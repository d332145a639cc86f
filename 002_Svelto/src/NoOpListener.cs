sealed class NoOpListener : ListenerBase
{
    public void OnUpdate(bool value)
    {
    }
}
