/*
 * A notification that dispatcher peers raise and PeersLinker routes by its type.
 */
namespace Framework.Communication.Dispatcher {
    
    
    public interface INotification {
    }
}
