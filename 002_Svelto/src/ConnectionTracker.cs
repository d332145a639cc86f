/// <summary>
/// Keeps PlayerIO connections by name and, when the application quits, disconnects each one that is
/// non-null and still connected.
/// </summary>
internal sealed class ConnectionTracker : UnityEngine.MonoBehaviour
{
	public System.Collections.Generic.Dictionary<string, PlayerIOClient.Connection> connections = new System.Collections.Generic.Dictionary<string, PlayerIOClient.Connection>();

	public ConnectionTracker()
	{
	}

	private void OnApplicationQuit()
	{
		foreach (PlayerIOClient.Connection value in this.connections.Values)
		{
			if (value != null && value.Connected)
			{
				value.Disconnect();
			}
		}
	}
}
