/*
 * Plays capture sounds when the machine-attached event reports that a different hero now holds the
 * machine. After injection it subscribes once to CaptureService. A change away from the local
 * player plays one sound. A change to the local player plays one of two sounds, depending on how
 * many players TeamRegistry lists. Events with equal old and new ids, or that involve no local
 * player, play nothing.
 */
using System;
using Fabric;
using Svelto.IoC;

internal sealed class CaptureAudioHandler : ControllerBase
{
    private MachineEventDispatcher _captureService;

    private ChunkRepository _teamRegistry;

    [Inject]
    public MachineEventDispatcher CaptureService
    {
        private get
        {
            return this._captureService;
        }
        set
        {
            this._captureService = value;
        }
    }

    [Inject]
    public ChunkRepository TeamRegistry
    {
        private get
        {
            return this._teamRegistry;
        }
        set
        {
            this._teamRegistry = value;
        }
    }

    /// <summary>
    /// Both properties must be injected first. If CaptureService is null, nothing is subscribed.
    /// TeamRegistry is read later, each time the event fires.
    /// </summary>
    public void OnDependenciesInjected()
    {
        if (this.CaptureService != null)
        {
            this.CaptureService.AddMachineAttachedListener(delegate(int oldHeroId, int newHeroId)
            {
                if (oldHeroId != newHeroId)
                {
                    if (this.TeamRegistry.IsLocalPlayer(oldHeroId))
                    {
                        EventManager.Instance.PostEvent(StringDecoder.GetString(-62520940), EventAction.PlaySound);
                    }
                    else if (this.TeamRegistry.IsLocalPlayer(newHeroId))
                    {
                        if (this.IsAlone())
                        {
                            EventManager.Instance.PostEvent(StringDecoder.GetString(-62520915), EventAction.PlaySound);
                        }
                        else
                        {
                            EventManager.Instance.PostEvent(StringDecoder.GetString(-62521275), EventAction.PlaySound);
                        }
                    }
                }
            });
        }
    }

    private bool IsAlone()
    {
        // Two or fewer listed player ids count as alone: with 2 ids this returns true, with 3 it
        // returns false.
        return this.TeamRegistry.GetPlayerIDs().Count <= 2;
    }
}
