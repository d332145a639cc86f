/*
 * Replays a player's recorded movement by stepping through a ring buffer of snapshots on each
 * fixed tick. FixedTick blends every part's rigidbody and the weapon aim point between the current
 * snapshot and the next one. It also sends the recorded input frames that fall in the tick's time
 * window as player input events. _elapsed measures time since the current snapshot, and when it
 * passes the gap to the next snapshot the index advances, wrapping at the buffer capacity.
 */
using System.Collections.Generic;
using Services.Web;
using UnityEngine;

internal sealed class SnapshotInterpolator : IMachineUpdater
{
    private NetworkEventDispatcher _dispatcher;
    private PlayerHistoryBuffer<MovementSnapshot> _snapshots;
    private PlayerHistoryBuffer<InputFrame> _inputs;
    private List<ChunkPart> _parts;
    private WeaponRaycast _weaponRaycast;
    private int _playerId;
    /// <summary>
    /// Read slot in the snapshot ring buffer; it trails the buffer's write index.
    /// </summary>
    private int _currentIndex;
    private float _elapsed;
    private float _currentTime;

    public SnapshotInterpolator(int playerId, PlayerHistoryBuffer<MovementSnapshot> snapshots,
        PlayerHistoryBuffer<InputFrame> inputs, NetworkEventDispatcher dispatcher, List<ChunkPart> parts, WeaponRaycast weaponRaycast)
    {
        _dispatcher = dispatcher;
        _playerId = playerId;
        _snapshots = snapshots;
        _inputs = inputs;
        _parts = parts;
        _weaponRaycast = weaponRaycast;
    }

    public void SetPing(float ping)
    {
    }

    public float GetCurrentTime()
    {
        return _currentTime;
    }

    public void FixedTick(float deltaTime)
    {
        if (_snapshots == null || _parts == null)
            return;

        int capacity = _snapshots.GetCapacity();
        int writeIndex = _snapshots.GetWriteIndex();
        int nextIndex = (_currentIndex + 1) % capacity;

        // Stops when no newer snapshot exists, that is, when either the next slot or the current
        // slot is the one about to be written.
        if (nextIndex == writeIndex || _currentIndex == writeIndex)
            return;

        MovementSnapshot from = _snapshots.GetFrame(_currentIndex);
        MovementSnapshot to = _snapshots.GetFrame(nextIndex);
        float span = to.timeStamp - from.timeStamp;

        int partIndex = 0;

        // Parts without a rigidbody are skipped without advancing partIndex, so stateList entries
        // map, in list order, to the parts that have one.
        foreach (ChunkPart part in _parts)
        {
            if (part.rigidbody == null)
                continue;

            Vector3 position = Vector3.Lerp(from.stateList[partIndex].position, to.stateList[partIndex].position, _elapsed / span);
            Quaternion rotation = Quaternion.Slerp(from.stateList[partIndex].rotation, to.stateList[partIndex].rotation, _elapsed / span);
            part.rigidbody.position = position;
            part.rigidbody.rotation = rotation;
            partIndex++;
        }

        Vector3 aimPoint = Vector3.Lerp(from.weaponState.aimPoint, to.weaponState.aimPoint, _elapsed / span);
        _weaponRaycast.aimPoint = aimPoint;

        _currentTime = from.timeStamp + _elapsed;

        // The window runs from the interpolated time to the end of this tick, so consecutive ticks
        // ask for adjacent windows.
        InputFrame[] frames = _inputs.GetFramesInRange(from.timeStamp + _elapsed, from.timeStamp + _elapsed + deltaTime);

        foreach (InputFrame frame in frames)
        {
            Print.Log(string.Concat(new object[] { StringDecoder.GetString(-62457523), frame.horizontalAxis, StringDecoder.GetString(-62491294), frame.forwardAxis }));

            _dispatcher.SendData(NetworkEvents.NetworkEvent.OnPlayerInputChanged, _playerId,
                new InputStatePacket(_playerId,
                    new CubeOptions(frame.horizontalAxis, frame.forwardAxis, frame.moveUpwards, frame.moveDown, frame.toggleLight),
                    new FlagHolder(frame.pulseAR)));
        }

        _elapsed += deltaTime;

        // The overshoot carries into the next pair of snapshots. Example: span 0.1, _elapsed 0.08
        // and deltaTime 0.04 give 0.12, so _elapsed becomes 0.02 and the index moves on by one.
        if (_elapsed >= span)
        {
            _elapsed -= span;
            _currentIndex++;

            if (_currentIndex >= _snapshots.GetCapacity())
                _currentIndex = 0;
        }
    }

    public void Tick(float deltaTime)
    {
    }
}
