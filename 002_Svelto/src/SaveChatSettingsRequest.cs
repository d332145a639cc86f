/*
 * Saves chat settings from a ProfileData into the connected user's BigDB object and reports the
 * outcome both as a task and through a service answer. Inject must supply the settings before
 * Execute. Execute gets a client from ConnectionManager, loads or creates the record, writes three
 * fields, copies them into GameDataCache.configCache when it exists, and saves. Success marks the
 * task done and fires the completion and succeed callbacks. A failed load or save records a reason
 * and passes the error to ServiceBehaviour.Failed on the main thread.
 */
using System;
using PlayerIOClient;
using Svelto.ServiceLayer;
using Svelto.Tasks;
using UnityEngine;

internal sealed class SaveChatSettingsRequest : IServiceRequest<ProfileData>, ISaveChatSettingsRequest, IAnswerOnComplete, IServiceRequest, IAbstractTask, ITask
{
    public bool isDone
    {
        get
        {
            return this._isDone;
        }
    }

    private void SetDone(bool value)
    {
        this._isDone = value;
    }

    public float progress
    {
        get
        {
            return this._progress;
        }
    }

    private void SetProgress(float value)
    {
        this._progress = value;
    }

    public SaveChatSettingsRequest()
    {
        this._behaviour = new ServiceBehaviour(ServiceCodes.SAVE_CHAT_SETTINGS);
    }

    public void Inject(ProfileData data)
    {
        this._settings = data;
    }

    public IAbstractTask OnComplete(Action<bool> callback)
    {
        this._onComplete += callback;
        return this;
    }

    public IServiceRequest SetAnswer(IServiceAnswer answer)
    {
        this._answer = answer;
        return this;
    }

    public void Execute()
    {
        this.SendRequest();
    }

    private void SendRequest()
    {
        // Retry is rebound on every send, so invoking it reruns the whole load-and-save sequence
        // with the same settings.
        this._behaviour.Retry = delegate()
        {
            this.SendRequest();
        };
        ConnectionManager.GetInstance().RunWithClient(new Action<Client>(this.OnClientReady));
    }

    private void OnClientReady(Client client)
    {
        // The record key comes from ConnectionManager's current client rather than from the client
        // argument.
        client.BigDB.LoadOrCreate(StringDecoder.GetString(-62465103), ConnectionManager.GetInstance().GetClient().ConnectUserId, delegate(DatabaseObject databaseObject)
        {
            databaseObject.Set(StringDecoder.GetString(-62500922), this._settings.Name);
            databaseObject.Set(StringDecoder.GetString(-62465455), this._settings.isActive);
            databaseObject.Set(StringDecoder.GetString(-62465465), this._settings.isVisible);
            // The cache copy is updated before the save finishes, so it changes even if the save
            // then fails.
            if (GameDataCache.configCache != null)
            {
                GameDataCache.configCache.requestKey = this._settings.Name;
                GameDataCache.configCache.retryEnabled = this._settings.isActive;
                GameDataCache.configCache.cacheEnabled = this._settings.isVisible;
            }
            databaseObject.Save(delegate
            {
                this.OnSaved();
            }, delegate(PlayerIOError e)
            {
                this._behaviour.reasonID = FailureReasons.DATA_CORRUPTED;
                this.OnFailed(e);
            });
        }, delegate(PlayerIOError ex)
        {
            this._behaviour.reasonID = FailureReasons.SERVER_WAS_UNABLE_TO_REPLY;
            this.ReportFailure(ex, true);
        });
    }

    private void OnSaved()
    {
        // Only success sets isDone and progress. Failures leave both unchanged and never call the
        // OnComplete callbacks.
        this.SetDone(true);
        this.SetProgress(1f);
        if (this._onComplete != null)
        {
            this._onComplete(true);
        }
        if (this._answer != null && this._answer.succeed != null)
        {
            this._answer.succeed();
        }
    }

    private void OnFailed(Exception e)
    {
        this.ReportFailure(e, false);
    }

    private void ReportFailure(Exception e, bool sendErrorReport)
    {
        // Logging and Failed are queued through MainThreadCaller rather than run inside the
        // PlayerIO callback.
        MainThreadCaller.Instance.PushAction(delegate()
        {
            UnityEngine.Debug.LogError(StringDecoder.GetString(-62464583) + e.Message);
            UnityEngine.Debug.LogError(StringDecoder.GetString(-62495547) + e.StackTrace);
            this._behaviour.Failed(e, this._answer, sendErrorReport);
        });
    }

    private bool _isDone;

    private float _progress;

    /// <summary>
    /// Starts as an empty delegate, so OnComplete can add callbacks with += and OnSaved always has
    /// something to invoke.
    /// </summary>
    private Action<bool> _onComplete = delegate(bool value)
    {
    };

    private IServiceAnswer _answer;

    private ServiceBehaviour _behaviour;

    private ProfileData _settings;
}
