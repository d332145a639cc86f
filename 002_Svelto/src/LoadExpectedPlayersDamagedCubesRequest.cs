/*
 * Loads damaged-part records for a list of player IDs from a Player.IO BigDB table and returns
 * them as a map from player ID to a map of cube ID to amount. Inject supplies the IDs and
 * SetAnswer the callbacks, both before Execute. Execute registers itself as the retry action and
 * runs the load through the connection manager's client. Parse errors are reported as corrupted
 * data, while a BigDB error is reported as an unreachable server with the standard error message.
 * Both kinds of failure are pushed to MainThreadCaller before the service behaviour handles them.
 */
using System;
using System.Collections.Generic;
using PlayerIOClient;
using Svelto.ES.Legacy;
using Svelto.ServiceLayer;
using UnityEngine;

public class LoadExpectedPlayersDamagedCubesRequest : IServiceRequest<string[]>, IAnswerOnComplete<Dictionary<string, Dictionary<uint, uint>>>, IDamagedCubesRequest
{
    private IServiceAnswer<Dictionary<string, Dictionary<uint, uint>>> m_answer;
    private readonly ServiceBehaviour m_requestBehaviour;
    private string[] m_playerIDs;

    public LoadExpectedPlayersDamagedCubesRequest()
    {
        m_requestBehaviour = new ServiceBehaviour(ServiceCodes.RETRIEVE_DAMAGED_CUBES);
    }

    /// <summary>
    /// Field name for an entry: the entry index with a postfix appended.
    /// </summary>
    private string damagedCubeTypeID(int i)
    {
        return i + LobbyCombatDataKeys.DAMAGED_CUBE_TYPE_POSTFIX;
    }

    private string damagedCubeAmount(int i)
    {
        return i + LobbyCombatDataKeys.DAMAGED_CUBE_AMOUNT_POSTFIX;
    }

    public IServiceRequest SetAnswer(IServiceAnswer<Dictionary<string, Dictionary<uint, uint>>> answer)
    {
        m_answer = answer;
        return this;
    }

    public void Execute()
    {
        startLoading();
    }

    public void Inject(string[] dependency)
    {
        m_playerIDs = dependency;
    }

    private void startLoading()
    {
        // Set on every start, so a retry re-runs the whole load with the same player IDs.
        m_requestBehaviour.Retry = startLoading;
        ConnectionManager connection = ConnectionManager.GetInstance();
        connection.RunWithClient(retrieveDamageData);
    }

    private void retrieveDamageData(Client client)
    {
        client.BigDB.LoadKeys(BigDBTable.DAMAGED_CUBES_TABLE_KEY, m_playerIDs, (DatabaseObject[] databaseObjects) =>
        {
            Dictionary<string, Dictionary<uint, uint>> result = new Dictionary<string, Dictionary<uint, uint>>();
            ServiceTryCatch.TryCatch(this, () =>
            {
              parseData(databaseObjects, result);
            }, () =>
            {
                onDataRetrieved(result);
            }, (Exception exception) =>
            {
                m_requestBehaviour.reasonID = FailureReasons.DATA_CORRUPTED;
                onFail(exception);
            });
        }, onRetrieveDataError);

    }

    private void onDataRetrieved(Dictionary<string, Dictionary<uint, uint>> dictionary)
    {
        // If there is no answer or no succeed callback, the result is dropped without notice.
        if (m_answer != null && m_answer.succeed != null)
            m_answer.succeed(dictionary);
    }

    private void onRetrieveDataError(PlayerIOError error)
    {
        m_requestBehaviour.reasonID = FailureReasons.SERVER_WAS_UNABLE_TO_REPLY;
        onFail(error, true);
    }

    private void onFail(Exception exception)
    {
        onFail(exception, false);
    }

    private void onFail(Exception exception, bool showStandardErrorMessage)
    {
        MainThreadCaller.Instance.PushAction(() =>
        {
            Debug.LogError("Request Retrieve Damaged Cubes failed, reason: " + exception.Message);
            m_requestBehaviour.Failed(exception, m_answer, showStandardErrorMessage);
        });
    }

    private void parseData(DatabaseObject[] databaseObjects, Dictionary<string, Dictionary<uint, uint>> result)
    {
        foreach (DatabaseObject dbObj in databaseObjects)
        {
            try
            {
                string playerID = dbObj.Key;
                // Strips six leading and four trailing characters from the key. A key shorter than
                // ten characters throws, and the catch below skips that player.
                playerID = playerID.Remove(0, 6);
                playerID = playerID.Remove(playerID.Length - 4);

                DatabaseArray damagedCubesDBA = dbObj.GetArray(LobbyCombatDataKeys.DAMAGED_CUBE_DICT_KEY);
                // Stays null when the record has no damaged-cube array, so that player still gets
                // an entry holding null.
                Dictionary<uint, uint> cubeIdSum = null;

                if (damagedCubesDBA != null)
                {
                    cubeIdSum = new Dictionary<uint, uint>();
                    foreach (int i in damagedCubesDBA.Indexes)
                    {
                        uint cubeID = damagedCubesDBA.GetUInt(damagedCubeTypeID(i));
                        // Add throws on a repeated cube ID, which drops the player's whole entry
                        // through the catch below.
                        cubeIdSum.Add(cubeID, damagedCubesDBA.GetUInt(damagedCubeAmount(i)));
                    }
                }

                // The indexer overwrites, so when two keys strip to the same ID the later record
                // wins.
                result[playerID] = cubeIdSum;
            }
            catch (Exception e)
            {
                Debug.LogException(new Exception("Retreive DamagedCubes, Wrong data format for player: " + dbObj.Key + " cause: " + e.Message));
            }
        }
    }
}
