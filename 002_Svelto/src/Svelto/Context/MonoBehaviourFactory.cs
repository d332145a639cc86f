/*
 * Builds a MonoBehaviour through the given constructor delegate (an AddComponent call) and hands it
 * to the context, which injects it as it does the scene's behaviours.
 */
namespace Svelto.Context {
    using System;
    using UnityEngine;

    public class MonoBehaviourFactory : IMonoBehaviourFactory {
        public MonoBehaviourFactory(IUnityContext context) {
            _context = context;
        }

        public M Build<M>(Func<M> constructor) where M : MonoBehaviour {
            M behaviour = constructor();
            _context.OnMonobehaviourAdded(behaviour);
            return behaviour;
        }

        readonly IUnityContext _context;
    }
}
