/*
 * Event arguments carrying an array of Unity HostData entries; the constructor stores the array
 * reference without copying it.
 */
using System;
using UnityEngine;

internal sealed class HostListEventArgs : EventArgs
{
	public HostData[] Hosts;
	
	public HostListEventArgs(HostData[] a)
	{
		Hosts = a;
	}
}
