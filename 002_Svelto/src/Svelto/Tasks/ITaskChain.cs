/*
 * Task started by Execute with a token object.
 */
namespace Svelto.Tasks {
    
    
    public interface ITaskChain : IAbstractTask {
        void Execute(object token);
    }
}
