/*
 * Draws the local player and other players on a minimap, mapping world X and Z into fractions of
 * the world bounds. Injected event sources register players as their machines are set up and drop
 * them when disabled. Setting up the local player places the base markers and starts a coroutine
 * that moves the local sprite each frame and, every tenth frame, recomputes which other players
 * show and moves them. Enemy visibility comes from flags kept per player in PlayerRadarEntry:
 * inside the local player's longest-range radar, spotted, pinged, threat. The view, camera and
 * world bounds must be set before the local player is set up, since that path and the coroutine
 * read them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Svelto.Tasks;
using Svelto.IoC;

sealed class MinimapController : ControllerBase
{
	#region Parameters
	/// <summary>
	/// With the modulo in UpdatePlayersCo, other players update on frames 0, 10, 20 and so on.
	/// </summary>
	const int UpdateSpeedInFrames = 10;

	event Action<float> OnUpdateCallback = (value) => {};

	[Inject] public ChunkRepository PlayerData { private get; set; }
	[Inject] public RadarEventBus RadarSource { private get; set; }
	[Inject] public EventBroadcaster PlayerEvents { private get; set; }
	[Inject] public MachineEventDispatcher LocalPlayerEvents { private get; set; }
	[Inject] public EnemySpotter SpottingEvents { private get; set; }

	MinimapView _minimap;
	Vector3 _minWorldPos;
	Vector3 _maxWorldPos;
	bool _worldBoundsInitialized;
	/// <summary>
	/// Nullable so SetupMainPlayer places only the base markers that were set beforehand.
	/// </summary>
	Vector3? _myBasePosition;
	Vector3? _enemyBasePosition;
	Texture _minimapTexture;
	/// <summary>
	/// Kept alongside _players so the coroutine can walk players by index; both hold the same ids.
	/// </summary>
	List<int> _playerIDs = new List<int>();
	Dictionary<int, PlayerRadarEntry> _players = new Dictionary<int, PlayerRadarEntry>();
	PlayerRadarEntry _mainPlayerData;
	/// <summary>
	/// The local player's radars; currentRadar is the one with the longest range and the only one
	/// whose enter and leave events change inEnemyRadar.
	/// </summary>
	List<CubeEnemyRadar> radarList = new List<CubeEnemyRadar>();
	CubeEnemyRadar currentRadar;
	TaskRoutine _onUpdateTask;
	SimulationCamera _minimapCamera;
	/// <summary>
	/// Set once the local player is removed; afterwards RemovePlayer ignores calls because
	/// everything is already cleared.
	/// </summary>
	bool _destroyed;
	#endregion

	#region Public interface
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void AddUpdateListener(Action<float> action)
	{
		OnUpdateCallback += action;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void RemoveUpdateListener(Action<float> action)
	{
		OnUpdateCallback -= action;
	}

    	public void OnDependenciesInjected()
    	{
    		PlayerEvents.AddCubeListener(OnPlayerSetup);
        		LocalPlayerEvents.AddMachineDisabledListener(OnPlayerJobRemoved);

    		RadarSource.AddRadarRegisteredListener(OnAddNewRadar);
        		RadarSource.AddRadarStateChangedListener(OnRemoveRadar);
        		RadarSource.AddPlayerEnteredRangeListener(OnEnabledRadar);
        		RadarSource.AddPlayerLeftRangeListener(OnDisabledRadar);
		// Marks a known non-local player as pinged; only enemies are pinged on the view at once,
		// while an ally is marked but not pinged.
		SpottingEvents.AddSpottedListener((playerID) =>
		{	
			if(!PlayerData.IsLocalPlayer(playerID) && _players.ContainsKey(playerID))
			{
				PlayerRadarEntry data = _players[playerID];
				data.isPinged = true;
				if(!PlayerData.IsAlly(playerID))
				{
                    	_minimap.PingSpottedPlayer(playerID);
				}
			}
		});
		SpottingEvents.AddRemovedListener(OnSpottedRemoved);
    	}

	public void UnsubscribeEvents()
	{
		PlayerEvents.RemoveCubeListener(OnPlayerSetup);
		LocalPlayerEvents.RemoveMachineDisabledListener(OnPlayerJobRemoved);

        	RadarSource.RemoveRadarRegisteredListener(OnAddNewRadar);
        		RadarSource.RemoveRadarStateChangedListener(OnRemoveRadar);
        		RadarSource.RemovePlayerEnteredRangeListener(OnEnabledRadar);
        		RadarSource.RemovePlayerLeftRangeListener(OnDisabledRadar);
	}

	public void SetMinimapView(MinimapView minimap)
	{
		_minimap = minimap;
	}

	public void SetCamera(SimulationCamera camera)
	{
		_minimapCamera = camera;
	}

	/// <summary>
	/// Only stored; the view gets base markers in SetupMainPlayer, so a later call does not move
	/// them.
	/// </summary>
	public void SetBasePosition(Vector3 pos, bool isMyBase)
	{
		if(isMyBase)
		{
			_myBasePosition = pos;
            	}
            	else
            	{
			_enemyBasePosition = pos;
            	}
	}

	/// <summary>
	/// Min and max must differ on X and Z, since WorldPositionToMinimap divides by those spans.
	/// </summary>
	public void SetWorldBounds(Vector3 min, Vector3 max)
	{
		_minWorldPos = min;
		_maxWorldPos = max;
		_worldBoundsInitialized = true;

	}

	public void SetMapTexture(Texture minimapTexture)
	{
		_minimapTexture = minimapTexture;
	}
	#endregion

	#region Player setup

    	void OnPlayerSetup(int playerID, string gameModeName, MachineContext context)
    	{
        	if(PlayerData.IsLocalPlayer(playerID))
      		{
            		SetupMainPlayer(playerID);
      		}
      		else
      		{
            		SetupPlayer(playerID);
      		}
	}

	void OnPlayerJobRemoved(int botID)
	{
		if(PlayerData.IsLocalPlayer(botID))
        {
			RemoveMainPlayer(botID);
        }
        else
  		{
			RemovePlayer(botID);
  		}
    	}

	void SetupMainPlayer(int playerID)
	{
		_mainPlayerData = new PlayerRadarEntry();
		_mainPlayerData.playerId = playerID;

		// Only the first part's rigidbody is tracked; with no parts body stays null and
		// UpdateMyPlayer draws nothing.
		var players = PlayerData.GetParts(playerID);
		if(players != null && players.Count > 0)
		{
			_mainPlayerData.body = players[0].rigidbody;
		}

		_minimap.RegisterMainPlayer();

		if(_myBasePosition.HasValue)
		{
            		_minimap.SetBasePosition(WorldPositionToMinimap(_myBasePosition.Value), true);
        		}

		if(_enemyBasePosition.HasValue)
        		{
             		_minimap.SetBasePosition(WorldPositionToMinimap(_enemyBasePosition.Value), false);
        		}

		_onUpdateTask = TaskRunner.Instance.CreateTask(UpdatePlayersCo()); 
		_onUpdateTask.Start();
		_minimap.OnInitialGuiDisabled();
	}

	/// <summary>
	/// Hides the map and unregisters every remaining player from the view before setting
	/// _destroyed.
	/// </summary>
	void RemoveMainPlayer(int playerID)
	{
		_minimap.UnregisterMainPlayer();
		if(_onUpdateTask != null)
		{
			_onUpdateTask.Stop();
		}
		DisableMap();

		_players.Clear();

		for(int i = 0; i < _playerIDs.Count; i++)
		{
			_minimap.UnregisterPlayer(_playerIDs[i]);
		}
		_playerIDs.Clear();
		_destroyed = true;
	}

	void DisableMap()
	{
        	_minimap.gameObject.SetActive(false);
	}
	#endregion
	
	#region EnemyRadarHandling
	void OnAddNewRadar(int botID, CubeEnemyRadar newRadar)
	{
		if(PlayerData.IsLocalPlayer(botID))
		{
			radarList.Add(newRadar);
			// Replaces the current radar only on a strictly longer range: with 50 then 80, the 80
			// radar wins, and a later 80 does not replace it.
			if (currentRadar == null || newRadar.GetRange() > currentRadar.GetRange())
			{
				currentRadar = newRadar;
			}
			
		}
	}
	
	void OnRemoveRadar(int botID, bool isFinalRemove, CubeEnemyRadar radarToRemove)
	{
		if(PlayerData.IsLocalPlayer(botID))
		{
            	radarList.Remove(radarToRemove);
            
           		// Losing the current radar makes the longest remaining one current.
           		if(radarToRemove == currentRadar)
            	{
               		currentRadar = null;
               		ChangeBigRadar();
           		}	
		}
	}
	
	void ChangeBigRadar()
	{
		// Starting at zero means radars with range zero or less are never picked and an empty list
		// leaves currentRadar null; ties keep the earlier radar.
		float currentBiggestRadarRange = 0.0f;
		for(int i = 0; i < radarList.Count; i++)
		{
			float radarRange = radarList[i].GetRange();
                
			if (radarRange > currentBiggestRadarRange) 
			{
				currentBiggestRadarRange = radarRange;
				currentRadar = radarList[i];
			}   
		}	
	}

	void OnEnabledRadar(int botID, CubeEnemyRadar enabledRadar)
	{
		if(!PlayerData.IsLocalPlayer(botID) && _players.ContainsKey(botID))
		{
           		PlayerRadarEntry data = _players[botID];

			// Events from any radar other than currentRadar are ignored.
			if(enabledRadar == currentRadar)
				data.inEnemyRadar = true;
		}
	}
	
	void OnDisabledRadar(int botID, CubeEnemyRadar disabledRadar)
	{
		if(!PlayerData.IsLocalPlayer(botID) && _players.ContainsKey(botID))
		{
           		PlayerRadarEntry data = _players[botID];
	            
			if(disabledRadar == currentRadar)
				data.inEnemyRadar = false;
		}
	}

	void OnSpottedRemoved(int playerID)
	{
		if(!PlayerData.IsLocalPlayer(playerID) && _players.ContainsKey(playerID))
		{
			PlayerRadarEntry data = _players[playerID];
			data.isPinged = false;
		}
	}
	#endregion

	public void ApplyMapTexture()
	{
		_minimap.SetTexture(_minimapTexture);
	}

	public void NotifyUpdate(float dt)
	{
		OnUpdateCallback(dt);
	}
	#region Player handling
	void RemovePlayer(int playerID)
	{
		if(!_destroyed)
		{
			_playerIDs.Remove(playerID);
			_minimap.UnregisterPlayer(playerID);
			_players.Remove(playerID);
		}
	}

	void SetupPlayer(int playerID)
	{
		// The id goes into _playerIDs before _players.Add, which throws ArgumentException on a
		// duplicate id.
		_playerIDs.Add(playerID);

		PlayerRadarEntry entry = new PlayerRadarEntry();
		entry.playerId = playerID;

		List<ChunkPart> players = PlayerData.GetParts(playerID);
		if (players != null && players.Count > 0) 
		{			
			entry.body = players[0].rigidbody;
		}

		_players.Add(playerID, entry);

		string gameMode = string.Empty;
        		// gameMode holds the value from GetPlayerName, which is then the key for the price
        		// lookup.
        		gameMode = PlayerData.GetPlayerName(playerID);

        		int currentPrice = MachineCatalog.GetCurrentPrice();
        		int playerPrice = MachineCatalog.GetPrice(gameMode);
        		// The last flag is true only when the current price differs from GetMaxEntries and
        		// equals this player's price.
        		_minimap.RegisterPlayer(playerID, PlayerData.IsAlly(playerID), currentPrice != MachineCatalog.GetMaxEntries() && currentPrice == playerPrice);
    	}

	IEnumerator UpdatePlayersCo() 
	{
		int frameCounter = 0;
		while (true)
		{
			// The counter wraps before the test: it counts 0 to 9, reaches 10 after the increment,
			// and the next pass resets it to 0.
			frameCounter %= UpdateSpeedInFrames;
        		UpdateMyPlayer();

			// frameCounter == 0 sits in the loop condition, so on the other nine frames the body
			// is skipped entirely.
			for (int i = 0; frameCounter == 0 && i < _playerIDs.Count; i++)
			{
				int playerID = _playerIDs[i];
				UpdatePlayerVisibility(playerID);
				UpdatePlayerForMap(playerID);
			}

			frameCounter++;
			// Yields one frame at a time; the loop never ends on its own and stops only through
			// the task's Stop.
			yield return null;
		}
    	}

    	void UpdateMyPlayer()
	{
		Rigidbody body = _mainPlayerData.body;
		if(body != null)
		{
			Vector2 mainPlayerPos = WorldPositionToMinimap(body.worldCenterOfMass);
			
			// Both rotations are flattened into a roll about Z equal to minus the yaw, so a yaw of
			// 90 degrees becomes a Z rotation of -90 on the 2D sprite.
			Quaternion shipRot = Quaternion.identity;
			Vector3 euler = _minimapCamera.transform.rotation.eulerAngles;
			euler.z = -euler.y;
			euler.x = 0;
			euler.y = 0;
			Quaternion cameraRot = Quaternion.Euler(euler);

			euler = body.rotation.eulerAngles;
			euler.z = -euler.y;
			euler.x = 0;
			euler.y = 0;
            		shipRot = Quaternion.Euler(euler);
			
			_minimap.UpdatePlayerSprite(mainPlayerPos, shipRot, cameraRot);
		}
	}

	void UpdatePlayerVisibility(int playerID)
	{
		PlayerRadarEntry data = _players[playerID];

		// Priority: allies always show; a spotted player not pinged stays hidden; otherwise radar,
		// any positive threat or a ping makes them show.
		if(PlayerData.IsAlly(playerID))
		{
			ShowPlayer(data, true);
			return;
		}

		if(data.isSpotted && !data.isPinged)
		{
			ShowPlayer(data, false);
			return;
		}

		ShowPlayer(data, data.inEnemyRadar || data.threatLevel > 0 || data.isPinged);
	}

	void UpdatePlayerForMap(int playerID) 
	{
		PlayerRadarEntry data = _players[playerID]; 

		// Hidden players keep their last sprite position; enemies are drawn without rotation.
		if(!data.isVisible)
		{
			return;
		}

		Rigidbody rb = data.body;
		if(rb != null)
		{
			Vector2 pos = WorldPositionToMinimap(rb.worldCenterOfMass);
			_minimap.UpdateSprite(playerID, pos, Quaternion.identity);
		}
	}

	void ShowPlayer(PlayerRadarEntry data, bool show)
	{
		// The view is touched only on a change, and a pinged player is pinged again each time it
		// reappears.
		if(data.isVisible != show)
		{
			data.isVisible = show;
			_minimap.Enable(data.playerId, data.isVisible);
			if(show && data.isPinged)
			{
            			_minimap.PingSpottedPlayer(data.playerId);
			}
		}
	}

	public bool IsPlayerVisible(int playerID)
    	{
        		return 	_players.ContainsKey(playerID) && _players[playerID].isVisible;
		}
	#endregion

	Vector2 WorldPositionToMinimap(Vector3 worldPosition)
	{
		// Not clamped: with x bounds 0 to 200, world x 50 gives 0.25 and x 250 gives 1.25. The
		// map's y comes from world Z.
		Vector2 minimapPos = Vector2.zero;
		minimapPos.x = (worldPosition.x - _minWorldPos.x)/(_maxWorldPos.x-_minWorldPos.x);
		minimapPos.y = (worldPosition.z - _minWorldPos.z)/(_maxWorldPos.z-_minWorldPos.z);
		return minimapPos;
	}

	public void AddThreat(int playerID, int threatToAdd)
	{
		// Unlike SetSpotted, an unknown id throws KeyNotFoundException; threat accumulates, so a
		// negative value lowers it.
		PlayerRadarEntry data = _players[playerID];
		data.threatLevel += threatToAdd;
	}

	public void SetSpotted(int playerID, bool isSpotted)
	{
		if(_players.ContainsKey(playerID))
		{
			_players[playerID].isSpotted = isSpotted;
		}
	}

	/// <summary>
	/// A class, so changes made through a dictionary lookup stick without writing the entry back.
	/// </summary>
	sealed class PlayerRadarEntry
	{
		public int playerId;
		public bool isVisible;
		public bool inEnemyRadar;
		public int threatLevel;
		public bool isSpotted;
		public bool isPinged;
		public Rigidbody body;
	}
}
