/*
 * Tracks registered radar receivers and enemy radars. Every 30 frames it checks which enemy radars
 * lie within horizontal reach of the longest-range receiver. A radar entering or leaving that set
 * adds or removes one minimap threat for each player the radar reports in range. A player entering
 * or leaving a radar already in the set shifts the count by one. Listeners are added when
 * dependencies are injected, polling starts on machine spawn, and everything is unhooked once no
 * receiver is left.
 */
using System.Collections;
using System.Collections.Generic;
using Svelto.IoC;
using Svelto.Tasks;
using UnityEngine;

internal sealed class RadarReceiverRegistry : ControllerBase
{
	/// <summary>
	/// The registered receiver with the greatest range, used as the centre of every distance check;
	/// it is null when no receiver has a range above zero.
	/// </summary>
	private CubeRadarReceiver _bestReceiver;

	private TaskRoutine _updateTask;

	private List<CubeRadarReceiver> _receivers = new List<CubeRadarReceiver>();

	/// <summary>
	/// Membership here mirrors the threat counts pushed to the minimap, so adds and removes in
	/// SetRadarInRange go together with a NotifyThreat call.
	/// </summary>
	private HashSet<CubeEnemyRadar> _radarsInRange = new HashSet<CubeEnemyRadar>();

	private List<CubeEnemyRadar> _enemyRadars = new List<CubeEnemyRadar>();

	[Inject]
	internal ChunkRepository chunkRepository
	{
		private get;
		set;
	}

	[Inject]
	internal RadarEventBus radarEventBus
	{
		private get;
		set;
	}

	[Inject]
	internal CubeSpawner cubeSpawner
	{
		private get;
		set;
	}

	[Inject]
	internal MinimapController minimapController
	{
		private get;
		set;
	}

	public void OnDependenciesInjected()
	{
		radarEventBus.AddRadarRegisteredListener(OnRadarRegistered);
		radarEventBus.AddRadarStateChangedListener(OnRadarStateChanged);
		radarEventBus.AddPlayerEnteredRangeListener(OnPlayerEnteredRadarRange);
		radarEventBus.AddPlayerLeftRangeListener(OnPlayerLeftRadarRange);
		cubeSpawner.AddSpawnListener(OnMachineSpawned);
	}

	private void OnPlayerLeftRadarRange(int playerId, CubeEnemyRadar radar)
	{
		// Only players other than the local one, on radars already counted in range, change the
		// threat count.
		if (!chunkRepository.IsLocalPlayer(playerId) && _radarsInRange.Contains(radar))
		{
			minimapController.AddThreat(playerId, -1);
		}
	}

	private void OnPlayerEnteredRadarRange(int playerId, CubeEnemyRadar radar)
	{
		if (!chunkRepository.IsLocalPlayer(playerId) && _radarsInRange.Contains(radar))
		{
			minimapController.AddThreat(playerId, 1);
		}
	}

	private void OnMachineSpawned(GameObject machine)
	{
		if (_updateTask != null)
			_updateTask.Stop();
		_updateTask = TaskRunner.Instance.CreateTask(UpdateRadarsInRange());
		_updateTask.Start();
	}

	private IEnumerator UpdateRadarsInRange()
	{
		int frame = 0;
		while (true)
		{
			// The counter wraps at 30, so the check runs on the first frame after spawn and then
			// every 30th frame.
			frame %= 30;
			if (frame == 0 && _bestReceiver != null)
			{
				foreach (CubeEnemyRadar radar in _enemyRadars)
				{
					Vector3 radarPosition = radar.vertTrans.position;
					// Levelling the radar to the receiver's height makes the distance horizontal
					// only.
					radarPosition.y = _bestReceiver.transform.position.y;
					float sqrDistance = (_bestReceiver.transform.position - radarPosition).sqrMagnitude;
					float range = _bestReceiver.GetRange();
					// Comparing squared values skips a square root; with range 40, a radar is in
					// range when the squared distance is under 1600.
					SetRadarInRange(sqrDistance < range * range, radar);
				}
			}
			frame++;
			yield return null;
		}
	}

	public void RegisterReceiver(CubeRadarReceiver receiver)
	{
		_receivers.Add(receiver);
		// A later receiver with equal range does not replace the current best.
		if (_bestReceiver == null || receiver.GetRange() > _bestReceiver.GetRange())
		{
			_bestReceiver = receiver;
		}
	}

	public void UnregisterReceiver(CubeRadarReceiver receiver)
	{
		_receivers.Remove(receiver);
		if (receiver == _bestReceiver)
		{
			// Threats from the old receiver's radars are withdrawn and the set emptied, so the
			// next poll rebuilds it around the newly chosen receiver.
			_bestReceiver = null;
			foreach (CubeEnemyRadar radar in _radarsInRange)
			{
				NotifyThreat(radar, false);
			}
			_radarsInRange.Clear();
			SelectBestReceiver();
		}
		StopIfNoReceivers();
	}

	private void StopIfNoReceivers()
	{
		if (_receivers.Count == 0)
		{
			Unsubscribe();
		}
	}

	private void Unsubscribe()
	{
		radarEventBus.RemoveRadarRegisteredListener(OnRadarRegistered);
		radarEventBus.RemoveRadarStateChangedListener(OnRadarStateChanged);
		radarEventBus.RemovePlayerEnteredRangeListener(OnPlayerEnteredRadarRange);
		radarEventBus.RemovePlayerLeftRangeListener(OnPlayerLeftRadarRange);
		cubeSpawner.RemoveSpawnListener(OnMachineSpawned);
		_updateTask.Stop();
	}

	private void OnRadarRegistered(int playerId, CubeEnemyRadar radar)
	{
		if (!chunkRepository.IsLocalPlayer(playerId) && chunkRepository.IsEnemy(playerId))
		{
			_enemyRadars.Add(radar);
		}
	}

	private void OnRadarStateChanged(int playerId, bool destroyed, CubeEnemyRadar radar)
	{
		if (!chunkRepository.IsLocalPlayer(playerId))
		{
			if (destroyed)
			{
				_enemyRadars.Remove(radar);
				_radarsInRange.Remove(radar);
			}
		}
	}

	private void SelectBestReceiver()
	{
		// Starting at 0 means a receiver with range 0 or less is never chosen.
		float bestRange = 0f;
		for (int i = 0; i < _receivers.Count; i++)
		{
			float range = _receivers[i].GetRange();
			if (range > bestRange)
			{
				bestRange = range;
				_bestReceiver = _receivers[i];
			}
		}
	}

	private void SetRadarInRange(bool inRange, CubeEnemyRadar radar)
	{
		if (inRange && !_radarsInRange.Contains(radar))
		{
			NotifyThreat(radar, true);
			_radarsInRange.Add(radar);
		}
		else if (!inRange && _radarsInRange.Contains(radar))
		{
			NotifyThreat(radar, false);
			_radarsInRange.Remove(radar);
		}
	}

	private void NotifyThreat(CubeEnemyRadar radar, bool inRange)
	{
		HashSet<int> playersInRange = radar.GetPlayersInRangeList();
		foreach (int playerId in playersInRange)
		{
			minimapController.AddThreat(playerId, inRange ? 1 : -1);
		}
	}

	public List<CubeEnemyRadar> GetEnemyRadars()
	{
		return _enemyRadars;
	}
}
