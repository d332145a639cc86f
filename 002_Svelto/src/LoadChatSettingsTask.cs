/*
 * Loads the chat filter settings with two BigDB requests: a range of up to 1000 objects, and one
 * object whose key is a fixed string plus the user id. It waits for both replies, then parses them
 * into a new ConnectionOptions stored in GameDataCache.configCache. When that cache is already
 * set, Execute skips loading and reports success at once. Success first fires the OnComplete
 * handlers with true, then passes the cached options to the answer's succeed callback. Load and
 * parse failures are handed to ServiceBehaviour.Failed on the main thread, with LoadFilterSettings
 * registered as the retry.
 */
using PlayerIOClient;
using Svelto.ServiceLayer;
using Svelto.Tasks;
using System;
using UnityEngine;

internal sealed class LoadChatSettingsTask : IAnswerOnComplete<ConnectionOptions>, ILoadChatSettingsRequest, IServiceRequest, IAbstractTask, ITask {

	bool _rangeLoaded;
	DatabaseObject[] _loadedRange;

	bool _signatureDone;
	DatabaseObject _loadedSignature;

	IServiceAnswer<ConnectionOptions> _answer;
	ServiceBehaviour _sBehaviour = new ServiceBehaviour (ServiceCodes.LOAD_CHAT_SETTINGS);
	event Action<bool> _onComplete;

	public IServiceRequest SetAnswer(IServiceAnswer<ConnectionOptions> answer)
	{
		_answer = answer;

		return this;
	}

	bool _isDone;
	public bool isDone
	{
		get { return _isDone; }
		private set { _isDone = value; }
	}

	float _progress;
	public float progress
	{
		get { return _progress; }
		private set { _progress = value;  }
	}

	public IAbstractTask OnComplete(Action<bool> OnComplete)
	{
		_onComplete += OnComplete;
		return this;
	}

	public void Execute() {
		if (GameDataCache.configCache == null) {
			LoadFilterSettings ();
		} else {
			OnSucceed ();
		}
	}

	void LoadFilterSettings()
	{
		// Registering this method as the retry means a retried attempt re-issues both requests,
		// not only the one that failed.
		_sBehaviour.Retry = LoadFilterSettings;

		ConnectionManager.GetInstance().RunWithClient ((Client client) => {
			// Both flags are cleared before the requests go out, so a retry waits for two fresh
			// replies before parsing.
			_rangeLoaded = false;
			_signatureDone = false;
			client.BigDB.LoadRange(StringDecoder.GetString(-62465133), StringDecoder.GetString(-62465089), null, null, null,1000, LoadWords, OnRangeLoadError);
			client.BigDB.Load(StringDecoder.GetString(-62465103), StringDecoder.GetString(-62489476) + ConnectionManager.GetInstance().GetUserId(), LoadSignature, OnSignatureLoadError);
		});
	}

	void CheckLoadingComplete()
	{
		// Called from both success callbacks, so parsing starts only when the second reply
		// arrives, in whichever order they come.
		if (_rangeLoaded && _signatureDone) {
			ServiceTryCatch.TryCatch (this, ParseFilterSettings, OnSucceed, OnParseFailed);
		}
	}

	void OnSucceed()
	{
		isDone = true;
		progress = 1.0f;

		if (_onComplete != null) _onComplete (true);
		if (_answer != null && _answer.succeed != null) _answer.succeed (GameDataCache.configCache);
	}

	void OnSignatureLoadError(PlayerIOError err)
	{
		_sBehaviour.reasonID = FailureReasons.SERVER_WAS_UNABLE_TO_REPLY;
		OntLoadError (err, true);
	}

	void OnRangeLoadError(PlayerIOError err)
	{
		_sBehaviour.reasonID = FailureReasons.SERVER_WAS_UNABLE_TO_REPLY;
		OntLoadError (err, true);
	}

	void OnTryCatchFail(Exception ex)
	{
		OntLoadError (ex, false);
	}

	void OntLoadError(Exception ex, bool autoRetry)
	{
		Exception exF = ex; 
		bool autoRetryF = autoRetry;
		// Logging and the Failed call are queued on MainThreadCaller rather than run inside the
		// error callback.
		MainThreadCaller.Instance.PushAction(() => {
			Debug.LogError(StringDecoder.GetString(-62465035) + exF.Message);
			Debug.LogError(StringDecoder.GetString(-62495547) + exF.StackTrace);
			_sBehaviour.Failed(exF, _answer, autoRetryF);
		});
	}

	void ParseFilterSettings()
	{
		GameDataCache.configCache = new ConnectionOptions ();
		foreach (DatabaseObject obj in _loadedRange) {
			// Each range object becomes one headers entry under its Key, and a repeated key keeps
			// the last value.
			GameDataCache.configCache.headers [obj.Key] = obj.GetString(StringDecoder.GetString(-62465444));
		}

		// Without the signature object, the new options keep their defaults.
		if (_loadedSignature != null) {
			if (_loadedSignature.Contains(StringDecoder.GetString(-62500922))) {
				string version = _loadedSignature.GetString(StringDecoder.GetString(-62500922));
				// requestKey takes the stored value only if headers has that key; otherwise it
				// falls back to a fixed key.
				if (GameDataCache.configCache.headers.ContainsKey (version)) {
					GameDataCache.configCache.requestKey = version;
				} else {
					GameDataCache.configCache.requestKey = StringDecoder.GetString(-62494771);
				}
			}
			if (_loadedSignature.Contains(StringDecoder.GetString(-62465455))) {
				GameDataCache.configCache.retryEnabled = _loadedSignature.GetBool(StringDecoder.GetString(-62465455));
			}
			// A missing field here reads as true.
			GameDataCache.configCache.cacheEnabled = _loadedSignature.GetBool(StringDecoder.GetString(-62465465), true);
		}
	}

	void LoadWords(DatabaseObject[] objs)
	{
		_loadedRange = objs;
		_rangeLoaded = true;
		CheckLoadingComplete ();
	}

	void LoadSignature(DatabaseObject obj)
	{
		_loadedSignature = obj;
		_signatureDone = true;
		CheckLoadingComplete ();
	}

	void OnParseFailed(Exception ex)
	{
		// Parse failures are marked DATA_CORRUPTED and, unlike load errors, are reported with
		// autoRetry false.
		_sBehaviour.reasonID = FailureReasons.DATA_CORRUPTED;
		GameDataCache.configCache = null;
		OnTryCatchFail (ex);
	}
}
