/// <summary>
/// Answers a profile request from local data. Execute puts GameDataCache.statIds[0] and [1] into a
/// new ProfileData2 as the rp and gc balances and hands it to the answer set by SetAnswer.
/// </summary>
internal sealed class FetchStatusRequest : Svelto.ServiceLayer.IServiceRequest<bool>, Svelto.ServiceLayer.IAnswerOnComplete<ProfileData2>, IExecutable, Svelto.ServiceLayer.IServiceRequest {
    private Svelto.ServiceLayer.IServiceAnswer<ProfileData2> answer;
    public void Inject(bool dependency) {
    }
    public Svelto.ServiceLayer.IServiceRequest SetAnswer(Svelto.ServiceLayer.IServiceAnswer<ProfileData2> serviceAnswer) {
        answer = serviceAnswer;
        return this;
    }
    public void Execute() {
        ProfileData2 data = new ProfileData2();
        data.rpBalance = GameDataCache.statIds[0];
        data.gcBalance = GameDataCache.statIds[1];
        // With no answer, or no success handler, the built data is dropped.
        if (answer != null && answer.succeed != null) {
            answer.succeed.Invoke(data);
        }
    }
}
