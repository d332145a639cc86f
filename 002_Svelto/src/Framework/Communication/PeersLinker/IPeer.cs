/*
 * A peer that PeersLinker can introduce to the others; what it dispatches and listens for is read
 * from its CanDispatch and CanListen attributes.
 */
namespace Framework.Communication.PeersLinker {
    
    
    public interface IPeer {
    }
}
