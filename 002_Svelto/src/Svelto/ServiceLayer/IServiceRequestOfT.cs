/*
 * Service request that also accepts a Dependency value through Inject.
 */
namespace Svelto.ServiceLayer {
    
    
    public interface IServiceRequest<Dependency> : IServiceRequest {
        
        #region Methods
        
        void Inject(Dependency dependency);
        
        #endregion
    }
}
