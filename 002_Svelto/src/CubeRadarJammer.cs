/*
 * Spins a jammer cube's top faster as more enemies of its own faction are fixed in radars. It
 * counts fix and release events from the radar event bus and recalculates the speed on each one.
 * On the first fix for an enemy faction it plays a jamming sound. Start registers it with the
 * jammer tracker and OnDestroy removes it. OnDependenciesInjected must run before any events can
 * reach it.
 */
using UnityEngine;
using Fabric;
using CodeStage.AntiCheat.ObscuredTypes;
using Svelto.IoC;

public class CubeRadarJammer : MonoBehaviour,ControllerBase {
 	public Transform top;
	public float power = 2f;
	private int enemyFixedInRadarCount=0;
	private float speed=0;
	public float minSpeed=180;
	public float maxSpeed=1080;
	private float incrementalSpeed;
	int faction;
	private ObscuredFloat jammerPower;
	bool isEnemyFaction;

	[Inject]
	internal ChunkRepository RadarLookup { private get; set; }

	[Inject]
	internal RadarJammerTracker JammerRegistry { private get; set; }

	[Inject]
	internal RadarEventBus EnemyRadarEventSource { private get; set; }

	public void OnDependenciesInjected()
	{
		EnemyRadarEventSource.AddPlayerEnteredRangeListener(OnEnemyFixedInAnyRadar);
		EnemyRadarEventSource.AddPlayerLeftRangeListener(OnEnemyReleasedFromAnyRadar);
	}

	void OnEnemyFixedInAnyRadar(int faction, CubeEnemyRadar cubeEnemyRadar){
		if(faction==this.faction){
			enemyFixedInRadarCount++;
			// The count must be exactly 1, so the sound plays only on the change from no fixed
			// enemies to one.
			if(enemyFixedInRadarCount == 1 && RadarLookup.IsEnemy(faction)){
		        EventManager.Instance.PostEvent("EnemyRadarJamming", EventAction.PlaySound, null, gameObject);
			}
			GetCorrectSpeed();
		}
	}

	void OnEnemyReleasedFromAnyRadar(int faction, CubeEnemyRadar cubeEnemyRadar){
		if(faction==this.faction){
			enemyFixedInRadarCount--;
			GetCorrectSpeed();
		}
	}

	void Start () {
		jammerPower = (ObscuredFloat) power;
		var shipRoot = TransformUtility.FindRootGameObject(transform);
		faction = RadarLookup.GetMachineId(shipRoot);

		isEnemyFaction = RadarLookup.IsEnemy(faction);

		speed = 0;
		// Nine steps between min and max: with the default values each extra enemy adds 100
		// degrees per second.
		incrementalSpeed = (maxSpeed - minSpeed) / 9;


		JammerRegistry.AddJammer(faction, this);
	}

	void Update()
	{
		top.Rotate(-Vector3.up*speed*Time.deltaTime,Space.Self);
	}

	public float GetPower()
	{
		return (float)jammerPower;
	}

	void GetCorrectSpeed()
	{
		// Worked example with the defaults: 1 enemy gives 180, 3 give 380, 10 or more are clamped
		// to 1080, and zero or fewer leave the top still.
		int enemyFixedInRadarCount = Mathf.Min (this.enemyFixedInRadarCount, 10);
		this.speed = this.enemyFixedInRadarCount <= 0 ? 0 : minSpeed + (incrementalSpeed * (enemyFixedInRadarCount - 1));
	}

	void OnDestroy()
	{
		JammerRegistry.RemoveJammer (faction, isEnemyFaction, this);

		// Unsubscribing here stops the bus calling back into a destroyed component.
		EnemyRadarEventSource.RemovePlayerEnteredRangeListener(OnEnemyFixedInAnyRadar);
		EnemyRadarEventSource.RemovePlayerLeftRangeListener(OnEnemyReleasedFromAnyRadar);
	}	
}
