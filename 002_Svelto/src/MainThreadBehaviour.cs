/*
 * Runs actions queued from any thread on Unity's main thread, draining the whole queue in each
 * Update.
 */
using System;
using Svelto.DataStructures;
using UnityEngine;

public class MainThreadBehaviour : MonoBehaviour
{
	private ThreadSafeQueue<Action> _safeQueue = new ThreadSafeQueue<Action>();

	public void Enqueue(Action action)
	{
		this._safeQueue.Enqueue(action);
	}

	/// <summary>
	/// Replaces the queue created by the field initializer, so anything enqueued before Awake is
	/// dropped.
	/// </summary>
	private void Awake()
	{
		this._safeQueue = new ThreadSafeQueue<Action>();
	}

	private void Update()
	{
		if (this._safeQueue.Count > 0)
		{
			foreach (Action current in this._safeQueue.DequeueAll())
			{
				current();
			}
		}
	}
}
