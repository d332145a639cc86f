/*
 * Animates a hover blade to match CubeHoverBlade on the same object. It tilts the blade toward the
 * applied force, spins it and places dust where the ground is hit, fading the dust with distance.
 * A local player uses the blade's computed force and hit. A remote player has no forces, so it
 * uses averaged recent positions, the rigidbody velocity and its own raycast. Once either of two
 * messages arrives, all updates stop for good.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class CubeHoverBladeGFX : MonoBehaviour, IDisableOffScreen, IRemoteMultiplayer, Svelto.Communication.SignalChain.IChainListener
{

	public Transform spinBladeT;
	public float minSpinSpeed;
	public float spinSpeedMultiplier;
	public Vector3 spinAxis;
	public Transform orientationT;
	public float bladeMoveAmount;
	public float bladeMoveSpeed;
	public Transform dustT;
	public ParticleSystem[] particleSystems;
	
	private CubeHoverBlade bladeRef;
	private Vector3 vOffset;
	
	private Vector3 thrustPos;

	private List<Vector3> remotePlayerMovement = new List<Vector3>();
	
	/// <summary>
	/// Set by Listen and never cleared, so Update stays stopped from then on.
	/// </summary>
	private bool disableColliders = false;

	private bool _isRemotePlayer = false;

	public bool isRemotePlayer {
		private get {
			return _isRemotePlayer;
		}
		set {
			this._isRemotePlayer = value;
		}
	}

	// INIT
	private void Start()
	{
		bladeRef = GetComponent<CubeHoverBlade>();
	}
	
	// RUN
	private void Update()
	{
		if (this.disableColliders)
		{
			return;
		}
		
		this.thrustPos = this.bladeRef.thrustTransform.position;
		
		// Orientation and blade movement
		this.UpdateBladeRotation();
		
		// Blade Spin
		this.UpdateBladeSpin();
		
		// Ground particle effects (dust) from blade
		this.UpdateParticleSystems();

	}
	
	private void UpdateBladeRotation()
	{
		if (!this.isRemotePlayer)
		{
			var force = this.bladeRef.GetCompositeForce().normalized * this.bladeMoveAmount;
			force.y = 0f;
			var dif = force - this.vOffset;
			// Eases the offset toward the target. With bladeMoveSpeed 0.1, a tenth of the gap
			// closes each frame.
			this.vOffset += dif * this.bladeMoveSpeed;
			this.vOffset.y = 0f;
			var lookPoint = this.orientationT.position + (Vector3.down * 0.5f) + this.vOffset;
			this.orientationT.LookAt(lookPoint);	
		}
		else
		{
			this.vOffset = Vector3.zero;
			if (this.remotePlayerMovement.Count > 0) {
				for (var i = 0; i < this.remotePlayerMovement.Count; i++) {
					// Averages the vectors from the current thrust point to stored earlier points,
					// so the tilt leans against the direction of travel.
					this.vOffset += this.remotePlayerMovement[i] - this.thrustPos;
				}
				this.vOffset /= this.remotePlayerMovement.Count;
			}
			this.remotePlayerMovement.Add(this.thrustPos);
			
			// Just store the last four frames worth of boat movement
			if (this.remotePlayerMovement.Count > 4) {
				// Keeps at most four past positions.
				this.remotePlayerMovement.RemoveAt(0);
			}
			
			var lookPoint = this.orientationT.position + Vector3.down + this.vOffset;
			this.orientationT.LookAt(lookPoint);			
		}	
	}
	
	private void UpdateBladeSpin()
	{
		if (this.bladeRef.RB == null)
		{
			return;
		}
		
		float magnitude = 0f;
		
		// we don't have access to the forces if it's a remote player, so just let the spin
		// accelerate according to how fast he is moving and spinning
		if (!this.isRemotePlayer)
		{
			var comp = this.bladeRef.GetCompositeForce();
			magnitude = comp.magnitude;
		}
		else
		{
			var velocity = this.bladeRef.RB.velocity;
			// The extra 100 keeps remote blades spinning visibly even at rest.
			magnitude = velocity.sqrMagnitude + this.bladeRef.RB.angularVelocity.sqrMagnitude + 100f;
		}
		
		var rotateAmt = (this.minSpinSpeed + magnitude * this.spinSpeedMultiplier) * Time.deltaTime;
		var rotate = this.spinAxis * rotateAmt;
		this.spinBladeT.Rotate(rotate);
	}
	
	private void UpdateParticleSystems()
	{
		RaycastHit hit;
		if (!this.isRemotePlayer)
		{
			hit = this.bladeRef.GetHit();
		}
		else
		{
			// Remote players never run the blade's FixedUpdate forces, so the graphics do their
			// own ground raycast.
			Physics.Raycast(this.thrustPos, -Vector3.up, out hit, this.bladeRef.maxHoverHeight * 2f, this.bladeRef.raycastLayer);
		}
		if (hit.collider == null)
		{
			// Nothing below within range: place the dust at the end of the ray, where it is fully faded.
			hit.point = this.thrustPos - Vector3.up * this.bladeRef.maxHoverHeight * 2f;
			hit.normal = Vector3.up;
		}
			
		this.dustT.position = hit.point;
		this.dustT.LookAt(this.dustT.position - hit.normal);
			
		foreach (var particleSystem in this.particleSystems)
		{
			if (particleSystem != null)
			{
				var colour = particleSystem.startColor;
				var closeness = Vector3.Distance(this.thrustPos, hit.point);
				// Example: maxHoverHeight 2 and distance 0.5 give alpha 0.75. At or beyond
				// maxHoverHeight the dust is invisible.
				colour.a = Mathf.Clamp01(1f - 1f / this.bladeRef.maxHoverHeight * closeness);
				particleSystem.startColor = colour;
			}
		}
	}

	public void Listen<T>(T message)
	{
		if (message is string)
		{

			var msg = message as string;
			
			if (msg == StringDecoder.GetString(-62491822))
			{
				this.disableColliders = true;
			}
			else if (msg == StringDecoder.GetString(-62495576))
			{
				this.disableColliders = true;
			}
		}
	}
}
