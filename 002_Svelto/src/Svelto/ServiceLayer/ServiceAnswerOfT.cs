/*
 * Answer to a service request with a result of type T: succeed and failed are the given callbacks,
 * either may be null.
 */
namespace Svelto.ServiceLayer {
    using System;

    public sealed class ServiceAnswer<T> : IServiceAnswer<T> {
        public ServiceAnswer(Action<T> succeed, Action<ServiceBehaviour> failed) {
            this.succeed = succeed;
            this.failed = failed;
        }

        public ServiceAnswer(Action<T> succeed) : this(succeed, null) {
        }

        public ServiceAnswer(Action<ServiceBehaviour> failed) : this(null, failed) {
        }

        public Action<T> succeed { get; private set; }

        public Action<ServiceBehaviour> failed { get; private set; }
    }
}
