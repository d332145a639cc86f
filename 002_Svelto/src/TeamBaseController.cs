/*
 * Runs team-base capture on the server. It holds one base behaviour and one CaptureProgress per
 * team id, raises or decays progress as bases report activity, and broadcasts changes through the
 * network dispatcher. The capture handlers do nothing while suspended. The controller starts
 * suspended and resumes only when the game-start countdown finishes, which is also when it reads
 * the capture and decay rates from tuning. Tick accumulates time, and once the total passes the
 * tuning threshold it tests every used player id against every base and sends progress for bases
 * that changed. When a base completes, the completed listeners are called once with its team id
 * and then cleared.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using Svelto.IoC;
using UnityEngine;

internal sealed class TeamBaseController : ControllerBase, Framework.Tick.ITickable
{
    private float _elapsed;

    private float _captureRate;

    private float _decayRate;

    private Action<int> _onCompleted;

    private NetworkEventDispatcher _network;

    private CommandFactory _teams;

    private ChunkRepository _teamLookup;

    private IdPool _baseRegistry;

    private BoundsChecker _captureZones;

    private GameStartCountdown _lifecycle;

    private CombatBalance _tuning;

    private ThreatStateTracker _threatTracker;

    /// <summary>
    /// Keyed by team id. RegisterBase fills all three dictionaries together, and the handlers index
    /// them directly, so an unregistered id throws KeyNotFoundException.
    /// </summary>
    private Dictionary<int, TeamBaseBehaviourServer> _bases = new Dictionary<int, TeamBaseBehaviourServer>();

    private Dictionary<int, CaptureProgress> _progress = new Dictionary<int, CaptureProgress>();

    /// <summary>
    /// The last progress value sent for each base, so SendChangedStates sends only values that
    /// changed.
    /// </summary>
    private Dictionary<int, float> _lastSentProgress = new Dictionary<int, float>();

    /// <summary>
    /// True until OnCountdownFinished runs; Suspend sets it back to true.
    /// </summary>
    private bool _suspended = true;

    /// <summary>
    /// Synchronized locks on this instance, so concurrent adds and removes do not lose listeners.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddCompletedListener(Action<int> listener)
    {
        this._onCompleted += listener;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveCompletedListener(Action<int> listener)
    {
        this._onCompleted -= listener;
    }

    [Inject]
    public NetworkEventDispatcher Network
    {
        private get
        {
            return this._network;
        }
        set
        {
            this._network = value;
        }
    }

    [Inject]
    public CommandFactory Teams
    {
        private get
        {
            return this._teams;
        }
        set
        {
            this._teams = value;
        }
    }

    [Inject]
    public ChunkRepository TeamLookup
    {
        private get
        {
            return this._teamLookup;
        }
        set
        {
            this._teamLookup = value;
        }
    }

    [Inject]
    public IdPool BaseRegistry
    {
        private get
        {
            return this._baseRegistry;
        }
        set
        {
            this._baseRegistry = value;
        }
    }

    [Inject]
    public BoundsChecker CaptureZones
    {
        private get
        {
            return this._captureZones;
        }
        set
        {
            this._captureZones = value;
        }
    }

    [Inject]
    public GameStartCountdown Lifecycle
    {
        private get
        {
            return this._lifecycle;
        }
        set
        {
            this._lifecycle = value;
        }
    }

    [Inject]
    public CombatBalance Tuning
    {
        private get
        {
            return this._tuning;
        }
        set
        {
            this._tuning = value;
        }
    }

    [Inject]
    public ThreatStateTracker ThreatTracker
    {
        private get
        {
            return this._threatTracker;
        }
        set
        {
            this._threatTracker = value;
        }
    }

    public void OnDependenciesInjected()
    {
        // Until the countdown finishes, _captureRate and _decayRate stay 0 and every handler
        // returns early.
        this.Lifecycle.AddFinishedListener(new Action(this.OnCountdownFinished));
    }

    private void OnCountdownFinished()
    {
        this._captureRate = this.Tuning.GetBurstRatio();
        this._decayRate = this.Tuning.GetMagazineRatio();
        this._suspended = false;
    }

    public void Suspend()
    {
        this._suspended = true;
    }

    public void RegisterBase(TeamBaseBehaviourServer teambase)
    {
        // The context keeps this base's id, so the progress completion callback can report which
        // base finished.
        BaseCallbackContext context = new BaseCallbackContext();
        context.owner = this;
        context.baseId = teambase.teamId;
        this._bases[context.baseId] = teambase;

        // Add throws ArgumentException for a team id that is already registered, so each team can
        // register one base.
        this._lastSentProgress.Add(context.baseId, 0f);
        this._progress.Add(context.baseId, new CaptureProgress());
        this._progress[context.baseId].SetOnComplete(new Action(context.Fire));

        teambase.onBaseActivated += this.OnBaseActivated;
        teambase.onBaseCaptureStarted += this.OnCaptureStarted;
        teambase.onBaseCaptureStopped += this.OnCaptureStopped;
    }

    /// <summary>
    /// Sends every base's current progress and maximum to the one recipient given by id. It runs
    /// even while suspended.
    /// </summary>
    public void SendInitialState(int id)
    {
        using (Dictionary<int, CaptureProgress>.Enumerator enumerator = this._progress.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                KeyValuePair<int, CaptureProgress> current = enumerator.Current;
                int key = current.Key;
                CaptureProgress value = current.Value;
                ItemData data = new ItemData(key, value.GetProgress(), value.GetMaximum());
                this.Network.SendData(NetworkEvents.NetworkEvent.TeamBaseInitialise, id, data);
            }
        }
    }

    /// <summary>
    /// Looks up the base of the user's own team. If the user stands within that base's radius, its
    /// progress is reset and the reset is broadcast. This also runs while suspended.
    /// </summary>
    public void HandleCaptureZone(int userId)
    {
        int teamFromId = this.TeamLookup.GetTeamOf(userId);
        TeamBaseBehaviourServer teamBaseBehaviourServer = this._bases[teamFromId];
        CaptureProgress progress = this._progress[teamFromId];
        Vector3 vector = this.CaptureZones.ToLocalPosition(userId, teamBaseBehaviourServer.transform.position + teamBaseBehaviourServer.center);
        if (this.CaptureZones.IsWithinBounds(userId, vector, teamBaseBehaviourServer.radiusSquared))
        {
            progress.Reset();
            this.SendCaptureReset(teamFromId);
        }
    }

    private void OnCaptureStarted(int teamId)
    {
        if (this._suspended)
        {
            return;
        }
        // Start and stop messages are suppressed once a base is captured.
        if (this._progress[teamId].IsCaptured())
        {
            return;
        }
        this.SendCaptureStart(teamId);
    }

    private void OnCaptureStopped(int teamId)
    {
        if (this._suspended)
        {
            return;
        }
        if (this._progress[teamId].IsCaptured())
        {
            return;
        }
        this.SendCaptureStop(teamId);
    }

    private void OnBaseActivated(int teamId, int usersOnBase, float timeDelta)
    {
        if (this._suspended)
        {
            return;
        }
        // Progress is truncated to whole sections before and after the change, so a message goes
        // out only when a whole-number boundary is crossed upward. Example: 2.8 rising to 3.1
        // gives 2 then 3, which sends a section complete. Rising to a maximum of 4 sends the
        // final-section message instead. Decreases send nothing here.
        float previousProgress = (float)((int)this._progress[teamId].GetProgress());
        if (usersOnBase > 0)
        {
            // GetCaptureMultiplier scales the gain by how many users are on the base.
            this._progress[teamId].Increase(timeDelta * this.GetCaptureMultiplier(usersOnBase) * this._captureRate);
        }
        else
        {
            this._progress[teamId].Decrease(timeDelta * this._decayRate);
        }
        float currentProgress = (float)((int)this._progress[teamId].GetProgress());
        float maximum = (float)this._progress[teamId].GetMaximum();
        if (currentProgress > previousProgress)
        {
            if (currentProgress == maximum)
            {
                this.SendFinalSectionComplete(teamId);
            }
            else
            {
                this.SendSectionComplete(teamId);
            }
        }
    }

    public void Tick(float dt)
    {
        if (this._suspended)
        {
            return;
        }
        this._elapsed += dt;
        // Work runs only once the accumulated time reaches Tuning.MissChance. The whole
        // accumulated time is passed on, and _elapsed then restarts from 0.
        if (this._elapsed >= this.Tuning.MissChance)
        {
            this.DetectPlayers(this._elapsed);
            this.SendChangedStates();
            this._elapsed = 0f;
        }
    }

    /// <summary>
    /// For each base, each used player id that is not in a vehicle is tested in the base's local
    /// frame. Opponents are marked or cleared as threatening against the threat radius, and anyone
    /// inside radiusSquared is reported through PlayerEntered. EndDetection then closes the pass
    /// with the elapsed time.
    /// </summary>
    private void DetectPlayers(float dt)
    {
        using (Dictionary<int, TeamBaseBehaviourServer>.Enumerator enumerator = this._bases.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                TeamBaseBehaviourServer team = enumerator.Current.Value;
                ReadOnlyCollection<int> l = this.BaseRegistry.GetUsedIds();
                for (int i = 0; i < l.Count; ++i)
                {
                    if (this.TeamLookup.IsUserInVehicle(l[i]))
                    {
                        continue;
                    }
                    Vector3 vector = this.CaptureZones.ToLocalPosition(l[i], team.transform.position + team.center);
                    if (team.IsPlayerOpponent(l[i]))
                    {
                        if (this.CaptureZones.IsWithinBounds(l[i], vector, team.GetThreatningRadiusSquared()))
                        {
                            this.ThreatTracker.MarkThreatening(l[i]);
                        }
                        else
                        {
                            this.ThreatTracker.ClearThreatening(l[i]);
                        }
                    }
                    if (this.CaptureZones.IsWithinBounds(l[i], vector, team.radiusSquared))
                    {
                        team.PlayerEntered(l[i]);
                    }
                }
                team.EndDetection(dt);
            }
        }
    }

    /// <summary>
    /// Listeners are one-shot. After the first completion they are all cleared, so a later
    /// completion notifies nobody unless listeners are added again.
    /// </summary>
    private void NotifyCompleted(int teamId)
    {
        if (this._suspended)
        {
            return;
        }
        if (this._onCompleted != null)
        {
            this._onCompleted(teamId);
            this._onCompleted = null;
        }
    }

    private void SendCaptureStart(int teamId)
    {
        CaptureProgress progress = this._progress[teamId];
        ItemData data = new ItemData(teamId, progress.GetProgress(), progress.GetMaximum());
        this.Network.SendPayload(NetworkEvents.NetworkEvent.TeamBaseCaptureStart, data);
    }

    private void SendCaptureReset(int teamId)
    {
        CaptureProgress progress = this._progress[teamId];
        ItemData data = new ItemData(teamId, progress.GetProgress(), progress.GetMaximum());
        this.Network.SendPayload(NetworkEvents.NetworkEvent.TeamBaseCaptureReset, data);
    }

    private void SendCaptureStop(int teamId)
    {
        CaptureProgress progress = this._progress[teamId];
        ItemData data = new ItemData(teamId, progress.GetProgress(), progress.GetMaximum());
        this.Network.SendPayload(NetworkEvents.NetworkEvent.TeamBaseCaptureStop, data);
    }

    private void SendSectionComplete(int teamId)
    {
        CaptureProgress progress = this._progress[teamId];
        ItemData data = new ItemData(teamId, progress.GetProgress(), progress.GetMaximum());
        this.Network.SendPayload(NetworkEvents.NetworkEvent.TeamBaseSectionComplete, data);
    }

    private void SendFinalSectionComplete(int teamId)
    {
        CaptureProgress progress = this._progress[teamId];
        ItemData data = new ItemData(teamId, progress.GetProgress(), progress.GetMaximum());
        this.Network.SendPayload(NetworkEvents.NetworkEvent.TeamBaseFinalSectionComplete, data);
    }

    private void SendChangedStates()
    {
        using (Dictionary<int, CaptureProgress>.Enumerator enumerator = this._progress.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                KeyValuePair<int, CaptureProgress> current = enumerator.Current;
                int key = current.Key;
                float progress = current.Value.GetProgress();
                // Uses exact float comparison, so any change, however small, triggers a send, and
                // the sent value becomes the new reference.
                if (this._lastSentProgress[key] != progress)
                {
                    this.SendState(key, current.Value);
                    this._lastSentProgress[key] = progress;
                }
            }
        }
    }

    private void SendState(int teamId, CaptureProgress state)
    {
        ItemData data = new ItemData(teamId, state.GetProgress(), state.GetMaximum());
        this.Network.SendPayload(NetworkEvents.NetworkEvent.TeamBaseState, data);
    }

    private float GetCaptureMultiplier(int numUsers)
    {
        // 1 user gives 1.0, 3 users give 1.5, and 5 or more users cap at 2.0. The caller passes
        // only counts above 0.
        return 1f + (float)(Mathf.Min(numUsers - 1, 4) * 0.25);
    }

    /// <summary>
    /// Binds a base id to its controller, so CaptureProgress can trigger NotifyCompleted for the
    /// right base through a plain Action.
    /// </summary>
    private sealed class BaseCallbackContext
    {
        internal int baseId;

        internal TeamBaseController owner;

        internal void Fire()
        {
            this.owner.NotifyCompleted(this.baseId);
        }
    }
}
