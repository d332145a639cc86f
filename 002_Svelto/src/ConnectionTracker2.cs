/*
 * On application quit, disconnects every non-null connection in the public list that still reports
 * being connected.
 */
using System.Collections.Generic;
using PlayerIOClient;
using UnityEngine;

internal sealed class ConnectionTracker2 : MonoBehaviour
{
	public List<Connection> connections = new List<Connection>();

	private void OnApplicationQuit()
	{
		foreach(Connection conns in connections)
		{
			if (conns != null)
			{
				if (conns.Connected)
				{
					conns.Disconnect();
				}
			}
		}
	}
}
