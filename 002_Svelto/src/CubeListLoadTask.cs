/*
 * Loads per-cube-type data into a dictionary keyed by CubeTypeID and serves it both as a service
 * request (SetAnswer, Execute) and as a task (isDone, progress, OnComplete). Execute completes at
 * once when GameDataCache.aiByCubeType already holds data; otherwise it reads records from BigDB,
 * parses them into CubeData and stores the result in that cache. Complete marks the task done,
 * fires the OnComplete callbacks with true and then hands the answer a new dictionary built from
 * the cache. Server errors are reported as retryable; errors thrown outside the per-record
 * handling are marked DATA_CORRUPTED and reported without retry, with logging and reporting queued
 * through MainThreadCaller.
 */
using PlayerIOClient;
using Svelto.ServiceLayer;
using Svelto.Tasks;
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

internal sealed class CubeListLoadTask : IAnswerOnComplete<Dictionary<CubeTypeID, CubeData>>, CubeTypeRequest, IServiceRequest, IAbstractTask, ITask
{
    private IServiceAnswer<Dictionary<CubeTypeID, CubeData>> answer;
    private Action<bool> onComplete;
    private ServiceBehaviour behaviour;
    private bool done;
    private float progressValue;

    public CubeListLoadTask()
    {
        this.behaviour = new ServiceBehaviour(ServiceCodes.LOAD_CUBE_LIST);
    }

    public bool isDone
    {
        get
        {
            return this.done;
        }
    }

    private void SetDone(bool value)
    {
        this.done = value;
    }

    public float progress
    {
        get
        {
            return this.progressValue;
        }
    }

    private void SetProgress(float value)
    {
        this.progressValue = value;
    }

    public IAbstractTask OnComplete(Action<bool> action)
    {
        // Callbacks accumulate with +=, so every registered action runs each time Complete runs.
        this.onComplete += action;
        return this;
    }

    public IServiceRequest SetAnswer(IServiceAnswer<Dictionary<CubeTypeID, CubeData>> answer)
    {
        this.answer = answer;
        return this;
    }

    public void Execute()
    {
        if (GameDataCache.aiByCubeType == null)
        {
            this.LoadFromServer();
        }
        else
        {
            this.Complete();
        }
    }

    private void LoadFromServer()
    {
        this.behaviour.Retry = new Action(this.Retry);
        ConnectionManager.GetInstance().RunWithClient(new Action<Client>(this.LoadRange));
    }

    private void LoadRange(Client client)
    {
        // Loads at most 1000 records from a decoded table and index, with a null start and a
        // decoded stop value.
        client.BigDB.LoadRange(StringDecoder.GetString(-62465380), StringDecoder.GetString(-62465089), null, null, StringDecoder.GetString(-62465389), 1000, new Callback<DatabaseObject[]>(this.OnLoaded), new Callback<PlayerIOError>(this.OnServerError));
    }

    private void OnLoaded(DatabaseObject[] records)
    {
        CubeLoadContext context = new CubeLoadContext();
        context.records = records;
        context.owner = this;
        // The context hands ParseCubes its records and routes a thrown exception to
        // HandleParseError; Complete is the success action.
        ServiceTryCatch.TryCatch(this, new Action(context.ParseRecords), new Action(this.Complete), new Action<Exception>(context.HandleParseError));
    }

    /// <summary>
    /// Both the cached path and a finished server load end here, so task observers and the service
    /// answer are notified the same way.
    /// </summary>
    private void Complete()
    {
        this.SetDone(true);
        this.SetProgress(1f);
        if (this.onComplete != null)
        {
            this.onComplete(true);
        }
        if ((this.answer != null) && (this.answer.succeed != null))
        {
            // The answer receives a new dictionary, so adding or removing entries in it does not
            // change the cached one.
            this.answer.succeed(new Dictionary<CubeTypeID, CubeData>(GameDataCache.aiByCubeType));
        }
    }

    private void OnServerError(PlayerIOError error)
    {
        this.behaviour.reasonID = FailureReasons.SERVER_WAS_UNABLE_TO_REPLY;
        this.ReportFailure(error, true);
    }

    private void OnParseFailed(Exception error)
    {
        this.ReportFailure(error, false);
    }

    private void ReportFailure(Exception error, bool shouldRetry)
    {
        MainThreadCaller.Instance.PushAction(new Action(() => {
            Debug.LogError(StringDecoder.GetString(-62520293) + error.Message);
            Debug.LogError(StringDecoder.GetString(-62495547) + error.StackTrace);
            this.behaviour.Failed(error, this.answer, shouldRetry);
        }));
    }

    private void ParseCubes(DatabaseObject[] records)
    {
        Dictionary<CubeTypeID, CubeData> cubes = new Dictionary<CubeTypeID, CubeData>();
        foreach (DatabaseObject record in records)
        {
            // Each record is parsed inside its own try, so one bad record is logged and skipped
            // while the rest still load.
            try
            {
                float firstFloat = record.GetFloat(StringDecoder.GetString(-62465402));
                uint firstUInt = record.GetUInt(StringDecoder.GetString(-62465360));
                float secondFloat = record.GetFloat(StringDecoder.GetString(-62465376));
                int firstInt = record.GetInt(StringDecoder.GetString(-62465709));
                // A missing flag reads as false.
                bool flag = record.GetBool(StringDecoder.GetString(-62465728), false);
                object value;
                int optionalInt = 0;
                // The optional value stays 0 when absent; if it is stored as anything other than a
                // boxed int, the unboxing cast throws and the record is skipped.
                if (record.TryGetValue(StringDecoder.GetString(-62465683), out value))
                {
                    optionalInt = (int)value;
                }
                // Category and mask fall back to 0 and 63 (binary 111111) when the record lacks
                // them.
                WeaponCategory category = (WeaponCategory)(int)record.GetUInt(StringDecoder.GetString(-62465693), 0u);
                uint mask = record.GetUInt(StringDecoder.GetString(-62465784), 63u);
                // The record key is parsed as hex, so "1A" gives 26; a key that is not hex throws
                // and the record is skipped.
                uint cubeId = uint.Parse(record.Key, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                // Add throws on a repeated id, so the first record with that id is kept and later
                // ones are logged and skipped.
                cubes.Add((CubeTypeID)cubeId, new CubeData(firstFloat, firstUInt, secondFloat, firstInt, optionalInt, category, mask, flag));
            }
            catch (Exception ex)
            {
                Debug.LogException(new Exception(StringDecoder.GetString(-62520072) + record.Key + StringDecoder.GetString(-62520085) + ex.Message));
            }
        }
        // The cache is replaced even when records were skipped; if every record fails it holds an
        // empty but non-null dictionary, and Execute will not reload.
        GameDataCache.aiByCubeType = cubes;
    }

    private void Retry()
    {
        this.LoadFromServer();
    }

    private sealed class CubeLoadContext
    {
        internal DatabaseObject[] records;
        internal CubeListLoadTask owner;

        internal void ParseRecords()
        {
            this.owner.ParseCubes(this.records);
        }

        internal void HandleParseError(Exception ex)
        {
            this.owner.behaviour.reasonID = FailureReasons.DATA_CORRUPTED;
            this.owner.OnParseFailed(ex);
        }
    }
}
