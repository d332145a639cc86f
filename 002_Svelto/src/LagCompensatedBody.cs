/*
 * Smooths a remotely driven machine between network snapshots. Each FixedTick reads the three
 * newest snapshots from the shared history buffer and extrapolates a position with a Lagrange fit
 * through them. It steers the resulting velocity around obstacles with a raycast, then moves every
 * rigidbody chunk to a render pose that is blended toward the latest network pose. It also records
 * its own rigidbody pose into a bounded local queue every updateFreq seconds. DrawGizmos draws
 * that queue together with the actual, network and render poses and the last obstruction ray.
 */
using System;
using System.Collections.Generic;
using Svelto.DataStructures;
using UnityEngine;

internal sealed class LagCompensatedBody : IMachineUpdater {
    PlayerHistoryBuffer<MovementSnapshot> inputQueue;
    float deltaTime;
    List<ChunkPart> renderList;
    WeaponRaycast weaponRaycast;
    float time;
    float updateTime;
    MovementSnapshot tempLatestPack;
    float shotClock;
    bool hitObstructionFlag;
    Ray hitRay;
    float extremeSpread;
    Queue<MovementSnapshot> localQueue = new Queue<MovementSnapshot>();
    /// <summary>
    /// Cap on localQueue. Once an enqueue pushes the count past 10, the oldest sample is dropped.
    /// </summary>
    int bufferSize = 10;
    /// <summary>
    /// Interval in seconds between local samples. Leftover fixed time carries over, so a 0.25 s
    /// step records two samples and keeps 0.05 s.
    /// </summary>
    float updateFreq = 0.1f;
    MovementSnapshot[] bufferPacks = new MovementSnapshot[3];
    float fadingTime = 1f;
    Vector3 position_actual = Vector3.zero;
    Vector3 position_networkLast = Vector3.zero;
    Vector3 position_render = Vector3.zero;
    Quaternion rotation_actual = Quaternion.identity;
    Quaternion rotation_networkLast = Quaternion.identity;
    Quaternion rotation_render = Quaternion.identity;
    float deceleration = 2f;
    float aimLerpFactor = 0.49f;
    /// <summary>
    /// Gap in seconds between the two newest snapshots, never below 0.0001. The predicted
    /// displacement is divided by it to turn it into a velocity.
    /// </summary>
    float modTime = 0.2f;
    /// <summary>
    /// Fraction of the remaining gap that the render pose closes toward the network pose on each
    /// fixed tick. At 0.1, a tenth of the gap is closed per tick.
    /// </summary>
    public float smoothing = 0.1f;
    /// <summary>
    /// Weapon aim blend, recomputed each fixed tick as aimLerpFactor * shotClock / modTime. With
    /// modTime 0.1, a shotClock of 0.1 gives 0.49, and 0.3 gives 1.47, which Vector3.Lerp clamps to
    /// 1.
    /// </summary>
    float aimLerp = 1f;

    public LagCompensatedBody(int userId, PlayerHistoryBuffer<MovementSnapshot> history, List<ChunkPart> rigidbodyList, WeaponRaycast raycast, IServerTimeClient serverTimeClient, CommandFactory commandFactory, FasterList<Cube> cubes) {
        this.inputQueue = history;
        this.renderList = rigidbodyList;
        this.weaponRaycast = raycast;

        Vector3[] extremeNodes = CubeGeometry.CubeStateBounds(cubes);

        // Half the y distance between the two bound corners, used as a clearance margin in
        // PhysCorrect. For example, corners at y -1 and 3 give 2.
        this.extremeSpread = (extremeNodes[1].y - extremeNodes[0].y) * 0.5f;

        // Seeds all three poses from the first chunk's centre of mass, so rigidbodyList must
        // contain at least one part.
        this.ResetState(rigidbodyList[0].rigidbody.centerOfMass, rigidbodyList[0].rigidbody.position, this.renderList[0].rigidbody.rotation);

        this.time = 0f;
    }


    public void SetPing(float networkUnitsInTransit) {
        // For example, 0.3 units in transit gives 0.6. Any input above 0.5 ends at the 1.0 cap.
        this.fadingTime = networkUnitsInTransit * deceleration;

        // LimitTo
        this.fadingTime = Mathf.Min(this.fadingTime, 1.0f);
    }

    public float GetCurrentTime() {
        return this.time;
    }


    public void ResetState(Vector3 localCenterOfMass, Vector3 position, Quaternion rotation) {
        // Rotates the local centre of mass into world space and adds the body position, so every
        // pose tracks the centre of mass rather than the rigidbody origin.
        Vector3 axis = position + rotation * localCenterOfMass;

        //clone state
        this.position_actual = axis;
        this.position_networkLast = axis;
        this.position_render = axis;
        this.rotation_actual = rotation;
        this.rotation_networkLast = rotation;
        this.rotation_render = rotation;
    }


