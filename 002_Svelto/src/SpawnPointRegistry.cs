/*
 * Keeps spawn points per team, along with the set of slot indices occupied on each team. Callers
 * register points, find the lowest free slot, occupy it and later release it. ClearOccupancy
 * empties every team's set but keeps the points. IsSpawnBlocked separately checks for colliders
 * near a point on three physics layers.
 */
using System.Collections.Generic;
using Svelto.IoC;
using UnityEngine;

sealed class SpawnPointRegistry
{
    int _blockingLayerMask;
    Dictionary<int, SpawningPoint[]> _spawnPoints = new Dictionary<int, SpawningPoint[]>();
    float _checkRadius = 5f;
    Dictionary<int, HashSet<uint>> _occupiedSlots = new Dictionary<int, HashSet<uint>>();

    public SpawnPointRegistry()
    {
        // Bit mask over layer indices ten, six and eight; CheckSphere reports only colliders on
        // these layers.
        _blockingLayerMask = 1 << PhysicsLayers.LayerIndexTen | 1 << PhysicsLayers.LayerIndexSix | 1 << PhysicsLayers.LayerIndexEight;
    }

    [Inject]
    public ChunkRepository Targeting { private get; set; }

    public void RegisterSpawnPoints(int team, SpawningPoint[] points)
    {
        // Dictionary.Add throws for a team that is already registered, so this is only for a
        // team's first set of points.
        _spawnPoints.Add(team, points);
        _occupiedSlots.Add(team, new HashSet<uint>());
    }

    public void AddSpawnPoint(int team, SpawningPoint point)
    {
        if (!_spawnPoints.ContainsKey(team))
        {
            RegisterSpawnPoints(team, new SpawningPoint[] { point });
            return;
        }
        SpawningPoint[] points = _spawnPoints[team];
        // Array.Resize allocates a new, longer array, so the result must be stored back into the
        // dictionary.
        System.Array.Resize(ref points, points.Length + 1);
        points[points.Length - 1] = point;
        _spawnPoints[team] = points;
    }

    public SpawningPoint GetSpawnPoint(uint slot, int team)
    {
        if (_spawnPoints.ContainsKey(team) && _spawnPoints[team].Length > slot)
        {
            return _spawnPoints[team][slot];
        }

        return null;
    }

    public bool IsSpawnBlocked(SpawningPoint point)
    {
        return Physics.CheckSphere(point.transform.position, _checkRadius, _blockingLayerMask);
    }

    public uint FindFreeSlot(int team)
    {
        if (_spawnPoints.ContainsKey(team))
        {
            for (uint slot = 0; slot < _spawnPoints[team].Length; slot++)
            {
                if (!IsSlotOccupied(slot, team))
                {
                    return slot;
                }
            }
        }

        // The result is 0 both when slot 0 is free and when the team is unknown or every slot is
        // taken.
        return 0;
    }

    public void OccupySlot(uint slot, int team)
    {
        _occupiedSlots[team].Add(slot);
    }

    public void ReleaseSlot(uint slot, int team)
    {
        _occupiedSlots[team].Remove(slot);
    }

    public void ClearOccupancy()
    {
        foreach (HashSet<uint> slots in _occupiedSlots.Values)
        {
            slots.Clear();
        }
    }

    public bool IsSlotOccupied(uint slot, int team)
    {
        return _occupiedSlots.ContainsKey(team) && _occupiedSlots[team].Contains(slot);
    }
}
