using Services.Web;
using Svelto.ServiceLayer;
using PlayerIOClient;

sealed class LoadDailyBonusService : BaseService, IAnswerOnComplete<BalanceUpdate>, IDailyBonusRequest
{
   public LoadDailyBonusService () : base (ServiceCodes.DAILY_PLAY_BONUS)
   {

   }

   public IServiceRequest SetAnswer (IServiceAnswer<BalanceUpdate> answer)
   {
      _answer = answer;
      return this;
   }

   protected override Message SetupMessage ()
   {
      return Message.Create (StringDecoder.GetString (-62466928));
   }

   protected override void ParseData (Message m)
   {
      uint bonusId = m.GetUInt (0);
      Balance balance = default(Balance);
      balance.softCurrency = m.GetUInt (1);
      balance.hardCurrency = m.GetUInt (2);

      GameDataCache.statIds = new uint[] { balance.softCurrency, balance.hardCurrency };

      _onSuccessCallback = () => {
         var answer = _answer as IServiceAnswer<BalanceUpdate>;
         if (answer != null && answer.succeed != null)
            answer.succeed (new BalanceUpdate (bonusId, balance));
      };
   }
}
