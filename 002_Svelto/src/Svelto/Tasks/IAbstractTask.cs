/*
 * Task state: a done flag, float progress, and a completion callback taking a bool that returns
 * the task.
 */
using System;

namespace Svelto.Tasks {
    
    
    public interface IAbstractTask {
        IAbstractTask OnComplete(Action<bool> action);

        bool isDone { get; }
        float progress { get; }
    }
}
