/// <summary>
/// The first time the lobby countdown finishes, activates the bound GameTimer's object, and it
/// forwards time stamps to the timer. SetTimerTime does nothing until BindTimer supplies a timer.
/// </summary>
sealed class TimerPresenter : ControllerBase
{
    GameTimer gameTimer;
    bool shown;

    [Svelto.IoC.Inject]
    public LobbyCountdown Events { private get; set; }

    public void OnDependenciesInjected()
    {
        Events.OnCountdownFinished += () =>
        {
            if (!shown)
            {
                gameTimer.gameObject.SetActive(true);
                shown = true;
            }
        };
    }

    public void BindTimer(GameTimer timer)
    {
        gameTimer = timer;
    }

    public void SetTimerTime(float timeStamp)
    {
        if (gameTimer != null)
        {
            gameTimer.SetTime(timeStamp);
        }
    }
}
