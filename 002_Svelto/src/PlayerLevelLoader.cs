using System;
using PlayerIOClient;
using Svelto.ServiceLayer;
using Svelto.Tasks;
using UnityEngine;

sealed class PlayerLevelLoader : IAnswerOnComplete<uint>, LoadPriceRequest, ITask
{
   IServiceAnswer<uint> _answer;
   Action<bool> onComplete;
   ServiceBehaviour _serviceBehaviour;

   public PlayerLevelLoader ()
   {
      _serviceBehaviour = new ServiceBehaviour (ServiceCodes.LOAD_TECHTREE);
   }

   #region ITask Implementation

   bool _isDone;

   public bool isDone {
      get {
         return _isDone;
      }
   }

   void SetIsDone (bool v)
   {
      _isDone = v;
   }

   float _progress;

   public float progress {
      get {
         return _progress;
      }
   }

   void SetProgress (float v)
   {
      _progress = v;
   }

   public IAbstractTask OnComplete (Action<bool> result)
   {
      onComplete += result;
      return this;
   }

   #endregion

   #region IP2PServiceRequest Implementation

   public IServiceRequest SetAnswer (IServiceAnswer<uint> answer)
   {
      _answer = answer;
      return this;
   }

   #endregion

   public void Execute ()
   {
      if (GameDataCache.levelIds == null)
         ConnectionManager.GetInstance ().RunWithClient (LoadFromClient);
      else
         Complete ();
   }

   void LoadFromClient (Client client)
   {
      _serviceBehaviour.Retry = () => LoadFromClient (client);
      client.BigDB.Load (StringDecoder.GetString (-62466018), StringDecoder.GetString (-62491198), OnLevelLoaded, OnLoadError);
   }

   void OnLevelLoaded (DatabaseObject databaseObject)
   {
      uint[] levelBuffer = new uint[1];

      ServiceTryCatch.TryCatch (this,
         () => {
            levelBuffer [0] = (uint)databaseObject.GetInt (StringDecoder.GetString (-62465939));
            GameDataCache.levelIds = levelBuffer;
         },
         Complete,
         (Exception e) => {
            _serviceBehaviour.reasonID = FailureReasons.DATA_CORRUPTED;
            OnParseFailed (e);
         });
   }

   void Complete ()
   {
      SetIsDone (true);
      SetProgress (1);
      if (_answer != null && _answer.succeed != null)
         _answer.succeed (GameDataCache.levelIds [0]);

      if (onComplete != null)
         onComplete (true);
   }

   void OnLoadError (PlayerIOError error)
   {
      _serviceBehaviour.reasonID = FailureReasons.SERVER_WAS_UNABLE_TO_REPLY;
      Fail (error, true);
   }

   void OnParseFailed (Exception e)
   {
      Fail (e, false);
   }

   void Fail (Exception error, bool retryable)
   {
      MainThreadCaller.Instance.PushAction (() => {
         Debug.LogError (StringDecoder.GetString (-62465972) + error.Message);
         Debug.LogError (StringDecoder.GetString (-62495547) + error.StackTrace);
         _serviceBehaviour.Failed (error, _answer, retryable);
      });
   }
}
