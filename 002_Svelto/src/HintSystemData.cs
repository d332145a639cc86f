using System;
using Svelto.IoC;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public sealed class Hint
{
	public HintType DisplayAfterEvent;
	public HintType DisplayUntilEvent;
	public HintType PauseAfterEvent;
	public string DisplayText = string.Empty;
	
	public float InitialWaitAfterBecomingAvailable = -1; //wait this long since starting
	public int Priority;
	
	public bool ShowInDropship = true;
	public bool ShowInMultiplayer = true;
	public bool ShowInSingleplayer = true;
	
	public string SoundEvent = string.Empty;
	public bool HideImmediatleyAfterCompleted = true;
	public bool NeverDisable;
	public float IndividualReshowTime = -1; //wait this long before repeating the hint
	
	[NonSerialized] public bool IsActive;
	[NonSerialized] public float TimeLastDisplayed = float.MinValue;
	[NonSerialized] public float TimeMadeAvailable; //set in logic, not inspector
	
	public bool IsOfType( HintType hint )
	{
		bool isOfType = hint == DisplayAfterEvent || hint == DisplayUntilEvent || hint == PauseAfterEvent;
		return isOfType;
	}
}

public sealed class HintSystemData : MonoBehaviour {
	
	public float HintPeriod = 5.0f; //given X time to pass from the last hint, give the next hint

	public List<Hint> AllHints = new List<Hint>();

	[Inject] internal HintController HintService { private get; set; }

	private void Start() {
		HintService.SetHints( AllHints, HintPeriod );
	}
}
