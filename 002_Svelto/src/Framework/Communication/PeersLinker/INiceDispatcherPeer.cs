/*
 * Dispatcher peer that also lets callers request a notification through AskToNotify.
 */
namespace Framework.Communication.PeersLinker {
    
    
    public interface INiceDispatcherPeer : IDispatcherPeer, IPeer {
        
        void AskToNotify();
    }
}
