/*
 * Builds a BuyRobot message containing the robot id given to Inject, and parses the reply into a
 * BuyRobotResponse. Parsing also writes the balance, edition item ids and purchased robot id into
 * static GameDataCache fields. The success callback is stored for later rather than called during
 * parsing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Svelto.ServiceLayer;

    internal sealed class RobotShopPurchaseService : Services.Web.BaseService, IServiceRequest<uint>, IAnswerOnComplete<BuyRobotResponse>, IRobotPurchaseRequest, IServiceRequest
    {
        private uint _robotId;
        public uint GetRobotId() { return _robotId; }
        private void SetRobotId(uint robotId) { _robotId = robotId; }
        public void Inject(uint robotId) { SetRobotId(robotId); }

        public IServiceRequest SetAnswer(IServiceAnswer<BuyRobotResponse> r) { _answer = r; return this; }

        public RobotShopPurchaseService() : base(ServiceCodes.ROBOTSHOP_PURCHASE, 0) { }

        protected override PlayerIOClient.Message SetupMessage()
        {
            var m = PlayerIOClient.Message.Create("BuyRobot");
            m.Add(GetRobotId());
            return m;
        }

        protected override void ParseData(PlayerIOClient.Message d)
        {
            // The reply is read by position: soft currency, hard currency, robot id, tier, a count
            // n, then n pairs of item id and amount. For example, a count of 2 puts the two pairs
            // at indices 5 to 8.
            uint p = 0;
            Balance b = new Balance();
            b.softCurrency = d.GetUInt(p++);
            b.hardCurrency = d.GetUInt(p++);
            GameDataCache.statIds = new uint[] { b.softCurrency, b.hardCurrency };
            uint purchasedRobotId = d.GetUInt(p++);
            uint purchasedRobotTier = d.GetUInt(p++);

            var editions = new Dictionary<uint, uint>();
            var numEdits = d.GetUInt(p++);
            for (int i = 0; i < numEdits; i++)
            {
                var item = d.GetUInt(p++);
                var amount = d.GetUInt(p++);
                // Dictionary.Add throws ArgumentException if an item id appears twice in one
                // reply. The id is added to uniqueIds only when it is not already there.
                editions.Add(item, amount);

                if (!GameDataCache.uniqueIds.Contains(item))
                    GameDataCache.uniqueIds.Add(item);
            }

            GameDataCache.pendingIds = new uint[] { purchasedRobotId };
            var result = new BuyRobotResponse(purchasedRobotId, purchasedRobotTier, editions);

            _onSuccessCallback = delegate
            {
                // Calls succeed only when the answer is an IServiceAnswer of BuyRobotResponse with
                // a non-null succeed callback; otherwise the result is dropped.
                IServiceAnswer<BuyRobotResponse> c = _answer as IServiceAnswer<BuyRobotResponse>;
                if (null != c && null != c.succeed)
                    c.succeed(result);
            };
        }
    }
