/*
 * Holds inspector settings and hands them to the injected MachineCubeSpawner on Start.
 * ExplosionPrefab, ExplosionDuration and SlowTotalFadeTime overwrite MachinePrefab, TransitionTime
 * and SpeedMultiplier, so injection must be done before Start runs.
 */
using Svelto.IoC;
using UnityEngine;

public sealed class MachineTeleportData : MonoBehaviour
{
	public GameObject ExplosionPrefab;

	private MachineCubeSpawner machTelParams;

	public float ExplosionDuration = 3f;

	public float SlowTotalFadeTime = 1f;

	[Inject]
	internal MachineCubeSpawner TeleportState
	{
		private get
		{
			return this.machTelParams;
		}
		set
		{
			this.machTelParams = value;
		}
	}

	private void Start()
	{
		this.TeleportState.MachinePrefab = this.ExplosionPrefab;
		this.TeleportState.TransitionTime = this.ExplosionDuration;
		this.TeleportState.SpeedMultiplier = this.SlowTotalFadeTime;
	}
}
