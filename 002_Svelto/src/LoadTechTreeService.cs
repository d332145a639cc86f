using System;
using System.Collections.Generic;
using Svelto.ServiceLayer;
using Svelto.Tasks;
using Services.Web;
using UnityEngine;
using PlayerIOClient;

sealed class LoadTechTreeService : BaseService, IAnswerOnComplete<Dictionary<CubeTypeID,CubeAssetData>>, CubeAssetRequest, ITask
{
   #region ITask Implementation

   private Action<bool> onComplete;

   public IAbstractTask OnComplete (Action<bool> result)
   {
      onComplete += result;
      return this;
   }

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

   #endregion

   #region IP2PServiceRequest Implementation

   public IServiceRequest SetAnswer (IServiceAnswer<Dictionary<CubeTypeID,CubeAssetData>> answer)
   {
      _answer = answer;
      return this;
   }

   #endregion

   #region BaseService Implementation

   public LoadTechTreeService () : base (ServiceCodes.LOAD_TECHTREE)
   {

   }

   protected override Message SetupMessage ()
   {
      Message m = Message.Create ("getTechTree");
      return m;
   }

   public override void Execute ()
   {
      if (GameDataCache.cubeInfoByType == null)
         base.Execute ();
      else
         InjectCachedCubeFabricRestriction (_answer as IServiceAnswer<Dictionary<CubeTypeID,CubeAssetData>>);
   }

   protected override void ParseData (Message m)
   {
      Dictionary<CubeTypeID, CubeAssetData> techTree = new Dictionary<CubeTypeID, CubeAssetData> ();
      Dictionary<Int3, CubeAssetData> techTreePosition = new Dictionary<Int3, CubeAssetData> ();
      uint messagePosition = 0;
      {
         int numberOfCubes = m.GetInt (messagePosition++);
         for (int i = 0; i < numberOfCubes; i++) {
            CubeAssetData cube = new CubeAssetData ();
            cube.typeId = (CubeTypeID) m.GetUInt (messagePosition++);
            cube.id = m.GetUInt (messagePosition++);
            float techTreeProductionTime = m.GetFloat (messagePosition++);
            cube.localSimTime = Time.realtimeSinceStartup + techTreeProductionTime;
            bool isCubeInFirstLyaer = m.GetBoolean (messagePosition++);

            if (isCubeInFirstLyaer) {
               int x = m.GetInt (messagePosition++);
               int y = m.GetInt (messagePosition++);
               cube.position = new Int3 (x, y, 0);
               CubeAssetData match = null;
               cube.isInFirstLayer = true;
               if (techTreePosition.TryGetValue (cube.position, out match)) {
                  throw new ResourceException (
                     "1st Layer items overlapping: " + cube.typeId + " and " + match.typeId
                     + " at: " + cube.position.x + ", " + cube.position.y);
               }
               techTreePosition.Add (cube.position, cube);
            } else {
               cube.isInFirstLayer = false;
            }

            cube.prerequisites = m.GetUInt (messagePosition++);
            techTree.Add (cube.typeId, cube);
         }
      }

      GameDataCache.cubeInfoByType = techTree;
      _onSuccessCallback = InjectCachedCubeFabricRestriction;
   }

   #endregion

   void InjectCachedCubeFabricRestriction ()
   {
      var cachedAnswer = _answer as IServiceAnswer<Dictionary<CubeTypeID,CubeAssetData>>;
      InjectCachedCubeFabricRestriction (cachedAnswer);
   }

   void InjectCachedCubeFabricRestriction (IServiceAnswer<Dictionary<CubeTypeID,CubeAssetData>> cachedAnswer)
   {
      SetIsDone (true);
      SetProgress (1);
      if (cachedAnswer != null && cachedAnswer.succeed != null)
         cachedAnswer.succeed (new Dictionary<CubeTypeID,CubeAssetData> (GameDataCache.cubeInfoByType));

      if (onComplete != null)
         onComplete (true);
   }
}
