/*
 * Tells its listeners when the robot's CPU use goes over the player's limit.
 */
using System;

internal interface ICPULimitEvent
{
    void OnExceededLimit(Action listener);
    void OffExceededLimit(Action listener);
}
