/*
 * Game state shared by the lobby screens. Ranked play: whether it is available, whether its timer
 * is shown and the whole seconds left on that timer, as the room last reported them; each change
 * is told to its listeners, and Tick counts the timer down. Platoon: Tick follows whether the
 * player's platoon is active and tells the connection listeners when that changes; IsConnected
 * tells whether the server connection is up.
 */
using System;
using Framework.Tick;
using Svelto.IoC;

internal sealed class GameStateService : ITickable
{
    bool _rankedAvailable;
    bool _rankedVisible;
    float _rankedSecondsLeft;
    int _rankedSecondsShown;
    bool _platoonActive;

    Action<bool> _onRankedAvailableChanged = delegate { };
    Action<bool> _onRankedVisibleChanged = delegate { };
    Action<int> _onRankedTimerChanged = delegate { };
    Action<bool> _onConnectionChanged = delegate { };

    [Inject]
    internal PlatoonSession Platoon { private get; set; }

    public void AddRankedAvailableListener(Action<bool> listener) { _onRankedAvailableChanged += listener; }
    public void RemoveRankedAvailableListener(Action<bool> listener) { _onRankedAvailableChanged -= listener; }
    public void AddRankedVisibleListener(Action<bool> listener) { _onRankedVisibleChanged += listener; }
    public void RemoveRankedVisibleListener(Action<bool> listener) { _onRankedVisibleChanged -= listener; }
    public void AddRankedTimerListener(Action<int> listener) { _onRankedTimerChanged += listener; }
    public void RemoveRankedTimerListener(Action<int> listener) { _onRankedTimerChanged -= listener; }
    public void AddConnectionChange(Action<bool> listener) { _onConnectionChanged += listener; }
    public void RemoveConnectionChange(Action<bool> listener) { _onConnectionChanged -= listener; }

    public bool IsRankedAvailable()
    {
        return _rankedAvailable;
    }

    public bool IsRankedVisible()
    {
        return _rankedVisible;
    }

    public bool IsConnected()
    {
        return ConnectionManager.GetInstance().IsConnected();
    }

    /// <summary>
    /// Takes the room's report: ranked available and timer shown as non-zero ints, then the seconds
    /// left on the timer.
    /// </summary>
    public void SetRankedState(int available, int visible, float secondsLeft)
    {
        bool isAvailable = available != 0;
        bool isVisible = visible != 0;
        _rankedSecondsLeft = secondsLeft;

        if (isAvailable != _rankedAvailable)
        {
            _rankedAvailable = isAvailable;
            _onRankedAvailableChanged(isAvailable);
        }

        if (isVisible != _rankedVisible)
        {
            _rankedVisible = isVisible;
            _onRankedVisibleChanged(isVisible);
        }

        UpdateRankedTimer();
    }

    public void Tick(float deltaSec)
    {
        if (_rankedSecondsLeft > 0f)
        {
            _rankedSecondsLeft = Math.Max(0f, _rankedSecondsLeft - deltaSec);
            UpdateRankedTimer();
        }

        bool platoonActive = Platoon.IsPlatoonActive();
        if (platoonActive != _platoonActive)
        {
            _platoonActive = platoonActive;
            _onConnectionChanged(platoonActive);
        }
    }

    void UpdateRankedTimer()
    {
        int seconds = (int)Math.Ceiling(_rankedSecondsLeft);
        if (seconds != _rankedSecondsShown)
        {
            _rankedSecondsShown = seconds;
            _onRankedTimerChanged(seconds);
        }
    }
}
