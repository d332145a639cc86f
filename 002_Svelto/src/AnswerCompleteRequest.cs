/// <summary>
/// Service request that carries no data of its own: SetAnswer stores the answer and returns this
/// for chaining, Inject ignores its argument, and Execute fires the answer's succeed callback when
/// both are set.
/// </summary>
internal sealed class AnswerCompleteRequest : Svelto.ServiceLayer.IServiceRequest<NestedCountTable>, IAwardRequest, Svelto.ServiceLayer.IAnswerOnComplete, Svelto.ServiceLayer.IServiceRequest {
    private Svelto.ServiceLayer.IServiceAnswer answer;
    public AnswerCompleteRequest() {
    }
    public Svelto.ServiceLayer.IServiceRequest SetAnswer(Svelto.ServiceLayer.IServiceAnswer serviceAnswer) {
        answer = serviceAnswer;
        return this;
    }
    public void Inject(NestedCountTable dependency) {
    }
    public void Execute() {
        if (answer != null && answer.succeed != null) {
            answer.succeed();
        }
    }
}
