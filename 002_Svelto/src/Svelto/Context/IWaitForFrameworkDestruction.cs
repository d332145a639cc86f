/*
 * Callback for objects that need notice when the framework is destroyed.
 */
namespace Svelto.Context {
    
    
    public interface IWaitForFrameworkDestruction {
        
        #region Methods
        
        void OnFrameworkDestroyed();
        
        #endregion
    }
}
