/*
 * Runs queued gizmo drawing: actions from Enqueue are replayed on every OnDrawGizmos, while
 * EnqueueInstant actions run once and are then cleared. The lists are created in Awake, so queuing
 * before Awake fails.
 */
using UnityEngine;
using System.Collections.Generic;

public class DrawGizmoBehaviour : MonoBehaviour
{
	private List<System.Action> _drawCalls;
	private List<System.Action> _instantCalls;

	public void Enqueue(System.Action action)
	{
		_drawCalls.Add(action);
	}
	
	public void EnqueueInstant(System.Action action)
	{
		_instantCalls.Add(action);
	}

	void Awake()
	{
		_drawCalls = new List<System.Action>();
		_instantCalls = new List<System.Action>();
	}

	void OnDrawGizmos()
	{
		foreach(var action in _drawCalls)
		{
			action();
		}

		foreach(var action in _instantCalls)
		{
			action();
		}

		_instantCalls.Clear();
	}
}
