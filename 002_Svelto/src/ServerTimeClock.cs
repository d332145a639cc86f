/// <summary>
/// Stores a single float time that callers set and read through the time property.
/// </summary>
internal sealed class ServerTimeClock : IServerTimeClient
{
	private float serverTime;

	public ServerTimeClock()
	{
	}

	public float time
	{
		get
		{
			return this.serverTime;
		}
		set
		{
			this.serverTime = value;
		}
	}
}
