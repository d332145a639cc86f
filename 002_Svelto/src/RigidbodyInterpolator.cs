/*
 * Replays recorded movement onto rigid bodies by moving each part between two neighbouring
 * snapshots of a ring buffer. Position is interpolated linearly and rotation spherically, using
 * the fraction of elapsed time t over the gap between the two timestamps. Only FixedTick does
 * work.
 */
using System.Collections.Generic;
using UnityEngine;

internal sealed class RigidbodyInterpolator : IMachineUpdater
{
    private PlayerHistoryBuffer<MovementSnapshot> snapshots;
    private List<ChunkPart> parts;
    private int i;
    private float t;

    public RigidbodyInterpolator(PlayerHistoryBuffer<MovementSnapshot> snapshots, List<ChunkPart> parts)
    {
        this.snapshots = snapshots;
        this.parts = parts;
    }

    public void SetPing(float ping)
    {
    }

    public float GetCurrentTime()
    {
        return 0f;
    }

    public void FixedTick(float dt)
    {
        if ((this.snapshots != null) && (this.parts != null))
        {
            int historySize = this.snapshots.GetCapacity();
            int currentIndex = this.snapshots.GetWriteIndex();
            int index = (this.i + 1) % historySize;
            // Stops when either frame is the buffer's write slot, so playback never reads a frame
            // that is still being written.
            if ((index == currentIndex) || (this.i == currentIndex))
            {
                return;
            }
            MovementSnapshot from = this.snapshots.GetFrame(this.i);
            MovementSnapshot to = this.snapshots.GetFrame(index);
            float duration = to.timeStamp - from.timeStamp;
            int bodyIndex = 0;
            foreach (ChunkPart part in this.parts)
            {
                if (part.rigidbody != null)
                {
                    Vector3 position = Vector3.Lerp(from.stateList[bodyIndex].position, to.stateList[bodyIndex].position, this.t / duration);
                    Quaternion rotation = Quaternion.Slerp(from.stateList[bodyIndex].rotation, to.stateList[bodyIndex].rotation, this.t / duration);
                    part.rigidbody.MovePosition(position);
                    part.rigidbody.MoveRotation(rotation);
                    // bodyIndex advances only for parts that have a rigidbody, so stateList
                    // entries must follow the order of those parts.
                    bodyIndex = bodyIndex + 1;
                }
            }
            this.t += dt;
            // Moves to the next pair once t passes the gap and keeps the remainder: with a gap of
            // 0.1 and t of 0.12, t becomes 0.02 and i advances by one.
            if ((this.t >= duration) && ((this.i + 1) != currentIndex))
            {
                this.t -= duration;
                this.i = this.i + 1;
                if (this.i >= this.snapshots.GetCapacity())
                {
                    this.i = 0;
                }
            }
        }
    }

    public void Tick(float dt)
    {
    }
}
