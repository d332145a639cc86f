/*
 * Lets the local player spot enemies. On the spot input, once a five-second cooldown has passed,
 * it picks the visible, unobstructed enemy nearest the camera's forward ray within 286 m. It sends
 * an EnemySpotted network event and records the spot locally. Each spotted enemy is kept as a
 * record whose last-seen time is refreshed on repeat spots, and Tick drops records older than
 * fifteen seconds and tells untargeted listeners. Spots that name the local player show the
 * spotted marker instead. Voice lines are posted through Fabric's event manager.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Framework.ES;
using Framework.Tick;
using Svelto.IoC;
using UnityEngine;

internal sealed class EnemySpotter : CharacterInputComponent, ControllerBase, IComponent, ITickable, IInputComponent
{
	/// <summary>
	/// Created in OnDependenciesInjected, which must run before Tick or any spot touches the list.
	/// </summary>
	List<SpottedRecord> _investigations;
	/// <summary>
	/// Starts at -5 so the first request already passes the cooldown: at 0.1 s after startup the
	/// elapsed time is 5.1, which is above 5.
	/// </summary>
	float _lastTimeThisPlayerAskedToTarget = -5f;
	Transform _localPlayerTransform;
	Simulation.SpottedMarkerView _spottedMarkerView;
	readonly float _worldRadiusToHighlightSqrd = 81796; // 286 meter squared
	/// <summary>
	/// -1 means no pending request to target the local player. It is set when one arrives and is
	/// reset by Tick after fifteen seconds.
	/// </summary>
	ObscuredFloat _timeRequestToTargetCalled = -1;
	string _destroyAnnoucnerEvent = string.Empty;
	/// <summary>
	/// Each event starts as an empty delegate, so invoking it needs no null check and still works
	/// after every listener is removed.
	/// </summary>
	System.Action<int> entitySpotted = delegate (int entityId) { };
	System.Action<int> entityUntargeted = delegate (int entityId) { };
	System.Action<float> entityTargetingTimeReset = delegate (float targetingTime) { };

	public void AddSpottedListener(System.Action<int> listener)
	{
		entitySpotted += listener;
	}

	public void RemoveSpottedListener(System.Action<int> listener)
	{
		entitySpotted -= listener;
	}

	public void AddRemovedListener(System.Action<int> listener)
	{
		entityUntargeted += listener;
	}

	public void RemoveRemovedListener(System.Action<int> listener)
	{
		entityUntargeted -= listener;
	}

	public void AddWarningListener(System.Action<float> listener)
	{
		entityTargetingTimeReset += listener;
	}

	public void RemoveWarningListener(System.Action<float> listener)
	{
		entityTargetingTimeReset -= listener;
	}

	[Inject] public ChunkRepository TargetingState { private get; set; }
	[Inject] public EventBroadcaster PlayerEvents { private get; set; }
	[Inject] public EventDispatcher2 NetworkEventBus { private get; set; }

	void TargetEnemy(int entityId)
	{
		// Sends the spot over the network and applies it locally at once, through the same path
		// that ReportSpotted uses.
		NetworkEventBus.HandlePayload(NetworkEvents.NetworkEvent.EnemySpotted, new SingleByteMessage(entityId));
		RemoteTargetEnemy(entityId);
	}

	void InformHackerOnTargetingAlert(int entityId)
	{
		entityUntargeted(entityId);
	}

	public void ReportSpotted(int entityId)
	{
		RemoteTargetEnemy(entityId);
	}

	void DeispenseWithInvestigationForEnemyID(int entityId, string message)
	{
		// Removes the enemy's record directly, so no untargeted listeners are called, unlike
		// expiry in Tick.
		_investigations.RemoveAll(investigation => investigation.EnemyId == entityId);
	}

	public void HandleCharacterInput(InputCharacterData inputCharacterData)
	{
		// Acts only while input slot 11 is positive and the local player is alive. Example: with
		// the last request at 10 s, input at 13 s gives an elapsed 3 and is denied without
		// restarting the cooldown; input at 16 s passes.
		if (inputCharacterData.data[11] > 0 && !TargetingState.IsLocalPlayerDead())
		{
			if (GetTimeSinceLastTargetRequest() > 5)
			{
				int entityId = GetIDOfBestTargetInView();
				if (entityId != -1)
				{
					_lastTimeThisPlayerAskedToTarget = GetCurrentTime();
					TargetEnemy(entityId);
				}
				else
				{
					// A request with no valid target still restarts the cooldown and tells warning
					// listeners about the five-second wait.
					_lastTimeThisPlayerAskedToTarget = GetCurrentTime();
					entityTargetingTimeReset(5);
					AnnoucerInform_TargetingRequestDenied();
				}
			}
			else
			{
				AnnoucerInform_TargetingRequestDenied();
			}
		}
	}

	public void OnDependenciesInjected()
	{
		_investigations = new List<SpottedRecord>();
		PlayerEvents.AddMessageListener(DeispenseWithInvestigationForEnemyID);
	}

	public void SetMarkerView(Simulation.SpottedMarkerView spottedMarkerView)
	{
		_spottedMarkerView = spottedMarkerView;
	}

	public void Tick(float deltaSec)
	{
		float currTime = GetCurrentTime();
		foreach (var investigation in _investigations)
		{
			// Expired records are marked -1 rather than removed here, because removing from the
			// list inside foreach would throw; the RemoveAll after the loop drops them. Example:
			// last seen at 20 s and now 35.5 s gives 15.5, which is over 15, so the record
			// expires.
			if (GetDeltaTime(investigation.LastSeenTime, currTime) > 15)
			{
				InformHackerOnTargetingAlert(investigation.EnemyId);
				investigation.EnemyId = -1;
			}
		}
		_investigations.RemoveAll(investigation => investigation.EnemyId == -1);
		if ((float)_timeRequestToTargetCalled > 0)
		{
			if (GetDeltaTime(_timeRequestToTargetCalled, currTime) > 15)
			{
				_timeRequestToTargetCalled = -1;
			}
		}
	}

	void RemoteTargetEnemy(int entityId)
	{
		// Allies are never recorded. Among allies only the local player reacts, with the marker
		// shown for 15, the request time stored and an accepted announcement.
		if (!TargetingState.IsAlly(entityId))
		{
			entitySpotted(entityId);
			// Spotted listeners fire on every spot, but the voice line plays only when the enemy
			// has no live record. A repeat spot just refreshes LastSeenTime, pushing its expiry
			// fifteen seconds past now.
			SpottedRecord enemyInvestigationTime = _investigations.Find(investigation => investigation.EnemyId == entityId);
			if (enemyInvestigationTime == null)
			{
				AnnoucerInform_MachineSpotted(entityId);
				enemyInvestigationTime = new SpottedRecord(entityId, GetCurrentTime());
				_investigations.Add(enemyInvestigationTime);
			}
			else
			{
				enemyInvestigationTime.LastSeenTime = GetCurrentTime();
			}
		}
		else if (TargetingState.IsLocalPlayer(entityId))
		{
			_spottedMarkerView.Show(15);
			_timeRequestToTargetCalled = GetCurrentTime();
			AnnoucerInform_TargetingRequestAccepted();
		}
	}

	int GetIDOfBestTargetInView()
	{
		int bestTargetID = -1;
		float idealDistSqrd = float.MaxValue;
		// The main camera transform is cached on first use. It supplies both the origin and the
		// forward ray for the whole search.
		if (_localPlayerTransform == null)
		{
			_localPlayerTransform = Camera.main.transform;
		}
		Vector3 playerPosition = _localPlayerTransform.position;
		foreach (var entityId in TargetingState.GetPlayerIDs())
		{
			GameObject enemyGameObject = TargetingState.GetMachineObject(entityId);
			if (enemyGameObject == null)
			{
				continue;
			}
			// The enemy's centre of mass comes from its first part's rigidbody.
			var enemyRigidBody = TargetingState.GetParts(entityId)[0].rigidbody;
			var enemyRenderer = enemyGameObject.GetComponentInChildren<Renderer>();
			if (enemyRenderer == null)
			{
				continue;
			}
			if (!enemyRenderer.isVisible)
			{
				continue;
			}
			Vector3 toEnemyWWorldVector = enemyRigidBody.worldCenterOfMass - playerPosition;
			// 81796 is 286 squared, so enemies farther than 286 m are skipped before any raycast.
			if(toEnemyWWorldVector.sqrMagnitude > _worldRadiusToHighlightSqrd )
			{
				continue;
			}
			Vector3 toEnemyWithCamDirectionAmount = enemyRigidBody.worldCenterOfMass - playerPosition;
			float toEnemyDistSqrd = Vector3.Dot(toEnemyWithCamDirectionAmount, toEnemyWithCamDirectionAmount); // squared length

			float dotProductOfToEnemyWithCamDirection = Vector3.Dot(toEnemyWithCamDirectionAmount, _localPlayerTransform.forward);

			// Squared length minus the squared projection onto the unit forward vector gives the
			// squared distance from the enemy to the camera ray. Example: the vector (3,0,4) with
			// forward (0,0,1) gives 25 - 16 = 9, so the enemy is three units off-axis.
			float lateralDistSqrd = toEnemyDistSqrd - dotProductOfToEnemyWithCamDirection * dotProductOfToEnemyWithCamDirection;

			var boundsSpawner = TargetingState.GetBoundsSpawner(entityId);
			var enemyMachineWorldSpaceBounds = boundsSpawner.GetRootNode().GetBounds();
			Vector3 closerToPlayerThenOutsideOfBoundsAdjustment = enemyMachineWorldSpaceBounds.extents;
			float distFromEnemyCenterOfMassSqrd = closerToPlayerThenOutsideOfBoundsAdjustment.sqrMagnitude;
			// This scales the acceptance width. It is 1 up to 10 m (100 squared); beyond that it
			// runs from 0 to 25 across squared distances 100 to 81796. Example: a squared distance
			// of 40948 is halfway and gives 12.5, so the limit becomes extents.sqrMagnitude ×
			// 1.414 × 12.5.
			var farAwayFromPlayerAdjustment = !(toEnemyDistSqrd > 100) ? 1 : Mathf.Lerp(0, 25, Mathf.InverseLerp(100, _worldRadiusToHighlightSqrd, toEnemyDistSqrd));
			RaycastHit raycastHit;
			// The entity with the smallest lateral distance among those that pass wins. The centre
			// line must hit some collider in the raycast mask for the entity to count at all.
			if (lateralDistSqrd < distFromEnemyCenterOfMassSqrd * 1.414f * farAwayFromPlayerAdjustment && lateralDistSqrd < idealDistSqrd
				&& Physics.Linecast(playerPosition, enemyRigidBody.worldCenterOfMass, out raycastHit, PhysicsLayers.RaycastMask))
			{
				var layerMask = PhysicsLayers.RaycastMask;
				GameObject hitGameObject = TransformUtility.FindRootGameObject(raycastHit.collider.transform);
				bool isStraightshot = hitGameObject == enemyGameObject; // Straight shot, directly into the center of the enemy.
				if (isStraightshot)
				{
					idealDistSqrd = lateralDistSqrd;
					bestTargetID = entityId;
				}
				else
				{
					var enemyTransform = enemyRigidBody.transform;
					// When the centre is blocked, the eight bounds corners are tried in turn. A
					// corner counts if its line hits nothing or hits the enemy's root, and the
					// first such corner accepts the entity.
					var toEnemyWithWoldBasis = GetCornersOfBoundingBox(enemyMachineWorldSpaceBounds);
					foreach (Vector3 corner in toEnemyWithWoldBasis)
					{
						Vector3 aimingPosition = enemyTransform.TransformPoint(corner);
						bool didLineCastHit = Physics.Linecast(playerPosition, aimingPosition, out raycastHit, layerMask);
						bool isCornerOfEnemyInView = !didLineCastHit ||
													(didLineCastHit && TransformUtility.FindRootGameObject(raycastHit.collider.transform) == enemyGameObject);
						if (isCornerOfEnemyInView)
						{
							idealDistSqrd = lateralDistSqrd;
							bestTargetID = entityId;
							break;
						}
					}
				}
			}
		}
		return bestTargetID;
	}

	Vector3[] GetCornersOfBoundingBox(Bounds bounds)
	{
		// Builds all eight combinations of plus and minus extents on each axis around the centre.
		var cornersInWorldPosition = new Vector3[8];
		cornersInWorldPosition[0] = bounds.center + bounds.extents;
		cornersInWorldPosition[1] = bounds.center - bounds.extents;
		ref Vector3 back_top_right = ref cornersInWorldPosition[2];
		back_top_right =			bounds.center + new Vector3( bounds.extents.x, bounds.extents.y, -bounds.extents.z);
		ref Vector3 back_top_left = ref cornersInWorldPosition[3];
		back_top_left =				bounds.center + new Vector3(-bounds.extents.x, bounds.extents.y, -bounds.extents.z);
		ref Vector3 back_bottom_left = ref cornersInWorldPosition[4];
		back_bottom_left =			bounds.center + new Vector3(-bounds.extents.x, -bounds.extents.y, bounds.extents.z);
		ref Vector3 front_bottom_right = ref cornersInWorldPosition[5];
		front_bottom_right =		bounds.center + new Vector3(bounds.extents.x, -bounds.extents.y, bounds.extents.z);
		ref Vector3 back_bottom_right = ref cornersInWorldPosition[6];
		back_bottom_right =			bounds.center + new Vector3(bounds.extents.x, -bounds.extents.y, -bounds.extents.z);
		ref Vector3 front_top_left = ref cornersInWorldPosition[7];
		front_top_left =			bounds.center + new Vector3(-bounds.extents.x, bounds.extents.y, bounds.extents.z);

		return cornersInWorldPosition;
	}

	void AnnoucerInform_MachineSpotted(int entityId)
	{
		// Plays a class-specific voice line only when the last one posted is no longer active, so
		// spotting several machines quickly does not stack lines.
		if (!Fabric.EventManager.Instance.IsEventActive(_destroyAnnoucnerEvent, (GameObject)null))
		{
			_destroyAnnoucnerEvent = GetDestroyAudioEvent(MachineCatalog.GetRobotClass(TargetingState.GetPlayerName(entityId)));
			Fabric.EventManager.Instance.PostEvent(_destroyAnnoucnerEvent, Fabric.EventAction.PlaySound);
		}
	}

	void AnnoucerInform_TargetingRequestAccepted()
	{
		Fabric.EventManager.Instance.PostEvent(StringDecoder.GetString(-62471198), Fabric.EventAction.PlaySound);
	}

	void AnnoucerInform_TargetingRequestDenied()
	{
		Fabric.EventManager.Instance.PostEvent(StringDecoder.GetString(-62471238), Fabric.EventAction.PlaySound);
	}

	string GetDestroyAudioEvent(RobotClass destroyedRobotClassification)
	{
		// Maps the spotted machine's robot class to an event name. Unknown and unlisted classes
		// share one fallback event.
		switch (destroyedRobotClassification)
		{
			case RobotClass.unknown:
				return StringDecoder.GetString(-62471198);
			case RobotClass.Gunbed:
				return StringDecoder.GetString(-62471601);
			case RobotClass.PlasmaDrone:
				return StringDecoder.GetString(-62471581);
			case RobotClass.PlasmaBomber:
				return StringDecoder.GetString(-62471636);
			case RobotClass.PlasmaHover:
				return StringDecoder.GetString(-62471426);
			case RobotClass.PlasmaTank:
				return StringDecoder.GetString(-62471537);
			case RobotClass.RailDrone:
				return StringDecoder.GetString(-62471841);
			case RobotClass.RailFlier:
				return StringDecoder.GetString(-62471826);
			case RobotClass.RailHover:
				return StringDecoder.GetString(-62471875);
			case RobotClass.RailTank:
				return StringDecoder.GetString(-62471732);
			case RobotClass.Scout:
				return StringDecoder.GetString(-62471710);
			case RobotClass.SMGDrone:
				return StringDecoder.GetString(-62471755);
			case RobotClass.Interceptor:
				return StringDecoder.GetString(-62472117);
			case RobotClass.SMGHover:
				return StringDecoder.GetString(-62472172);
			case RobotClass.SMGTank:
				return StringDecoder.GetString(-62472150);
			default:
				return StringDecoder.GetString(-62471198);
		}
	}
	float GetDeltaTime(float startTime, float endTime) => endTime - startTime;
	float GetTimeSinceLastTargetRequest() => GetDeltaTime(_lastTimeThisPlayerAskedToTarget, GetCurrentTime());
	/// <summary>
	/// All timing uses realtimeSinceStartup, which Time.timeScale does not scale, so the cooldown
	/// and expiry run in real seconds.
	/// </summary>
	float GetCurrentTime() => Time.realtimeSinceStartup;

	/// <summary>
	/// This is a class rather than a struct, so the reference returned by Find and the foreach
	/// variable in Tick edit the stored record in place.
	/// </summary>
	sealed class SpottedRecord
	{
		public int EnemyId;
		public float LastSeenTime;

		public SpottedRecord(int enemyId, float lastSeenTime)
		{
			EnemyId = enemyId;
			LastSeenTime = lastSeenTime;
		}
	}
}
