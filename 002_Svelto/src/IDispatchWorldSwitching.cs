/*
 * Exposes a Svelto ParallelTaskCollection for the world switch and an OnWorldJustSwitched event
 * that carries a bool.
 */
using Svelto.Tasks;
using System;

public interface IDispatchWorldSwitching
{
    event Action<bool> OnWorldJustSwitched;

    ParallelTaskCollection OnWorldIsSwitching
    {
        get;
    }
}
