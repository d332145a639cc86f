/*
 * Counts down to game start once the first player joins, and notifies listeners a single time when
 * the count reaches zero. SetGameEndTimer arms a separate timeout that quits the application. Tick
 * only advances that timeout while the start countdown has not begun. Each joining player is sent
 * the remaining start time.
 */
using Framework.Tick;
using Svelto.IoC;
using UnityEngine;

internal sealed class GameStartCountdown : ITickable
{
    [Inject]
    public NetworkEventDispatcher TimeSource { private get; set; }

    [Inject]
    public CombatBalance PlayerCounter { private get; set; }

    float _FallBackTime = 30f;

    uint _RequiredPlayerCount;

    uint _ReadyPlayerCount;

    float _TimeOut = float.MaxValue;

    bool _HasBeenSet = false;

    bool _CanTick = false;

    bool _TimeZero = false;

    event System.Action _Callback;

    public void AddFinishedListener(System.Action action)
    {
        _Callback += action;
    }

    public void RemoveFinishedListener(System.Action action)
    {
        _Callback -= action;
    }

    public void SetExpectedPlayers(uint count)
    {
        _RequiredPlayerCount = count;
    }

    public void SetGameEndTimer(float time)
    {
        _TimeOut = time;
        _TimeZero = true;
    }

    public void OnPlayerJoined(int index)
    {
        _ReadyPlayerCount++;

        // Only the first join starts the countdown, set to PlayerCounter.MaxTargets seconds; this
        // also disarms the end timer.
        if(!_CanTick)
            setTime(PlayerCounter.MaxTargets);

        // Sent after setTime, so the first joiner receives the fresh value; with MaxTargets 30, a
        // player joining 12 seconds later receives 18.
        TimeSource.SendData(NetworkEvents.NetworkEvent.TimeToGameStart, index, new FloatPayload(_FallBackTime));
    }

    void setTime(int time)
    {
        _TimeZero = false;
        _CanTick = true;

        _FallBackTime = time;
    }

    public void Tick(float deltaSec)
    {
        if (_CanTick)
        {
            _FallBackTime -= deltaSec;

            if (_FallBackTime <= 0)
            {
                DoCallback();
            }
        }
        else if(_TimeZero)
        {
            _TimeOut -= deltaSec;
            if (_TimeOut <= 0)
            {
                _TimeZero = false;
                Application.Quit();
            }
        }
    }

    /// <summary>
    /// _HasBeenSet guards against repeat notification, because Tick keeps calling this every frame
    /// once the countdown passes zero.
    /// </summary>
    void DoCallback()
    {
        if (!_HasBeenSet)
        {
            _Callback();
            _Callback = null;
            _HasBeenSet = true;
        }
    }
}
