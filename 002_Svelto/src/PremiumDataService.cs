/*
 * Answers a request for remaining premium time, either from the server or from a cached value.
 * While no timeout is known, the request sends a get_premium message, and ParseData caches the
 * returned duration with the time it arrived. Later requests subtract the time since then from the
 * cached duration and complete at once, marking the task done at full progress.
 */
using System;
using PlayerIOClient;
using Services.Web;
using Svelto.ServiceLayer;
using Svelto.Tasks;

internal sealed class PremiumDataService : BaseService, IAnswerOnComplete<TimeSpan>, PremiumTimeRequest, IServiceRequest, IAbstractTask, ITask {
    private Action<bool> onComplete;
	private bool mEnsureOnce;
	private float mprogress;
    public PremiumDataService () : base (ServiceCodes.LOAD_PREMIUM_DATA)
	{
	}

	public bool isDone {
		get {
			return this.mEnsureOnce;
		}
	}

	private void SetDone (bool done)
	{
		this.mEnsureOnce = done;
	}

	public float progress {
		get {
			return this.mprogress;
		}
	}

	private void SetProgress (float value)
	{
		this.mprogress = value;
	}

	public IServiceRequest SetAnswer (IServiceAnswer<TimeSpan> ans)
	{
		this._answer = ans;
		return this;
	}

	public IAbstractTask OnComplete (Action<bool> completeCallback)
	{
		this.onComplete = (Action<bool>)Delegate.Combine (this.onComplete, completeCallback);
		return this;
	}

	protected override Message SetupMessage ()
	{
        Message message_14_get_premium = Message.Create ("get_premium", new object[0]);

        return message_14_get_premium;
	}

	public override void Execute ()
	{
		if (GameDataCache.serverTime == null) {
			GameDataCache.serverTime = new SearchLimits ();
		}
		// While Timeout is TimeSpan.MaxValue the server is asked. Otherwise the answer is the
		// cached duration minus the time since it was fetched, floored at zero: with 2 hours
		// cached 30 minutes ago it reports 1 hour 30 minutes, and after 3 hours it reports zero.
		if (GameDataCache.serverTime.Timeout == TimeSpan.MaxValue) {
			base.Execute ();
		} else {
			IServiceAnswer<TimeSpan> serviceAnswer = this._answer as IServiceAnswer<TimeSpan>;
			if (serviceAnswer != null && serviceAnswer.succeed != null) {
				TimeSpan elapsed = DateTime.Now - GameDataCache.serverTime.Deadline;
				if (elapsed > GameDataCache.serverTime.Timeout) {
					serviceAnswer.succeed (default(TimeSpan));
				}
				else {
					serviceAnswer.succeed (GameDataCache.serverTime.Timeout - elapsed);
				}
			}
			this.SetDone (true);
			this.SetProgress (1f);
			if (this.onComplete != null) {
				this.onComplete (true);
			}
		}
	}

	protected override void ParseData (Message m)
	{
        TimeSpan remaining;

        // The four ints are read as days, hours, minutes and seconds, the order this TimeSpan
        // constructor takes; Deadline stores the current time as the moment the value was
        // received.
        remaining = new TimeSpan (m.GetInt (0u), m.GetInt (1u), m.GetInt (2u), m.GetInt (3u));
        GameDataCache.serverTime.Timeout = remaining;
        GameDataCache.serverTime.Deadline = DateTime.Now;
        // Success reporting is deferred to this callback, which marks the task done, passes the
        // parsed time to the answer and then signals completion.
        this._onSuccessCallback = delegate
        {

            IServiceAnswer<TimeSpan> serviceAnswer = this._answer as IServiceAnswer<TimeSpan>;
            this.SetDone(true);
            this.SetProgress(1f);
            if (serviceAnswer != null && serviceAnswer.succeed != null)
            {
                serviceAnswer.succeed(remaining);
            }
            if (this.onComplete != null)
            {
                this.onComplete(true);
            }
        };
	}
}
