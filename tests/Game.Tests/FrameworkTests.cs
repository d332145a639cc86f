/*
 * The Svelto framework pieces every composition root rests on: the IoC container, task
 * collections run by TaskRunner, the ticker and the signal chain.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Framework.Tick;
using Svelto.Communication.SignalChain;
using Svelto.IoC;
using Svelto.Tasks;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class FrameworkTests
{
    [Fact]
    public void ContainerBuildsABoundClassOnceInjectsItAndNotifiesIt()
    {
        Engine.Reset();
        ContextContainer container = new ContextContainer();
        TierSource tiers = new TierSource();
        RankingSource rankings = new RankingSource();
        container.Bind<IRobotTier>().AsSingle<RobotTierTracker>();
        container.Bind<RobotTierTracker>().AsSingle();
        container.Bind<ITierData>().AsSingle(tiers);
        container.Bind<IRobotRanking>().AsSingle(rankings);
        container.Bind<ElapsedSecondsTimer>().AsSingle();

        IRobotTier tracker = container.Build<IRobotTier>();
        Assert.Same(tracker, container.Build<RobotTierTracker>());
        // OnDependenciesInjected ran once, with both private-getter properties filled.
        Assert.Equal(1, tiers.listeners);
        Assert.Equal(1, rankings.listeners);
        tiers.onLoaded(new List<float> { 10f, 20f }, new List<uint> { 5u, 10u });
        rankings.onChanged(15f, 7u);
        Assert.Equal(2u, ((RobotTierTracker)tracker).currentTier);

        ElapsedSecondsTimer timer = container.Build<ElapsedSecondsTimer>();
        int calls = 0;
        timer.AddListener(seconds => calls++);
        timer.Start();
        Engine.RunFrame();
        Assert.True(calls >= 2);
        container.NotifyFrameworkDeinitialized();
        int afterStop = calls;
        Engine.RunFrame();
        Engine.RunFrame();
        Assert.Equal(afterStop, calls);
    }

    [Fact]
    public void SerialCollectionRunsInOrderOverFramesParallelInterleaves()
    {
        Engine.Reset();
        List<string> log = new List<string>();
        SerialTaskCollection serial = new SerialTaskCollection();
        serial.Add(Steps(log, "a", 2));
        serial.Add(Steps(log, "b", 2));
        bool serialDone = false;
        serial.onComplete += () => serialDone = true;

        TaskRunner.Instance.Run(serial);
        Assert.Equal(new[] { "a0" }, log);
        for (int i = 0; i < 4; i++) Engine.RunFrame();
        Assert.Equal(new[] { "a0", "a1", "b0", "b1" }, log);
        Assert.True(serialDone);
        Assert.Equal(1f, serial.progress);

        log.Clear();
        ParallelTaskCollection parallel = new ParallelTaskCollection();
        parallel.Add(Steps(log, "a", 2));
        parallel.Add(Steps(log, "b", 2));
        TaskRoutine routine = TaskRunner.Instance.CreateTask(parallel);
        routine.Start();
        Engine.RunFrame();
        Assert.Equal(new[] { "a0", "b0", "a1", "b1" }, log);
    }

    [Fact]
    public void TickerTicksWhatWasAddedAndStopsAfterRemoval()
    {
        Engine.Reset();
        UnityTicker ticker = new UnityTicker();
        Counter counter = new Counter();
        ticker.Add(counter);
        Engine.RunFrame();
        Engine.RunFrame();
        Assert.Equal(2, counter.ticks);
        Assert.Equal(Time.deltaTime, counter.lastDelta);

        ticker.Remove(counter);
        Engine.RunFrame();
        Assert.Equal(2, counter.ticks);
    }

    [Fact]
    public void SignalReachesOnlyTheListenersUnderItsRoot()
    {
        Engine.Reset();
        GameObject machine = new GameObject("machine");
        GameObject part = new GameObject("part");
        part.transform.parent = machine.transform;
        CubeInput inside = part.AddComponent<CubeInput>();
        CubeInput outside = new GameObject("other").AddComponent<CubeInput>();
        inside.inputWrapper = new Controls();
        outside.inputWrapper = new Controls();

        new SignalChain(machine.transform).Broadcast<string>(StringDecoder.GetString(-62491822));
        Assert.Null(inside.inputWrapper);
        Assert.NotNull(outside.inputWrapper);

        // A bubbling signal goes up from a child to the CubeInput above it.
        GameObject child = new GameObject("child");
        child.transform.parent = outside.transform;
        new BubbleSignal<CubeInput>(child.transform).TargetedDispatch<string>(StringDecoder.GetString(-62491822));
        Assert.Null(outside.inputWrapper);
    }

    static IEnumerator Steps(List<string> log, string name, int count)
    {
        for (int i = 0; i < count; i++)
        {
            log.Add(name + i);
            yield return null;
        }
    }

    class TierSource : ITierData
    {
        public int listeners;
        public Action<List<float>, List<uint>> onLoaded;

        public void OnTierDataLoaded(Action<List<float>, List<uint>> action)
        {
            listeners++;
            onLoaded = action;
        }
    }

    class RankingSource : IRobotRanking
    {
        public int listeners;
        public Action<float, uint> onChanged;

        public void AddCurrentRankingChangedListener(Action<float, uint> action)
        {
            listeners++;
            onChanged = action;
        }

        public void RemoveCurrentRankingChangedListener(Action<float, uint> action) { }
    }

    class Counter : ITickable
    {
        public int ticks;
        public float lastDelta;

        public void Tick(float deltaSec)
        {
            ticks++;
            lastDelta = deltaSec;
        }
    }

    class Controls : IMachineControl
    {
        public float horizontalAxis { get { return 0f; } }
        public float forwardAxis { get { return 0f; } }
        public bool moveUpwards { get { return false; } }
        public bool moveDown { get { return false; } }
        public float mouseX { get { return 0f; } }
        public float mouseY { get { return 0f; } }
        public float fire1 { get { return 0f; } }
        public bool pulseAR { get; set; }
        public bool toggleLight { get { return false; } }
    }
}
