/*
 * Switches between NormalOperation and a scoped JumpSequence state, driven by one input channel of
 * the character data. Each state change hides or shows the cached renderers and widgets, sets
 * every cached camera's field of view, applies or restores a layer cull override, and tells
 * listeners the new state and zoom ratio. The caches come from objects announced by the injected
 * spawner; when such an object has a FireTiming, it allows entering the scope, supplies the scoped
 * field of view and can force the scope closed. A spawn must arrive before any state change, since
 * the lists and cameras start unset.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

using Framework.ES;
using Svelto.Context;
using Svelto.IoC;

internal sealed class ScopeController : CharacterInputComponent, ControllerBase, IComponent, IInputComponent, IWaitForFrameworkDestruction
{
	private TriggerState _sceneState;
	private bool _sceneReady;
	private bool _isInJump;
	private List<Renderer> _hideableRenderers;
	private List<UIWidget> _hideableWidgets;
	private float defaultFOV = 60f;
	private float _inJumpFOV = 60f;
	private bool _emergencyJump = false;
	private Camera[] _allCameras;
	private FireTiming _hyperSpaceMachine;
	private LayerCullDistanceOverride _layerCullOverride = new LayerCullDistanceOverride();
	// Add an empty delegate to eliminate null check
	private Action<TriggerState, float> _SceneStatedidChangeObservers = (state, transition) => { };
	private float _stateTransition = 1f;
	private float _sceneTransitionTime;
	private CubeBoundsCalculator _gameplay;
	private CubeSpawner _objectSpawnEvents;
	private AudioSettings _settings;
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void AddStateListener(Action<TriggerState, float> observer)
	{
		_SceneStatedidChangeObservers += observer;
	}
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void RemoveStateListener(Action<TriggerState, float> observer)
	{
		_SceneStatedidChangeObservers -= observer;
	}
	[Inject]
	public CubeBoundsCalculator Gameplay
	{
		private get
		{
			return this._gameplay;
		}
		set
		{
			this._gameplay = value;
		}
	}
	[Inject]
	public CubeSpawner ObjectSpawnEvents
	{
		private get
		{
			return this._objectSpawnEvents;
		}
		set
		{
			this._objectSpawnEvents = value;
		}
	}
	[Inject]
	public AudioSettings Settings
	{
		private get
		{
			return this._settings;
		}
		set
		{
			this._settings = value;
		}
	}
	private void SetStateTransitionTime(float value)
	{
		this._sceneTransitionTime = value;
	}
	public float GetZoomFactor()
	{
		return this._sceneTransitionTime;
	}
	public bool IsScoped()
	{
		return this._sceneState == TriggerState.JumpSequence;
	}
	public void OnDependenciesInjected()
	{
		this.ObjectSpawnEvents.AddSpawnListener(new Action<GameObject>(this.OnAfterGUIUpdate));
		this.SetStateTransitionTime(1f);
		// True selects toggle mode, where each fresh press flips the scope; false selects hold
		// mode, where the scope lasts only while the input is above 0.
		this._sceneReady = this.Settings.IsToggleTwo();
	}
	public void OnFrameworkDestroyed()
	{
		if (this.ObjectSpawnEvents != null)
		{
			// Fresh delegates for the same target and method compare equal, so these calls remove
			// the handlers added earlier.
			this.ObjectSpawnEvents.RemoveSpawnListener(new Action<GameObject>(this.OnAfterGUIUpdate));
		}
		if (this._hyperSpaceMachine != null)
		{
			this._hyperSpaceMachine.RemoveEmptyHandler(new Action(this.OnJumpButtonPressed));
		}
	}
	public void HandleCharacterInput(InputCharacterData data)
	{
		bool flag = this.ShouldJump(data.data[7]);
		TriggerState sceneSequenceState = this._sceneState;
		if (flag)
		{
			// Entering the scope needs a fire timing from the last spawn that has not yet reported
			// empty; leaving needs nothing.
			if (this._emergencyJump)
			{
				this._sceneState = TriggerState.JumpSequence;
			}
		}
		else
		{
			this._sceneState = TriggerState.NormalOperation;
		}
		if (sceneSequenceState != this._sceneState)
		{
			this.UpdateHideableStates();
			this.UpdateCameraSettings();
			this.UpdateButtonSelectionedSounds();
			this._SceneStatedidChangeObservers.Invoke(this._sceneState, this._stateTransition);
		}
	}
	private bool ShouldJump(float jumpButton)
	{
		bool flag = jumpButton > 0f;
		// In toggle mode at NormalOperation, a fresh press returns true; while the input is held
		// or released, the result keeps the current state, and the next fresh press returns false.
		if (this._sceneReady)
		{
			if (!this._isInJump && flag)
			{
				flag = (this._sceneState == TriggerState.NormalOperation);
			}
			else
			{
				flag = (this._sceneState == TriggerState.JumpSequence);
			}
		}
		this._isInJump = (jumpButton > 0f);
		return flag;
	}
	private void UpdateHideableStates()
	{
		bool enabled = !this.IsScoped();
		for (int i = 0; i < this._hideableRenderers.Count; i++)
		{
			if (this._hideableRenderers[i] != null)
			{
				this._hideableRenderers[i].enabled = enabled;
			}
			else
			{
				// Stepping the index back one makes sure the element shifted into slot i is
				// checked too.
				TransformUtility.RemoveItemAt<Renderer>(this._hideableRenderers, i--);
			}
		}
		for (int j = 0; j < this._hideableWidgets.Count; j++)
		{
			if (this._hideableWidgets[j] != null)
			{
				this._hideableWidgets[j].enabled = enabled;
			}
			else
			{
				TransformUtility.RemoveItemAt<UIWidget>(this._hideableWidgets, j--);
			}
		}
	}
	private void UpdateCameraSettings()
	{
		float num = this.defaultFOV;
		if (this.IsScoped())
		{
			num = this._inJumpFOV;
		}
		for (int i = 0; i < this._allCameras.Length; i++)
		{
			this._allCameras[i].fieldOfView = num;
		}
		// With a default of 60 and a scope of 20, the ratio is 3 and the zoom factor becomes 9,
		// because the second call squares the value the first one just stored; unscoped, both are
		// 1.
		this._stateTransition = this.defaultFOV / num;
		this.SetStateTransitionTime(this._stateTransition);
		this.SetStateTransitionTime(this.GetZoomFactor() * this.GetZoomFactor());
	}
	private void UpdateButtonSelectionedSounds()
	{
		if (this._sceneState != TriggerState.NormalOperation)
		{
			this._layerCullOverride.Apply();
		}
		else
		{
			this._layerCullOverride.Restore();
		}
	}
	private void OnAfterGUIUpdate(GameObject GUILayer)
	{
		this.FindHideableElements();
		// Replaces the lists with every renderer and widget under the spawned object, inactive
		// ones included.
		this._hideableRenderers = new List<Renderer>(GUILayer.GetComponentsInChildren<Renderer>(true));
		this._hideableWidgets = new List<UIWidget>(GUILayer.GetComponentsInChildren<UIWidget>(true));
		this._emergencyJump = false;
		// Expects a Rigidbody under the spawned object; only when it carries a
		// FireTimingMonoBehaviour can the scope be entered.
		Rigidbody componentInChildren = GUILayer.GetComponentInChildren<Rigidbody>();
		FireTimingMonoBehaviour component = componentInChildren.GetComponent<FireTimingMonoBehaviour>();
		if (component != null)
		{
			this._emergencyJump = true;
			this._hyperSpaceMachine = component.fireTiming;
			this.UpdateFireTimerMachine(this._hyperSpaceMachine);
			this._hyperSpaceMachine.AddEmptyHandler(new Action(this.OnJumpButtonPressed));
		}
	}
	private void UpdateFireTimerMachine(FireTiming hyperSpaceMachine)
	{
		if (hyperSpaceMachine != null)
		{
			this._inJumpFOV = hyperSpaceMachine.ScopeFieldOfView;
		}
		else
		{
			this._inJumpFOV = this.defaultFOV;
		}
	}
	/// <summary>
	/// Registered as the fire timing's empty handler; it closes the scope and blocks reentry until
	/// the next spawn brings a fire timing.
	/// </summary>
	private void OnJumpButtonPressed()
	{
		Print.Log(StringDecoder.GetString(-62476377));
		this._emergencyJump = false;
		if (this.IsScoped())
		{
			this._sceneState = TriggerState.NormalOperation;
			this.UpdateHideableStates();
			this.UpdateCameraSettings();
			this.UpdateButtonSelectionedSounds();
			this._SceneStatedidChangeObservers.Invoke(this._sceneState, this._stateTransition);
		}
	}
	private void FindHideableElements()
	{
		if (this._allCameras == null)
		{
			// Cameras are cached once, and the first one found sets the unscoped field of view.
			this._allCameras = Camera.main.gameObject.GetComponentsInChildren<Camera>(true);
			this.defaultFOV = this._allCameras[0].fieldOfView;
		}
	}
}
