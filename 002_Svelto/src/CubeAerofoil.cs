/*
 * Drives one wing block: each frame it turns the flap toward the player's steering input, and each
 * physics step it pushes the vehicle's shared Rigidbody with lift, banking, sideways, flap and
 * drag forces. Start finds the body, decides from the wing's orientation whether it lifts, and
 * registers player-owned wings with AerofoilTracker, which supplies base angular drag and carrying
 * mass. Update builds an input vector from the CubeInput added in Awake, mixes it into one flap
 * value by facing and rotates the flap.
 */
using Svelto.IoC;
using UnityEngine;

/// <summary>
/// Class for controlling airplane aerofoil nodes
/// </summary>
public sealed class CubeAerofoil : MonoBehaviour
{
	[Inject]
	internal AerofoilBalancer AerofoilTracker
	{
		private get
		{
			return this._aerofoilTracker;
		}
		set
		{
			this._aerofoilTracker = value;
		}
	}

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

	[Inject]
	internal ChunkRepository OwnershipTracker
	{
		private get
		{
			return this._ownershipTracker;
		}
		set
		{
			this._ownershipTracker = value;
		}
	}

	private CubeFace GetFacingDirection()
	{
		return this._facingDirection;
	}

	public CubeFace facingDirection
	{
		set
		{
			this._facingDirection = value;
		}
	}

	private CubeInput GetCubeInput()
	{
		return this._cubeInput;
	}

	public CubeInput cubeInput
	{
		set
		{
			this._cubeInput = value;
		}
	}

	private bool GetInput()
	{
		return this._input;
	}

	public bool input
	{
		set
		{
			this._input = value;
		}
	}

	private int GetYInputDir()
	{
		return this._yInputDir;
	}

	public int yInputDir
	{
		set
		{
			this._yInputDir = value;
		}
	}

	private int GetXInputDir()
	{
		return this._xInputDir;
	}

	public int xInputDir
	{
		set
		{
			this._xInputDir = value;
		}
	}

	/// <summary>
	/// Scales lift, banking, flap force and drag; invCOMRatio scales only the sideways force.
	/// </summary>
	public float COMRatio
	{
		get
		{
			return this._comRatio;
		}
		set
		{
			this._comRatio = value;
		}
	}

	public float invCOMRatio
	{
		get
		{
			return this._invComRatio;
		}
		set
		{
			this._invComRatio = value;
		}
	}

	public Rigidbody RB
	{
		get
		{
			return this._rigidbody;
		}
		set
		{
			this._rigidbody = value;
		}
	}

	public bool isOwnedByPlayer
	{
		get
		{
			return this._isOwnedByPlayer;
		}
	}

	private void SetOwnedByPlayer(bool owned)
	{
		this._isOwnedByPlayer = owned;
	}

	/// <summary>
	/// Called by unity after the gameobject has been created
	/// </summary>
	private void Awake()
	{
		this.cubeInput = base.gameObject.AddComponent<CubeInput>();
	}

	/// <summary>
	/// Called by unity after the Awake method
	/// </summary>
	private void Start()
	{
		if (base.transform.parent != null)
		{
			// _rigidbodyTransform is set only here and supplies the body's axes for the lift test,
			// lift and banking.
			this.RB = base.transform.parent.rigidbody;
			this._rigidbodyTransform = this.RB.transform;
		}
		// A wing lifts only if its forward axis is not nearly perpendicular to the body's forward
		// (|dot| > 0.1) and its up axis is not close to the body's up (|dot| < 0.9); otherwise
		// FixedUpdate skips lift and banking.
		if (Mathf.Abs(Vector3.Dot(this._rigidbodyTransform.forward, this.T.forward)) > 0.1f && Mathf.Abs(Vector3.Dot(this._rigidbodyTransform.up, this.T.up)) < 0.9f)
		{
			this._generatesLift = true;
		}
		else
		{
			this._generatesLift = false;
		}
		GameObject rootGameObject = TransformUtility.FindRootGameObject(base.transform);
		int cubeId = this.OwnershipTracker.GetMachineId(rootGameObject);
		this.SetOwnedByPlayer(this.OwnershipTracker.IsLocalPlayer(cubeId));
		// FixedUpdate and OnDestroy repeat this ownership check, so other wings never apply
		// forces.
		if (this.isOwnedByPlayer)
		{
			this.AerofoilTracker.QueueAdd(this);
		}
		this._dragVelocityRange = this.dragMaxVelocity - this.dragMinVelocity;
	}

