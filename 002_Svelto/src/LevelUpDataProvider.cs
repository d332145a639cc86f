/*
 * Requests level-up data once, when dependencies are injected, and hands it to callers. A caller
 * arriving after the load gets it at once. One arriving earlier is queued on OnLoaded and called
 * when the response arrives. On failure the standard error window is shown and queued callers are
 * not called.
 */
using System;
using System.Collections.Generic;
using Svelto.IoC;
using Svelto.ServiceLayer;

sealed class LevelUpDataProvider : ControllerBase, IPlayerLevelData
{
    public void OnLevelDataLoaded(Action<List<LevelUpData>> OnLoadedCallback)
    {
        if (_levelUpData != null)
        {
            OnLoadedCallback(_levelUpData);
        }
        else
        {
            OnLoaded += OnLoadedCallback;
        }
    }

    public void OnDependenciesInjected()
    {
        _levelUpData = null;

        var request = RequestFactory.Create<ILevelDataRequest>();
        request.SetAnswer(new ServiceAnswer<List<LevelUpData>>(_OnGetLevelDataResponse, _OnGetLevelDataServiceFailure));
        request.Execute();
    }

    void _OnGetLevelDataResponse(List<LevelUpData> levelUpDatas)
    {
        _levelUpData = levelUpDatas;

        OnLoaded(_levelUpData);
    }

    void _OnGetLevelDataServiceFailure(Svelto.ServiceLayer.ServiceBehaviour errorInfo)
    {
        ErrorWindow.ShowStandardErrorWindow(errorInfo);
    }

    [Inject]
    public IServiceRequestFactory RequestFactory { private get; set; }

    List<LevelUpData> _levelUpData;

    /// <summary>
    /// Starting with an empty delegate lets the response handler raise it even when no caller is
    /// queued.
    /// </summary>
    event Action<List<LevelUpData>> OnLoaded = delegate { };
}
