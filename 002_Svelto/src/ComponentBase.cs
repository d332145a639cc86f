/*
 * Adds and removes listeners that receive an unsigned value.
 */
using System;

internal interface ComponentBase {
    void AddUintListener(Action<uint> listener);
    void RemoveUintListener(Action<uint> listener);
}
