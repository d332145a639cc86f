/*
 * Turns a vehicle-wide control source into simple directional flags for one part. A coroutine runs
 * every frame while the transform exists. If no IMachineControl is known, it searches the
 * ancestors for one and reports no input. If one is known, it copies its axes and buttons,
 * applying optional sign flips. A specific message clears all state and the wrapper, so the search
 * runs again on the next frame.
 */
using System.Collections;
using UnityEngine;

public sealed class CubeInput : MonoBehaviour, Svelto.Communication.SignalChain.IChainListener
{
	private float forwardAxis = 0f;
	private float horizontalAxis = 0f;
	private float upAxis = 0f;

	private bool fire = false;
	private bool pulseAR = false;
	private bool toggleLight = false;

	private bool toggleForwardInput = false;
	private bool toggleTurningInput = false;

	private Transform t;

	public IMachineControl inputWrapper;

	/// <summary>
	/// Only the sign of each axis is exposed, so analog strength is lost.
	/// </summary>
	public bool Forward { get { return this.forwardAxis > 0f; } }

	public bool Back { get { return this.forwardAxis < 0f; } }

	public bool Right { get { return this.horizontalAxis > 0f; } }

	public bool Left { get { return this.horizontalAxis < 0f; } }

	public bool Up { get { return this.upAxis > 0f; } }

	public bool Down { get { return this.upAxis < 0f; } }

	public bool Fire { get { return this.fire; } }

	public bool LightToggle { get { return this.toggleLight; } }

	public bool PulseAR { get { return this.pulseAR; } }
	
	public bool ToggleForwardInput { get { return this.toggleForwardInput; } }

	public bool ToggleTurningInput { get { return this.toggleTurningInput; } }
	
	private void Awake()
	{
		this.t = this.transform;
		
		// Polling starts here and continues until the transform is gone.
		TaskRunner.Instance.Run(this.GetInputWrapper());
	}
	
	public void Listen<T>(T message)
	{
		if (message is string)
		{
				
			var msg = message as string;
				
			if (msg == StringDecoder.GetString(-62491822))
			{
				this.forwardAxis = 0f;
				this.horizontalAxis = 0f;
				this.upAxis = 0f;
				this.fire = false;
				this.pulseAR = false;
				this.toggleLight = false;
				// Dropping the wrapper makes the coroutine search the ancestors again.
				this.inputWrapper = null;
			}
		}
	}

	private void FindWrapper()
	{
		if (this.t != null)
		{
			var par = this.t.parent;
			
			// Climbs one parent at a time and stops at the first ancestor with a match. On that
			// ancestor, the last matching script wins.
			while (par != null && this.inputWrapper == null)
			{
				MonoBehaviour[] attachedScripts = par.GetComponents<MonoBehaviour>();

				foreach (var item in attachedScripts)
				{
					if (item is IMachineControl)
					{
						this.inputWrapper = item as IMachineControl;
					}
				}
				
				par = par.parent;	
			}		
		}
		
	}
					
	private IEnumerator GetInputWrapper()
	{	
		while (this.t != null)
		{		
			if (this.inputWrapper != null)
			{			
				this.forwardAxis = this.inputWrapper.forwardAxis;
				this.horizontalAxis = this.inputWrapper.horizontalAxis;
				
				
				// The flips set by ToggleDirection apply after each read, and Reset clears them.
				if (this.toggleForwardInput)
				{
					this.forwardAxis *= -1f;
				}
				
				if (this.toggleTurningInput)
				{
					this.horizontalAxis *= -1f;
				}				
				
				if (this.inputWrapper.moveUpwards)
				{
					this.upAxis = 1f;
				}
				else if (this.inputWrapper.moveDown)
				{
					this.upAxis = -1f;	
				}
				else
				{
					this.upAxis = 0f;
				}
				
				// Any trigger value above 0.001 counts as firing.
				this.fire = this.inputWrapper.fire1 > 0.001f;
				this.pulseAR = this.inputWrapper.pulseAR;
				this.toggleLight = this.inputWrapper.toggleLight;
			}
			else
			{
				// Outputs are zeroed while no wrapper is known.
				this.FindWrapper();
				this.forwardAxis = 0f;
				this.horizontalAxis = 0f;
				this.upAxis = 0f;			
				this.fire = false;
				this.pulseAR = false;
				this.toggleLight = false;
			}
			yield return null;
		}
	}
	
	public void Reset()
	{
		this.toggleForwardInput = false;
		this.toggleTurningInput = false;
	}
	
	public void ToggleDirection (bool motorised, bool steering)
	{
		if (motorised)
		{
			this.toggleForwardInput = !this.toggleForwardInput;
		}
		
		if (steering)
		{
			this.toggleTurningInput = !this.toggleTurningInput;
		}
	}
	
	public void ClearPulseAR()
	{
		// This dereferences inputWrapper, so it requires a wrapper to have been found.
		this.inputWrapper.pulseAR = false;
		this.pulseAR = false;
	}
}
