/*
 * Shows and hides the tech tree panel for the injected screen. The screen receives this instance
 * at Start, and the panel then starts hidden. Showing it refreshes any layout child and records an
 * analytics event.
 */
using Svelto.IoC;
using UnityEngine;

public sealed class TechTree : MonoBehaviour
{
	bool _isActive;

	TechTreeScreen _techTreeScreen;

	[Inject]
	internal TechTreeScreen Host { private get {return _techTreeScreen;} set {_techTreeScreen = value;} }

	void Start()
	{
		Host.TechTreeView = this;
		Hide ();
	}

	public void Show()
	{
		_isActive = true;
		gameObject.SetActive (true);

		// The lookup runs after SetActive(true), because GetComponentInChildren skips inactive
		// objects by default.
		var oldCubeTypes = gameObject.GetComponentInChildren<TechTreeLayout>();
		if (oldCubeTypes != null)
			oldCubeTypes.ShowTechTree ();

		Analytics.TrackResetEvent();
	}
	public void Hide()
	{
		_isActive = false;
		gameObject.SetActive (false);
	}
	public bool IsActive()
	{
		return _isActive;
	}
}
