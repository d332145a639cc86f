/*
 * Runs timed gameplay hints. SetHints stores the hint list and asks a service for saved per-hint
 * completion bytes. OnHintsLoaded pads those bytes and enables ticking. Tick counts down while the
 * GUI allows interaction and then picks the next eligible hint, favouring lower priority numbers.
 * Gameplay events activate, complete or pause hints, and completions are saved back as a byte
 * array. Whether hints may show depends on whether the player is in the dropship or in single or
 * multiplayer.
 */
using System.Collections.Generic;
using Framework.Tick;
using Svelto.IoC;
using Svelto.ServiceLayer;
using UnityEngine;

internal sealed class HintController : ControllerBase, ITickable
{
	public HintSystemWidget HintWidget;
	
	public List<Hint> Hints;
	
	
	/// <summary>
	/// One byte per hint, matched by index: 0 means not completed and 1 means completed.
	/// </summary>
	private List<byte> _completedHints;
	
	private float _hintInterval;
	
	private float _timeToNextHint;
	
	/// <summary>
	/// Starts at -1, so the first round-robin search begins at index 0.
	/// </summary>
	private int _currentHintIndex = -1;
	
	/// <summary>
	/// The largest Priority value seen. ShowNextHint raises its threshold up to this value.
	/// </summary>
	private int _maxPriority;
	
	private WeaponHintHandler _weaponHintHandler;
	
	private bool _inDropship;
	
	private bool _hintsLoaded;
	
	[Inject] public IDispatchWorldSwitching WorldSwitching { get { return _worldSwitching; } private set { _worldSwitching = value; } }
	
	[Inject] public ComponentNotifier HintRegistry { get { return _hintRegistry; } private set { _hintRegistry = value; } }
	
	[Inject] public IServiceRequestFactory RequestFactory { get { return _requestFactory; } private set { _requestFactory = value; } }
	
	[Inject] public GuiScreenManager Dispatcher { get { return _dispatcher; } private set { _dispatcher = value; } }
	
	[Inject] public TopBarScreen Session { get { return _session; } private set { _session = value; } }
	
	private IDispatchWorldSwitching _worldSwitching;
	
	private ComponentNotifier _hintRegistry;
	
	private IServiceRequestFactory _requestFactory;
	
	private GuiScreenManager _dispatcher;
	
	private TopBarScreen _session;
	
	/// <summary>
	/// Hides a hint that is still showing when a menu closes and interaction is not allowed. It
	/// also tracks world switches. Hints start in dropship mode.
	/// </summary>
	public void OnDependenciesInjected()
	{
		Dispatcher.AddMenuClosedListener(delegate
		{
			if (!Dispatcher.IsInteractionAllowed() && HintWidget != null && HintWidget.ShowingHint)
			{
				HintWidget.HideHint();
			}
		});
		
		WorldSwitching.OnWorldJustSwitched += OnWorldJustSwitched;
		_inDropship = true;
	}
	
	public void UpdateWeapons(BaseWeapon[] a)
	{
		_weaponHintHandler.SetWeapons(a);
	}
	
	public void SetHints(List<Hint> a, float b)
	{
		// Only the first list is kept. Later calls update the interval and reload the completion
		// data.
		if (Hints == null)
		{
			Hints = new List<Hint>(a);
		}
		
		_hintInterval = b;
		RequestHints();
	}
	
	/// <summary>
	/// Pads the completion list with zeros so every hint index is valid. Example: with 5 hints and
	/// 3 saved bytes, 2 zero bytes are appended. This resets the countdown to the full interval and
	/// creates and registers the weapon hint handler only once.
	/// </summary>
	private void OnHintsLoaded(List<byte> a)
	{
		_hintsLoaded = true;
		_completedHints = a;
		if (Hints != null && _completedHints.Count < Hints.Count)
		{
			_completedHints.AddRange(new byte[Hints.Count - _completedHints.Count]);
		}
		
		if (Hints != null)
		{
			for (int i = 0; i < Hints.Count; i++)
			{
				// Only ever grows, because it keeps the maximum of the previous value and each
				// hint's priority.
				_maxPriority = Mathf.Max(_maxPriority, Hints[i].Priority);
			}
			
			_timeToNextHint = _hintInterval;
			if (_weaponHintHandler == null)
			{
				_weaponHintHandler = new WeaponHintHandler();
				HintRegistry.NotifyComponentAdded(_weaponHintHandler);
			}
		}
	}
	
