/*
 * Adds listeners for the CPU power available and the CPU power the placed cubes use.
 */
using System;

internal interface ComponentBase {
    void AddPowerObserver(Action<uint> listener);
    void AddCubePowerObserver(Action<uint> listener);
}
