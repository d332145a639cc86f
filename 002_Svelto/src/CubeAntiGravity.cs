/*
 * Pushes the parent vehicle upward at this block's position each physics step, easing off as the
 * body rises. The Rigidbody is found in Start from this object or its parent and re-found on one
 * specific chain message; Break removes only this component.
 */
using System;
using Svelto.Communication.SignalChain;
using Svelto.IoC;
using UnityEngine;

public sealed class CubeAntiGravity : MonoBehaviour, IChainListener
{
	[Inject]
	internal ForceFilter ForceFilter
	{
		private get
		{
			return this._forceFilter;
		}
		set
		{
			this._forceFilter = value;
		}
	}

	private void Awake()
	{
		this._awakeTime = Time.time;
	}

	private void Start()
	{
		this._rigidbody = this.FindRigidbody();
		this._forceScale = 0.2f;
	}

	private Rigidbody FindRigidbody()
	{
		Rigidbody rigidbody = base.rigidbody;
		if (rigidbody != null)
		{
			return rigidbody;
		}
		rigidbody = base.transform.parent.gameObject.rigidbody;
		if (rigidbody != null)
		{
			return rigidbody;
		}
		return null;
	}

	private void FixedUpdate()
	{
		if (this._rigidbody != null)
		{
			// No force is applied for 0.1 seconds after Awake.
			if (Time.time < this._awakeTime + 0.1f)
			{
				return;
			}
			// Strength is 1 at rest or falling and drops linearly with upward speed to 0 at 5:
			// rising at 2 gives 0.2 × 3 = 0.6.
			float strength = this._forceScale * (5f - Mathf.Clamp(Vector3.Dot(this._rigidbody.velocity, Vector3.up), 0f, 5f));
			Vector3 force = this.ForceFilter.GetSafeCubeForce(-Physics.gravity * this.ForceUpwards * strength * Time.fixedDeltaTime, base.transform.position.y);
			this._rigidbody.AddForceAtPosition(force, base.transform.position);
		}
	}

	public void Break()
	{
		UnityEngine.Object.Destroy(this);
	}

	public void Listen<T>(T message)
	{
		if (message is string)
		{
			string text = message as string;
			if (text == StringDecoder.GetString(-62491822))
			{
				this._rigidbody = this.FindRigidbody();
			}
		}
	}

	public float ForceUpwards = 1f;

	private Rigidbody _rigidbody;

	private float _forceScale;

	private float _awakeTime;

	private ForceFilter _forceFilter;
}
