/*
 * Collects sound events during a frame, keeping at most one per target player, and posts them
 * through the Fabric EventManager once the frame ends. The same end-of-frame coroutine also
 * advances a single fade. StartFade posts the start events and stores a FadeState. Each frame the
 * loop counts that state down, posts pitch and volume values that ramp with its progress, and
 * posts closing events when it runs out. QueueEvent and StartFade only write the shared fields;
 * all posting of queued events and fade values happens inside LateUpdate.
 */
using System.Collections.Generic;
using Fabric;
using UnityEngine;

/// <summary>
/// Plays queued audio events at the end of the frame and drives a timed fade of audio parameters.
/// </summary>
internal sealed class AudioEventQueue : ControllerBase
{
    /// <summary>
    /// Keyed by the player the effect is on; each entry is the one event chosen for that player in
    /// the current frame.
    /// </summary>
    private Dictionary<int, QueuedEvent>          _sameDestructionFrameEffectHandler = new Dictionary<int, QueuedEvent>();
    private float                                 _pitchIncrease;
    private FadeState                             _filterSummary;
    private bool                                  _filterActive;

    private float                                 _filterDefaultFrequency = 0.8f;
    private float                                 _defaultPitch           = 1.0f;
    private float                                 _distantPitchIncrease   = 0.5f;

    /// <summary>
    /// Each call starts another endless LateUpdate loop on the TaskRunner.
    /// </summary>
    public void OnDependenciesInjected()
    {
        TaskRunner.Instance.Run(LateUpdate());
    }

    private System.Collections.IEnumerator LateUpdate()
    {
        while (true)
        {
            yield return new WaitForEndOfFrame();

            if (_sameDestructionFrameEffectHandler.Count > 0)
            {
                foreach (var key in _sameDestructionFrameEffectHandler)
                {
                    EventManager.Instance.PostEvent(key.Value.eventId, EventAction.PlaySound, null, key.Value.instance);
                }

                // Cleared after posting so each queued event plays once, in the frame it was
                // queued.
                _sameDestructionFrameEffectHandler.Clear();
            }

            if (_filterSummary != null)
            {
                _filterSummary.countDownTime(Time.deltaTime);

                if (_filterSummary.percentageComplete() > 0)
                {
                    // Weight rises from 0 toward 1 as the fade runs; with a 2 s fade, after 0.5 s
                    // left is 1.5, progress 0.75, weight 0.25 and the volume value 0.8 + 0.25 *
                    // 0.5 = 0.925.
                    float weight     = 1.0f - _filterSummary.percentageComplete();
                    float frequency  = _filterDefaultFrequency + weight * _distantPitchIncrease;
                    float pitch      = _defaultPitch           + weight * _pitchIncrease;

                    EventManager.Instance.PostEvent(_filterSummary.switchEventId, EventAction.SetPitch,  pitch,     null);
                    EventManager.Instance.PostEvent(_filterSummary.switchEventId, EventAction.SetVolume, frequency, null);
                }
                else if (_filterSummary.isInitialized)
                {
                    // Reached once left drops to zero or below; clearing isInitialized keeps these
                    // closing events from being posted again on later frames while the spent
                    // FadeState stays in place.
                    EventManager.Instance.PostEvent(_filterSummary.switchEventId,    EventAction.StopSound, null, null);
                    EventManager.Instance.PostEvent(_filterSummary.globalParamEvent, EventAction.PlaySound, null, null);
                    EventManager.Instance.PostEvent(_filterSummary.globalParamEvent, EventAction.SetVolume, 1.0f, null);

                    _filterSummary.isInitialized = false;
                    _filterActive = false;
                }
            }
        }
    }

    public void QueueEvent(int onPlayerId, int sourcePlayerId, string eventId, GameObject instance)
    {
        // A later event for the same target replaces the queued one only when its source id is
        // higher, so for sources 5 and 7 the event from 7 plays; equal ids keep the first.
        if (!_sameDestructionFrameEffectHandler.ContainsKey(onPlayerId))
        {
            _sameDestructionFrameEffectHandler[onPlayerId] = new QueuedEvent(sourcePlayerId, eventId, instance);
        }
        else if (sourcePlayerId > _sameDestructionFrameEffectHandler[onPlayerId].sourcePlayerID)
        {
            _sameDestructionFrameEffectHandler[onPlayerId] = new QueuedEvent(sourcePlayerId, eventId, instance);
        }
    }

    public void PlayEvent(string generic, GameObject instance)
    {
        EventManager.Instance.PostEvent(generic, EventAction.PlaySound, null, instance);
    }

    public void StartFade(int sourcePlayerId, float delay, string switchEvent, string globalParamEvent)
    {
        EventManager.Instance.PostEvent(globalParamEvent, EventAction.StopSound, null, null);

        // A fade that starts while one is active keeps the switch sound playing and only restarts
        // the countdown with the new state.
        if (!_filterActive)
        {
            EventManager.Instance.PostEvent(switchEvent, EventAction.PlaySound, null, null);
            _filterActive = true;
        }

        _filterSummary = new FadeState(switchEvent, globalParamEvent, delay);
    }    

    private sealed class QueuedEvent
    {
        public int     sourcePlayerID;
        public string  eventId;

        public GameObject instance;

        public QueuedEvent(int sourcePlayerID, string eventId, GameObject instance)
        {
            this.sourcePlayerID = sourcePlayerID;
            this.eventId      = eventId;
            this.instance     = instance;
        }
    }

    private sealed class FadeState
    {
        public string  switchEventId, globalParamEvent;

        public bool isInitialized;

        private float  duration, left;

        public FadeState(string switchEventId, string globalParamEvent, float duration)
        {
            this.switchEventId          = switchEventId;
            this.globalParamEvent       = globalParamEvent;
            this.duration               = duration;
            this.left                   = duration;
            this.isInitialized          = true;
        }

        public float percentageComplete()
        {
            return left / duration;
        }

        public void countDownTime(float deltaTime)
        {
            left -= deltaTime;
        }
    }
}
