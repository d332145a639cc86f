/*
 * The battle's time left, ticked by the online battle root each frame: the server's match time
 * sets it and starts it (IMachineStore), then it runs down to zero and is shown on the HUD's timer.
 */
using Framework.Tick;
using Svelto.IoC;
using UnityEngine;

internal sealed class BattleTimerTicker : ITickable, IMachineStore
{
    float _timeLeft;
    bool _running;

    [Inject]
    public TimerPresenter Timer { private get; set; }

    public void SetTime(float seconds)
    {
        _timeLeft = seconds;
    }

    public void Start()
    {
        _running = true;
    }

    public void Tick(float deltaSec)
    {
        if (!_running)
            return;
        _timeLeft = Mathf.Max(_timeLeft - deltaSec, 0f);
        Timer.SetTimerTime(_timeLeft);
    }
}
