/// <summary>
/// Packs a set of chunk parts and a weapon raycast's aim point into a MachineState byte packet, and
/// draws the first part's world-space center of mass as a debug gizmo.
/// </summary>
internal sealed class AimTelemetry
{
	public System.Collections.Generic.List<ChunkPart> Targets;

	public WeaponRaycast Aim;

	private bool mPlayersHaveShifted;

	public AimTelemetry()
	{
	}

	public void DrawGizmos()
	{
		if (this.Targets != null && this.Targets.Count > 0)
		{
			UnityEngine.Gizmos.DrawSphere(this.Targets[0].rigidbody.rotation * this.Targets[0].rigidbody.centerOfMass + this.Targets[0].rigidbody.position, 0.2f);
		}
	}

	public void Suppress()
	{
		this.mPlayersHaveShifted = true;
	}

	public byte[] BuildAimPacket()
	{
		// After Suppress has run, every later call returns null, because nothing here clears the
		// flag.
		if (this.mPlayersHaveShifted || this.Targets == null || this.Aim == null)
		{
			return null;
		}
		// Targets must hold at least one part, because the first part's rigidbody supplies the
		// center of mass.
		MachineState playerData = new MachineState(this.Targets, this.Targets[0].rigidbody.centerOfMass, this.Aim.aimPoint, UnityEngine.Time.time);
		return playerData.Serialize();
	}
}
