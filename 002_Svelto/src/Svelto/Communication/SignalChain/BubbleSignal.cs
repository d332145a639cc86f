/*
 * Sends a message from an object up its parents. TargetedDispatch gives it to the first T found on
 * the object or above it, when that T is an IChainListener. DeepDispatch goes up to the first object
 * holding a T or an IChainRoot, and broadcasts it there to every active IChainListener under that
 * object. Nothing is sent when no such object is found.
 */
namespace Svelto.Communication.SignalChain {
    using UnityEngine;

    public class BubbleSignal<T> {
        public BubbleSignal(Transform start) {
            _start = start;
        }

        public void TargetedDispatch<M>(M message) {
            for (Transform current = _start; current != null; current = current.parent) {
                Component target = current.GetComponent(typeof(T));
                if (target != null) {
                    if (target is IChainListener)
                        (target as IChainListener).Listen(message);
                    return;
                }
            }
        }

        public void DeepDispatch<M>(M message) {
            for (Transform current = _start; current != null; current = current.parent) {
                if (current.GetComponent(typeof(T)) != null || current.GetComponent<IChainRoot>() != null) {
                    new SignalChain(current).Broadcast(message);
                    return;
                }
            }
        }

        readonly Transform _start;
    }
}
