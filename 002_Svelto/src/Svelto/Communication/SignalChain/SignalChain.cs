/*
 * Sends a message to every IChainListener on the root object and under it: the active ones, or
 * the inactive ones too.
 */
namespace Svelto.Communication.SignalChain {
    using UnityEngine;

    public class SignalChain {
        public SignalChain(Transform root) {
            _root = root;
        }

        public void Broadcast<T>(T message) {
            Broadcast(message, false);
        }

        public void Broadcast<T>(T message, bool includeInactive) {
            foreach (IChainListener listener in _root.GetComponentsInChildren<IChainListener>(includeInactive))
                listener.Listen(message);
        }

        readonly Transform _root;
    }
}
