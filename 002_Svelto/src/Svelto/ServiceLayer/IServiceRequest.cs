/*
 * Service call started by Execute, which returns no result directly.
 */
namespace Svelto.ServiceLayer {
    
    
    public interface IServiceRequest {
        
        #region Methods
        
        void Execute();
        
        #endregion
    }
}
