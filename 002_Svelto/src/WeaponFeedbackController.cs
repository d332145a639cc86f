/*
 * Plays weapon sound feedback by registering callbacks for every id from
 * MachineCatalog.GetUniqueIds. Any id equal to the catalog's current index gets one set of
 * handlers, and every other id gets a second set, each posting Fabric sound events. Pause handlers
 * raise a shared _activeCount and stop handlers lower it, and that count drives a looping sound.
 * The ready handlers of each set are rate-limited by their own two-second cooldown coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using Svelto.IoC;
using UnityEngine;

internal sealed class WeaponFeedbackController : ControllerBase
{
    /// <summary>
    /// Pauses minus stops across all ids. UpdateLoopSound starts the loop when this rises above 0
    /// and stops it at 0 or below.
    /// </summary>
    private int _activeCount;
    /// <summary>
    /// Tracks whether the loop is playing, so Play and Stop are posted once per transition rather
    /// than on every count change.
    /// </summary>
    private bool _isLooping;
    private float _firstCooldown;
    private float _secondCooldown;

    [Inject]
    public ChunkRepository TeamRegistry { private get; set; }

    [Inject]
    public KeyedEventHub WeaponCallbacks { private get; set; }

    public void OnDependenciesInjected()
    {
        RegisterCallbacks();
    }

    private void RegisterCallbacks()
    {
        int currentIndex = MachineCatalog.GetCurrentIndex();
        HashSet<int> ids = MachineCatalog.GetUniqueIds();

        foreach (int id in ids)
        {
            if (id == currentIndex)
            {
                WeaponCallbacks.AddPauseHandler(id, () =>
                {
                    _activeCount++;
                    UpdateLoopSound();
                    Fabric.EventManager.Instance.PostEvent(StringDecoder.GetString(-62469572), Fabric.EventAction.PlaySound);
                });
                WeaponCallbacks.AddStopHandler(id, OnLocalStop);
                WeaponCallbacks.AddResetHandler(id, () =>
                {
                    Fabric.EventManager.Instance.PostEvent(StringDecoder.GetString(-62469572), Fabric.EventAction.PlaySound);
                });
                WeaponCallbacks.AddStartHandler(id, OnLocalStart);
                WeaponCallbacks.AddReadyHandler(id, () =>
                {
                    // The sound plays only when no cooldown is running; the coroutine then sets
                    // the cooldown to 2 seconds.
                    if (_firstCooldown <= 0f)
                    {
                        TaskRunner.Instance.Run(FirstCooldownRoutine());
                        Fabric.EventManager.Instance.PostEvent(StringDecoder.GetString(-62469197), Fabric.EventAction.PlaySound);
                    }
                });
            }
            else
            {
                WeaponCallbacks.AddPauseHandler(id, OnRemotePause);
                WeaponCallbacks.AddStopHandler(id, () =>
                {
                    _activeCount--;
                    UpdateLoopSound();
                    Fabric.EventManager.Instance.PostEvent(StringDecoder.GetString(-62469509), Fabric.EventAction.PlaySound);
                });
                WeaponCallbacks.AddResetHandler(id, () =>
                {
                    Fabric.EventManager.Instance.PostEvent(StringDecoder.GetString(-62469437), Fabric.EventAction.PlaySound);
                });
                WeaponCallbacks.AddStartHandler(id, () =>
                {
                    Fabric.EventManager.Instance.PostEvent(StringDecoder.GetString(-62469817), Fabric.EventAction.PlaySound);
                });
                WeaponCallbacks.AddReadyHandler(id, () =>
                {
                    if (_secondCooldown <= 0f)
                    {
                        TaskRunner.Instance.Run(SecondCooldownRoutine());
                        Fabric.EventManager.Instance.PostEvent(StringDecoder.GetString(-62469509), Fabric.EventAction.PlaySound);
                    }
                });
            }
        }
    }

    private IEnumerator FirstCooldownRoutine()
    {
        // Counts down by frame time, one step per frame. While the value stays above 0, the
        // matching ready handler is silent, so it fires at most about once every two seconds.
        _firstCooldown = 2f;

        while ((_firstCooldown -= Time.deltaTime) > 0f)
        {
            yield return null;
        }
    }

    private IEnumerator SecondCooldownRoutine()
    {
        _secondCooldown = 2f;

        while ((_secondCooldown -= Time.deltaTime) > 0f)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Mirrors the local pause handler: it counts up and updates the loop, but posts a different
    /// sound event.
    /// </summary>
    private void OnRemotePause()
    {
        _activeCount++;
        UpdateLoopSound();
        Fabric.EventManager.Instance.PostEvent(StringDecoder.GetString(-62469437), Fabric.EventAction.PlaySound);
    }

    private void OnLocalStop()
    {
        _activeCount--;
        UpdateLoopSound();
        Fabric.EventManager.Instance.PostEvent(StringDecoder.GetString(-62469197), Fabric.EventAction.PlaySound);
    }

    private void OnLocalStart()
    {
        Fabric.EventManager.Instance.PostEvent(StringDecoder.GetString(-62469501), Fabric.EventAction.PlaySound);
    }

    private void UpdateLoopSound()
    {
        if (_activeCount > 0)
        {
            if (!_isLooping)
            {
                Fabric.EventManager.Instance.PostEvent(StringDecoder.GetString(-62469884), Fabric.EventAction.PlaySound);
                _isLooping = true;
            }
        }
        else if (_isLooping)
        {
            Fabric.EventManager.Instance.PostEvent(StringDecoder.GetString(-62469884), Fabric.EventAction.StopSound);
            _isLooping = false;
        }
    }
}
