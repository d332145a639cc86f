/*
 * Peer that raises a notify event for dispatched notifications.
 */
namespace Framework.Communication.PeersLinker {
    using Framework.Communication.Dispatcher;
    
    
    public interface IDispatcherPeer : IPeer {
        
        event onDispatch notify;
    }
}
