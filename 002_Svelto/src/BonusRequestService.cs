/// <summary>
/// Builds a server request from an injected table of per-key count maps, and when the reply is
/// parsed it sets a callback that runs the stored answer's success delegate. Inject must be called
/// before the message is built, because SetupMessage reads the table. The reply's contents are
/// never read.
/// </summary>
internal sealed class BonusRequestService : Services.Web.BaseService, Svelto.ServiceLayer.IServiceRequest<NestedCountTable>, IBonusRequest2, Svelto.ServiceLayer.IAnswerOnComplete, Svelto.ServiceLayer.IServiceRequest
{
	public BonusRequestService() : base(ServiceCodes.AWARD_DEFEND_THE_BASE_BONUS)
	{
	}

	public Svelto.ServiceLayer.IServiceRequest SetAnswer(Svelto.ServiceLayer.IServiceAnswer answer)
	{
		_answer = answer;
		return this;
	}

	public void Inject(NestedCountTable table)
	{
		this.counts = table;
	}

	protected override PlayerIOClient.Message SetupMessage()
	{
		PlayerIOClient.Message message = PlayerIOClient.Message.Create(StringDecoder.GetString(-62466742), new object[0]);
		// Layout: the outer key count, then for each key its string, its inner count and each
		// inner key/value pair. For example, {"a": {1:5}} gives 1, "a", 1, 1, 5.
		message.Add(this.counts.NestedCounts.Keys.Count);
		foreach (System.Collections.Generic.KeyValuePair<string, System.Collections.Generic.Dictionary<uint, uint>> entry in this.counts.NestedCounts)
		{
			message.Add(entry.Key);
			message.Add(entry.Value.Keys.Count);
			foreach (System.Collections.Generic.KeyValuePair<uint, uint> count in entry.Value)
			{
				message.Add(count.Key);
				message.Add(count.Value);
			}
		}
		return message;
	}

	protected override void ParseData(PlayerIOClient.Message obj)
	{
		this._onSuccessCallback = delegate()
		{
			Svelto.ServiceLayer.IServiceAnswer serviceAnswer = this._answer as Svelto.ServiceLayer.IServiceAnswer;
			if (serviceAnswer != null && serviceAnswer.succeed != null)
			{
				serviceAnswer.succeed.Invoke();
			}
		};
	}

	private NestedCountTable counts;
}
