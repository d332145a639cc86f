/*
 * Counts added cubes per player name and cube type while reporting is enabled, then sends the
 * whole table through a bonus service request and empties it. A send starts from Tick once a
 * 10-second timer runs out, at once when an added batch is flagged as a flush, or when the world
 * switches outside menus. isSending keeps Tick and the world-switch routine from starting another
 * send until the answer arrives. OnDependenciesInjected registers the entity and world-switch
 * hooks, and OnFrameworkDestroyed removes the entity listener.
 */
using Svelto.Context;
using Svelto.DataStructures;
using Svelto.ServiceLayer;
using System;
using System.Collections.Generic;
using System.Diagnostics;

internal sealed class CubeUsageReporter : ControllerBase, Framework.Tick.ITickable, IWaitForFrameworkDestruction
{
    private float sendTimer;

    private bool isReportingEnabled;

    private bool isSending;

    /// <summary>
    /// The outer key is the player name from PlayerIds, and the inner map holds, for each cube ID,
    /// how many cubes of that type were added since the last send.
    /// </summary>
    private Dictionary<string, Dictionary<uint, uint>> cubeCounts = new Dictionary<string, Dictionary<uint, uint>>();

    private MachineEventDispatcher scheduler;

    private ChunkRepository playerIds;

    private IDispatchWorldSwitching worldSwitching;

    private IServiceRequestFactory serviceFactory;

    public CubeUsageReporter()
    {
    }

    [Svelto.IoC.Inject]
    internal MachineEventDispatcher Scheduler
    {
        private get
        {
            return this.scheduler;
        }

        set
        {
            this.scheduler = value;
        }
    }

    [Svelto.IoC.Inject]
    internal ChunkRepository PlayerIds
    {
        private get
        {
            return this.playerIds;
        }

        set
        {
            this.playerIds = value;
        }
    }

    [Svelto.IoC.Inject]
    internal IDispatchWorldSwitching WorldSwitching
    {
        private get
        {
            return this.worldSwitching;
        }

        set
        {
            this.worldSwitching = value;
        }
    }

    [Svelto.IoC.Inject]
    internal IServiceRequestFactory ServiceFactory
    {
        private get
        {
            return this.serviceFactory;
        }

        set
        {
            this.serviceFactory = value;
        }
    }

    public void OnFrameworkDestroyed()
    {
        this.Scheduler.RemoveEntitiesAddedListener(this.OnEntitiesAdded);
    }

    public void OnDependenciesInjected()
    {
        this.WorldSwitching.OnWorldIsSwitching.Add(this.CreateWorldSwitchRoutine());
        this.Scheduler.AddEntitiesAddedListener(this.OnEntitiesAdded);
    }

    public void Tick(float deltaTime)
    {
        // The timer only runs down while counts are pending. It starts at 0, so the first tick
        // with data sends at once, and after that each send sets it to 10 seconds.
        if (this.cubeCounts.Count > 0)
        {
            this.sendTimer -= deltaTime;
            if ((this.sendTimer <= 0f && !this.isSending))
            {
                this.SendReport();
            }
        }
    }

    public void EnableReporting()
    {
        this.isReportingEnabled = true;
    }

    public void DisableReporting()
    {
        this.isReportingEnabled = false;
    }

    private void OnEntitiesAdded(int playerId, FasterList<Cube> cubes, bool flush)
    {
        if (this.isReportingEnabled)
        {
            this.CountCubes(cubes, this.PlayerIds.GetPlayerName(playerId));
        }

        // A flush sends pending counts even while reporting is disabled, as long as earlier counts
        // remain.
        if ((flush && this.cubeCounts.Count > 0))
        {
            this.SendReport();
        }
    }

    [DebuggerHidden]
    private System.Collections.IEnumerator CreateWorldSwitchRoutine()
    {
        ReportLoopEnumerator enumerator = new ReportLoopEnumerator();
        enumerator.owner = this;
        return enumerator;
    }

    private void SendReport()
    {
        // Either answer callback, success or failure, clears this again, so a failed send does not
        // block later ones.
        this.isSending = true;
        IBonusRequest2 request = this.ServiceFactory.Create<IBonusRequest2, NestedCountTable>(new NestedCountTable(this.cubeCounts));
        request.SetAnswer(new ServiceAnswer(delegate ()
        {
            this.isSending = false;
            return;
        }, delegate (ServiceBehaviour behaviour)
        {
            this.isSending = false;
            ErrorWindow.ShowStandardErrorWindow(behaviour);
            return;
        }));
        request.Execute();
        // Counts are emptied and the timer reset right after Execute, without waiting for the
        // answer, so cubes added in the meantime go into the next report.
        this.cubeCounts.Clear();
        this.sendTimer = 10f;
    }

    private void CountCubes(FasterList<Cube> cubes, string playerId)
    {
        Dictionary<uint, uint> counts;
        uint cubeId = 0u;
        for (int i = 0; i < cubes.Count; i++)
        {
            Cube cube = cubes[i];
            cubeId = cube.GetData().cubeType.cubeID;
            counts = null;
            if(!this.cubeCounts.TryGetValue(playerId, out counts))
            {
                counts = new Dictionary<uint, uint>();
                this.cubeCounts.Add(playerId, counts);
            }

            if(!counts.ContainsKey(cubeId))
            {
                counts.Add(cubeId, 0u);
            }

            // Each cube adds one to its type's entry, so three cubes of one type in a batch raise
            // that entry by 3.
            counts[cubeId] = counts[cubeId] + 1u;
        }
    }

    /// <summary>
    /// Iterator for the world-switch routine, with state 0 before the first step, 1 while waiting
    /// for a send to finish, and -1 when done.
    /// </summary>
    private sealed class ReportLoopEnumerator : IEnumerator<object>, System.Collections.IEnumerator, IDisposable
    {
        internal int state;

        internal object current;

        internal CubeUsageReporter owner;

        public ReportLoopEnumerator()
        {
        }

        object IEnumerator<object>.Current
        {
            [DebuggerHidden]
            get
            {
                return this.current;
            }
        }

        object System.Collections.IEnumerator.Current
        {
            [DebuggerHidden]
            get
            {
                return this.current;
            }
        }

        public bool MoveNext()
        {
            uint previousState = (uint)this.state;
            // Marking the iterator finished before doing the work means an exception, or a call
            // after completion, ends it instead of repeating a step.
            this.state = -1;
            switch (previousState)
            {
                case 0u:
                    // Only the first step may start a send, and only outside menus with counts
                    // pending.
                    if (!GameSettings.inMenus && this.owner.cubeCounts.Count > 0)
                    {
                        this.owner.SendReport();
                    }

                    break;
                case 1u:
                    break;
                default:
                    return false;
            }

            // Yields null on each step while a send is in flight, so the routine lasts until the
            // answer callback clears isSending. With nothing in flight it ends at once.
            if (this.owner.isSending)
            {
                this.current = null;
                this.state = 1;
                return true;
            }

            this.state = -1;
            return false;
        }

        [DebuggerHidden]
        public void Dispose()
        {
            this.state = -1;
        }

        [DebuggerHidden]
        public void Reset()
        {
            throw new NotSupportedException();
        }
    }
}
