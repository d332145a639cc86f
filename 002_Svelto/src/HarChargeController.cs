/*
 * The HAR boost's message latch: HAR cubes of the local robot register while they work. A pulse
 * latches a charge request until the input sender has read and cleared it; a pulse let go (or
 * held too long) drops the latch.
 */
using System.Collections.Generic;
using Framework.Tick;

internal sealed class HarChargeController : ITickable
{
    readonly HashSet<CubeHAR> _harCubes = new HashSet<CubeHAR>();
    bool _chargeRequested;

    public void EnableMessageLatching(CubeHAR har)
    {
        _harCubes.Add(har);
    }

    public void DisableMessageLatching(CubeHAR har)
    {
        _harCubes.Remove(har);
    }

    public void EnablingTimeMessageLatch()
    {
        _chargeRequested = _harCubes.Count > 0;
    }

    public void DisablingTimeMessageLatch(bool released)
    {
        _chargeRequested = false;
    }

    public bool IsChargeRequested()
    {
        return _chargeRequested;
    }

    public void ClearChargeRequest()
    {
        _chargeRequested = false;
    }

    public void Tick(float deltaSec)
    {
        if (_harCubes.Count == 0)
            _chargeRequested = false;
    }
}
