/*
 * Counts whole seconds of wall-clock time since Start, using a task that runs once per frame, and
 * pushes the count to registered listeners. Start replaces any running task. Stop, or framework
 * destruction, ends the task and sends listeners a final 0.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using Svelto.Context;
using Svelto.IoC;
using Svelto.ServiceLayer;
using Svelto.Tasks;
using UnityEngine;

internal sealed class ElapsedSecondsTimer : IWaitForFrameworkDestruction
{
	int _elapsedSeconds;
	
	TaskRoutine _routine;
	
	/// <summary>
	/// Starts as an empty delegate, so it can be invoked with no listeners attached.
	/// </summary>
	Action<int> _onSecondsChanged = delegate {};
	
	IServiceRequestFactory _requestFactory;
	
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void AddListener(Action<int> a)
	{
		_onSecondsChanged += a;
	}
	
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void RemoveListener(Action<int> a)
	{
		_onSecondsChanged -= a;
	}
	
	[Inject] public IServiceRequestFactory RequestFactory { private get { return _requestFactory; } set { _requestFactory = value; } }
	
	/// <summary>
	/// Stops any task already running so that two counters never feed the same listeners.
	/// _elapsedSeconds is not reset here.
	/// </summary>
	public void Start()
	{
		if (_routine != null)
		{
			_routine.Stop();
		}
		_routine = TaskRunner.Instance.CreateTask(CountSeconds());
		_routine.Start();
	}
	
	public int GetElapsedSeconds()
	{
		return _elapsedSeconds;
	}
	
	public void OnFrameworkDestroyed()
	{
		Stop();
	}
	
	/// <summary>
	/// Sends 0 only when a task was actually running, so a repeated Stop does not notify again.
	/// _elapsedSeconds keeps its last value.
	/// </summary>
	public void Stop()
	{
		if (_routine != null)
		{
			_routine.Stop();
			_routine = null;
			_onSecondsChanged(0);
		}
	}
	
	IEnumerator CountSeconds()
	{
		// Uses DateTime.Now, so the count follows the system clock rather than game time.
		DateTime startTime = DateTime.Now;
		for (;;)
		{
			float elapsed = (float)(DateTime.Now - startTime).TotalSeconds;
			int seconds = Mathf.FloorToInt(elapsed);
			// Notifies when the whole-second value changes. While the stored count is still 0, it
			// also notifies on every frame. Example: at 1.4 s the floor is 1, which differs from
			// 0, so listeners get 1 once.
			if (seconds != _elapsedSeconds || _elapsedSeconds == 0)
			{
				_onSecondsChanged(seconds);
				_elapsedSeconds = seconds;
			}
			yield return null;
		}
	}
}
