/*
 * Holds a vehicle's hover blade at an adjustable height above the ground and drives it sideways
 * and fore-aft from player input. Update reads this blade's own CubeInput, remaps the input to the
 * blade's facing and moves the target height. FixedUpdate then builds one composite force in a
 * fixed order: hover lift, vertical damping, lateral drive or drift damping, and slope slide. It
 * applies that force at the thrust point of the parent rigidbody, and only for a local player. The
 * last force, the ground hit and the floor distance stay readable for CubeHoverBladeGFX.
 */
using UnityEngine;

public sealed class CubeHoverBlade : MonoBehaviour, IDisableOffScreen, IRemoteMultiplayer, Svelto.Communication.SignalChain.IChainListener
{
	public bool displayDebugLog;
	public float idealMass;
	public float maxHoverHeight;
	/// <summary>
	/// Target height above the floor. Start sets it to a third of maxHoverHeight, and
	/// HeightChangeAdjustment then moves it with up/down input.
	/// </summary>
	private float _idealHoverHeight = 0.0001f;
	public float maxHoverForce;
	private float maxHoverForceScaled = 1f;
	public float maxLateralForce;
	private float maxLateralForceScaled = 1f;
	public float maxLateralVelocity;
	public float sideThrustRatio;
	public float hoverThreshold;
	public float hoverDamping;
	public float lateralForwardsDamping;
	public float lateralSidewaysDamping;
	/// <summary>
	/// Last downward raycast result. SlopeSlide reuses its normal, and GetHit hands it to the
	/// graphics component.
	/// </summary>
	private RaycastHit hit;
    public Transform thrustTransform;
	public float heightChangeSpeed;
	public float hillSlideForce;
	/// <summary>
	/// Written each frame in Update and read by HorDamping in FixedUpdate, so the physics step uses
	/// the most recent remapped input.
	/// </summary>
	private Vector3 inputVector;
	private Vector3 newForce;
	private Vector3 lastPos;
	/// <summary>
	/// Displacement since the previous fixed step, not divided by time, so it is in distance per
	/// step.
	/// </summary>
	private Vector3 posVelocity;
	private float speed;
	/// <summary>
	/// Corrected floor distance: between 0 and twice maxHoverHeight when a floor is found,
	/// float.MaxValue when none is.
	/// </summary>
	private float closeness;
	/// <summary>
	/// Height of the thrust point above the world centre of mass, measured once in Start.
	/// </summary>
	private float yOffset;
	private float vForce;
	private bool facingForwardsBackwards;
	private CubeFace _facingDirection;
	/// <summary>
	/// Share of the ideal mass the rigidbody has, clamped to 0.1..1, which scales every force so
	/// light vehicles are not overpowered.
	/// </summary>
	private float massPercent = 1f;
	private float inverseIdealMass;
	private float inverseIdealHoverThreshold = 1f;
	private float inverseAbsMaxLateralVelocity = 1f;
	private Vector3 thrustPos;

	private Transform rbT;
	private Transform t;
	private float initTimeOffset;

	public int Level = 1;
	private bool _isRemotePlayer = false;

