/*
 * Attaches a success and failure answer to a request and returns an IServiceRequest to execute.
 */
namespace Svelto.ServiceLayer {
    
    
    public interface IAnswerOnComplete {
        IServiceRequest SetAnswer(IServiceAnswer answer);
    }
}
