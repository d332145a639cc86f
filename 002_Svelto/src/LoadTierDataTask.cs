/*
 * Supplies the tier multiplier and id lists both as a task and as a service request, loading them
 * from a BigDB range once and reusing GameDataCache afterwards. Execute checks the cache; on a
 * miss it runs LoadFromServer on a connected client, OnDataLoaded stores the records, and Complete
 * then reports success to the service answer and to the onComplete listeners. Server errors are
 * reported as retryable and parse errors as not retryable, both through the main thread.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using PlayerIOClient;
using Svelto.ServiceLayer;
using Svelto.Tasks;
using UnityEngine;

internal sealed class LoadTierDataTask : IAnswerOnComplete<TierDataLists>, IServiceRequest, ITask
{
    private IServiceAnswer<TierDataLists> answer;
    private ServiceBehaviour serviceBehaviour;
    private Action<bool> onComplete;
    private bool done;
    private float currentProgress;

    public LoadTierDataTask() => this.CreateServiceBehaviour();

    /// <summary>
    /// Synchronized locks on the instance, so concurrent add and remove calls do not lose
    /// delegates; OnComplete adds without that lock.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddOnComplete(Action<bool> callback) => this.onComplete += callback;

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveOnComplete(Action<bool> callback) => this.onComplete -= callback;

    public bool isDone => this.done;

    private void SetDone(bool value) => this.done = value;

    public float progress => this.currentProgress;

    private void SetProgress(float value) => this.currentProgress = value;

    public IAbstractTask OnComplete(Action<bool> callback)
    {
        this.onComplete += callback;
        return (IAbstractTask)this;
    }

    public IServiceRequest SetAnswer(IServiceAnswer<TierDataLists> answer)
    {
        this.answer = answer;
        return (IServiceRequest)this;
    }

    public void Execute()
    {
        // A non-null multipliers list counts as loaded, so the task completes at once without a
        // request.
        if (GameDataCache.multipliers == (List<float>)null)
            ConnectionManager.GetInstance().RunWithClient(new Action<PlayerIOClient.Client>(this.LoadFromServer));
        else
            this.Complete();
    }

    private void LoadFromServer(PlayerIOClient.Client client)
    {
        // The retry action reuses the same client object.
        this.serviceBehaviour.Retry = (Action)(() => this.LoadFromServer(client));
        // Loads at most 1000 records with index values from 0 to float.MaxValue, on an index named
        // by the same decoded key that StoreRecords later reads as the float field.
        client.BigDB.LoadRange(StringDecoder.GetString(-62464379), StringDecoder.GetString(-62464332), (object[])null, (object)0, (object)float.MaxValue, 1000, new Callback<DatabaseObject[]>(this.OnDataLoaded), (Callback<PlayerIOError>)(error =>
       {
           this.serviceBehaviour.reasonID = FailureReasons.SERVER_WAS_UNABLE_TO_REPLY;
           this.ReportFailure((Exception)error, true);
       }));
    }

    private void CreateServiceBehaviour() => this.serviceBehaviour = new ServiceBehaviour(ServiceCodes.LOAD_TIER_DATA);

    /// <summary>
    /// StoreRecords runs inside ServiceTryCatch.TryCatch with Complete as the follow-up; an
    /// exception marks the reason DATA_CORRUPTED and reports a non-retryable failure.
    /// </summary>
    private void OnDataLoaded(DatabaseObject[] records) => ServiceTryCatch.TryCatch((Svelto.ServiceLayer.IServiceRequest)this, (Action)(() => this.StoreRecords(records)), new Action(this.Complete), (Action<Exception>)(error =>
   {
       this.serviceBehaviour.reasonID = FailureReasons.DATA_CORRUPTED;
       this.OnParseError(error);
   }));

    private void Complete()
    {
        // Done and progress are set before any callback runs, so a listener already sees the task
        // as finished.
        this.SetDone(true);
        this.SetProgress(1f);
        if (this.answer != null && this.answer.succeed != (Action<TierDataLists>)null)
            this.answer.succeed(new TierDataLists(GameDataCache.multipliers, GameDataCache.queuedIds));
        if (this.onComplete == null)
            return;
        this.onComplete(true);
    }

    private void OnParseError(Exception error) => this.ReportFailure(error, false);

    private void ReportFailure(Exception error, bool canRetry) => MainThreadCaller.Instance.PushAction((Action)(() =>
   {
       Debug.LogError((object)(StringDecoder.GetString(-62464286) + error.Message));
       Debug.LogError((object)(StringDecoder.GetString(-62495547) + error.StackTrace));
       this.serviceBehaviour.Failed((Exception)error, (Svelto.ServiceLayer.IServiceAnswer)this.answer, canRetry);
   }));

    /// <summary>
    /// The two lists are parallel: index i in each comes from the same record.
    /// </summary>
    private void StoreRecords(DatabaseObject[] records)
    {
        List<float> multipliers = new List<float>();
        List<uint> ids = new List<uint>();
        foreach (DatabaseObject databaseObject in records)
        {
            float multiplier = databaseObject.GetFloat(StringDecoder.GetString(-62464332));
            multipliers.Add(multiplier);
            uint id = databaseObject.GetUInt(StringDecoder.GetString(-62464350));
            ids.Add(id);
        }
        // The cache is replaced only after every record has been read, so a failing read leaves
        // the earlier lists in place.
        GameDataCache.multipliers = multipliers;
        GameDataCache.queuedIds = ids;
    }
}
