/*
 * Failure callback that receives a ServiceBehaviour and is shared by every answer type.
 */
using System;

namespace Svelto.ServiceLayer {
    
    
    public interface IServiceFailedAnswer {
        Action<ServiceBehaviour> failed { get; }
    }
}
