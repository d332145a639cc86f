/*
 * Counts cubes that are added for another team shortly after the local player's machine changes,
 * keyed by player name and cube ID, and reports the table through an award request. A
 * machine-changed event records the source world ID and time. Entities-added events accumulate
 * counts and can force a send. Tick sends once a countdown runs out, and the world-switch
 * coroutine flushes counts and waits for the report to finish. reportServices is set on each send
 * and cleared by either answer callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Framework.Tick;
using Svelto.Context;
using Svelto.DataStructures;
using Svelto.IoC;
using Svelto.ServiceLayer;

internal sealed class DamagedCubesTracker : ControllerBase, ITickable, IWaitForFrameworkDestruction
{
	/// <summary>
	/// Seconds left before Tick sends. It starts at zero, so the first Tick that finds counts sends
	/// at once, and every send resets it to 5.
	/// </summary>
	private float retrieveCountdown;

	private bool reportServices;

	/// <summary>
	/// Stays null until the local player's first machine change; after that the same record is
	/// overwritten.
	/// </summary>
	private WorldSwitchRecord pendingMothetershipData;

	/// <summary>
	/// Maps player name to a table of cube ID to count.
	/// </summary>
	private Dictionary<string, Dictionary<uint, uint>> cubesStats = new Dictionary<string, Dictionary<uint, uint>>();

	[Inject]
	internal MachineEventDispatcher LevelEvents
	{
		private get;
		set;
	}

	[Inject]
	internal ChunkRepository GameStateService
	{
		private get;
		set;
	}

	[Inject]
	internal IDispatchWorldSwitching WorldSwitching
	{
		private get;
		set;
	}

	[Inject]
	internal IServiceRequestFactory RequestFactory
	{
		private get;
		set;
	}

	public void OnDependenciesInjected()
	{
		// Calling the iterator method only creates the enumerator here; its body runs when the
		// world-switch list enumerates it.
		WorldSwitching.OnWorldIsSwitching.Add(LoadCubesStats());
		LevelEvents.AddMachineChangedListener(OnTeamsDataUpdated);
		LevelEvents.AddEntitiesAddedListener(OnCubeDealsWithDamagedStructure);
	}

	public void OnFrameworkDestroyed()
	{
		LevelEvents.RemoveMachineChangedListener(OnTeamsDataUpdated);
		LevelEvents.RemoveEntitiesAddedListener(OnCubeDealsWithDamagedStructure);
	}

	private void OnCubeDealsWithDamagedStructure(int teamID, FasterList<Cube> cubes, bool setTick)
	{
		// Counts are kept only for a team other than the recorded source world, and only within 10
		// seconds of the recorded time.
		if (pendingMothetershipData != null && pendingMothetershipData.GetWorldId() != teamID && (DateTime.Now - pendingMothetershipData.GetStartTime()).TotalSeconds < 10.0)
		{
			AddCubeStats(cubes, GameStateService.GetPlayerName(teamID));
		}
		// When setTick is set, the send ignores both the countdown and any report still in flight.
		if (setTick && cubesStats.Count > 0)
		{
			SendCubesStats();
		}
	}

	public void Tick(float time)
	{
		if (cubesStats.Count == 0)
		{
			return;
		}
		retrieveCountdown -= time;
		// While a report is in flight, sending waits and counts keep accumulating.
		if (retrieveCountdown <= 0f && !reportServices)
		{
			SendCubesStats();
		}
	}

	private void OnTeamsDataUpdated(int teamID, int sourceID)
	{
		if (GameStateService.IsLocalPlayer(teamID))
		{
			if (pendingMothetershipData == null)
			{
				pendingMothetershipData = new WorldSwitchRecord();
			}
			pendingMothetershipData.SetWorldId(sourceID);
			pendingMothetershipData.SetStartTime(DateTime.Now);
		}
	}

	private IEnumerator LoadCubesStats()
	{
		// Counts are flushed only outside menus.
		if (!GameSettings.inMenus && cubesStats.Count > 0)
		{
			SendCubesStats();
		}
		// Holds the world switch until the in-flight report gets an answer.
		while (reportServices)
		{
			yield return null;
		}
	}

	private void SendCubesStats()
	{
		reportServices = true;
		IAwardRequest reportCubesService = RequestFactory.Create<IAwardRequest, NestedCountTable>(new NestedCountTable(cubesStats));
		reportCubesService.SetAnswer(new ServiceAnswer(OnStatsReportSuccessful, OnStatsReportFailed));
		reportCubesService.Execute();
		// The table is emptied after the request executes, so later additions start from zero.
		cubesStats.Clear();
		retrieveCountdown = 5f;
	}

	private void AddCubeStats(FasterList<Cube> cubes, string teamName)
	{
		for (int i = 0; i < cubes.Count; i++)
		{
			Cube cube = cubes[i];
			uint cubeID = cube.GetData().cubeType.cubeID;
			Dictionary<uint, uint> value2 = null;
			if (!cubesStats.TryGetValue(teamName, out value2))
			{
				value2 = new Dictionary<uint, uint>();
				cubesStats.Add(teamName, value2);
			}
			// For example, two cubes of ID 7 for player "A" leave the table as {"A": {7: 2}}.
			if (!value2.ContainsKey(cubeID))
			{
				value2.Add(cubeID, 0u);
			}
			value2[cubeID]++;
		}
	}

	private void OnStatsReportSuccessful()
	{
		reportServices = false;
	}

	private void OnStatsReportFailed(ServiceBehaviour behaviour)
	{
		reportServices = false;
		ErrorWindow.ShowStandardErrorWindow(behaviour);
	}

	private sealed class WorldSwitchRecord
	{
		private int worldId;

		private DateTime startTime;

		public int GetWorldId()
		{
			return worldId;
		}

		public void SetWorldId(int value)
		{
			worldId = value;
		}

		public DateTime GetStartTime()
		{
			return startTime;
		}

		public void SetStartTime(DateTime value)
		{
			startTime = value;
		}
	}
}
