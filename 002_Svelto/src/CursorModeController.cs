/*
 * Keeps the cursor modes as a stack over Lock: a push puts Free or LockNoKeyInput on top, a pop
 * takes the top one off. The top one is the current mode; the cursor is locked in every mode but
 * Free, and OnSwitch is raised whenever the current mode changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

internal sealed class CursorModeController : ICursorMode
{
    public event Action<Mode> OnSwitch = delegate { };

    List<Mode> _modes = new List<Mode>();

    public Mode currentMode
    {
        get { return _modes.Count > 0 ? _modes[_modes.Count - 1] : Mode.Lock; }
    }

    public void PushFreeMode()
    {
        Push(Mode.Free);
    }

    public void PushNoKeyInputMode()
    {
        Push(Mode.LockNoKeyInput);
    }

    public void PopFreeMode()
    {
        if (_modes.Count == 0)
            return;

        Mode previous = currentMode;
        _modes.RemoveAt(_modes.Count - 1);
        Switched(previous);
    }

    void Push(Mode mode)
    {
        Mode previous = currentMode;
        _modes.Add(mode);
        Switched(previous);
    }

    void Switched(Mode previous)
    {
        Screen.lockCursor = currentMode != Mode.Free;
        if (currentMode != previous)
            OnSwitch(currentMode);
    }
}
