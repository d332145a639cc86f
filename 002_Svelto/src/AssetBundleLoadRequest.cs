/*
 * Loads an asset bundle from a file path, acting as both a service request and a task. Inject sets
 * the path, and SetAnswer and OnComplete register callbacks. Execute loads the bundle
 * synchronously, so isDone and progress go from false and 0 straight to true and 1 before Execute
 * returns.
 */
using System;
using UnityEngine;
using Svelto.ServiceLayer;
using Svelto.Tasks;

sealed class AssetBundleLoadRequest : IAnswerOnComplete<AssetBundle>, IServiceRequest<string>, IRequestAnswer, IServiceRequest, IAbstractTask, ITask
{
    public AssetBundleLoadRequest()
    {
        setDone(false);
        _path = null;
    }

    public bool isDone
    {
        get { return _isDone; }
    }

    void setDone(bool done)
    {
        _isDone = done;
    }

    public float progress
    {
        get { return _progress; }
    }

    void setProgress(float value)
    {
        _progress = value;
    }

    public IAbstractTask OnComplete(Action<bool> action)
    {
        // Callbacks are combined, so each call adds another rather than replacing the last.
        _onComplete += action;

        return this;
    }

    public void Inject(string path)
    {
        _path = path;
    }

    public IServiceRequest SetAnswer(IServiceAnswer<AssetBundle> answer)
    {
        _answer = answer;

        return this;
    }

    public void Execute()
    {
        setDone(false);
        setProgress(0f);

        loadBundle();
    }

    void loadBundle()
    {
        string path = _path;
        AssetBundle bundle = AssetBundle.CreateFromFile(path);

        onBundleLoaded(bundle, path);
    }

    void onBundleLoaded(AssetBundle bundle, string path)
    {
        setDone(true);
        setProgress(1f);

        // A missing bundle is reported to the answer's failed callback and to OnComplete with
        // false, and is then also thrown. A caller of Execute must therefore expect the exception
        // even after its callbacks have run.
        if (bundle == null)
        {
            Debug.LogError(StringDecoder.GetString(-62466366) + path);

            if (_answer != null && _answer.failed != null)
            {
                ServiceBehaviour behaviour = new ServiceBehaviour(ServiceCodes.LOADING_BUNDLE);
                behaviour.exceptionThrown = new UriFormatException(StringDecoder.GetString(-62466366) + path);

                _answer.failed(behaviour);
            }

            if (_onComplete != null)
                _onComplete(false);

            throw new UriFormatException(StringDecoder.GetString(-62466366) + path);
        }

        if (_answer != null && _answer.succeed != null)
            _answer.succeed(bundle);

        if (_onComplete != null)
            _onComplete(true);
    }

    string                          _path;
    IServiceAnswer<AssetBundle>     _answer;
    Action<bool>                    _onComplete;
    bool                            _isDone;
    float                           _progress;
}
