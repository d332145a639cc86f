/*
 * On the server, listens for machine-attached events. When the old id belongs to the local player,
 * it waits about three seconds of frame time and then checks the world. If any player id has a
 * machine, subscribers added through Subscribe receive the new id; otherwise a DismissErrorCommand
 * runs. The listener is added after injection and removed on framework destruction, both behind
 * the same server check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Svelto.Context;
using Svelto.IoC;
using UnityEngine;

internal sealed class RetryScheduler : ControllerBase, IWaitForFrameworkDestruction
{
    event Action<int> onWorldReady;

    [Inject]
    internal MachineEventDispatcher WorldRegistry { private get; set; }

    [Inject]
    internal ChunkRepository WorldState { private get; set; }

    [Inject]
    internal CommandFactory CommandFactory { private get; set; }

    public RetryScheduler () : base () {
    }

    public void OnDependenciesInjected () {
        if (GameSettings.IsServerBehaviour ()) {
            WorldRegistry.AddMachineAttachedListener (DelegateUpdate);
        }
    }

    public void OnFrameworkDestroyed () {
        if (GameSettings.IsServerBehaviour ()) {
            WorldRegistry.RemoveMachineAttachedListener (DelegateUpdate);
        }
    }

    public void Subscribe (Action<int> listener) {
        onWorldReady += listener;
    }

    public void Unsubscribe (Action<int> listener) {
        onWorldReady -= listener;
    }

    private void DelegateUpdate (int oldLevel, int newLevel) {
        if (WorldState.IsLocalPlayer (oldLevel)) {
            TaskRunner.Instance.Run (DelayedCheck (3f, newLevel));
        }
    }

    private IEnumerator DelayedCheck (float timeLeft, int id) {
        // Counts down by each frame's deltaTime, so at 60 frames per second the check runs after
        // roughly 180 frames.
        while ((timeLeft -= Time.deltaTime) > 0f) {
            yield return null;
        }

        if (HasLoadedChunk ()) {
            NotifyListeners (id);
        } else {
            DismissError ();
        }
    }

    private bool HasLoadedChunk () {
        List<int> ids = WorldState.GetPlayerIDs ();
        for (int i = 0; i < ids.Count; i++) {
            if (WorldState.HasMachine (ids [i])) {
                return true;
            }
        }
        return false;
    }

    private void NotifyListeners (int id) {
        if (onWorldReady != null) {
            onWorldReady (id);
        }
    }

    private void DismissError () {
        DismissErrorCommand command = CommandFactory.Create<DismissErrorCommand> ();
        command.Execute ();
    }
}
