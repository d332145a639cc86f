/*
 * Tells listeners when the robot's CPU use goes over its limit.
 */
using System;

internal class ICPULimitEvent
{
    event Action _onExceededLimit = delegate {};

    public void OnExceededLimit(Action listener)
    {
        _onExceededLimit += listener;
    }

    public void OffExceededLimit(Action listener)
    {
        _onExceededLimit -= listener;
    }
}
