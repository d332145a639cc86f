using System;
using Services.Web;
using Svelto.ServiceLayer;
using Svelto.Tasks;
using PlayerIOClient;

sealed class LoadItemDataService : BaseService, IServiceRequest<uint>, IAnswerOnComplete<RawDataHolder>, IRobotSelectRequest, ITask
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

   public IServiceRequest SetAnswer (IServiceAnswer<RawDataHolder> answer)
   {
      _answer = answer;
      return this;
   }

   #endregion

   #region IServiceRequest Implementation

   public uint GetRequestId ()
   {
      return _itemId;
   }

   uint _itemId;

   public void Inject (uint vID)
   {
      _itemId = vID;
   }

   #endregion

   #region BaseService Implementation

   public LoadItemDataService () : base (ServiceCodes.ROBOTSHOP_LOADITEMDATA)
   {

   }

   protected override Message SetupMessage ()
   {
      Message m = Message.Create ("getFabricData");
      m.Add (GetRequestId ());

      return m;
   }

   public override void Execute ()
   {
      if (GameDataCache.blobsById == null || !GameDataCache.blobsById.ContainsKey (GetRequestId ()))
         base.Execute ();
      else
         InjectCachedCubeFabric (_answer as IServiceAnswer<RawDataHolder>);
   }

   void InjectCachedCubeFabric (IServiceAnswer<RawDataHolder> cachedAnswer)
   {
      if (cachedAnswer != null && cachedAnswer.succeed != null) {
         var result = new RawDataHolder ();
         result.Bytes = GameDataCache.blobsById [GetRequestId ()];

         SetIsDone (true);
         SetProgress (1);
         cachedAnswer.succeed (result);

         if (onComplete != null)
            onComplete (true);
      }
   }

   protected override void ParseData (Message m)
   {
      RawDataHolder rgb;
      var itemId = GetRequestId ();
      {
         rgb = new RawDataHolder ();
         var rgbData = m.GetByteArray (0);
         rgb.Bytes = rgbData;

         if (!GameDataCache.blobsById.ContainsKey (itemId))
            GameDataCache.blobsById.Add (itemId, rgbData);
      }

      _onSuccessCallback = () => {
         var answer = _answer as IServiceAnswer<RawDataHolder>;
         SetIsDone (true);
         SetProgress (1);
         if (answer != null && answer.succeed != null)
            answer.succeed (rgb);

         if (onComplete != null)
            onComplete (true);
      };
   }

   #endregion
}
