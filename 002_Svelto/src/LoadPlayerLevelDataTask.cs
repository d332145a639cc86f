/*
 * Loads level-up rows from PlayerIO BigDB, caches them in GameDataCache.levelUps and passes a copy
 * to the service answer. Execute skips the network when the cache is already filled. Otherwise the
 * client callback runs a LoadRange query, and its results are either parsed or sent to the failure
 * path with a reason code. On completion the task sets done and progress, then calls the answer's
 * succeed handler and any OnComplete continuations.
 */
using System;
using System.Collections.Generic;
using PlayerIOClient;
using Svelto.ServiceLayer;
using Svelto.Tasks;

sealed class LoadPlayerLevelDataTask : IAnswerOnComplete<List<LevelUpData>>, ILevelDataRequest, IServiceRequest, IAbstractTask, ITask
{
   IServiceAnswer<List<LevelUpData>> _answer;
   Action<bool> _continueWith;
   ServiceBehaviour _reactWith;
   bool _isDone;
   float _progress;

   public LoadPlayerLevelDataTask()
   {
      PrepareService();
   }
   
   public bool isDone
   {
      get { return _isDone; }
   }
   
   void SetIsDone(bool value)
   {
      _isDone = value;
   }
   
   public float progress
   {
      get { return _progress; }
   }
   
   private void SetProgress(float value)
   {
      _progress = value;
   }
   
   public IAbstractTask OnComplete(Action<bool> value)
   {
      // Continuations build up with +=, and Answer calls all of them with true.
      _continueWith += value;
      return this;
   }
   
   public IServiceRequest SetAnswer(IServiceAnswer<List<LevelUpData>> answer)
   {
      _answer = answer;
      return this;
   }
   
   public void Execute()
   {
      if (GameDataCache.levelUps == null)
         ConnectionManager.GetInstance().RunWithClient(OnFinishedLoadingPlayerIOProfile);
      else
         Answer();
   }

   void OnFinishedLoadingPlayerIOProfile(Client client)
   {
      // Retry runs the same query again with the client captured here.
      _reactWith.Retry = () => OnFinishedLoadingPlayerIOProfile(client);
      
      client.BigDB.LoadRange(
         StringDecoder.GetString(-62464181), StringDecoder.GetString(-62464143), null, 0, uint.MaxValue, 1000, OnSucceed, OnFailed
      );
   }

   void PrepareService()
   {
      _reactWith = new ServiceBehaviour(ServiceCodes.LOAD_PLAYERLEVELDATA);
   }

   void OnSucceed(DatabaseObject[] levelUpData)
   {
      DatabaseObject[] data = levelUpData;

      // Parsing runs inside ServiceTryCatch. On success Answer runs. On any exception the reason
      // becomes DATA_CORRUPTED and the error is reported.
      ServiceTryCatch.TryCatch(this, ()=> ParseDBData(data), Answer, exc => { _reactWith.reasonID = FailureReasons.DATA_CORRUPTED; SendException(exc); } );
   }

   void Answer()
   {
      SetIsDone(true);
      SetProgress(1);
      
      if (_answer != null && _answer.succeed != null)
         _answer.succeed(new List<LevelUpData>(GameDataCache.levelUps));

      if (_continueWith != null)
         _continueWith(true);
   }

   void OnFailed(PlayerIOError error)
   {
      _reactWith.reasonID = FailureReasons.SERVER_WAS_UNABLE_TO_REPLY;
      SendError(error, true);
   }

   void SendException(Exception exc)
   {
      SendError(exc,  false);
   }

   void SendError(Exception exc, bool isPlayerIoError)
   {
      Exception exc1 = exc;
      bool isPlayerIoError1 = isPlayerIoError;
      // isPlayerIoError tells Failed whether the error came from the server call (OnFailed) or
      // from parsing (SendException). The logging and the Failed call are queued on
      // MainThreadCaller.
      MainThreadCaller.Instance.PushAction((() =>
      {
         UnityEngine.Debug.LogError(StringDecoder.GetString(-62465879) + exc1.Message);
         UnityEngine.Debug.LogError(StringDecoder.GetString(-62495547) + exc1.StackTrace);
         _reactWith.Failed(exc1, _answer, isPlayerIoError1);
      }));
   }
   
   void ParseDBData(DatabaseObject[] levelUpData)
   {
      var levelUpDataList = new List<LevelUpData>();
      var len = levelUpData.Length;
      for (var i = 0; i< len; ++i)
      {
         var dataInTable = levelUpData[i];
         var currentLevelUpData = new LevelUpData();
         currentLevelUpData.pointsRequiredToGetNextLevel = dataInTable.GetUInt(StringDecoder.GetString(-62464157));
         currentLevelUpData.cpuPower = dataInTable.GetUInt(StringDecoder.GetString(-62464251));
         levelUpDataList.Add(currentLevelUpData);
      }

      // The cache is replaced only after every row has been parsed, so an exception partway
      // through leaves the previous value of GameDataCache.levelUps in place.
      GameDataCache.levelUps = levelUpDataList;
   }
}
