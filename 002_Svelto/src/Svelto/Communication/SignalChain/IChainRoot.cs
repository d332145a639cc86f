/*
 * Marks an object where a BubbleSignal's DeepDispatch stops bubbling: the message goes to the
 * listeners under it.
 */
namespace Svelto.Communication.SignalChain {
    
    
    public interface IChainRoot {
    }
}