    public void Tick(float deltaTimeSec) {
        this.time += deltaTimeSec;
    }

    public void DrawGizmos() {
        Matrix4x4 buffTransform = new Matrix4x4();
        foreach (MovementSnapshot pack in this.localQueue) {
            buffTransform.SetTRS(
              pack.stateList[0].position,
              pack.stateList[0].rotation,
              Vector3.one * 2);

            Gizmos.matrix = buffTransform;
            Gizmos.color = new Color(1, 0, 1, 1);
            Gizmos.DrawWireCube(Vector3.zero, Vector3.one);
        }

        //position_actual
        buffTransform.SetTRS(
          this.position_actual,
          this.rotation_actual,
          Vector3.one * 2);

        Gizmos.matrix = buffTransform;
        Gizmos.color = new Color(0, 0, 0, 1);
        Gizmos.DrawWireCube(Vector3.zero, Vector3.one);

        //position_networkLast
        buffTransform.SetTRS(
          this.position_networkLast,
          this.rotation_networkLast,
          Vector3.one * 2);

        Gizmos.matrix = buffTransform;
        Gizmos.color = new Color(0, 0, 1, 1);
        Gizmos.DrawWireCube(Vector3.zero, Vector3.one);

        //position_render
        buffTransform.SetTRS(
          this.position_render,
          this.rotation_render,
          Vector3.one * 2);

        Gizmos.matrix = buffTransform;
        Gizmos.color = new Color(1, 0, 0);
        Gizmos.DrawWireCube(Vector3.zero, Vector3.one);

        //gizmos-world-space
        Gizmos.matrix = Matrix4x4.identity;


        if (this.hitObstructionFlag) {
            Gizmos.color = new Color(1, 0, 0);
        } else {
            Gizmos.color = new Color(0, 1, 0);
        }

        Gizmos.DrawSphere(this.hitRay.origin, 0.5f);

        Gizmos.DrawRay(this.hitRay);
    }

    public void FixedTick(float fixedDeltaSec) {
        // Order matters. The buffer packs, modTime and shotClock must be refreshed before
        // prediction reads them, and the render pose must be advanced before it is written to the
        // bodies.
        this.UpdateBufferPacks(fixedDeltaSec, ref this.bufferPacks);
        this.PredictMotion(fixedDeltaSec);
        this.ApplyToBodies(fixedDeltaSec);

        // enqueue new data
        //
        this.deltaTime += fixedDeltaSec;

        while (this.deltaTime >= this.updateFreq) {
            this.deltaTime -= this.updateFreq;

            MovementSnapshot networkPack = new MovementSnapshot();
            networkPack.stateList = new List<MovementSnapshot.PhysicsState>();
            networkPack.stateList.Add(new MovementSnapshot.PhysicsState());
            networkPack.stateList[0].position = renderList[0].rigidbody.position;
            networkPack.stateList[0].rotation = renderList[0].rigidbody.rotation;

            // Stamps the local sample with the newest snapshot's timestamp plus the time elapsed
            // since that snapshot arrived.
            networkPack.timeStamp = updateTime + shotClock;

            this.localQueue.Enqueue(networkPack);

            if (this.localQueue.Count > this.bufferSize) {
                this.localQueue.Dequeue();
            }
        }
    }

    Vector3 Predict(MovementSnapshot[] packs, float deltaTimeSec) {
        // Arranged oldest first. packs[2] is two writes back and packs[0] is the newest.
        Vector3[] positions = new Vector3[] { packs[2].stateList[0].position, packs[1].stateList[0].position, packs[0].stateList[0].position };
        float[] times = new float[] { packs[2].timeStamp, packs[1].timeStamp, packs[0].timeStamp };

        // Evaluates the fitted curve deltaTimeSec past the newest timestamp, giving the expected
        // position one step ahead.
        return LagrangeInterpolation.InterpolateVector3(times, positions, packs[0].timeStamp + deltaTimeSec);
    }

