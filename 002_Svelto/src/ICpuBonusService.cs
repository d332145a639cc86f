/*
 * Stores an unsigned value and notifies listeners when it changes.
 */
using System;

internal interface ICpuBonusService {
    void SetValue(uint value);
    uint GetValue();
    void AddValueChangedListener(Action<uint> listener);
}
