/*
 * Answer whose success callback receives a Success value, plus the inherited failure callback.
 */
using System;

namespace Svelto.ServiceLayer {
    
    
    public interface IServiceAnswer<Success> : IServiceFailedAnswer {
        Action<Success> succeed { get; }
    }
}
