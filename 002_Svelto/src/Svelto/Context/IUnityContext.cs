/*
 * Context notified when the framework initializes or is destroyed, and when MonoBehaviours are
 * added or removed. It declares the same methods as the two framework wait interfaces but does not
 * inherit them.
 */
namespace Svelto.Context {
    using UnityEngine;
    
    
    public interface IUnityContext {
        
        #region Methods
        
        void OnFrameworkInitialized();
        
        void OnFrameworkDestroyed();
        
        void OnMonobehaviourAdded(MonoBehaviour component);
        
        void OnMonobehaviourRemoved(MonoBehaviour component);
        
        #endregion
    }
}
