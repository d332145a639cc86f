/// <summary>
/// Loads the list of unlocked cube ids, fetching it from the server and caching it in
/// GameDataCache.uniqueIds for later requests. Execute either sends the web request through the
/// base service or, when the cache is already filled, completes at once. On a server reply,
/// ParseData fills the cache and sets OnParsed as the success callback, which completes the same
/// way. Completion marks the task done, hands the answer a copy of the cached ids and runs the
/// callbacks registered with OnComplete.
/// </summary>
internal sealed class UnlockedCubesRequest : Services.Web.BaseService, Svelto.ServiceLayer.IAnswerOnComplete<System.Collections.Generic.List<uint>>, ICubeUnlockSource, Svelto.ServiceLayer.IServiceRequest, Svelto.Tasks.IAbstractTask, Svelto.Tasks.ITask
{
	private System.Action<bool> mOnCompleteCallbacks;

	private bool mIsDone;

	private float mProgress;

	public UnlockedCubesRequest() : base(ServiceCodes.LOAD_UNLOCKED_CUBES)
	{
		this._serviceBehaviour = new Svelto.ServiceLayer.ServiceBehaviour(ServiceCodes.LOAD_UNLOCKED_CUBES);
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	private void AddCompleteCallback(System.Action<bool> callback)
	{
		this.mOnCompleteCallbacks += callback;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	private void RemoveCompleteCallback(System.Action<bool> callback)
	{
		this.mOnCompleteCallbacks -= callback;
	}

	public Svelto.ServiceLayer.IServiceRequest SetAnswer(Svelto.ServiceLayer.IServiceAnswer<System.Collections.Generic.List<uint>> answer)
	{
		this._answer = answer;
		return this;
	}

	public Svelto.Tasks.IAbstractTask OnComplete(System.Action<bool> action)
	{
		// Returns the request itself so calls can be chained; callbacks accumulate, and each
		// receives true on completion.
		this.mOnCompleteCallbacks += action;
		return this;
	}

	public bool isDone
	{
		get
		{
			return this.mIsDone;
		}
	}

	private void SetIsDone(bool value)
	{
		this.mIsDone = value;
	}

	public float progress
	{
		get
		{
			return this.mProgress;
		}
	}

	private void SetProgress(float value)
	{
		this.mProgress = value;
	}

	public override void Execute()
	{
		if (GameDataCache.uniqueIds == null)
		{
			base.Execute();
		}
		else
		{
			// A filled cache skips the server round trip entirely, and the answer is served from
			// the cached ids.
			this.Complete(this._answer as Svelto.ServiceLayer.IServiceAnswer<System.Collections.Generic.List<uint>>);
		}
	}

	protected override PlayerIOClient.Message SetupMessage()
	{
		PlayerIOClient.Message message = PlayerIOClient.Message.Create(StringDecoder.GetString(-62464699));
		return message;
	}

	private void Complete(Svelto.ServiceLayer.IServiceAnswer<System.Collections.Generic.List<uint>> serviceAnswer)
	{
		this.SetIsDone(true);
		this.SetProgress(1f);
		if (serviceAnswer != null && serviceAnswer.succeed != null)
		{
			// A new list is built from the cache, so the receiver cannot alter the cached ids.
			serviceAnswer.succeed(new System.Collections.Generic.List<uint>(GameDataCache.uniqueIds));
		}
		if (this.mOnCompleteCallbacks != null)
		{
			this.mOnCompleteCallbacks(true);
		}
	}

	protected override void ParseData(PlayerIOClient.Message message)
	{
		// Element 0 holds the count and the ids follow from element 1. Example: a count of 3 reads
		// ids at indices 1, 2 and 3.
		int count = message.GetInt(0u);
		uint firstIdIndex = 1u;
		GameDataCache.uniqueIds = new System.Collections.Generic.List<uint>(count);
		for (int i = 0; i < count; i++)
		{
			GameDataCache.uniqueIds.Add(message.GetUInt((uint)i + firstIdIndex));
		}
		this._onSuccessCallback = this.OnParsed;
	}

	private void OnParsed()
	{
		Svelto.ServiceLayer.IServiceAnswer<System.Collections.Generic.List<uint>> serviceAnswer = this._answer as Svelto.ServiceLayer.IServiceAnswer<System.Collections.Generic.List<uint>>;
		this.Complete(serviceAnswer);
	}
}
