/*
 * Sends a float to a service built by the request factory. RequestOnce sends half its argument the
 * first time only, and RequestZero sends 0 on every call. A success answer is ignored; a failure
 * opens the standard error window.
 */
using UnityEngine;
using Svelto.ServiceLayer;
using Svelto.IoC;

internal sealed class DelayedRequester
    {
        private bool _rangeUpCalled;

        [Inject]
        internal IServiceRequestFactory ServiceRequestFactory { private get; set; }
        
        [Inject]
        internal GarageController PlayerProfile { private get; set; }

        public void RequestOnce(float value)
        {
            if (!_rangeUpCalled)
            {
                // For example, 8 sends 4. Later calls are ignored because this class never resets
                // the flag.
                SendRequest(value * 0.5f);
                _rangeUpCalled = true;
            }
        }

        public void RequestZero()
        {
            SendRequest(0);
        }

        void SendRequest(float feel)
        {
            IFloatValueRequest h = ServiceRequestFactory.Create<IFloatValueRequest, float>(feel);
            h.SetAnswer(new ServiceAnswer<bool>(
                delegate(bool result)
                {
                },
                delegate(ServiceBehaviour behaviour)
                {
                    ErrorWindow.ShowStandardErrorWindow(behaviour);
                }
            ));
            h.Execute();
        }
    }
