/*
 * Answer to a service request without a result: succeed and failed are the given callbacks,
 * either may be null.
 */
namespace Svelto.ServiceLayer {
    using System;

    public sealed class ServiceAnswer : IServiceAnswer {
        public ServiceAnswer(Action succeed, Action<ServiceBehaviour> failed) {
            this.succeed = succeed;
            this.failed = failed;
        }

        public ServiceAnswer(Action<ServiceBehaviour> failed) : this(null, failed) {
        }

        public Action succeed { get; private set; }

        public Action<ServiceBehaviour> failed { get; private set; }
    }
}
