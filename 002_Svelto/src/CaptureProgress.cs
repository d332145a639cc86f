/*
 * How far a team base is captured, in percent: it rises and falls by the amounts given, within
 * 0 and the maximum, and calls its completion action when it reaches the maximum.
 */
using System;
using UnityEngine;

internal sealed class CaptureProgress
{
    const int Maximum = 100;

    float _progress;
    Action _onComplete = delegate { };

    public void SetOnComplete(Action onComplete)
    {
        _onComplete = onComplete;
    }

    public int GetMaximum()
    {
        return Maximum;
    }

    public float GetProgress()
    {
        return _progress;
    }

    public bool IsCaptured()
    {
        return _progress >= Maximum;
    }

    public void Increase(float amount)
    {
        bool wasCaptured = IsCaptured();
        _progress = Mathf.Min(Maximum, _progress + amount);
        if (!wasCaptured && IsCaptured())
            _onComplete();
    }

    public void Decrease(float amount)
    {
        _progress = Mathf.Max(0f, _progress - amount);
    }

    public void Reset()
    {
        _progress = 0f;
    }
}
