/*
 * Tracks radar jammers per player id and switches each player's minimap spotting on and off in a
 * timed cycle. Jammer power and enemy radar power raise or lower each entry's totals, and
 * UpdateTimings recomputes the on and off durations from them. Each object spawn restarts a
 * per-frame task that advances every entry's timer, and IsJammed reports whether an entry is in
 * its on phase. On framework destruction the task stops and the listeners added at injection are
 * removed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Svelto.IoC;
using UnityEngine;

internal sealed class RadarJammerTracker : ControllerBase, Svelto.Context.IWaitForFrameworkDestruction
{
    /// <summary>
    /// Entries are a reference type, so changes to a value read from this dictionary persist
    /// without being written back.
    /// </summary>
    private Dictionary<int, RadarJammerTracker.JammerEntry> jammers = new Dictionary<int, RadarJammerTracker.JammerEntry>();

    private Svelto.Tasks.TaskRoutine updateTask;

    private ChunkRepository cubeGrid;

    private CubeSpawner objectEvents;

    private MinimapController jammerView;

    private RadarEventBus radarEvents;

    [Inject]
    internal ChunkRepository CubeGrid
    {
        private get
        {
            return cubeGrid;
        }
        set
        {
            cubeGrid = value;
        }
    }

    [Inject]
    internal CubeSpawner ObjectEvents
    {
        private get
        {
            return objectEvents;
        }
        set
        {
            objectEvents = value;
        }
    }

    [Inject]
    internal MinimapController JammerView
    {
        private get
        {
            return jammerView;
        }
        set
        {
            jammerView = value;
        }
    }

    [Inject]
    internal RadarEventBus RadarEvents
    {
        private get
        {
            return radarEvents;
        }
        set
        {
            radarEvents = value;
        }
    }

    public void OnDependenciesInjected()
    {
        ObjectEvents.AddSpawnListener(new Action<GameObject>(OnObjectSpawned));
        RadarEvents.AddPlayerEnteredRangeListener(new Action<int, CubeEnemyRadar>(OnEnemyRadarAdded));
        RadarEvents.AddPlayerLeftRangeListener(new Action<int, CubeEnemyRadar>(OnEnemyRadarRemoved));
    }

    private void OnEnemyRadarAdded(int id, CubeEnemyRadar radar)
    {
        // Enemy radar power only counts for a player who already has a jammer entry; power
        // arriving before the first jammer is not recorded.
        if (jammers.ContainsKey(id))
        {
            RadarJammerTracker.JammerEntry value = jammers[id];
            value.EnemyPower += radar.GetPower();
            UpdateTimings(value);
        }
    }

    private void OnEnemyRadarRemoved(int id, CubeEnemyRadar radar)
    {
        if (jammers.ContainsKey(id))
        {
            RadarJammerTracker.JammerEntry value = jammers[id];
            value.EnemyPower -= radar.GetPower();
            UpdateTimings(value);
        }
    }

    private void OnObjectSpawned(GameObject spawnedObject)
    {
        // Stopping the previous task first keeps a single update loop running.
        if (this.updateTask != null)
            this.updateTask.Stop();
        this.updateTask = TaskRunner.Instance.CreateTask(this.UpdateState());
        this.updateTask.Start();
    }

    public void AddJammer(int id, CubeRadarJammer jammer)
    {
        // Only non-allied players and the local player are tracked. The else below pairs with the
        // inner check and creates an entry holding one jammer.
        if (!CubeGrid.IsAlly(id) || CubeGrid.IsLocalPlayer(id))
            if (jammers.ContainsKey(id))
            {
                RadarJammerTracker.JammerEntry entry = this.jammers[id];
                ++entry.JammerCount;
                entry.JammerPower += jammer.GetPower();
                this.UpdateTimings(entry);
            }
            else
            {
                RadarJammerTracker.JammerEntry entry = new RadarJammerTracker.JammerEntry()
                {
                    Id = id,
                    JammerPower = jammer.GetPower(),
                    JammerCount = 1
                };
                this.UpdateTimings(entry);
                jammers.Add(id, entry);
            }
    }

    private void UpdateTimings(RadarJammerTracker.JammerEntry entry)
    {
        // Jammer power is capped at 54 and enemy power at 108, so the difference runs from -108 to
        // 54. A larger difference gives a longer cycle. The on share is 0.85 to 1 when jammers win
        // and 0 to 0.3 when they lose. Example: jammer 27 and enemy 0 give a cycle of 12, an
        // offset of 0.075 and an on ratio of 0.925, so 11.1 on and 0.9 off. Equal power gives a
        // 3.5 cycle, with 2.975 on and 0.525 off.
        float jammerPower = Mathf.Min(54f, entry.JammerPower);
        float enemyPower = Mathf.Min(108f, entry.EnemyPower);
        float difference = jammerPower - enemyPower;
        float cycle = Mathf.Abs(difference) / 54f * 17f + 3.5f;
        float offset = difference * 0.15f / 54f;
        float onRatio = 0f;
        if (offset >= 0f)
            onRatio = 0.85f + offset;
        else
            onRatio = 0.3f + offset;
        entry.OnDuration = cycle * onRatio;
        entry.OffDuration = cycle * (1f - onRatio);
    }

    public void RemoveJammer(int id, bool checkGrid, CubeRadarJammer jammer)
    {
        // With checkGrid false the ally check is skipped. When the last jammer goes, the entry is
        // dropped and spotting is turned off instead of retimed.
        if ((!checkGrid || !CubeGrid.IsAlly(id)) && jammers.ContainsKey(id))
        {
            RadarJammerTracker.JammerEntry entry = this.jammers[id];
            --entry.JammerCount;
            entry.JammerPower -= jammer.GetPower();
            if (entry.JammerCount == 0)
            {
                this.jammers.Remove(id);
                this.JammerView.SetSpotted(id, false);
            }
            else
                this.UpdateTimings(entry);
        }
    }

    private void UpdateJammer(RadarJammerTracker.JammerEntry entry)
    {
        // Each phase change resets the timer, so a phase ends on the first frame whose accumulated
        // time exceeds its duration. A new entry starts off, so it turns on after OffDuration.
        entry.Timer += Time.deltaTime;
        if (entry.IsOn && entry.Timer > entry.OnDuration)
        {
            entry.IsOn = false;
            JammerView.SetSpotted(entry.Id, false);
            entry.Timer = 0.0f;
        }
        else
        {
            if (entry.IsOn || entry.Timer <= entry.OffDuration)
                return;
            entry.IsOn = true;
            JammerView.SetSpotted(entry.Id, true);
            entry.Timer = 0.0f;
        }
    }

    private IEnumerator UpdateState()
    {
        while (true)
        {
            foreach (KeyValuePair<int, RadarJammerTracker.JammerEntry> pair in this.jammers)
                this.UpdateJammer(pair.Value);
            yield return null;
        }
    }

    public bool IsJammed(int id)
    {
        if (this.jammers.ContainsKey(id) && this.jammers[id].IsOn)
            return true;
        return false;
    }

    public void OnFrameworkDestroyed()
    {
        if (this.updateTask != null)
            this.updateTask.Stop();
        this.ObjectEvents.RemoveSpawnListener(new Action<GameObject>(this.OnObjectSpawned));
        this.RadarEvents.RemovePlayerEnteredRangeListener(new Action<int, CubeEnemyRadar>(this.OnEnemyRadarAdded));
        this.RadarEvents.RemovePlayerLeftRangeListener(new Action<int, CubeEnemyRadar>(this.OnEnemyRadarRemoved));
    }

    private sealed class JammerEntry
    {
        public int Id;
        public int JammerCount;
        public float OnDuration;
        public float OffDuration;
        public bool IsOn;
        public float Timer;
        public float JammerPower;
        public float EnemyPower;
    }
}
