internal sealed class ServerTimeClock : IServerTimeClient
{
	private float serverTime;

	public ServerTimeClock()
	{
	}

	public float ServerTime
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
