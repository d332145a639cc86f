/*
 * The HAR boost's message latch: HAR cubes of the local robot register while they work. A pulse
 * charges them and latches a charge request until the input sender has read and cleared it; a
 * pulse let go fires the charged cubes' boost, and let go or held too long drops the latch.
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

    // A pulse charges the cubes: their effects and charge sound start.
    public void EnablingTimeMessageLatch()
    {
        _chargeRequested = _harCubes.Count > 0;
        foreach (CubeHAR har in _harCubes)
        {
            har.Activate();
            har.StartCharge();
        }
    }

    // Let go, a charged cube fires its boost (within its 2 s); held too long, the charge is lost.
    public void DisablingTimeMessageLatch(bool released)
    {
        _chargeRequested = false;
        foreach (CubeHAR har in _harCubes)
        {
            if (released && har.isActive)
            {
                har.ApplyForces(true);
                har.FireSFX(true);
            }
            if (har.isActive)
                har.Deactivate();
        }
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
