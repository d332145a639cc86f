/// <summary>
/// Runs the match clock. After injection the clock is filled to 450 seconds, and the
/// countdown-finished event starts it. While running, Tick subtracts frame time and executes the
/// end-game command when the clock hits zero. It also pushes the remaining time through the
/// game-time command at an interval that widens as the match goes on.
/// </summary>
internal sealed class MatchTimer : ControllerBase, Framework.Tick.ITickable {
    private float duration;
    private float timeLeft;
    private float elapsed;
    private bool running;
    private ICommand endGameCommand;
    private GameTimeCommand timeCommand;
    private CommandFactory container;
    private GameStartCountdown eventBus;
    private float broadcastCountdown = 0.5f;
    private float broadcastInterval = 1f;
    [Svelto.IoC.Inject]
    public CommandFactory Container {
        private get {
            return container;
        }
        set {
            container = value;
        }
    }
    [Svelto.IoC.Inject]
    public GameStartCountdown EventBus {
        private get {
            return eventBus;
        }
        set {
            eventBus = value;
        }
    }
    public void OnDependenciesInjected() {
        endGameCommand = Container.Create<EndGameSequence>();
        timeCommand = Container.Create<GameTimeCommand>();
        EventBus.AddFinishedListener(new System.Action(StartTimer));
        SetTime(450f);
        ResetTime();
    }
    public void StartTimer() {
        running = true;
    }
    public void PauseTimer() {
        running = false;
    }
    public void SetTime(float time) {
        duration = time;
    }
    public float GetTimeLeft() {
        return timeLeft;
    }
    public void ResetTime() {
        timeLeft = duration;
    }
    public void Tick(float deltaTime) {
        if (running && timeLeft > 0f) {
            timeLeft -= deltaTime;
            // Clamping to zero makes later ticks fail the timeLeft > 0 guard, so the end-game
            // command runs once; this tick may still broadcast 0.
            if (timeLeft <= 0f) {
                timeLeft = 0f;
                endGameCommand.Execute();
            }
            BroadcastTime(deltaTime);
        }
    }
    private void BroadcastTime(float deltaTime) {
        elapsed += deltaTime;
        broadcastCountdown -= deltaTime;
        if (broadcastCountdown <= 0f) {
            broadcastCountdown = broadcastInterval;
            timeCommand.Chain<float>(timeLeft);
            timeCommand.Execute();
        }
        // The first broadcast comes after 0.5 s, then one every 1 s. Past 30 s of running time the
        // interval is 5 s, and past 60 s it is 15 s. A new interval only takes effect at the next
        // countdown reset.
        if (elapsed > 60f) {
            broadcastInterval = 15f;
        } else if (elapsed > 30f) {
            broadcastInterval = 5f;
        }
    }
}