	public void Tick(float a)
	{
		if (!_hintsLoaded || HintWidget == null || Hints == null || Hints.Count == 0)
		{
			return;
		}
		
		// While interaction is blocked, the countdown is frozen, not just hidden.
		if (!Dispatcher.IsInteractionAllowed())
		{
			return;
		}
		
		_timeToNextHint -= a;
		if (_timeToNextHint <= 0f)
		{
			ShowNextHint();
		}
	}
	
	private void SaveCompletedHints()
	{
		IServiceRequest serviceRequest = RequestFactory.Create<IByteArrayRequest, byte[]>(_completedHints.ToArray());
		serviceRequest.Execute();
	}
	
	private void RequestHints()
	{
		IServiceRequest serviceRequest = RequestFactory.Create<GetHintsRequest>().SetAnswer(new ServiceAnswer<List<byte>>(OnHintsLoaded));
		serviceRequest.Execute();
	}
	
	/// <summary>
	/// Tries thresholds 0, 1, … up to _maxPriority and stops at the first one that yields an
	/// eligible hint. Example: with a maximum of 2, it calls SelectHint(0), then (1), then (2). A
	/// failed pass walks the full list, so the index ends where it started.
	/// </summary>
	private void ShowNextHint()
	{
		int num = 0;
		bool flag = false;
		while (!flag && num <= _maxPriority)
		{
			flag = SelectHint(num++);
		}
		if (!flag)
		{
			return;
		}
		
		HintWidget.ShowHint(Hints[_currentHintIndex]);
		_weaponHintHandler.OnHintShown(_currentHintIndex);
		// The next countdown includes the hint's display time, so the gap is measured from when
		// the hint disappears.
		_timeToNextHint = _hintInterval + HintWidget.HintDuration;
		Hints[_currentHintIndex].TimeLastDisplayed = Time.time;
	}
	
	/// <summary>
	/// Round-robin search that starts just after the last shown hint. A hint qualifies when it is
	/// active, its priority is at or below the threshold, and it is visible in the current mode. It
	/// must also be not completed or NeverDisable. Finally, its reshow time must be negative or
	/// already passed since it was last displayed.
	/// </summary>
	private bool SelectHint(int a)
	{
		int count = Hints.Count;
		for (int i = 0; i < count; i++)
		{
			_currentHintIndex++;
			if (_currentHintIndex >= count)
			{
				_currentHintIndex = 0;
			}
			
			try
			{
				if (Hints[_currentHintIndex].IsActive && Hints[_currentHintIndex].Priority <= a && IsShownInCurrentMode(_currentHintIndex))
				{
					if (_completedHints[_currentHintIndex] == 0 || Hints[_currentHintIndex].NeverDisable)
					{
						if (Hints[_currentHintIndex].IndividualReshowTime < 0f)
						{
							return true;
						}
						float num = Time.time - Hints[_currentHintIndex].TimeLastDisplayed;
						if (num > Hints[_currentHintIndex].IndividualReshowTime)
						{
							return true;
						}
					}
				}
			}
			catch
			{
				// An exception on one hint is logged with its index, and the search moves on to
				// the next hint.
				Print.Log(StringDecoder.GetString(-62512579) + _currentHintIndex);
			}
		}
		return false;
	}
	
