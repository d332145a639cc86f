/*
 * Spins a receiver cube's inner sphere while any registered enemy radar is within range, and plays
 * a sound when reception starts. Only receivers on an enemy faction register; Start removes the
 * component from all others. A per-instance frame counter throttles the range check.
 */
using UnityEngine;
using System.Collections.Generic;
using Fabric;
using CodeStage.AntiCheat.ObscuredTypes;
using Svelto.IoC;

public sealed class CubeRadarReceiver : MonoBehaviour {
	public float range;
	public Transform innerSphere;
	public float rotatingSpeed = 180;
	static int CUBECOUNTER;
	int CUBEID;
	ObscuredFloat radarRange;
	int faction;
	private Vector3 spinSpeed;
	bool receiving;

	[Inject]
	internal ChunkRepository ReceiverRadarLookup { private get; set; }

	[Inject]
	internal RadarReceiverRegistry ReceiverRegistry { private get; set; }

	void Start () {
		// Seeding from a static count staggers the instances: the fifth one created starts at 4
		// and makes its first check after 27 frames.
		CUBEID = CUBECOUNTER;
		CUBECOUNTER++;
		radarRange =  (ObscuredFloat)range;

		var shipRoot = TransformUtility.FindRootGameObject(transform);
		faction = ReceiverRadarLookup.GetMachineId(shipRoot);
		spinSpeed = new Vector3(0,-rotatingSpeed,0);		
		if(ReceiverRadarLookup.IsEnemy(faction)){
			ReceiverRegistry.RegisterReceiver(this);
		}else{
			Destroy(this);
		}
	}
	
	void Update () {
		UpdateReceivingSignal();
		UpdateRotation();
	}
	
	public float GetRange(){
		return radarRange;
	}

	void UpdateReceivingSignal(){
		if(CUBEID > 30){
			var enemyRadars = ReceiverRegistry.GetEnemyRadars();
			
			for (int i = 0; i < enemyRadars.Count; i++) {
				var sqrDistance = (transform.position - enemyRadars[i].vertTrans.position).sqrMagnitude;
				// Comparing squared values avoids a square root.
				var receiving = sqrDistance < ((float)radarRange * (float)radarRange);
				if(receiving){
					SetMyReceivingStatus(true);
					// Returning here leaves CUBEID above 30, so the check repeats every frame
					// while a radar is in range; after a miss the counter restarts and waits 31
					// frames.
					return;
				}
			}
			CUBEID = 0;
			SetMyReceivingStatus(false);
		}else{
			CUBEID++;
		}
	}

	void SetMyReceivingStatus(bool receiving){
		// The sound plays only on the change from not receiving to receiving.
		if(this.receiving!=receiving){
			if(receiving){
				EventManager.Instance.PostEvent("EnemyRadar", EventAction.PlaySound, null, gameObject);
			}
		}
		this.receiving = receiving;
	}

	void UpdateRotation(){
		if(receiving){
			innerSphere.Rotate(spinSpeed * Time.deltaTime,Space.Self);
		}
	}

	void OnDestroy(){
		if(ReceiverRadarLookup.IsEnemy(faction)){
			ReceiverRegistry.UnregisterReceiver(this);
		}
	}
}
