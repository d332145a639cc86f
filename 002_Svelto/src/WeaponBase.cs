/*
 * Base for a turret weapon built from a BaseWeapon container, with setup in a fixed order: the
 * constructor reads transforms and stats, Bind supplies the pool, event hub and repository, Equip
 * picks the player slot, and Activate preallocates the muzzle flash and finds the raycaster. Each
 * frame, UpdateWeapon decays the burst counter, turns the horizontal and vertical parts toward the
 * raycaster's aim point at a capped speed, and samples velocity. Subclasses fire through FireShot,
 * which raycasts a spread direction and issues a hit or miss command, and through PlayShotEffects.
 * ComputeDamage spreads a hit's damage across cubes.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

internal abstract class WeaponBase
{
	internal FireTiming Holder;
	internal bool IsArmed;
	internal Transform WeaponTransform;
	internal WeaponInfo Stats;
	internal WeaponAccuracy Accuracy;

	protected bool IsSuppressed;
	protected bool IsEquipped;
	protected bool UsesAlternateEffect;
	/// <summary>
	/// Stays -1 until Equip sets the player slot used for the local-player, ammunition and team
	/// checks.
	/// </summary>
	protected int SlotIndex = -1;
	
	protected GameObjectPool EffectPool;
	protected ScopeController EventHub;
	protected ChunkRepository Inventory;
	protected WeaponEffects EffectSet;
	protected CameraShake CameraShaker;
	protected WeaponRaycast Raycaster;

	/// <summary>
	/// Normalising factor of the standard normal density, about 0.3989, used by
	/// GetRadialDistancyFromCenterNormalized.
	/// </summary>
	private readonly float OneOverSqrtOfTwoPi = 1/Mathf.Sqrt(2*Mathf.PI);
	
	private Quaternion ChasisInitialRotation;
	private Quaternion VerticalInitialRotation;
	private float CurrentHorizAimAngle;
	private float CurrentVertAimAngle;
	private float ConeOfFire;
	/// <summary>
	/// MovingAvgHorizVel and MovingAvgVertVel hold the angles, in radians, currently applied to the
	/// horizontal and vertical parts. MoveToAimDirection steps them toward CurrentHorizAimAngle and
	/// CurrentVertAimAngle and keeps them within -π..π.
	/// </summary>
	private float MovingAvgHorizVel;
	private float MovingAvgVertVel;
	/// <summary>
	/// Averaged linear velocity and rotational velocity (degrees per second per Euler axis).
	/// AveragePlacementTransform sets each to half the old value plus half the new sample.
	/// </summary>
	private Vector3 MovingAvgImpactPropduct = Vector3.zero;
	private Vector3 MovingAvgRotationalVelocity = Vector3.zero;
	private Vector3 oldPosition;
	private Vector3 oldRotation;
	/// <summary>
	/// A hit on another team sets this to 2, and each UpdateWeapon lowers it by one. IsBursting
	/// therefore stays true until the second UpdateWeapon after the hit; otherwise the counter
	/// keeps going below zero.
	/// </summary>
	private int recoverCounter;
	private WeaponMoveLimits MoveLimits;
	private MountMode MountingMode;

	public Transform HorizontalTransform;
	public Transform VerticalTransform;
	/// <summary>
	/// float.MinValue before the first shot, so the time since the last shot reads as very large.
	/// </summary>
	private float lastFired = float.MinValue;
	/// <summary>
	/// Starts with an empty handler so RaiseFired can invoke the chain without a null check.
	/// </summary>
	private Action<int> onChangeCallback = HandleOnWeaponChange;

	private Byte3 CurrentPositionCompressed;
	private bool UpdateCurrentPosition;
	private CubeInput currentTriggeredCube;
	private bool WasAimingLastFrame;
	private float AngularAccelerationSqr;
	private bool WentToOptimalAim;
	private CubeInstance ChasisCube;
	private Cube currentMuzzleMunitionCube;

	internal abstract void Prepare();

	internal WeaponBase(BaseWeapon Container)
	{
		Init(Container);
	}

	/// <summary>
	/// Synchronized locks on the instance, so concurrent adds and removes don't lose each other's
	/// changes.
	/// </summary>
	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void AddFireListener(Action<int> callback)
	{
		onChangeCallback += callback;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void RemoveFireListener(Action<int> callback)
	{
		onChangeCallback -= callback;
	}

	private void SetCurrentPositionCompressed(Byte3 additionalData)
	{
		CurrentPositionCompressed = additionalData;
	}

	internal Byte3 GetSavedPosition()
	{
		return CurrentPositionCompressed;
	}

	/// <summary>
	/// Writes UpdateCurrentPosition; while that is true, PlayMuzzleFlash shows nothing.
	/// </summary>
	internal void SetEffectsSuppressed(bool v)
	{
		UpdateCurrentPosition = v;
	}

	private bool GetUpdateCurrentPosition()
	{
		return UpdateCurrentPosition;
	}
	
	internal void SetSpread(float gunLooseness)
	{
		ConeOfFire = gunLooseness;
	}
	
	internal Vector3 GetVelocity()
	{
		return MovingAvgImpactPropduct;
	}
	
	internal Vector3 GetAngularVelocity()
	{
		return MovingAvgRotationalVelocity;
	}
	
	internal CubeInput GetCubeInput()
	{
		return currentTriggeredCube;
	}

	private void SetCurrentTriggeredCube(CubeInput currentTriggeredCube)
	{
		this.currentTriggeredCube = currentTriggeredCube;
	}
	
	internal float GetLastFireTime()
	{
		return lastFired;
	}

	public bool HasAimChanged()
	{
		return WasAimingLastFrame;
	}

	private void SetIsLockedOn(bool value)
	{
		WasAimingLastFrame = value;
	}

	public float GetAimSpeed()
	{
		return AngularAccelerationSqr;
	}

	private void SetAngularAccelerationSqr(float value)
	{
		AngularAccelerationSqr = value;
	}

	protected bool WasRotatedThisFrame()
	{
		return WentToOptimalAim;
	}

	private void SetWentToOptimalAim(bool value)
	{
		WentToOptimalAim = value;
	}

	protected CubeInstance GetCubeInstance()
	{
		return ChasisCube;
	}
	
	private void SetChasisCube (CubeInstance cubeInstance)
	{
		ChasisCube = cubeInstance;
	}

	internal bool IsBursting()
	{
		return recoverCounter > 0;
	}

	/// <summary>
	/// True restarts the two-step burst; false counts it down, misses included.
	/// </summary>
	internal void UpdateBurst(bool value) 
	{
		if (value)
			recoverCounter = 2;
		else
			recoverCounter--;
	}

	public Cube GetCurrentCube()
	{
		return currentMuzzleMunitionCube;
	}

	protected void SetCurrentCube(Cube value)
	{
		currentMuzzleMunitionCube = value;
	}

	internal void Bind(GameObjectPool effectPool, ScopeController eventHub, ChunkRepository
		inventory)
	{
		this.EffectPool = effectPool;
		this.EventHub = eventHub;
		this.Inventory = inventory;
	}
	
	private void Init(BaseWeapon Container)
	{
		// Camera.main must exist here. A new CubeInput component is added to the container on each
		// construction.
		WeaponTransform = Container.GetComponent<Transform>();
		MoveLimits = Container.MoveLimits;
		Stats = Container.WeaponStats;
		Accuracy = Container.Accuracy;
		EffectSet = Container.Effects;
		MountingMode = Container.MountingMode;
		HorizontalTransform = Container.HorizontalTransform;
		VerticalTransform = Container.VerticalTransform;
		CameraShaker = Camera.main.GetComponent<CameraShake>();
		SetCurrentTriggeredCube (Container.gameObject.AddComponent<CubeInput> ());
		SetChasisCube (Container.GetComponent<CubeInstance> ());
	}
	
	/// <summary>
	/// Needs Bind first, since both flags come from Inventory. The alternate muzzle flash is chosen
	/// when the player has no ammunition cubes.
	/// </summary>
	internal void Equip(int id)
	{
		SlotIndex = id;
		IsEquipped = Inventory.IsLocalPlayer(SlotIndex);
		UsesAlternateEffect = !Inventory.DoesPlayerHaveAnyAmmunitionCubes(SlotIndex);

	}
	
	internal void Activate(BaseWeapon Container)
	{
		// Preallocation reads UsesAlternateEffect, so Equip must have run. The state listener is
		// added only for the local player, matching the removal in Deactivate.
		InitGameObjects();

		if (Holder != null)
		{
			Holder.StartWatching(this);
		}

		if (IsEquipped)
		{
			EventHub.AddStateListener(HandleShowDisableCallback);
		}
		
		// Sets Raycaster, which PreUpdate and FireShot use every frame after this.
		InitializeInShotSortOfFunction();
	}

	internal virtual void Deactivate()
	{
		if (IsEquipped)
		{
			EventHub.RemoveStateListener(HandleShowDisableCallback);
		}

		if (Holder != null)
		{
			Holder.StopWatching(this);
		}

		SetCurrentCube(null);
	}
	
	internal virtual void HandleShowDisableCallback(TriggerState show, float remainingTime)
	{
		// Every trigger state other than Show suppresses the muzzle flash.
		IsSuppressed = show != TriggerState.Show;
	}

	private void InitGameObjects()
	{
		if (UsesAlternateEffect)
		{
			// One instance of the chosen prefab is created up front and set up by
			// SetupRecyclableObj.
			EffectPool.Preallocate(EffectSet.MuzzleFlashPrefab_E, 1, SetupRecyclableObj);
		}
		else
		{
			EffectPool.Preallocate(EffectSet.MuzzleFlashPrefab, 1, SetupRecyclableObj);
		}
	}

	protected virtual void InitializeInShotSortOfFunction()
	{
		try
		{
			// The weapon's local position in grid cells is what GetSavedPosition returns and what
			// FireShot sends as the weapon's cell.
			SetCurrentPositionCompressed(new Byte3(CubeGeometry.WorldToGrid(WeaponTransform.localPosition)));
			oldPosition = WeaponTransform.position;
			
			// These initial local rotations are the zero point that MoveToAimDirection rotates
			// from each frame.
			ChasisInitialRotation = HorizontalTransform.localRotation;

			if (VerticalTransform != null)
			{
				VerticalInitialRotation = VerticalTransform.localRotation;
			}
			
			Raycaster = GetWeaponRaycasterComponentOnTheParent();
			Raycaster.SetMaxRange(Stats.ProjectileRange);
		}
		catch(Exception ex)
		{
			// Failures are only logged. A throw before the raycaster lookup leaves Raycaster
			// unset.
			Debug.LogException(ex);
		}
	}

	private WeaponRaycast GetWeaponRaycasterComponentOnTheParent()
	{
		GameObject Container = TransformUtility.FindRootGameObject(WeaponTransform);
		return Container.GetComponent<WeaponRaycast>();
	}
	
	internal virtual void PreUpdate()
	{
		SetWentToOptimalAim(false);
		SetIsLockedOn(false);
		
		// Other mounting modes compute no new target, but MoveToAimDirection still moves toward
		// the last one.
		if (MountingMode == MountMode.Mount360)
		{
			AimFree ();
		}
		else if (MountingMode == MountMode.MountHorizontal)
		{
			AimMountedHorizontal();
		}
		
		MoveToAimDirection();
	}
	
	protected void AimFree()
	{
		float verticalAngle, horizontalAngle;
		Vector3 LookDirection = Vector3.zero;
		float dotProduct, cosClamp;
		Vector3 VertAngle;
		Vector3 HorizAngle;
		float horizSign, vertSign;
		Vector3 worldSpaceLookDirection = Raycaster.aimPoint - VerticalTransform.position;
		Quaternion worldToLocalRotation = Quaternion.Inverse(WeaponTransform.rotation);
		// The aim vector is taken in the weapon's local frame, so the angles below are relative to
		// the chassis.
		LookDirection = worldToLocalRotation * worldSpaceLookDirection;
		
		float maxDelta = Stats.AimSpeed * Time.deltaTime * Mathf.Deg2Rad;
		
		//Rotate the horizontal part
		if (HorizontalTransform != null)
		{
			VertAngle = LookDirection;
			VertAngle.y = 0;
			VertAngle.Normalize();
			
			// System.Math.Sign gives 0 for a target straight ahead or straight up, which makes the
			// angle 0 there. Example: a local look of (1, 0, 1) flattens to (0.707, 0, 0.707),
			// with sign +1 and acos(0.707) = π/4, so the target is +0.785 rad.
			dotProduct = Vector3.Dot(VertAngle, Vector3.right);
			horizSign = System.Math.Sign(dotProduct);
			dotProduct = Vector3.Dot(VertAngle, Vector3.forward);
			cosClamp = Mathf.Clamp(dotProduct, -1, 1);
			
			horizontalAngle = Mathf.Acos(cosClamp) * horizSign;
			
			float minHorizAngle = MoveLimits.MinHorizAngle * Mathf.Deg2Rad;
			float maxHorizAngle = MoveLimits.MaxHorizAngle * Mathf.Deg2Rad;
			// Measured before clamping. It marks the barrel as still turning when the target is
			// more than one frame's step (maxDelta) away.
			float currentHorizDelta = Mathf.Abs(horizontalAngle - MovingAvgHorizVel);
			SetWentToOptimalAim(WasRotatedThisFrame() || currentHorizDelta > maxDelta);
			
			horizontalAngle = Mathf.Clamp(horizontalAngle, minHorizAngle, maxHorizAngle);
			CurrentHorizAimAngle = horizontalAngle;
		}
		
		//Rotate the vertical part
		if (VerticalTransform != null)
		{
			HorizAngle = LookDirection;
			// temp is the look direction flattened to horizontal. For a look straight up it
			// normalises to zero, the dot is 0, and the angle comes out as 90°.
			Vector3 temp = HorizAngle;
			temp.y = 0;
			temp.Normalize();
			HorizAngle.Normalize();
			
			dotProduct = Vector3.Dot(Vector3.up, HorizAngle);
			// Mathf.Sign returns 1 for 0, so a level look counts as upward, with angle 0.
			vertSign = Mathf.Sign(dotProduct);
			
			dotProduct = Vector3.Dot(HorizAngle, temp);
			cosClamp = Mathf.Clamp(dotProduct, -1, 1);
			verticalAngle = Mathf.Acos(cosClamp) * vertSign;
			
			float minVerticalArc = MoveLimits.MinVerticalAngle * Mathf.Deg2Rad;
			float maxVerticalArc = MoveLimits.MaxVerticalAngle * Mathf.Deg2Rad;
			float currentVertDelta = Mathf.Abs(-verticalAngle - MovingAvgVertVel);
			SetWentToOptimalAim(WasRotatedThisFrame() || currentVertDelta > maxDelta);
			
			verticalAngle = Mathf.Clamp(verticalAngle, minVerticalArc, maxVerticalArc);
			// The clamp applies to the upward angle. The stored value is negated because a
			// positive rotation about the right axis pitches the barrel down in Unity; the delta
			// above compares the negated angle for the same reason.
			verticalAngle *= -1;
			CurrentVertAimAngle = verticalAngle;
		}
	}

	protected void AimMountedHorizontal()
	{
		float verticalAngle, horizontalAngle;
		Vector3 LookDirection = Vector3.zero;
		float dotProduct;
		Vector3 VertAngle;
		Vector3 HorizAngle;
		float horizSign, vertSign;
		Vector3 worldSpaceLookDirection = Raycaster.aimPoint - VerticalTransform.position;
		Quaternion worldToLocalRotation = Quaternion.Inverse(WeaponTransform.rotation);
		LookDirection = worldToLocalRotation * worldSpaceLookDirection;
		
		float maxDelta = Stats.AimSpeed * Time.deltaTime * Mathf.Deg2Rad;
		
		//Rotate the horizontal part
		if (HorizontalTransform != null)
		{
			// The horizontal part turns in the weapon's XY plane. The angle is measured from local
			// up in degrees (0..180), and its sign is the opposite of the x component's sign;
			// Mathf.Sign treats x = 0 as positive, so that case comes out negative.
			VertAngle = LookDirection;
			VertAngle.z = 0;
			VertAngle.Normalize();

			horizontalAngle = Vector3.Angle(VertAngle, Vector3.up);
			dotProduct = Vector3.Dot(VertAngle, Vector3.right);
			horizSign = Mathf.Sign(dotProduct);
			horizSign *= -1;
			
			// The unsigned angle is compared with the current angle here, while the signed angle
			// is what gets clamped below.
			float currentHorizDelta = Mathf.Abs((horizontalAngle * Mathf.Deg2Rad) - MovingAvgHorizVel);
			SetWentToOptimalAim(WasRotatedThisFrame() || currentHorizDelta > maxDelta);
			
			// Limits are in degrees here, so clamping happens before the conversion to radians.
			horizontalAngle = Mathf.Clamp(horizontalAngle * horizSign, MoveLimits.MinHorizAngle, MoveLimits.MaxHorizAngle);
			horizontalAngle *= Mathf.Deg2Rad;
			CurrentHorizAimAngle = horizontalAngle;
		}
		
		//Rotate the vertical part
		if (VerticalTransform != null)
		{
			// The vertical part uses the YZ plane: the angle is measured from local up, with the
			// sign opposite to the z component's.
			HorizAngle = LookDirection;
			HorizAngle.x = 0;
			HorizAngle.Normalize();

			verticalAngle = Vector3.Angle(HorizAngle, Vector3.up);
			dotProduct = Vector3.Dot(HorizAngle, Vector3.forward);
			vertSign = Mathf.Sign(dotProduct);
			vertSign *= -1;

			float currentVertDelta = Mathf.Abs((verticalAngle * Mathf.Deg2Rad) - MovingAvgVertVel);
			SetWentToOptimalAim(WasRotatedThisFrame() || currentVertDelta > maxDelta);

			verticalAngle = Mathf.Clamp(verticalAngle * vertSign, MoveLimits.MinVerticalAngle, MoveLimits.MaxVerticalAngle);
			verticalAngle *= Mathf.Deg2Rad;
			CurrentVertAimAngle = verticalAngle;
		}
	}
	
	private void MoveToAimDirection()
	{
		float targetHorizAngleOffset;
		float targetVertAngleOffset;
		// The largest turn this frame, in radians. An AimSpeed of 90 °/s at a 0.02 s frame gives
		// 1.8°, about 0.0314 rad.
		float maxDelta = Stats.AimSpeed * Time.deltaTime * Mathf.Deg2Rad;
		
		float _360 = 360 * Mathf.Deg2Rad * Mathf.Sign(CurrentHorizAimAngle);
		float _360V = 360 * Mathf.Deg2Rad * Mathf.Sign(CurrentVertAimAngle);

		// Only limits spanning more than 359° allow going round the other way.
		bool MoveLimitsNormal = MoveLimits.MaxHorizAngle - MoveLimits.MinHorizAngle > 359;
		bool MoveLimitsNormalV = MoveLimits.MaxVerticalAngle - MoveLimits.MinVerticalAngle > 359;
		
		targetHorizAngleOffset = CurrentHorizAimAngle - MovingAvgHorizVel;
		
		if (MoveLimitsNormal)
		{ //Figure out if choosing a different direction is shorter
			// Tries the other way round the circle. With a target of 170° and the part at -170°,
			// the direct offset is 340° but this way gives 170 - 360 + 170 = -20°, which is
			// chosen. Mathf.Sign makes a zero target use +360°.
			_360 = CurrentHorizAimAngle - _360 - MovingAvgHorizVel;
			if (Mathf.Abs(_360) < Mathf.Abs(targetHorizAngleOffset))
			{
				targetHorizAngleOffset = _360;
			}
		}
		
		// A step larger than maxDelta is cut to maxDelta, and HasAimChanged reports true for this
		// frame because the target was not reached.
		if (targetHorizAngleOffset < -maxDelta || targetHorizAngleOffset > maxDelta)
		{
			targetHorizAngleOffset = maxDelta * Mathf.Sign(targetHorizAngleOffset);
			SetIsLockedOn(true);
		}
		
		targetVertAngleOffset = CurrentVertAimAngle - MovingAvgVertVel;
		
		if (MoveLimitsNormalV)
		{
			_360V = CurrentVertAimAngle - (_360V) - MovingAvgVertVel;
			
			if (Mathf.Abs(_360V) < Mathf.Abs(targetVertAngleOffset))
			{
				targetVertAngleOffset = _360V;
			}
		}
		
		if (targetVertAngleOffset < -maxDelta || targetVertAngleOffset > maxDelta)
		{
			targetVertAngleOffset = maxDelta * Mathf.Sign(targetVertAngleOffset);
			SetIsLockedOn(true);
		}

		// Squared angular speed of this frame in degrees²/s². A 0.0314 rad horizontal step in 0.02
		// s is 1.57 rad/s, or 90°/s, giving 8100.
		SetAngularAccelerationSqr ((targetHorizAngleOffset*targetHorizAngleOffset + targetVertAngleOffset*targetVertAngleOffset)/
		                           (Time.deltaTime*Time.deltaTime)*
		                           Mathf.Rad2Deg*Mathf.Rad2Deg);
		
		MovingAvgHorizVel += targetHorizAngleOffset;
		MovingAvgVertVel += targetVertAngleOffset;
		
		
		// Wraps each angle back into -π..π by one full turn.
		if (Mathf.Abs(MovingAvgHorizVel) > Mathf.PI)
		{
			MovingAvgHorizVel -= ((Mathf.PI * 2) * Mathf.Sign(MovingAvgHorizVel));
		}
		if (Mathf.Abs(MovingAvgVertVel) > Mathf.PI)
		{
			MovingAvgVertVel -= ((Mathf.PI * 2) * Mathf.Sign(MovingAvgVertVel));
		}
		if (HorizontalTransform != null)
		{
			// Resetting to the initial rotation and then rotating by the whole accumulated angle
			// applies the angle absolutely, so per-frame rotations don't pile up.
			HorizontalTransform.localRotation = ChasisInitialRotation;
		}
		
		if (VerticalTransform != null)
		{
			VerticalTransform.localRotation = VerticalInitialRotation;
		}
		
		if (HorizontalTransform != null)
		{
			HorizontalTransform.Rotate(HorizontalTransform.up, MovingAvgHorizVel * Mathf.Rad2Deg, Space.World);
		}
		if (VerticalTransform != null)
		{
			VerticalTransform.Rotate(VerticalTransform.right, MovingAvgVertVel * Mathf.Rad2Deg, Space.World);
		}
	}

	protected Vector3 GetSpreadDirection(Vector3 lookDirection)
	{
		// The offset added to the unit look direction has length tan(ConeOfFire) times this
		// factor, so the deviation is the arctangent of that and never exceeds the cone. With a 5°
		// cone and the largest factor, 0.865, it is about 4.3°. theta, in degrees, spins the
		// offset around the look direction.
		float radialDistanceFromCenter = GetRadialDistancyFromCenterNormalized();
		float theta = GetAngularPositionOnTheConePerimeterRandom();
		float coneTangent = Mathf.Tan(ConeOfFire * Mathf.Deg2Rad);
		Vector3 BestVectorInDirection = GetHorizonatalVectorOfBestAccuracyForThisDirection(lookDirection);
		Vector3 onCone = Quaternion.AngleAxis(theta, lookDirection) * BestVectorInDirection;
		Vector3 jitteredWeakness = ( coneTangent * radialDistanceFromCenter ) * onCone;
		Vector3 jitteredLookDirection = ( lookDirection + jitteredWeakness ).normalized;

		return jitteredLookDirection;
	}

	private float GetRadialDistancyFromCenterNormalized()
	{
		// With x uniform on 0..2, the density runs from 0.399 at x = 0 down to 0.054 at x = 2. The
		// result therefore rises with x, from about 0.003 to 0.865.
		float x = UnityEngine.Random.Range(0.0f, 2.0f); //se souraant que deviation standard est 1.0f, mean est 0.0f. D'ou le range de 0.0 - 2.0
		float gaussian = Mathf.Exp( - (x*x) / 2 );
		gaussian *=  OneOverSqrtOfTwoPi;
		
		float radialDistFromCenter = 1.0f - gaussian * 2.5f;
		return radialDistFromCenter;

	}

	private float GetAngularPositionOnTheConePerimeterRandom()
	{
		return UnityEngine.Random.Range(0.0f, 360.0f);
	}

	private Vector3 GetHorizonatalVectorOfBestAccuracyForThisDirection(Vector3 lookDirection)
	{
		// A horizontal unit vector perpendicular to the look direction. Within about 18° of
		// vertical, the cross with up has a squared length below 0.1 for a unit input, so forward
		// is used instead.
		Vector3 crossProduct = Vector3.Cross(lookDirection, Vector3.up);
		
		if (crossProduct.sqrMagnitude < 0.1f)
		{
			//Close to parallel to Vector3.up
			crossProduct = Vector3.Cross(lookDirection, Vector3.forward);
		}
		
		return crossProduct.normalized;
	}
	
	private void AveragePlacementTransform()
	{
		int i;
		
		//passado * 0.5 + atual * 0.5
		float secInverse = 1.0f / (Time.deltaTime);
		// Velocity is the position change divided by frame time. The first call compares against
		// the position saved in InitializeInShotSortOfFunction.
		Vector3 xyzLocal = WeaponTransform.position - oldPosition;
		oldPosition = WeaponTransform.position;
		Vector3 velVector = (xyzLocal * secInverse);
		MovingAvgImpactPropduct = MovingAvgImpactPropduct * 0.5f +
			velVector*0.5f;
		
		// oldRotation starts at zero, so the first rotational sample is the full Euler angles.
		// Each axis is wrapped into ±180°: going from 350° to 10° gives -340°, corrected to +20°.
		Vector3 rotational = WeaponTransform.rotation.eulerAngles - oldRotation;
		oldRotation = WeaponTransform.rotation.eulerAngles;
		
		for (i = 0; i < 3; i++)
		{
			if (Mathf.Abs(rotational[i]) > 180)
			{
				rotational[i] -= 360*Mathf.Sign (rotational[i]);
			}
		}
		Vector3 velRotationalVector = (rotational * secInverse);
		MovingAvgRotationalVelocity = MovingAvgRotationalVelocity *0.5f +
			velRotationalVector*0.5f;
	}

	private void SetupRecyclableObj(GameObject Fireball)
	{
		// Pooled flashes start inactive and carry an AutoRecycleBehaviour pointed at this pool.
		Fireball.SetActive(false);
		AutoRecycleBehaviour scriptSetupper = Fireball.AddComponent<AutoRecycleBehaviour>();
		scriptSetupper.SetPool(EffectPool);
	}

	internal void PlayMuzzleFlash(Transform muzzleFlashTransform, Quaternion muzzleFlashDirection)
	{
		if (GetUpdateCurrentPosition())
		{
			return;
		}

		if (IsSuppressed)
		{
			return;
		}

		GameObject MuzzleFlash = null;

		// If the alternate flash is chosen but its prefab is null, the regular prefab is used.
		if (UsesAlternateEffect && EffectSet.MuzzleFlashPrefab_E != null)
		{
			MuzzleFlash = EffectPool.Use(EffectSet.MuzzleFlashPrefab_E, null, SetupRecyclableObj);
		}
		else if (EffectSet.MuzzleFlashPrefab != null)
		{
			MuzzleFlash = EffectPool.Use(EffectSet.MuzzleFlashPrefab, null, SetupRecyclableObj);
		}

		if (MuzzleFlash == null)
		{
			Debug.LogError ("Pool Missing ");
			return;
		}

		MuzzleFlash.SetActive (true);
		MuzzleFlash.particleSystem.Play (true);

		Transform flashTransform = MuzzleFlash.GetComponent<Transform> ();
		// Parenting to the vertical part lets the flash follow the barrel's pitch. A given marker
		// transform then overrides only its position.
		flashTransform.parent = VerticalTransform;
		flashTransform.localPosition = Vector3.zero;
		flashTransform.localRotation = muzzleFlashDirection;
		
		if (muzzleFlashTransform != null)
		{
			flashTransform.position = muzzleFlashTransform.position;
		}

	}

	internal virtual void ApplyRecoil()
	{
		Rigidbody rigidBody = null;

		// Walks up from the vertical part to the first transform with a Rigidbody; if none is
		// found, no recoil is applied.
		for (Transform t = VerticalTransform; rigidBody == null && t != null; t = t.parent)
		{
			rigidBody = t.rigidbody;
		}
		
		if (rigidBody != null)
		{
			rigidBody.AddForceAtPosition(VerticalTransform.forward *
			                             Stats.RecoilForce, WeaponTransform.position, ForceMode.Impulse);
		}
	}
	
	internal virtual void ApplyImpact(Rigidbody rigidbody, Vector3 direction, Vector3 position)
	{	
		ApplyImpactForceToRigidBodyCommand command = new ApplyImpactForceToRigidBodyCommand(rigidbody, direction,
			Stats.ProjectileImpactForce, position);
		command.Execute ();
	}
	
	internal virtual void ShakeCamera()
	{
		// Duration is capped to 0..10.1 and magnitude to 0..15. Without a CameraShake on the main
		// camera, nothing shakes.
		float shakeDuration = Mathf.Clamp(EffectSet.CameraShakeDuration, 0.0f, 10.1f);
		float shakeMag = Mathf.Clamp(EffectSet.CameraShakeMag, 0.0f, 15.0f);
		
		if (CameraShaker != null)
		{
			CameraShaker.StartShake (shakeDuration, shakeMag);
		}
	}

	internal void ReleaseByName<T>(T dependence)
	{
		// Only the string "Energy" detaches the holder; other values and types do nothing.
		if (dependence is string)
		{
			string potentialyEnergy = dependence as string;
			if (potentialyEnergy == "Energy" && Holder != null)
			{
				Holder.StopWatching(this);
				Holder = null;
			}
		}
	}

	internal virtual void UpdateWeapon()
	{
		// The burst counter decays first, then the barrel turns, then the velocity sample is
		// taken.
		ResetBurst();
		PreUpdate();
		AveragePlacementTransform();
	}

	internal virtual void ResetBurst()
	{
		UpdateBurst(false);
	}

	protected void RaiseFired(int pelletCount)
	{
		// FireShot passes the shooter's machine id as this argument.
		lastFired = Time.time;
		onChangeCallback(pelletCount);
	}

	// A shot resolved at once along the aim (or the barrel while it turns) out to the weapon's
	// range: the damage it deals to the first cube it meets on an enemy robot goes to the server
	// (FireWeaponCommand), anything else as a miss (FireMissCommand). Gives where it ended, whether
	// it met anything, whether that was the shooter's own team, and the cube it met.
	protected Cube FireShot(CommandFactory commandFactory, CubeDamageSelector damageSelector, out Vector3 destination, out bool didHit, out bool isSelf)
	{
		Vector3 origin = GetMuzzlePosition();
		// While the barrel is still turning, the shot goes along its current forward; otherwise it
		// goes at the raycaster's target point. Spread applies in both cases.
		Vector3 direction = GetSpreadDirection(WasRotatedThisFrame() ? VerticalTransform.forward : (Raycaster.targetPoint - origin).normalized);
		int shooter = Inventory.GetMachineId(TransformUtility.FindRootGameObject(WeaponTransform));
		int target = -1;
		Byte3 cell = default(Byte3);
		ChunkStorage grid = null;
		RaycastHit hit;
		Cube hitCube = null;
		// A miss ends at full range; a physics hit moves the end to the hit point.
		destination = origin + direction * Stats.ProjectileRange;
		didHit = Physics.Raycast(origin, direction, out hit, Stats.ProjectileRange, PhysicsLayers.SelectionMask);
		if (didHit)
		{
			destination = hit.point;
			// The voxel lookup fills in the cell and machine id. If it finds nothing, hitCube
			// stays null and the miss command is used even though didHit is true.
			if (VoxelRaycaster.TryRaycastVoxel(hit, origin, direction, Stats.ProjectileRange, Inventory, GetSavedPosition(), ref cell, ref target, ref grid))
			{
				hitCube = CubeGeometry.FindCubeStateAt(cell, target, Inventory);
			}
		}
		// Teams are compared between the target machine id and this weapon's slot.
		isSelf = hitCube != null && Inventory.GetTeamOf(target) == Inventory.GetTeamOf(SlotIndex);
		if (hitCube != null && !isSelf)
		{
			List<DamageEntry> entries = new List<DamageEntry>();
			CollectDamageResults(target, ComputeDamage(target, hitCube, GetDamage(), damageSelector, Inventory), ref entries, Inventory);
			// Offset of the hit point from the hit cube's world position.
			Vector3 hitOffset = destination - CubeGeometry.GetCubeWorldPosition(cell, target, Inventory);
			commandFactory.Create<FireWeaponCommand>().Chain(new WeaponData(origin, destination, hitOffset, shooter, GetSavedPosition(), entries, MachineCatalog.GetElapsedSeconds())).Execute();
		}
		else
		{
			// Arguments are passed by position: destination, didHit, this weapon, shooter, isSelf.
			commandFactory.CreateWithArgs<FireMissCommand>(new object[] { destination, didHit, this, shooter, isSelf }).Execute();
		}
		RaiseFired(shooter);
		return hitCube;
	}

	// A shot's effects at the weapon: the hit kept for the crosshair, recoil and camera shake when
	// asked, the muzzle flash, the fire sound and the sound of what it met (a cube, an
	// electroplated cube, the shooter's own team or nothing).
	protected void PlayShotEffects(bool hitCube, bool didHit, bool isSelf, Cube hitBrick, bool applyRecoil, bool shakeCamera)
	{
		// A miss or a hit on the own team counts the burst down instead of restarting it.
		UpdateBurst(hitCube && !isSelf);
		if (IsBursting())
		{
			SetCurrentCube(hitBrick);
		}
		if (applyRecoil)
		{
			ApplyRecoil();
		}
		if (shakeCamera)
		{
			ShakeCamera();
		}
		PlayMuzzleFlash(EffectSet.MuzzleFlashLocation, Quaternion.identity);
		Fabric.EventManager.Instance.PostEvent(EffectSet.AudioFire, Fabric.EventAction.PlaySound, null, WeaponTransform.gameObject);
		// Choice order: own team, then nothing hit, then a cube with a positive tag. Otherwise the
		// cube sound plays, which also covers a surface hit with no cube.
		string impact = isSelf ? EffectSet.AudioImpactSelf : !didHit ? EffectSet.AudioImpactMiss : hitBrick != null && hitBrick.GetTag() > 0 ? EffectSet.AudioImpactElectroplate : EffectSet.AudioImpactCube;
		Fabric.EventManager.Instance.PostEvent(impact, Fabric.EventAction.PlaySound, null, WeaponTransform.gameObject);
	}

	internal Vector3 GetMuzzlePosition()
	{
		try {
			// A missing marker throws here. The fallback is the weapon's own position, or the
			// origin when there is no transform.
			return EffectSet.MuzzleFlashLocation.position;
		} catch (Exception) {
			Debug.LogException(new Exception ("Muzzle Flash Prefab doesn't have a MuzzleFlashLocation marker!"));
		}
		
		if (this != null && WeaponTransform != null)
			return WeaponTransform.position;
		else
			return Vector3.zero;
	}

	internal Vector3 GetMuzzleDirection()
	{
		try {
			return EffectSet.MuzzleFlashLocation.forward;
		} catch (Exception) {
			Debug.LogException(new Exception ("Muzzle Flash Prefab doesn't have a MuzzleFlashLocation marker!"));
		}
		
		if (this != null && WeaponTransform != null)
			return WeaponTransform.forward;
		else
			return Vector3.zero;

	}

	internal virtual int GetDamage()
	{
		return Stats.DamageInflicted;
	}

	internal virtual float GetRange () 
	{
		return Stats.ProjectileRange;
	}
	
	internal PlayerBodyData ComputeDamage(int playerId, Cube SelectedCube, int damage, CubeDamageSelector BallisticRulebook, 
	                                           ChunkRepository AmmoCommandExecutor) 
	{
		ChunkStorage inventory = AmmoCommandExecutor.GetChunkStorage (playerId);
		HashSet<Cube> inventoryCopy = inventory.GetCubeSet();

		Cube currentCube = SelectedCube;
		int passToChasis = 0;

		// Untagged cubes pass part of the damage to the chassis. Damage 100 with a ratio of 0.25
		// gives 25 to the second pass and 75 to the first. Mathf.RoundToInt rounds halves to even,
		// so 2.5 becomes 2.
		if (SelectedCube.GetTag () <= 0) {
			passToChasis = Mathf.RoundToInt(Stats.DamageRatioPassedToChasis * damage);
		}

		int damageForTheWepaon = damage - passToChasis;

		// A hit on a driving seat moves to a random cube from the target's set, if the rulebook
		// picks one.
		if (BallisticRulebook.IsDrivingSeat(SelectedCube.GetData ().cubeType)) {
			Cube muzzleMunitionCube = BallisticRulebook.PickRandomCube (inventoryCopy);
			if (muzzleMunitionCube != null) {
				currentCube = muzzleMunitionCube;
			}
		}

		Dictionary<Cube, int> dmgPerCube = new Dictionary<Cube, int> ();
		int sum = 0;
		
		// Both passes share dmgPerCube, so the second sees what the first left. The sum is reset
		// because each pass counts against its own amount.
		ProcessCubeAndAdjacent (currentCube, playerId, damageForTheWepaon, true, ref sum, ref dmgPerCube, inventoryCopy, BallisticRulebook);
		
		if (passToChasis > 0) {
			sum = 0;
			ProcessCubeAndAdjacent (currentCube, playerId, passToChasis, false, ref sum, ref dmgPerCube, inventoryCopy, BallisticRulebook);
		}

		PlayerBodyData retern = BallisticRulebook.CreateDamageResult (playerId, dmgPerCube);

		return retern;
	}
	
	private void ProcessCubeAndAdjacent(Cube cube, int PlayerId, int overallDamage, bool passToTop, 
	                                    ref int OverallSum, 
	                                    ref Dictionary<Cube, int> dmgPerCube, 
	                                    HashSet<Cube> currentInventoryHashset, 
	                                    CubeDamageSelector Rulebook) 
	{
		
		HashSet<Cube> visitedCubes = new HashSet<Cube> ();
		
		if (passToTop == false)
		{
			// The chassis pass starts from the cube the rulebook finds from the hit cube, not from
			// the hit cube itself.
			cube = Rulebook.FindTarget(cube, passToTop, visitedCubes, currentInventoryHashset);
		}
		
		ProcessCubeAmount(cube, PlayerId, overallDamage, ref OverallSum, ref dmgPerCube);
		visitedCubes.Add(cube);
		
		// Continues until the pass amount is used up. New targets are sought from the start cube
		// first, then from each visited cube; when none is found, the rest goes undealt.
		while(overallDamage > OverallSum)
		{
			Cube adjacent = Rulebook.FindTarget(cube, passToTop, visitedCubes, currentInventoryHashset);
			
			if (adjacent == null)
			{
				List<Cube> passedOnCubes = new List<Cube>(visitedCubes);
				
				foreach(Cube visitedCube in passedOnCubes)
				{
					adjacent = Rulebook.FindTarget(visitedCube, passToTop, visitedCubes, currentInventoryHashset);
						
					if (adjacent != null)
					{
						break;
					}
				}
				
				if (adjacent == null)
				{
					break; //Cannot reasonably do it for that much dmg, leave leftover for next weapon
				}
			}
			
			ProcessCubeAmount(adjacent, PlayerId, overallDamage, ref OverallSum, ref dmgPerCube);
			
			visitedCubes.Add(adjacent);
		}
	}
	
	internal void CollectDamageResults(int playerId, PlayerBodyData BallisticTable, ref List<DamageEntry> CommandsToIssue, 
	                                         ChunkRepository AmmoCommandExecutor)
	{
		
		foreach(var ikv in BallisticTable.Counts)
		{	
			// One entry per cube in the result, built from its position and amount, appended after
			// whatever the list already holds.
			DamageEntry command = PlacementInfoFactory.Create(playerId, ikv.Key.Position, ikv.Value, AmmoCommandExecutor);
			CommandsToIssue.Add (command);
		}
	}

	private void ProcessCubeAmount(Cube cube, int PlayerId,  int overallDamage, ref int OverallSum, ref Dictionary<Cube, int> dmgPerCube)
	{
		bool alreadyEncountered = dmgPerCube.ContainsKey(cube);
		// dmgPerCube holds each cube's remaining points, starting at health plus tag on first
		// contact. Example: health 30 and tag 10 give 40; with 25 left to deal, 25 is taken and 15
		// stored; with 60 left, 40 is taken and 0 stored.
		int currentAmount = alreadyEncountered ? dmgPerCube[cube] : cube.Health + cube.GetTag();
		int low = Mathf.Min(currentAmount, overallDamage - OverallSum);
		
		if (low > 0)
		{
			OverallSum = OverallSum + low;
			dmgPerCube[cube] = currentAmount - low;
			
		}
	}

	internal void SortByOrder(ref List<DamageEntry> CommandsToIssue)
	{
		// Sorts ascending by targetId. List.Sort is not stable, so entries for the same target may
		// change order.
		CommandsToIssue.Sort ( delegate(DamageEntry c, DamageEntry b) {
			return c.targetId.CompareTo (b.targetId);
		});
	}

	/// <summary>
	/// Empty handler that keeps onChangeCallback non-null.
	/// </summary>
	private static void HandleOnWeaponChange(int pelletCount)
	{
	}
	
}
