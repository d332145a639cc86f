using System;
using Framework.Tick;
using UnityEngine;

sealed class LobbyCountdown : ITickable
{
    LobbyGameStartView _startView;

    // timer + timestamp for the update interval from unity message
    float _timer;
    float _timestamp;
    bool _isCounting;

    public Action OnCountdownFinished = () => { };

    bool _isLocked;

    public LobbyCountdown()
    {
        ToggleLobbyLock(!GameSettings.IsPartyLeader());
    }

    void ToggleLobbyLock(bool _lock)
    {
        _isLocked = _lock;
    }
    
    public bool IsLocked()
    {
        return _isLocked;
    }

    public void SetView(LobbyGameStartView _view)
    {
        _startView = _view;
        _view.gameObject.SetActive(GameSettings.IsPartyLeader());
    }

    // used to decrease the timer for when to start the game
    public void Tick(float _deltaTime)
    {
        // if we have initiated the game start timer then decrease it
        if (_startView != null && _isCounting && !IsLocked())
        {
            float realtimeDiff = Time.realtimeSinceStartup - _timestamp;
            _timer -= realtimeDiff;
            // make sure time is not less than 0
            _timer = Mathf.Max(_timer, 0.0f);
            
            _startView.SetTimer(_timer);
            _timestamp = Time.realtimeSinceStartup;
        }
    }

    public void StopCountdown()
    {
        if (_startView != null)
            _startView.Close();
        ToggleLobbyLock(true);
        OnCountdownFinished();
        OnCountdownFinished = () => { };
    }
    
    public void StartCountdown(float _seconds)
    {
        _timer = _seconds;
        _isCounting = true;
        _timestamp = Time.realtimeSinceStartup;
    }
}
