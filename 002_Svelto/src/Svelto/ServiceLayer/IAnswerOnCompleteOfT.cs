/*
 * Typed variant whose answer's success callback receives a SuccessParam value.
 */
namespace Svelto.ServiceLayer {
    public interface IAnswerOnComplete<SuccessParam> {
        IServiceRequest SetAnswer(IServiceAnswer<SuccessParam> answer);
    }
}
