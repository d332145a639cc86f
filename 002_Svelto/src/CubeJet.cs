/*
 * A thruster on a player vehicle. Each frame it maps its facing to one directional input flag.
 * While that flag is set, FixedUpdate pushes the parent rigidbody along the jet's forward axis,
 * and the particle effects play. Thrust fades as forward speed approaches MaxVelocity and is
 * passed through the injected ForceFilter before being applied. Remote players only show the
 * effects.
 */
using Svelto.IoC;
using UnityEngine;

public sealed class CubeJet : MonoBehaviour, IDisableOffScreen, IRemoteMultiplayer, Svelto.Communication.SignalChain.IChainListener
{
	public int Level = 1;
	public float ForceMagnitude = 1f;							// The maximum magnitude the force can be
	public float MaxVelocity = 1f;
	public ParticleSystem[] jetParticleSystems;

	private Rigidbody parentRB;
	private ForceFilter _forceSource;
	
	[Inject]
	internal ForceFilter ForceSource
	{
		private get
		{
			return this._forceSource;
		}
		set
		{
			this._forceSource = value;
		}
	}
	
	private bool _isRemotePlayer = false;
	public bool isRemotePlayer
	{
		private get
		{
			return this._isRemotePlayer;
		}
		set
		{
			this._isRemotePlayer = value;
		}
	}

	private CubeFace _facingDirection;
	public CubeFace FacingDirection
	{
		private get
		{
			return this._facingDirection;
		}
		set
		{
			this._facingDirection = value;
		}
	}

	private CubeInput _cubeInput;
	
	public CubeInput cubeInput
	{
		get
		{
			return this._cubeInput;
		}
		private set
		{
			this._cubeInput = value;
		}
	}
	
	private Transform _transform;	
	public Transform JetTransform {
		get {return this._transform;}
		private set {this._transform = value;}
	}
	
	private bool _input;	
	public bool input {
		get {return this._input;}
		
		private set {this._input = value;}
	}
	
	private void Awake()
	{
		this._transform = this.transform;
		this.cubeInput = base.gameObject.AddComponent<CubeInput>();
	}
	
	private void Start()
	{
		if (this.JetTransform.parent != null)
		{
			// Only the direct parent is checked for a rigidbody, and parentRB stays null without
			// one, which stops all thrust.
			this.parentRB = this.JetTransform.parent.rigidbody;
		}
		
		foreach (var particleSystem in this.jetParticleSystems)
		{
			if (particleSystem != null)
			{
				particleSystem.Stop();
			}
		}
	}
	
	private void ApplyForce()
	{
		if (this.input)
		{
			// Forward speed clamped to 0..MaxVelocity feeds the curve, so moving backwards counts
			// as zero speed.
			float closeness = CurveEvaluator.Evaluate(Mathf.Clamp(Vector3.Dot(this.parentRB.velocity, this.JetTransform.forward), 0f, this.MaxVelocity), this.MaxVelocity, InterpollationCurve.SharpInverseSquare);
			var force = this.JetTransform.forward * this.ForceMagnitude * closeness;
			// The force is adjusted by the injected filter using the jet's world height before it
			// is applied.
			force = this.ForceSource.GetSafeCubeForce(force, this.JetTransform.position.y);
			this.parentRB.AddForceAtPosition(force, this.JetTransform.position);
		}
	}
	
	private void JetParticleSystemUpdate()
	{
		foreach (var particleSytem in this.jetParticleSystems)
		{
			if (particleSytem != null)
			{
				// Effects follow the input flag. Play and Stop are called only when the state
				// needs to change.
				if (!this.input)
				{
					if (!particleSytem.isStopped)
					{
						particleSytem.Stop();
					}
				}
				else if (!particleSytem.isPlaying)
				{
					particleSytem.Play();
				}
			}
		}
	}
	
	private void FixedUpdate()
	{
		if (this.parentRB != null)
		{
			if (!this.isRemotePlayer)
			{
				this.ApplyForce();
			}
		}
	}
	
	private void Update()
	{
		this.UpdateInput();
		this.JetParticleSystemUpdate();
	}
	
	private void UpdateInput()
	{
		// Each facing listens to the matching input direction. Any other facing leaves input
		// unchanged.
		switch (this.FacingDirection)
		{	
		case CubeFace.Up:
			this.input = this.cubeInput.Up;
			break;		
		case CubeFace.Down:
			this.input = this.cubeInput.Down;
			break;
		case CubeFace.Front:
			this.input = this.cubeInput.Forward;
			break;		
		case CubeFace.Back:
			this.input = this.cubeInput.Back;
			break;
		case CubeFace.Right:
			this.input = this.cubeInput.Right;
			break;
		case CubeFace.Left:
			this.input = this.cubeInput.Left;
			break;				
		}
	}
	
	public void Break()
	{
		// Removes only this component, and its GameObject stays.
		Destroy(this);
	}	

	public void Listen<T>(T message)
	{
		if (message is string)
		{
				
			var msg = message as string;
				
			if (msg == StringDecoder.GetString(-62491822))
			{
				// On this message the direct parent's rigidbody is read again.
				this.parentRB = this.JetTransform.parent.rigidbody;
			}
		}
	}
}