	/// <summary>
	/// Receives a broadcast action
	/// </summary>
	/// <param name="message">an object representing the action</param>
	public void Listen<T>(T message)
	{
		if (message is string)
		{
			string text = message as string;
			// This one message makes the wing re-read RB from T's parent; _rigidbodyTransform is
			// not refreshed.
			if (text == StringDecoder.GetString(-62491822))
			{
				this.RB = this.T.parent.rigidbody;
			}
		}
	}

	/// <summary>
	/// Generates a Vector3 based on a CubeInput object
	/// </summary>
	/// <param name="input">the CubeInput object</param>
	private Vector3 BuildInputVector(CubeInput input)
	{
		Vector3 result = default(Vector3);
		if (input.Right)
		{
			result.x = 1f;
		}
		else if (input.Left)
		{
			result.x = -1f;
		}
		else
		{
			result.x = 0f;
		}
		if (input.Up)
		{
			result.y = 1f;
		}
		else if (input.Down)
		{
			result.y = -1f;
		}
		else
		{
			result.y = 0f;
		}
		if (this.GetYInputDir() == 1)
		{
			result.y = -result.y;
		}
		if (input.Forward)
		{
			result.z = 1f;
		}
		else if (input.Back)
		{
			result.z = -1f;
		}
		else
		{
			result.z = 0f;
		}
		return result;
	}

	public float FlatDistanceToCOM()
	{
		return Vector3.Distance(this.RB.worldCenterOfMass - new Vector3(0f, this.RB.worldCenterOfMass.y, 0f), this.T.position - new Vector3(0f, this.T.position.y, 0f));
	}

	private void UpdateFlapInput()
	{
		if (this.GetCubeInput() != null)
		{
			this._inputVector = this.BuildInputVector(this.GetCubeInput());
		}
		// Side-facing wings blend vertical and horizontal input by XToYRatio, so with 0.25 and
		// pure up input a Right wing gets 0.75 and a Left wing -0.75; Up and Down wings use
		// horizontal input signed by xInputDir, and other faces leave _flapInput unchanged.
		switch (this.GetFacingDirection())
		{
		case CubeFace.Right:
			this._flapInput = this._inputVector.y * (1f - this.XToYRatio) + this._inputVector.x * this.XToYRatio;
			break;
		case CubeFace.Left:
			this._flapInput = -this._inputVector.y * (1f - this.XToYRatio) + this._inputVector.x * this.XToYRatio;
			break;
		case CubeFace.Up:
			this._flapInput = this.GetXInputDir() * this._inputVector.x * (1f - this.XToYRatio);
			break;
		case CubeFace.Down:
			this._flapInput = -this.GetXInputDir() * this._inputVector.x * (1f - this.XToYRatio);
			break;
		}
	}

	private void UpdateFlapRotation()
	{
		// With no input the flap returns toward zero by flapSpeed per frame without overshooting
		// (flapSpeed 5: 10, 5, 0); with input it steps toward the input's sign, limited to ±40
		// degrees.
		if (this._flapInput == 0f)
		{
			if (this._previousFlapAngle > 0f)
			{
				this._flapAngle = Mathf.Clamp(this._previousFlapAngle - this.flapSpeed, 0f, 80f);
			}
			if (this._previousFlapAngle < 0f)
			{
				this._flapAngle = Mathf.Clamp(this._previousFlapAngle + this.flapSpeed, -80f, 0f);
			}
		}
		else
		{
			this._flapAngle = Mathf.Clamp(this._flapAngle + Mathf.Sign(this._flapInput) * this.flapSpeed, -40f, 40f);
		}
		// Undoing the previous angle before applying the new one keeps the flap's rotation equal
		// to _flapAngle instead of accumulating.
		this.flap.transform.Rotate(-Vector3.right, -this._previousFlapAngle);
		this.flap.transform.Rotate(-Vector3.right, this._flapAngle);
		this._previousFlapAngle = this._flapAngle;
	}

	/// <summary>
	/// Update method for the wing
	/// </summary>
	private void Update()
	{
		this.UpdateFlapInput();
		this.UpdateFlapRotation();
	}

