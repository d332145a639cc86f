/*
 * Creates service requests by interface type. The second overload takes a Dependency value for
 * requests of type IServiceRequest<Dependency>, which accept one through Inject.
 */
namespace Svelto.ServiceLayer {
    
    
    public interface IServiceRequestFactory {
        RequestInterface Create<RequestInterface>() where RequestInterface : class, IServiceRequest;
        
        RequestInterface Create<RequestInterface, Dependency>(Dependency param) where RequestInterface : class, IServiceRequest<Dependency>;
    }
}
