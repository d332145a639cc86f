/*
 * Listener that receives a message of any type T from a signal chain.
 */
namespace Svelto.Communication.SignalChain {
    
    
    public interface IChainListener {
        
        void Listen<T>(T message);
    }
}