	private void ComputeVelocityFactor()
	{
		// Speed along the wing's forward axis in either direction, clamped to [0, optimumVelocity]
		// and divided by it, giving 0 to 1; optimumVelocity 40 and 20 forward gives 0.5.
		float forwardSpeed = this.RB.velocity.magnitude * Mathf.Clamp01(Mathf.Abs(Vector3.Dot(this.T.forward, this.RB.velocity.normalized)));
		this._velocityFactor = 1f / this.optimumVelocity * Mathf.Abs(Mathf.Clamp(forwardSpeed, 0f, this.optimumVelocity));
	}

	private void ComputeAngleOfAttackFactor()
	{
		// Ratio of the forward part to the face-on part of the airflow, capped at 1: forward 0.5
		// and up 0.8 give 0.625, and zero velocity gives 0.
		this._angleOfAttackFactor = Mathf.Clamp01(Mathf.Abs(Vector3.Dot(this.T.forward, this.RB.velocity.normalized)) / Mathf.Clamp(Mathf.Abs(Vector3.Dot(this.T.up, this.RB.velocity.normalized)), 0.0001f, 1f));
	}

	private void ApplyAngularDrag()
	{
		// Angular drag rises from the tracker's base at rest to the larger of base and
		// angularDragMax at optimumVelocity: base 0.5, max 2 and half optimum speed give 1.25.
		// Each owned wing overwrites the shared body's value rather than adding to it.
		float dragRange = Mathf.Clamp(Mathf.Max(this.angularDragMax, this.AerofoilTracker.GetAngularDrag()) - this.AerofoilTracker.GetAngularDrag(), 0f, this.angularDragMax);
		this.RB.angularDrag = this.AerofoilTracker.GetAngularDrag() + 1f / this.optimumVelocity * Mathf.Clamp(this.RB.velocity.magnitude, 0f, this.optimumVelocity) * dragRange;
	}

	private void ApplyLift()
	{
		float verticalSpeed = this.RB.velocity.magnitude * Mathf.Clamp(Vector3.Dot(Vector3.up, this.RB.velocity.normalized), -1f, 1f);
		// Lift fades as the body climbs: with maxLiftVelocity 10, rising at 5 halves it and rising
		// at 10 or more removes it, while level flight or falling keeps it full.
		float liftFalloff = 1f - 1f / this.maxLiftVelocity * Mathf.Clamp(verticalSpeed, 0f, this.maxLiftVelocity);
		// Lift also shrinks as the body tilts from upright and scales with carrying mass as a
		// share of body mass, capped at 1.
		float levelFactor = Mathf.Clamp01(Mathf.Abs(Vector3.Dot(Vector3.up, this._rigidbodyTransform.up)));
		float massFactor = 1f / this.RB.mass * Mathf.Clamp(this.AerofoilTracker.GetTotalCarryingMass(), 0f, this.RB.mass);
		float liftAmount = this.RB.mass * this.liftAccel * liftFalloff * this._velocityFactor * this._angleOfAttackFactor * this.COMRatio * levelFactor * massFactor;
		Vector3 force = Vector3.up * liftAmount;
		force = this.ForceFilter.GetSafeCubeForce(force, this.T.position.y);
		if (force.magnitude > 0f)
		{
			this.RB.AddForce(force);
		}
	}

	private void ApplyBanking()
	{
		// Largest when the body is rolled while its nose stays level; zero when upright or
		// pointing straight up or down.
		float bankFactor = Mathf.Clamp01((1f - Mathf.Abs(Vector3.Dot(this._rigidbodyTransform.up, Vector3.up))) * (1f - Mathf.Abs(Vector3.Dot(this._rigidbodyTransform.forward, Vector3.up))));
		// A horizontal push across the body's forward axis, its side set by the tilt of the body's
		// right axis and flipped by yInputDir; Mathf.Sign of 0 counts as positive.
		Vector3 direction = Vector3.Cross(Vector3.up, this._rigidbodyTransform.forward) * Mathf.Sign(Vector3.Dot(this._rigidbodyTransform.right, Vector3.up) * -this.GetYInputDir());
		float bankAmount = this.RB.mass * this._velocityFactor * this._angleOfAttackFactor * this.COMRatio * this.bankingForce * bankFactor;
		Vector3 force = direction * bankAmount;
		if (force.magnitude > 0f)
		{
			this.RB.AddForceAtPosition(force, this.T.position);
		}
	}

