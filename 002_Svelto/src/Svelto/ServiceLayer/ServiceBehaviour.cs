/*
 * What a service request does when it fails, handed to the answer's failed callback: the error
 * texts of its ServiceCodes from the StringTable, the exception and reason, the Retry action the
 * request registered, and an alternative button text. Failed with autoRetry runs Retry itself
 * while automatic retries are left (3 unless the constructor gives the number; purchases give 0),
 * and otherwise passes this behaviour to the answer.
 */
namespace Svelto.ServiceLayer {
    using System;

    public sealed class ServiceBehaviour {
        internal ServiceBehaviour(ServiceCodes serviceCode) : this(serviceCode, null, DEFAULT_AUTO_RETRIES) {
        }

        internal ServiceBehaviour(ServiceCodes serviceCode, int autoRetries) : this(serviceCode, null, autoRetries) {
        }

        internal ServiceBehaviour(ServiceCodes serviceCode, string alternativeText, int autoRetries) {
            _serviceCode = serviceCode;
            this.alternativeText = alternativeText;
            _autoRetriesLeft = autoRetries;
        }

        public string errorTitle {
            get { return StringTable.Instance.GetTitle(_serviceCode); }
        }

        public string errorBody {
            get { return StringTable.Instance.GetBody(_serviceCode); }
        }

        public string alternativeText { get; private set; }

        public Action Alternative { get; private set; }

        public Action Retry { get; set; }

        public Exception exceptionThrown { get; set; }

        internal FailureReasons reasonID { get; set; }

        public void Failed(Exception exception, IServiceFailedAnswer answer, bool autoRetry) {
            exceptionThrown = exception;

            if (autoRetry && _autoRetriesLeft > 0 && Retry != null) {
                _autoRetriesLeft--;
                Retry();
                return;
            }

            if (answer != null && answer.failed != null)
                answer.failed(this);
        }

        const int DEFAULT_AUTO_RETRIES = 3;

        readonly ServiceCodes _serviceCode;
        int _autoRetriesLeft;
    }
}
