/*
 * Task started by a parameterless Execute.
 */
namespace Svelto.Tasks {
    
    
    public interface ITask : IAbstractTask {
        void Execute();
    }
}