	private void ApplyLateralForce()
	{
		float lateralSpeed = Vector3.Dot(this.T.right, this.RB.velocity);
		// Opposes the velocity component along the wing's right axis, damping sideways sliding.
		Vector3 force = -this.T.right * this.RB.mass * this.invCOMRatio * lateralSpeed * this._velocityFactor * this._angleOfAttackFactor * this.lateralForceScalar;
		force = this.ForceFilter.GetSafeCubeForce(force, this.T.position.y);
		if (force.magnitude > 0f)
		{
			this.RB.AddForceAtPosition(force, this.T.position);
		}
	}

	private void ApplyFlapForce()
	{
		float forwardSpeed = this.RB.velocity.magnitude * Vector3.Dot(this.T.forward, this.RB.velocity.normalized);
		// Signed forward speed over optimumVelocity, clamped to -1..1, so moving backward reverses
		// the flap force.
		float speedFactor = 1f / this.optimumVelocity * Mathf.Clamp(forwardSpeed, -this.optimumVelocity, this.optimumVelocity);
		Vector3 force = this.T.right * this._flapInput * speedFactor * this.flapForceScalar * this.COMRatio * this.RB.mass;
		force = this.ForceFilter.GetSafeCubeForce(force, this.T.position.y);
		if (force.magnitude > 0f)
		{
			this.RB.AddForceAtPosition(force, this.T.position);
		}
	}

	private void ApplyDrag()
	{
		// Speed with any downward part removed, so falling adds no drag; drag starts above
		// dragMinVelocity and the curve input is capped at the range.
		float nonFallingSpeed = this.RB.velocity.magnitude - Mathf.Clamp(Vector3.Dot(this.RB.velocity, Vector3.down), 0f, this.RB.velocity.magnitude);
		float dragCurve = CurveEvaluator.Evaluate(Mathf.Clamp(nonFallingSpeed - this.dragMinVelocity, 0f, this._dragVelocityRange), this._dragVelocityRange, InterpollationCurve.Square);
		float dragAmount = this.RB.mass * this.COMRatio * (this.RB.velocity.magnitude * (1f / Time.fixedDeltaTime)) * dragCurve;
		this.RB.AddForce(-1f * this.RB.velocity.normalized * dragAmount);
	}

	public Transform T;

	public Transform flap;

	public float flapForceScalar;

	public float lateralForceScalar;

	public float liftAccel;

	public float maxLiftVelocity;

	public float optimumVelocity;

	public float bankingForce;

	public float angularDragMax;

	public float maxCarryingMass;

	public float flapSpeed;

	/// <summary>
	/// Share of horizontal input in a side-facing wing's flap value; Up and Down wings use one
	/// minus this share.
	/// </summary>
	public float XToYRatio;

	public float dragMinVelocity = 16f;

	public float dragMaxVelocity = 20f;

	private float _flapInput;

	private Vector3 _inputVector;

	private float _flapAngle;

	private float _previousFlapAngle;

	private bool _generatesLift;

	private Transform _rigidbodyTransform;

	private float _velocityFactor;

	private float _angleOfAttackFactor;

	private float _reservedFactor;

	private float _dragVelocityRange;

	private AerofoilBalancer _aerofoilTracker;

	private ForceFilter _forceFilter;

	private ChunkRepository _ownershipTracker;

	private CubeFace _facingDirection;

	private CubeInput _cubeInput;

	private bool _input;

	private int _yInputDir;

	private int _xInputDir;

	private float _comRatio;

	private float _invComRatio;

	private Rigidbody _rigidbody;

	private bool _isOwnedByPlayer;

	/// <summary>
	/// FixedUpdate is called at a standard interval
	/// </summary>
	private void FixedUpdate()
	{
		if (this.RB != null && this.isOwnedByPlayer)
		{
			// These two factors come first because lift, banking, flap and sideways forces all
			// read them.
			this.ComputeVelocityFactor();
			this.ComputeAngleOfAttackFactor();
			this.ApplyAngularDrag();
			if (this._generatesLift)
			{
				this.ApplyLift();
				this.ApplyBanking();
			}
			this.ApplyFlapForce();
			this.ApplyLateralForce();
			this.ApplyDrag();
		}
	}

	private void OnDestroy()
	{
		if (this.isOwnedByPlayer)
		{
			// Mirrors the registration in Start, which happened only for player-owned wings.
			this.AerofoilTracker.QueueRemove(this);
		}
	}
}
