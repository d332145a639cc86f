/*
 * Shows and hides the cube-picking panel. Start registers it with the selector screen and hides
 * it. Show activates it, rebuilds the layout and tracks the opening. Any CubeTypeID chain message
 * asks the screen to close.
 */
using UnityEngine;
using Svelto.IoC;
using Svelto.Communication.SignalChain;

public sealed class CubeSelector : MonoBehaviour, IChainListener, IChainRoot {
    private bool active;

	[Inject]
	internal CubeSelectorScreen SelectorService { private get; set; }

	void Start () {
		SelectorService.CubeSelectorView = this;
		this.Hide ();
	}

	public void Show(){
		this.active = true;
		this.gameObject.SetActive (true);
		var cubeSelectorLayout = this.gameObject.GetComponentInChildren<CubeSelectorLayout> ();
		if (cubeSelectorLayout != null)
			cubeSelectorLayout.ShowCubeSelector ();
		Analytics.TrackPanelOpened();
	}
	
	public void Hide (){
		this.active = false;
		this.gameObject.SetActive (false);
	}

	public bool IsActive(){
		return this.active;
	}

	public void Listen<T>(T message){
		if (message is CubeTypeID )
		{
			SelectorService.CloseScreen();
		}
	}
}
