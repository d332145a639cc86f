/// <summary>
/// Holds a session id and an Action&lt;uint&gt; callback behind plain get and set methods; as a
/// struct, each copy keeps its own values.
/// </summary>
internal struct PendingCallback
{
    private uint _sessionId;
    private System.Action<uint> _increaseSessionId;

    public uint GetId()
    {
        return _sessionId;
    }

    public void SetId(uint value)
    {
        _sessionId = value;
    }

    public System.Action<uint> GetCallback()
    {
        return _increaseSessionId;
    }

    public void SetCallback(System.Action<uint> value)
    {
        _increaseSessionId = value;
    }
}
