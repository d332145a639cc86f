/*
 * Answers requests for a table of cash entry points, using the copy held in
 * GameDataCache.cashEntryPoints when it exists and otherwise loading it from BigDB. A server load
 * goes through ConnectionManager's client, turns each record into an id-keyed table of string
 * fields, stores that table in the cache and then calls the answer's succeed callback.
 * CashPointLoadContext carries the loaded records and this loader into the parse, success and
 * error actions handed to ServiceTryCatch. Server errors are reported as retryable; parse errors
 * are marked DATA_CORRUPTED and reported without retry. SetAnswer should come before Execute, or
 * the table is cached with no one told.
 */
using PlayerIOClient;
using Svelto.ServiceLayer;
using System;
using System.Collections.Generic;
using UnityEngine;

internal sealed class CashPointLoader : IAnswerOnComplete<GalaxyCashEntryPointTable>, ICashPointLoader, IServiceRequest
{
    private IServiceAnswer<GalaxyCashEntryPointTable> answer;
    private ServiceBehaviour behaviour;

    public CashPointLoader()
    {
        this.behaviour = new ServiceBehaviour(ServiceCodes.LOAD_CASHPOINTS);
    }

    public IServiceRequest SetAnswer(IServiceAnswer<GalaxyCashEntryPointTable> answer)
    {
        this.answer = answer;
        return this;
    }

    public void Execute()
    {
        if (GameDataCache.cashEntryPoints == null)
        {
            this.LoadFromServer();
        }
        else if ((this.answer != null) && (this.answer.succeed != null))
        {
            this.answer.succeed(new GalaxyCashEntryPointTable(GameDataCache.cashEntryPoints));
        }
    }

    private void LoadFromServer()
    {
        // Retry reruns the whole load, so a retryable failure handled by behaviour.Failed starts
        // again from the server request.
        this.behaviour.Retry = () => this.LoadFromServer();
        ConnectionManager.GetInstance().RunWithClient(new Action<Client>(this.LoadRange));
    }

    private void LoadRange(Client client)
    {
        // Reads the full index range from 0 to uint.MaxValue, capped at 1000 records, and routes
        // success to OnLoaded and errors to OnServerError.
        client.BigDB.LoadRange(StringDecoder.GetString(-62465642), StringDecoder.GetString(-62465089), null, 0, uint.MaxValue, 1000, new Callback<DatabaseObject[]>(this.OnLoaded), new Callback<PlayerIOError>(this.OnServerError));
    }

    private void OnLoaded(DatabaseObject[] records)
    {
        CashPointLoadContext context = new CashPointLoadContext();
        context.records = records;
        context.owner = this;
        ServiceTryCatch.TryCatch(this, new Action(context.ParseRecords), new Action(context.NotifySucceeded), new Action<Exception>(context.HandleParseError));
    }

    private void OnServerError(PlayerIOError error)
    {
        // reasonID must be set before ReportFailure, because behaviour.Failed reads it when the
        // queued action runs.
        this.behaviour.reasonID = FailureReasons.SERVER_WAS_UNABLE_TO_REPLY;
        this.ReportFailure(error, true);
    }

    private void OnParseFailed(Exception error)
    {
        this.ReportFailure(error, false);
    }

    private void ReportFailure(Exception error, bool shouldRetry)
    {
        // Logging and the failure report are queued through MainThreadCaller instead of being run
        // directly inside the server callback.
        MainThreadCaller.Instance.PushAction(new Action(() => {
            Debug.LogError(StringDecoder.GetString(-62465593) + error.Message);
            Debug.LogError(StringDecoder.GetString(-62495547) + error.StackTrace);
            this.behaviour.Failed(error, this.answer, shouldRetry);
        }));
    }

    private void ParseTable(DatabaseObject[] records)
    {
        GalaxyCashEntryPointTable result = new GalaxyCashEntryPointTable();
        foreach (DatabaseObject record in records)
        {
            // Each record has an id and a nested object that holds the string fields.
            uint id = record.GetUInt(StringDecoder.GetString(-62465658));
            DatabaseObject data = record.GetObject(StringDecoder.GetString(-62465611));
            Dictionary<string, string> entry = new Dictionary<string, string>();
            // The same five field names are read from every record's nested object.
            string[] fields = new string[] {
                StringDecoder.GetString(-62506694),
                StringDecoder.GetString(-62506538),
                StringDecoder.GetString(-62506716),
                StringDecoder.GetString(-62506560),
                StringDecoder.GetString(-62506510)
            };
            foreach (string field in fields)
            {
                entry[field] = data.GetString(field);
            }
            // The key is the decimal text of the id, so id 7 becomes "7"; a later record with the
            // same id overwrites the earlier entry.
            result.table[id.ToString()] = entry;
        }
        // The cache is set only after every record parses, so an exception partway through leaves
        // it unchanged and a later Execute loads again.
        GameDataCache.cashEntryPoints = result;
    }

    private sealed class CashPointLoadContext
    {
        internal DatabaseObject[] records;
        internal CashPointLoader owner;

        internal void ParseRecords()
        {
            this.owner.ParseTable(this.records);
        }

        internal void NotifySucceeded()
        {
            if ((this.owner.answer != null) && (this.owner.answer.succeed != null))
            {
                this.owner.answer.succeed(new GalaxyCashEntryPointTable(GameDataCache.cashEntryPoints));
            }
        }

        internal void HandleParseError(Exception ex)
        {
            // Sets DATA_CORRUPTED before OnParseFailed, which reports with shouldRetry false.
            this.owner.behaviour.reasonID = FailureReasons.DATA_CORRUPTED;
            this.owner.OnParseFailed(ex);
        }
    }
}