	public bool isRemotePlayer {
		private get {
			return _isRemotePlayer;
		}
		set {
			this._isRemotePlayer = value;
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
	
	private bool _xInputFlipped = false;
	
	public bool xInputFlipped {
		private get {return this._xInputFlipped;}
		set {this._xInputFlipped = value;}
	}
	
	public CubeFace facingDirection
	{		
		private get
		{			
			return this._facingDirection;
		}
		set
		{
			this._facingDirection = value;
			this.facingForwardsBackwards = (this._facingDirection == CubeFace.Front || this._facingDirection == CubeFace.Back);
		}
	}

	public RaycastHit GetHit()
	{
		return this.hit;
	}

	public Vector3 GetCompositeForce()
	{
		return this.newForce;
	}

	public float GetDistToFloor()
	{
		return this.closeness;
	}
	
	private int _raycastLayer;
	
	public int raycastLayer
	{
		get
		{
			return this._raycastLayer;
		}
		private set
		{
			this._raycastLayer = value;
		}
	}
	
	private Rigidbody _RB;
	
	public Rigidbody RB
	{
		get
		{
			return this._RB;
		}
		private set
		{
			this._RB = value;
		}
	}

	// INIT
	private void Awake()
	{
		// Forces debug rays on whatever the serialized value was.
		this.displayDebugLog = true;
		// Each blade adds its own CubeInput, so its input does not depend on any other component.
		this.cubeInput = base.gameObject.AddComponent<CubeInput>();
		this.t = this.transform;
		// Bit mask that limits the floor raycasts to the two layers named here.
		this.raycastLayer = 1 << PhysicsLayers.LayerIndexFourteen | 1 << PhysicsLayers.LayerIndexTwelve;
		// Reciprocals are cached so later steps can multiply. A value of zero or less falls back
		// to 1 so nothing divides by zero.
		if (this.idealMass > 0f)
		{
			this.inverseIdealMass = 1f / this.idealMass;
		}
		else
		{
			this.inverseIdealMass = 1f;
		}
		if (this.hoverThreshold > 0f)
		{
			this.inverseIdealHoverThreshold = 1f / this.hoverThreshold;
		}
		else
		{
			this.inverseIdealHoverThreshold = 1f;
		}
		// When maxLateralVelocity is zero or less, the field keeps its initial 1.
		if (this.maxLateralVelocity > 0f)
		{
			this.inverseAbsMaxLateralVelocity = 1f / this.maxLateralVelocity;
		}
		this.initTimeOffset = Time.time;
	}

	private void Start()
	{
		this.RB = TransformUtility.GetRigidbodyParent(t);
		this.rbT = this.RB.transform;
		this.lastPos = this.t.position;
		// Taken once so that SetFloorDist can correct later readings as the vehicle tilts.
		this.yOffset = (this.thrustTransform.position - this.rbT.TransformPoint(this.RB.centerOfMass)).y;
		// Example: with maxHoverHeight 3 the vehicle starts aiming for a height of about 1.
		this._idealHoverHeight = this.maxHoverHeight * 0.3333f;
	}
	
	// PREP VARIABLES
	private void FixedUpdate()
	{
		// Forces are skipped for 0.1 s after Awake so the physics can settle first.
		if (Time.time < this.initTimeOffset + 0.1f)
		{
			return;
		}
		if (this.RB != null)
		{
			this.newForce = Vector3.zero;
			this.thrustPos = this.thrustTransform.position;
			// The order matters. PrepVars supplies posVelocity, SetFloorDist supplies closeness,
			// and Hover sets massPercent and the scaled limits that the later steps clamp against.
			this.PrepVars();        // Prepare variables we will need later for the rest of the calculations
			this.SetFloorDist();    // get distance to ground                
			this.Hover();           // hover logic
			this.HeightControl();   // Check if user wants to control height
			this.HorDamping();      // Control forward/backward doming and side-ways damping
			this.SlopeSlide();      // Make it slide down slopes without player input (or afterwards)
			this.Apply();
		}
	}
	
	private void PrepVars()
	{
		this.posVelocity = this.t.position - this.lastPos;
		this.speed = this.posVelocity.magnitude;
		this.lastPos = this.t.position;
	}
	
	private void SetFloorDist()
	{
		// Looks straight down from the thrust point, reaching twice the hover height.
		bool floorDetected = Physics.Raycast(this.thrustPos, -Vector3.up, out this.hit, this.maxHoverHeight * 2f, this.raycastLayer);
		if (floorDetected)
		{
			float yDif = this.thrustPos.y - this.RB.worldCenterOfMass.y;
			this.closeness  = Vector3.Distance(this.thrustPos, this.hit.point);
			// Example: hit distance 1.2, yOffset 0.5 and current yDif 0.5 give 1.2. If the thrust
			// point tilts to 0.3 above the centre of mass, the result becomes 1.0.
			this.closeness = Mathf.Clamp((this.closeness - this.yOffset) + yDif, 0f, this.maxHoverHeight * 2f);
		}
		else
		{
			// With no floor, GetHoverDamping returns 0, so there is no lift, and ApplyHorDamping
			// adds no drive.
			this.closeness = float.MaxValue;
		}
	}
	
	private void Hover()
	{
		// Example: idealMass 1000 with mass 500 gives 0.5. Mass 50 clamps to 0.1 and mass 2000
		// clamps to 1.
		this.massPercent = Mathf.Clamp(this.inverseIdealMass * this.RB.mass, 0.1f, 1f);		// Calculate how much our ideal force and max force should be scaled by
		this.maxHoverForceScaled = this.maxHoverForce * this.massPercent;
		this.maxLateralForceScaled = this.maxLateralForce * this.massPercent;
		// Lift is maxHoverForce scaled by a factor of 0 to 1 that falls as the blade rises past
		// the target band.
		this.vForce = this.maxHoverForce * this.GetHoverDamping() * this.massPercent;
		Vector3 hoverForce = Vector3.up * this.vForce;
		this.newForce += hoverForce;
		if (this.displayDebugLog)
		{
			Debug.DrawRay(this.thrustPos, hoverForce * 0.002f, Color.white); // whitefor hover
		}
	}
	
	private void HeightControl()
	{
		// Vertical step displacement, multiplied by the step speed and divided by the step time.
		float velocity = Vector3.Dot(this.posVelocity, Vector3.up) * this.speed / Time.fixedDeltaTime;
		// Weight is 1 at the target height and falls linearly to 0 once the height is a full
		// target height away. Example: target 1 and closeness 1.25 give 0.75.
		float velocityScalar = 1f - 1f / this._idealHoverHeight * Mathf.Clamp(Mathf.Abs(this.closeness - this._idealHoverHeight), 0f, this._idealHoverHeight);
		// Opposes vertical motion, capped at the mass-scaled hover force.
		float heightForce = Mathf.Clamp(this.hoverDamping * velocity * this.massPercent, -this.maxHoverForceScaled, this.maxHoverForceScaled);
		Vector3 heightControlForce = Vector3.down * heightForce * velocityScalar;
		this.newForce += heightControlForce;
		if (this.displayDebugLog)
		{
			Debug.DrawRay(this.thrustPos, heightControlForce * 0.002f, Color.red);              // redfor downwards
		}
	}
	
	private void HorDamping()
	{

		// Inputs beyond the 0.1 dead zone drive along the blade's right axis, with the sign
		// flipped relative to the input. Inside the dead zone, drift on that axis is damped
		// instead.
		if (this.inputVector.x > 0.1f) 
		{
			this.ApplyHorDamping(-this.t.right, Mathf.Abs(this.inputVector.x));
		}
		else if (this.inputVector.x < -0.1f)
		{
			this.ApplyHorDamping(this.t.right, Mathf.Abs(this.inputVector.x));
		}
		else if (this.inputVector.x < 0.1f && this.inputVector.x > -0.1f) {
			if (this.facingForwardsBackwards)
			{
				this.HorLateralDamping(this.t.right, this.lateralSidewaysDamping);     // applying damping when we are facing forwards
			}
			else
			{
				this.HorLateralDamping(this.t.right, this.lateralForwardsDamping);     // applying damping when we are facing sideways    
			}
		}
		
		// Fore-aft input drives along the blade's up axis.
		if (this.inputVector.z > 0.1f)
		{
			this.ApplyHorDamping(-this.t.up, Mathf.Abs(this.inputVector.z));
		}
		else if (this.inputVector.z < -0.1f)
		{
			this.ApplyHorDamping(this.t.up, Mathf.Abs(this.inputVector.z));
		}
		else if (this.inputVector.z < 0.1f && this.inputVector.z > -0.1f)
		{
			if (this.facingForwardsBackwards)
			{
				this.HorLateralDamping(this.t.up, this.lateralForwardsDamping);
			}
			else
			{
				this.HorLateralDamping(this.t.up, this.lateralSidewaysDamping);
			}
		}
	}
	
	private void ApplyHorDamping(Vector3 horDirection, float axisModifier)
	{
		Vector3 horForce;
		Vector3 horDirectionNoY = (horDirection - new Vector3(0f, horDirection.y, 0f)).normalized;
		float dot = Vector3.Dot(horDirectionNoY, this.posVelocity);
		// Drive fades as step displacement along the direction nears maxLateralVelocity and
		// reverses beyond it. Example: max 2 and displacement 1 give 0.5, and displacement 4
		// clamps to -1.
		float lateralScalar = Mathf.Clamp(1f - this.inverseAbsMaxLateralVelocity * dot, -1f, 1f);
		var horForceScalar = (lateralScalar * this.maxLateralForce) * axisModifier * this.massPercent;
		horForce = horDirection * horForceScalar;
		// We only want to apply the ability to move left/right/forwards/backwards when we are near the ground (not high up in the air)
		if (this.closeness <= this.maxHoverHeight * 2f)
		{
			// closeness never exceeds twice maxHoverHeight when a floor is found, so drive is
			// dropped only when the raycast found no floor.
			this.newForce += horForce;
		}        
		if (this.displayDebugLog)
		{
			Debug.DrawRay(this.thrustPos, horForce * 0.002f, Color.magenta); // lateral movement input forces
		}
	}
	
	private void HorLateralDamping(Vector3 velocityDir, float damageAmount)
	{
		Vector3 horDirectionNoY = (velocityDir - new Vector3(0f, velocityDir.y, 0f)).normalized;
		float velocity = Vector3.Dot(this.posVelocity, horDirectionNoY) * this.speed / Time.fixedDeltaTime;
		// Damping grows with speed along the flattened axis and is capped at the mass-scaled
		// lateral force.
		float finalForce = Mathf.Clamp(damageAmount * velocity * this.massPercent, -this.maxLateralForceScaled, this.maxLateralForceScaled);
		Vector3 newForce = -velocityDir * finalForce;
		this.newForce += newForce;
		if (this.displayDebugLog)
		{
			Debug.DrawRay(this.thrustPos, newForce * 0.002f, Color.red);                    // red for damping
		}
	}
	
	private void SlopeSlide()
	{
		// Get horizontal normal direction
		Vector3 hillSlideDirection = this.hit.normal;
		// Dropping the normal's vertical part leaves a push toward the downhill side, which is
		// zero on flat ground.
		hillSlideDirection.y = 0f;
		
		// adjust the slide force via a multiplier to account for insanely large masses
		this.newForce += hillSlideDirection * this.hillSlideForce * this.massPercent;
		if (this.displayDebugLog)
		{
			Debug.DrawRay(this.thrustPos, hillSlideDirection, Color.blue);
		}
	}

	private void Apply()
	{
		// Remote and kinematic bodies still compute forces, for the graphics, but never receive
		// them.
		if (!this.isRemotePlayer && !this.RB.isKinematic)
		{
			this.RB.AddForceAtPosition(this.newForce, this.thrustPos);
		}
	}
	
	/// <summary>
	/// Example: target 1 and threshold 0.5. Below 0.5 the result is 1 and above 1.5 it is 0.
	/// Between those it falls linearly, so 1.0 gives 0.5.
	/// </summary>
	private float GetHoverDamping()
	{
		if (this.closeness < this._idealHoverHeight - this.hoverThreshold)
		{
			return 1f;
		}
		if (this.closeness > this._idealHoverHeight + this.hoverThreshold)
		{
			return 0f;
		}
		return (this.inverseIdealHoverThreshold * 0.5f) * (this._idealHoverHeight + this.hoverThreshold - this.closeness);
	}
	
	private void Update()
	{
		this.GetInput();
		this.HeightChangeAdjustment();
	}
	
	private void GetInput()
	{
		// Each facing below remaps the input. Reflect about an axis negates that component. For
		// Front, z is negated. For Back, the 180° turn and the reflect together leave only x
		// negated. For Left, x and z swap. For Right, they swap and both are negated. y is never
		// changed.
		this.inputVector = this.GetRawInput(cubeInput);
		
		// Modify the input depending on the direction we are facing
		switch (this.facingDirection)
		{
			
		case CubeFace.Front:
			
			this.inputVector = Vector3.Reflect(this.inputVector, Vector3.forward);
			
			if (this.xInputFlipped)
			{
				this.inputVector = Vector3.Reflect(this.inputVector, Vector3.right);
			}
			
			break;
			
		case CubeFace.Back:
			
			this.inputVector = this.RotateAroundAxis(this.inputVector, 180f, Vector3.up);
			
			this.inputVector = Vector3.Reflect(this.inputVector, Vector3.forward);
			
			if (this.xInputFlipped)
			{
				this.inputVector = Vector3.Reflect(this.inputVector, Vector3.right);
			}
			
			break;    
			
		case CubeFace.Left:
			
			this.inputVector = this.RotateAroundAxis(this.inputVector, -90f, Vector3.up);
			
			this.inputVector = Vector3.Reflect(this.inputVector, Vector3.right);
			if (this.xInputFlipped)
			{
				this.inputVector = Vector3.Reflect(this.inputVector, Vector3.forward);
			}
			break;
			
		case CubeFace.Right:
			
			this.inputVector = this.RotateAroundAxis(this.inputVector, 90f, Vector3.up);
			
			this.inputVector = Vector3.Reflect(this.inputVector, Vector3.right);
			if (this.xInputFlipped)
			{
				this.inputVector = Vector3.Reflect(this.inputVector, Vector3.forward);
			}
			break;
		}
	}
	
	private void HeightChangeAdjustment()
	{
		// Frame-rate independent, and kept between 0.001 and maxHoverHeight.
		this._idealHoverHeight += this.inputVector.y * this.heightChangeSpeed * Time.deltaTime;
		this._idealHoverHeight = Mathf.Clamp(this._idealHoverHeight, 0.001f, this.maxHoverHeight);
	}
	
	private Vector3 RotateAroundAxis(Vector3 v, float angle, Vector3 axis)
	{
		Quaternion q = Quaternion.AngleAxis(angle, axis);
		return q * v;
	}
	
	private Vector3 GetRawInput(CubeInput inp)
	{
		Vector3 input;
		// Right wins over Left. Only x is scaled by sideThrustRatio.
		if (inp.Right)
		{
			input.x = this.sideThrustRatio;
		}
		else if (inp.Left)
		{
			input.x = -1f * this.sideThrustRatio;
		}
		else
		{
			input.x = 0f;
		}
		
		if (inp.Up)
		{
			input.y = 1f;
		}
		else if (inp.Down)
		{
			input.y = -1f;
		}
		else
		{
			input.y = 0f;
		}
		
		if (inp.Forward)
		{
			input.z = 1f;
		}
		else if (inp.Back)
		{
			input.z = -1f;
		}
		else
		{
			input.z = 0f;
		}
		return input;
	}
	
	public void Listen<T>(T message)
	{
		if (message is string)
		{
				
			var msg = message as string;
				
			// On this message the blade looks up its rigidbody parent again. RB may end up null,
			// and FixedUpdate then does nothing.
			if (msg == StringDecoder.GetString(-62491822))
			{
				this.RB = TransformUtility.GetRigidbodyParent(t);
				if (this.RB != null)
				{
					this.rbT = this.RB.transform;
				}
			}
		}
	}
}
