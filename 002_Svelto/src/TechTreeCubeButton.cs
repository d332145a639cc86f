/*
 * Drives one cube button of the tech tree. It swaps a visual child between locked, unlockable,
 * premium-countdown and purchased prefabs. Each SetState call builds the matching prefab through
 * the injected factory and destroys the previous one. It records the state, so repeating the same
 * call does nothing. SetTimeAvailable stores a realtime deadline. Update refreshes the countdown
 * label each frame, and when the deadline passes it clears it and sends a bubbling signal to the
 * TechTreeLayout above.
 */
using UnityEngine;
using Svelto.Communication.SignalChain;
using Svelto.Context;
using Svelto.IoC;

public sealed class TechTreeCubeButton : MonoBehaviour
{
	public GameObject unlockableState;
	public GameObject lockedState;
	public GameObject nonPremiumState;
	public GameObject purchasedState;

	enum CubeState
	{	
		/// <summary>
		/// This is the default value, so the first SetState call always builds a prefab.
		/// </summary>
		Uninitialised,
		Locked,
		Unlocked,
		NonPremium,
		Purchased
	}
	CubeState _state;
	public Color highLightPremiumColour = new Color(0.03921f,0.52157f,0.93333f);

	/// <summary>
	/// An absolute Time.realtimeSinceStartup value. Zero means no countdown is running.
	/// </summary>
	double _availableTimer;
	TechTreeItemState _activeSpriteState;
	GameObjectFactory _gameObjectFactory;
	CubeTypeID _type;
	string _cubeName;
	string _spriteName;
	string _buttonLabelText;
	string _techPointsTier;

	[Inject]
	internal GameObjectFactory ItemFactory { private get { return _gameObjectFactory; } set { _gameObjectFactory = value; } }

	public CubeTypeID CubeType
	{
		get { return _type; }
		set { _type = value; }
	}
	
	public string cubeName
	{
		get { return _cubeName; }
		set { _cubeName = value; }
	}
	
	public string cubeSpriteName
	{
		get { return _spriteName; }
		set { _spriteName = value; }
	}

	public bool needsPremium
	{
		// True while the deadline is still ahead of the current realtime clock.
		get { return _availableTimer > UnityEngine.Time.realtimeSinceStartup; }
	}

	public string buttonLabelText
	{
		get { return _buttonLabelText; }
		set { _buttonLabelText = value; }
	}
	
	public string techPointsTier
	{
		get { return _techPointsTier; }
		set { _techPointsTier = value; }
	}

	void Update()
	{
		if (_availableTimer > 0)
		{
			var availableCountdown = _availableTimer - UnityEngine.Time.realtimeSinceStartup;
			UpdateCountdown(availableCountdown);

			if (availableCountdown <= 0)
			{
				// Zeroing the deadline before dispatching means the signal goes out only once per
				// countdown.
				_availableTimer = 0;
				var message = new BubbleSignal<TechTreeLayout>(transform);
				message.TargetedDispatch(this);
			}
		}
	}
	void UpdateCountdown(double remaining)
	{
		// The cast truncates before dividing. For example, 3725.7 seconds becomes 3725, which
		// gives hours 1, total_mins 62, mins 2 and secs 5, shown as "01:02:05".
		int hours = (int)remaining / 3600;
		int total_mins = (int)remaining / 60;
		int total_sec = (int)remaining;
		int mins = total_mins - (hours * 60);
		int secs = total_sec - (total_mins * 60);

		if (_activeSpriteState != null && _activeSpriteState.premiumCountdown != null)
		{
			_activeSpriteState.premiumCountdown.text = hours.ToString("d2") + ":"
				+ mins.ToString("d2") + ":"
					+ secs.ToString("d2");
		}
	}

	/// <summary>
	/// Destroys the previous state object, instantiates the new prefab and resets its local
	/// transform under this button.
	/// </summary>
	void ApplyState(GameObject state)
	{
		if (_activeSpriteState != null) {
			Destroy(_activeSpriteState.gameObject);
		}

		var newSprite = ItemFactory.Build(state);
		_activeSpriteState = newSprite.GetComponent<TechTreeItemState>();
		_activeSpriteState.transform.parent = transform;
		_activeSpriteState.transform.localScale = Vector3.one;
		_activeSpriteState.transform.localPosition = Vector3.zero;
		_activeSpriteState.transform.localRotation = Quaternion.identity;
		// Set before activation, because TechTreeItemState.OnEnable reads the button's names and
		// sprite from this reference.
		_activeSpriteState.techTreeItem = this;
		_activeSpriteState.gameObject.SetActive (true);
	}

	public void SetStateUnlockable()
	{
		if (_state != CubeState.Unlocked) {
			ApplyState (unlockableState);
			// Only the unlockable prefab is wired up, so its button presses are sent to this
			// button's transform.
			var broadcaster = _activeSpriteState.GetComponent<UIGenericButtonBroadcaster>();
			broadcaster.listener = transform;
			_state = CubeState.Unlocked;
		}
	}
	
	public void SetStateLocked()
	{
		if (_state != CubeState.Locked) {
			ApplyState (lockedState);
			_state = CubeState.Locked;
		}
	}
	
	public void SetStateNonPremium()
	{
		if (_state != CubeState.NonPremium) {
			ApplyState (nonPremiumState);
			_state = CubeState.NonPremium;
		}
	}
	
	public void SetStatePurchased()
	{
		if (_state != CubeState.Purchased) {
			ApplyState (purchasedState);
			_state = CubeState.Purchased;
		}
	}
	
	public void SetTimeAvailable(float time)
	{
		_availableTimer = time;
		// Updates the label straight away, without waiting for the next Update.
		UpdateCountdown(_availableTimer - UnityEngine.Time.realtimeSinceStartup);
	}
}
