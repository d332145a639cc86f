/*
 * Where each machine in play is and how it moves, as the server's checks ask it: the body's
 * position (on the server, which builds no robot object, the one its client last reported),
 * velocity (none on the server) and centre (the capture zones measure from it), whether a chunk
 * stands still, whether a machine has left the scene, each player's score and the times of its
 * last shots.
 */
using System.Collections.Generic;
using UnityEngine;

internal sealed partial class ChunkRepository
{
    private readonly Dictionary<int, int> scores = new Dictionary<int, int>();
    private readonly Dictionary<int, FireRateTracker> fireRateTrackers = new Dictionary<int, FireRateTracker>();

    public Vector3 GetPosition(int machineId)
    {
        GameObject machine;
        return machineObjects.TryGetValue(machineId, out machine) ? machine.transform.position : positions[machineId];
    }

    public Vector3 GetVelocity(int machineId)
    {
        GameObject machine;
        if (!machineObjects.TryGetValue(machineId, out machine))
            return Vector3.zero;
        Rigidbody body = machine.GetComponent<Rigidbody>();
        return body != null ? body.velocity : Vector3.zero;
    }

    // The server keeps no client's latency: a shot is checked against where its target is now.
    public float GetLatency(int machineId)
    {
        return 0f;
    }

    public Vector3 GetIkHandLocation(int machineId)
    {
        return GetPosition(machineId);
    }

    public Quaternion GetIkHandRotation(int machineId)
    {
        return GetRotation(machineId);
    }

    // The server holds no robot objects: its robots' hands sit at their positions.
    public Vector3 GetIkHandOffset(int machineId)
    {
        GameObject machine;
        Rigidbody body = machineObjects.TryGetValue(machineId, out machine) ? machine.GetComponent<Rigidbody>() : null;
        return body != null ? body.centerOfMass : Vector3.zero;
    }

    // Robots are the only vehicles, and no player rides in another's.
    public bool IsUserInVehicle(int machineId)
    {
        return false;
    }

    public bool IsStatic(int chunkId)
    {
        GameObject chunk;
        return !machineObjects.TryGetValue(chunkId, out chunk) || chunk.GetComponent<Rigidbody>() == null;
    }

    public bool IsDetached(int machineId)
    {
        return !machineObjects.ContainsKey(machineId);
    }

    public void SetScore(int machineId, int score)
    {
        scores[machineId] = score;
    }

    public int GetScore(int machineId)
    {
        int score;
        return scores.TryGetValue(machineId, out score) ? score : 0;
    }

    public void IncrementScore(int machineId)
    {
        SetScore(machineId, GetScore(machineId) + 1);
    }

    public FireRateTracker GetFireRateTracker(int machineId)
    {
        FireRateTracker tracker;
        if (!fireRateTrackers.TryGetValue(machineId, out tracker))
            fireRateTrackers[machineId] = tracker = new FireRateTracker();
        return tracker;
    }
}
