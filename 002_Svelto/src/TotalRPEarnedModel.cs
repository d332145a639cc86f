/*
 * Holds the player's total RP in a one-element array, loaded by a service request that starts once
 * injection completes. Load subscribers added before the reply are queued and called on success;
 * later ones are called at once. Changes add a signed amount and notify change listeners, but they
 * are ignored until the load succeeds.
 */
using System;
using Svelto.IoC;
using Svelto.ServiceLayer;

internal sealed class TotalRPEarnedModel : ControllerBase, ITotalRPEarned
{
	uint[] _totalRpEarned;
	System.Action<uint> _onTotalRPEarnedInitializedEvent;
	static System.Action<uint> _emptyTotalRPEarnedLoadedDelegate;
	System.Action<uint> _onTotalRPEarnedChanged;
	static System.Action<uint> _emptyTotalRPEarnedChangedDelegate;
	
	[Inject] public IServiceRequestFactory RequestFactory { private get; set; }

	public TotalRPEarnedModel()
	{
		// The static empty delegates give each instance a non-null start, so invoking an event
		// with no subscribers does not throw.
		if (_emptyTotalRPEarnedLoadedDelegate == null) _emptyTotalRPEarnedLoadedDelegate = delegate (uint totalRPEarned) {};
		_onTotalRPEarnedInitializedEvent = _emptyTotalRPEarnedLoadedDelegate;
		if (_emptyTotalRPEarnedChangedDelegate == null) _emptyTotalRPEarnedChangedDelegate = delegate (uint totalRPEarned) {};
		_onTotalRPEarnedChanged = _emptyTotalRPEarnedChangedDelegate;
	}

	public void OnDependenciesInjected()
	{
		SendRequestToGettTotalRPEarned();
	}

	/// <summary> It will immediately execute the delegate if the total is already loaded</summary>
	public void OnTotalRPEarnedLoaded(Action<uint> onTotalRPEarnedLoaded)
	{
		if (_totalRpEarned != null)
		{
			onTotalRPEarnedLoaded(_totalRpEarned[0]);
		}
		else
		{
			_onTotalRPEarnedInitializedEvent += onTotalRPEarnedLoaded;
		}
	}

	public void OnTotalRPEarnedChanged(Action<uint> onTotalRPEarnedChanged)
	{
		_onTotalRPEarnedChanged += onTotalRPEarnedChanged;
	}

	public void ChangeTotalRPEarned(int amount)
	{
		if (_totalRpEarned != null)
		{
			// The sum is done in int and cast back to uint. Example: a total of 100 with an amount
			// of -30 stores 70.
			int value = (int)_totalRpEarned[0] + amount;
			_totalRpEarned[0] = (uint)value;
			_onTotalRPEarnedChanged(_totalRpEarned[0]);
		}
	}

	void SendRequestToGettTotalRPEarned()
	{
		IServiceRequest request = RequestFactory.Create<TotalRPEarnedRequest>().SetAnswer(new ServiceAnswer<uint []>(onTotalRPEarnedLoadedSuccess, onTotalRPEarnedLoadedFail));
		request.Execute();
	}


	void onTotalRPEarnedLoadedSuccess(uint [] totalRpEarned)
	{
		_totalRpEarned = totalRpEarned;
		_onTotalRPEarnedInitializedEvent(_totalRpEarned[0]);
		// A zero change leaves the value as it is but fires change listeners with the loaded
		// total.
		ChangeTotalRPEarned(0);
	}

	void onTotalRPEarnedLoadedFail (ServiceBehaviour result)
	{
		ErrorWindow.ShowStandardErrorWindow(result);
	}
}
