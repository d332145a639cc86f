/*
 * Answer with a parameterless success callback plus the inherited failure callback.
 */
using System;

namespace Svelto.ServiceLayer {
    
    
    public interface IServiceAnswer : IServiceFailedAnswer {
        Action succeed { get; }
    }
}
