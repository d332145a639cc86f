/*
 * Holds a ray, colour and creator id, and rebuilds past poses from movement history. Update counts
 * lifeTime down and destroys the object once it drops below zero; the default of -1 never expires.
 * Initialise prepares an empty MatrixBuffer per qualifying player. GetObjectPosition and
 * GetObjectRotation find where the part indexed by velo stood at a given time by blending the two
 * history frames around it.
 */
using UnityEngine;
using System.Collections.Generic;
using DesignByContract;
using Svelto.IoC;

public sealed class DrawLag : MonoBehaviour
{
    public int creator = -1;
    public float rayLength = 1.0f;
    public float timeStamp;

    public float lifeTime = -1;
    public Ray ray;
    public Color color = Color.white;

    Dictionary<int, MatrixBuffer> _perPlayerRollBack = new Dictionary<int, MatrixBuffer>();

    ChunkRepository _updates;
    IdPool _networkWorld;

    NetworkEventDispatcher _timeSource;

    [Inject]
    internal ChunkRepository PlayerStates { private get { return _updates; } set { _updates = value; } }

    [Inject]
    internal IdPool Connections { private get { return _networkWorld; } set { _networkWorld = value; } }

    [Inject]
    internal NetworkEventDispatcher TimeSource { private get { return _timeSource; } set { _timeSource = value; } }

    void Update()
    {
        if (lifeTime > 0)
        {
            lifeTime -= Time.deltaTime;

            if (lifeTime < 0)
            {
                Destroy(gameObject);
                // Setting MaxValue keeps lifeTime far above zero so the countdown cannot reach
                // this branch again.
                lifeTime = float.MaxValue;
            }
        }
    }

    public void Initialise()
    {
        System.Collections.ObjectModel.ReadOnlyCollection<int> playerIds = Connections.GetUsedIds();

        foreach (int i in playerIds)
        {
            // Neither the creator's own id nor a player without a fast list gets a buffer.
            if (creator == i)
            {
                continue;
            }

            List<ChunkPart> fastList = PlayerStates.GetParts(i);

            if (fastList == null) continue;

            MatrixBuffer rollBack = new MatrixBuffer();

            // Dictionary.Add throws on a key already present, so a second Initialise call for the
            // same players throws instead of resetting.
            _perPlayerRollBack.Add(i, rollBack);
        }
    }

    Vector3 GetObjectPosition(PlayerHistoryBuffer<MovementSnapshot> fastListUpdate, int velo, float time)
    {
        MovementSnapshot targetFL, latestPosFL, earliestPosFL;

        float latestTS = float.MinValue;
        float earliestTS = float.MaxValue;

        latestPosFL = null;
        earliestPosFL = null;

        // Scans every slot up to GetCapacity, so each frame returned must be non-null. It keeps
        // the newest frame at or before time as latestPosFL and the oldest frame after time as
        // earliestPosFL.
        for (int j = 0, jMax = fastListUpdate.GetCapacity(); j < jMax; j++)
        {
            targetFL = fastListUpdate.GetFrame(j);

            if (targetFL.timeStamp > time)
            {
                if (targetFL.timeStamp < earliestTS)
                {
                    earliestPosFL = targetFL;
                    earliestTS = targetFL.timeStamp;
                }
            }

            if (targetFL.timeStamp <= time)
            {
                if (targetFL.timeStamp > latestTS)
                {
                    latestPosFL = targetFL;
                    latestTS = targetFL.timeStamp;
                }
            }
        }

        // diff is the fraction of the way between the two frames: frames at 1.0 and 1.5 with time
        // 1.2 give 0.2 / 0.5 = 0.4. Only the case with both frames present uses it.
        float diff = (time - latestTS) / (earliestTS - latestTS);

        // Every frame is later than time, so the oldest of them is the closest answer; the next
        // check covers every frame being earlier.
        if (latestPosFL == null && earliestPosFL != null)
        {
            return earliestPosFL.stateList[velo].position;
        }

        if (latestPosFL != null && earliestPosFL == null)
        {
            return latestPosFL.stateList[velo].position;
        }

        if (earliestPosFL == null && latestPosFL == null)
        {
            return Vector3.zero;
        }

        // A frame stamped exactly at time counts as latestPosFL, giving diff 0 and that frame's
        // own position.
        return Vector3.Lerp(latestPosFL.stateList[velo].position, earliestPosFL.stateList[velo].position, diff);
    }

    /// <summary>
    /// Same search as GetObjectPosition, but blends fastAngle with Slerp and returns the identity
    /// rotation when no frame is found.
    /// </summary>
    Quaternion GetObjectRotation(PlayerHistoryBuffer<MovementSnapshot> fastListUpdate, int velo, float time)
    {
        MovementSnapshot targetFL, latestPosFL, earliestPosFL;

        float latestTS = float.MinValue;
        float earliestTS = float.MaxValue;

        latestPosFL = null;
        earliestPosFL = null;

        for (int j = 0, jMax = fastListUpdate.GetCapacity(); j < jMax; j++)
        {
            targetFL = fastListUpdate.GetFrame(j);

            if (targetFL.timeStamp > time)
            {
                if (targetFL.timeStamp < earliestTS)
                {
                    earliestPosFL = targetFL;
                    earliestTS = targetFL.timeStamp;
                }
            }

            if (targetFL.timeStamp <= time)
            {
                if (targetFL.timeStamp > latestTS)
                {
                    latestPosFL = targetFL;
                    latestTS = targetFL.timeStamp;
                }
            }
        }

        float diff = (time - latestTS) / (earliestTS - latestTS);

        if (latestPosFL == null && earliestPosFL != null)
        {
            return earliestPosFL.stateList[velo].rotation;
        }

        if (latestPosFL != null && earliestPosFL == null)
        {
            return latestPosFL.stateList[velo].rotation;
        }

        if (earliestPosFL == null && latestPosFL == null)
        {
            return Quaternion.identity;
        }

        return Quaternion.Slerp(latestPosFL.stateList[velo].rotation, earliestPosFL.stateList[velo].rotation, diff);
    }

    sealed class MatrixBuffer
    {
        public List<Matrix4x4> matrices = new List<Matrix4x4>();
    }
}