	/// <summary>
	/// True when any hint of this type is still uncompleted or can never be disabled.
	/// </summary>
	public bool HasPendingHint(HintType a)
	{
		for (int i = 0; i < Hints.Count; i++)
		{
			if (Hints[i].IsOfType(a))
			{
				if (_completedHints[i] == 0 || Hints[i].NeverDisable)
				{
					return true;
				}
			}
		}
		return false;
	}
	
	public void TriggerEvent(HintType a)
	{
		for (int i = 0; i < Hints.Count; i++)
		{
			ProcessHintEvent(a, i);
		}
	}
	
	/// <summary>
	/// Activates hint b when its DisplayAfterEvent matches. This happens if the hint is inactive,
	/// or if its non-negative initial wait is shorter than the time left. When it is visible in
	/// this mode, the countdown is cut to that wait. For a non-zero event on an active, visible
	/// hint, a matching DisplayUntilEvent completes and saves it unless NeverDisable is set. A
	/// matching PauseAfterEvent deactivates it instead. In both cases the hint hides at once if it
	/// is current and flagged to do so.
	/// </summary>
	public void ProcessHintEvent(HintType a, int b)
	{
		if (_completedHints[b] == 0 || Hints[b].NeverDisable)
		{
			if (Hints[b].DisplayAfterEvent == a && (!Hints[b].IsActive || (Hints[b].InitialWaitAfterBecomingAvailable >= 0f && Hints[b].InitialWaitAfterBecomingAvailable < _timeToNextHint)))
			{
				Hints[b].IsActive = true;
				if (IsShownInCurrentMode(b) && Hints[b].InitialWaitAfterBecomingAvailable >= 0f)
				{
					_timeToNextHint = Hints[b].InitialWaitAfterBecomingAvailable;
				}
			}
			if (a != 0 && Hints[b].IsActive && IsShownInCurrentMode(b))
			{
				if (Hints[b].DisplayUntilEvent == a)
				{
					if (_currentHintIndex == b && Hints[b].HideImmediatleyAfterCompleted)
					{
						HintWidget.HideHint();
					}
					if (!Hints[b].NeverDisable)
					{
						_completedHints[b] = 1;
						SaveCompletedHints();
					}
				}
				else if (Hints[b].PauseAfterEvent == a)
				{
					if (_currentHintIndex == b && Hints[b].HideImmediatleyAfterCompleted)
					{
						HintWidget.HideHint();
					}
					Hints[b].IsActive = false;
				}
			}
		}
	}
	
	/// <summary>
	/// False if any live hint still depends on this event. That covers an inactive hint of this
	/// type, an active hint that this event would complete, or an active hint that this event
	/// started and that has a pause event.
	/// </summary>
	public bool AreHintsComplete(HintType a)
	{
		for (int i = 0; i < Hints.Count; i++)
		{
			if (_completedHints[i] == 0 || Hints[i].NeverDisable)
			{
				if (!Hints[i].IsActive)
				{
					if (Hints[i].IsOfType(a))
					{
						return false;
					}
				}
				else
				{
					if (Hints[i].DisplayUntilEvent == a)
					{
						return false;
					}
					if (Hints[i].PauseAfterEvent != 0 && Hints[i].DisplayAfterEvent == a)
					{
						return false;
					}
				}
			}
		}
		return true;
	}
	
	/// <summary>
	/// The dropship check comes first, so dropship visibility overrides the multiplayer and
	/// singleplayer flags.
	/// </summary>
	private bool IsShownInCurrentMode(int a)
	{
		if (_inDropship)
		{
			return Hints[a].ShowInDropship;
		}
		if (GameSettings.IsMultiplayer())
		{
			return Hints[a].ShowInMultiplayer;
		}
		return Hints[a].ShowInSingleplayer;
	}
	
	public void OnActivateWithNoPilotSeat()
	{
		TriggerEvent(HintType.ActivateWithNoPilotSeat);
	}
	
	public void OnAttemptEditDamagedMachine()
	{
		TriggerEvent(HintType.AttemptEditDamagedMachine);
	}
	
	private void OnWorldJustSwitched(bool a)
	{
		_inDropship = a;
	}
}
