/*
 * Builds a MonoBehaviour of type M from a supplied constructor delegate.
 */
namespace Svelto.Context {
    using System;
    using UnityEngine;

    
    public interface IMonoBehaviourFactory {
        
        M Build<M>(Func<M> constructor) where M : MonoBehaviour;
    }
}
