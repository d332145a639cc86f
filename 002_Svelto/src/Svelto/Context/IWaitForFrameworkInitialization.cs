/*
 * Callback for objects that need notice once the framework is initialized.
 */
namespace Svelto.Context {
    
    
    public interface IWaitForFrameworkInitialization {
        
        #region Methods
        
        void OnFrameworkInitialized();
        
        #endregion
    }
}