    public void PredictMotion(float deltaTimeSec) {
        if (this.inputQueue == null || this.renderList == null) {
            return;
        }

        // Prediction waits until all three snapshots carry a non-negative timestamp.
        if (this.bufferPacks[0].timeStamp < 0f || this.bufferPacks[1].timeStamp < 0f || this.bufferPacks[2].timeStamp < 0f) {
            return;
        }

        // The step from the newest snapshot to the predicted point, divided by the snapshot gap. A
        // 0.5-unit step with modTime 0.1 gives a velocity of 5.
        Vector3 v3Target = (this.Predict(this.bufferPacks, deltaTimeSec) - this.bufferPacks[0].stateList[0].position) / modTime;

        Vector3 target = v3Target;
        // The network pose advances from the snapshot pose with the obstacle-corrected velocity
        // and the newest angular velocity, converted from radians to degrees.
        target = PhysCorrect(this.position_actual, this.rotation_actual, v3Target);
        this.position_networkLast = this.position_actual + deltaTimeSec * target;
        this.rotation_networkLast = Quaternion.Euler(this.bufferPacks[0].stateList[0].angularVelocity * Mathf.Rad2Deg * deltaTimeSec) * this.rotation_actual;

        // The render pose is advanced with its own raycast and then pulled toward the network
        // pose. This second cast also leaves hitRay and hitObstructionFlag as the values
        // DrawGizmos shows.
        target = PhysCorrect(this.position_render, this.rotation_render, v3Target);
        this.position_render += deltaTimeSec * target;
        this.rotation_render = Quaternion.Euler(this.bufferPacks[0].stateList[0].angularVelocity * Mathf.Rad2Deg * deltaTimeSec) * this.rotation_render;

        this.position_render = Vector3.Lerp(this.position_render, this.position_networkLast, this.smoothing);
        this.rotation_render = Quaternion.Slerp(this.rotation_render, this.rotation_networkLast, this.smoothing);
    }

    public void ApplyToBodies(float deltaTimeSec) {
        foreach (ChunkPart part in this.renderList) {
            if (part.rigidbody == null) {
                continue;
            }

            try {
                // Places each chunk so that its world centre of mass lands on the render position,
                // the inverse of the offset used in ResetState.
                part.rigidbody.position = this.position_render - this.rotation_render * part.rigidbody.centerOfMass;
                part.rigidbody.rotation = this.rotation_render;
            } catch (Exception e) {
                Debug.LogException(e);
            }
        }

        // The aim point only moves when the newest snapshot carries weapon state.
        if (this.weaponRaycast != null && this.bufferPacks[0] != null && this.bufferPacks[0].weaponState != null) {
            this.weaponRaycast.aimPoint = Vector3.Lerp(this.weaponRaycast.aimPoint, this.bufferPacks[0].weaponState.aimPoint, this.aimLerp);
        }
    }

    void UpdateBufferPacks(float deltaTimeSec, ref MovementSnapshot[] packs) {
        int lastIndex = this.inputQueue.GetLastWriteIndex();
        // Adding the capacity before the modulo keeps the index non-negative. With capacity 10 and
        // last write 0, the older slots are 8 and 9.
        packs[2] = this.inputQueue.GetFrame((lastIndex - 2 + this.inputQueue.GetCapacity()) % this.inputQueue.GetCapacity());
        packs[1] = this.inputQueue.GetFrame((lastIndex - 1 + this.inputQueue.GetCapacity()) % this.inputQueue.GetCapacity());
        packs[0] = this.inputQueue.GetFrame(lastIndex);

        // A new snapshot is detected by reference. It resets shotClock and snaps the actual pose
        // to the snapshot; otherwise shotClock accumulates time since the last arrival.
        if (packs[0] != this.tempLatestPack) {
            this.updateTime = packs[0].timeStamp;
            this.modTime = packs[0].timeStamp - packs[1].timeStamp;

            // The clamp keeps the velocity division and the aim blend from dividing by zero or a
            // negative gap.
            if (this.modTime <= 0.0001f) {
                Debug.LogError("Snapshot time difference too small, clamping");
                this.modTime = 0.0001f;
            }

            this.shotClock = 0f;
            this.tempLatestPack = packs[0];
            this.position_actual = packs[0].stateList[0].position;
            this.rotation_actual = packs[0].stateList[0].rotation;
        } else {
            this.shotClock += deltaTimeSec;
        }

        this.aimLerp = this.aimLerpFactor * this.shotClock / this.modTime;
    }

    Vector3 PhysCorrect(Vector3 origin, Quaternion rotation, Vector3 target) {
        this.hitRay = new Ray(origin, target + (target.normalized * extremeSpread));
        RaycastHit raycastHit;
        // The cast reaches target.magnitude from the pose along the motion direction and only
        // reports colliders on the placement mask.
        bool result = Physics.Raycast(this.hitRay, out raycastHit, target.magnitude, PhysicsLayers.PlacementMask);

        if (result) {
            this.hitObstructionFlag = true;

            // On a hit, the code aims at a point extremeSpread out from the surface along its
            // normal and keeps the original speed, so the body is redirected rather than stopped.
            Vector3 sum = raycastHit.point + (raycastHit.normal * extremeSpread) - origin;

            sum = sum.normalized * target.magnitude;

            return sum;
        }

        this.hitObstructionFlag = false;


        return target;
    }
}
