/*
 * Tracks placed cube objects that overlap others and flags them through CubeColorUpdater. Each
 * newly added cube gets a collision-check component built with this tracker, and overlaps are
 * reported through RegisterWrongPlacement. Removing a cube drops its entry and unflags partners
 * left with no overlaps. HasWrongPlacements reports whether any entry remains.
 */
using System.Collections.Generic;
using Svelto.IoC;
using UnityEngine;

internal sealed class WrongPlacementTracker : ControllerBase
{
	/// <summary>
	/// Maps a placed cube to the set of cubes it was reported overlapping.
	/// </summary>
	private Dictionary<GameObject, HashSet<GameObject>> wrongCubeHits = new Dictionary<GameObject, HashSet<GameObject>>();

	[Inject]
	internal CubeRegistry CubeEvents
	{
		private get;
		set;
	}

	[Inject]
	internal ChunkStorage GameObjectResolver
	{
		private get;
		set;
	}

	public void OnDependenciesInjected()
	{
		CubeEvents.AddCubeAddedListener(OnCubeIsPlaced);
		CubeEvents.AddCubeRemovedListener(OnCubeDiscarded);
	}

	private void OnCubeDiscarded(Cube cube)
	{
		GameObject gameObject = GameObjectResolver.GetObjectAtIndex(cube.Position);
		RemoveHitsWith(gameObject);
	}

	private void OnCubeIsPlaced(Cube cube)
	{
		GameObject obj = GameObjectResolver.GetObjectAtIndex(cube.Position);
		Mothership.CubeCollisionCheck cubeCollisionCheck = obj.AddComponent<Mothership.CubeCollisionCheck>();
		cubeCollisionCheck.Construct(this);
	}

	public void RegisterWrongPlacement(GameObject placedCube, GameObject mainColliderCube)
	{
		if (!wrongCubeHits.ContainsKey(placedCube))
		{
			HashSet<GameObject> hashSet = new HashSet<GameObject>();
			hashSet.Add(mainColliderCube);
			// Only the first report flags the cube; later reports just add to its set.
			placedCube.GetComponent<CubeColorUpdater>().isWrongPlaced = true;
			wrongCubeHits.Add(placedCube, hashSet);
		}
		else
		{
			HashSet<GameObject> hashSet2 = wrongCubeHits[placedCube];
			hashSet2.Add(mainColliderCube);
		}
	}

	private void RemoveHitsWith(GameObject from)
	{
		if (!wrongCubeHits.ContainsKey(from))
		{
			return;
		}
		HashSet<GameObject> hashSet = wrongCubeHits[from];
		wrongCubeHits.Remove(from);
		// Example: with A → {B} and B → {A, C}, removing A leaves B → {C}, and B stays flagged.
		// Had B held only A, it would be unflagged and dropped.
		foreach (GameObject item in hashSet)
		{
			HashSet<GameObject> hashSet2 = wrongCubeHits[item];
			hashSet2.Remove(from);
			if (hashSet2.Count == 0)
			{
				item.GetComponent<CubeColorUpdater>().isWrongPlaced = false;
				wrongCubeHits.Remove(item);
			}
		}
	}

	public void ClearWrongPlacements()
	{
		// Empties the table without resetting any isWrongPlaced flags.
		wrongCubeHits.Clear();
	}

	public bool HasWrongPlacements()
	{
		return wrongCubeHits.Count > 0;
	}
}
