/*
 * Base of every Player.IO request. Execute sends SetupMessage() on the player's room connection
 * and waits for the reply of the same type: ParseData reads it and sets _onSuccessCallback, which
 * then runs (it calls the answer's succeed). An "error" reply or a failed connection runs
 * _onFailCallback and hands the failure to _serviceBehaviour, which calls the answer's failed;
 * its Retry runs Execute again.
 */
using System;
using PlayerIOClient;
using Svelto.ServiceLayer;

namespace Services.Web
{
    internal abstract class BaseService : IServiceRequest
    {
        protected IServiceFailedAnswer _answer;
        protected Action _onSuccessCallback;
        protected Action _onFailCallback;
        protected ServiceBehaviour _serviceBehaviour;

        protected BaseService()
        {
        }

        protected BaseService(ServiceCodes serviceCode)
        {
            _serviceBehaviour = new ServiceBehaviour(serviceCode);
        }

        protected BaseService(ServiceCodes serviceCode, int alternative)
        {
            _serviceBehaviour = new ServiceBehaviour(serviceCode, alternative);
        }

        protected BaseService(Enum serviceCode, int alternative) : this((ServiceCodes)serviceCode, alternative)
        {
        }

        public virtual void Execute()
        {
            _serviceBehaviour.Retry = Execute;
            ConnectionManager.GetInstance().ConnectToRoom(Send, Fail);
        }

        protected abstract Message SetupMessage();

        protected abstract void ParseData(Message message);

        private void Send(MessageRouter router)
        {
            Message message = SetupMessage();
            router.RegisterMessageHandlers(new string[] { message.Type }, OnReply);
            router.SendWithCallback(message, delegate(Exception error) { Fail(error, true); });
        }

        private void OnReply(object sender, Message message)
        {
            if (message.Type == "error")
            {
                Fail(new Exception(message.GetString(0)), false);
                return;
            }
            ParseData(message);
            if (_onSuccessCallback != null)
                _onSuccessCallback();
        }

        private void Fail(Exception error, bool canRetry)
        {
            if (_onFailCallback != null)
                _onFailCallback();
            _serviceBehaviour.Failed(error, _answer, canRetry);
        }
    }
}
