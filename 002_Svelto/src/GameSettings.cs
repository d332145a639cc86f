/*
 * Game settings and the world the game is in: the garage (in menus), a single-player world or a
 * multiplayer one; the state is static, so the root of the next world reads what the switch set.
 * A switch runs the tasks added to OnWorldIsSwitching side by side (saves, reports), lasts at
 * least DefaultWorldSwitchLength seconds, then enters the new world and raises
 * OnWorldJustSwitched, true for the garage. Building the next world's root is the host's part.
 */
using System;
using System.Collections;
using Svelto.Tasks;
using UnityEngine;

internal sealed class GameSettings : IDispatchWorldSwitching
{
    static bool _inMenus = true;
    static bool _multiplayer;
    static bool _bugReportOpen;

    ParallelTaskCollection _onWorldIsSwitching = new ParallelTaskCollection();
    float _worldSwitchLength;

    public event Action<bool> OnWorldJustSwitched = delegate { };

    public ParallelTaskCollection OnWorldIsSwitching
    {
        get { return _onWorldIsSwitching; }
    }

    public float DefaultWorldSwitchLength
    {
        set { _worldSwitchLength = value; }
    }

    public static bool inMenus
    {
        get { return _inMenus; }
    }

    public static bool IsMultiplayer()
    {
        return _multiplayer;
    }

    public static bool IsSinglePlayer()
    {
        return !_multiplayer;
    }

    public static bool NetworkPlayableWorldLoaded()
    {
        return _multiplayer && !_inMenus;
    }

    public static bool IsServerBehaviour()
    {
        return Network.isServer;
    }

    /// <summary>
    /// A player outside a platoon leads his own party; a single-player world has no party (its
    /// battle starts at once, with no lobby countdown).
    /// </summary>
    public static bool IsPartyLeader()
    {
        string leader = PlatoonSession.GetLeaderName();
        return _multiplayer && (string.IsNullOrEmpty(leader) || PlatoonSession.IsLocalPlayer(leader));
    }

    public static bool ShouldBugReportOpen()
    {
        return _bugReportOpen;
    }

    /// <summary>
    /// Enters the garage a frame after the framework starts.
    /// </summary>
    public void DelayedConnectToInitialWorld()
    {
        TaskRunner.Instance.Run(ConnectToInitialWorld());
    }

    /// <summary>
    /// Switches to the multiplayer world of a battle; the battle's machine and maintenance flag
    /// are the ones the lobby chose.
    /// </summary>
    public IEnumerator ApplySetting(string lastSelected, bool inMaintenance)
    {
        return SwitchWorld(false, true);
    }

    /// <summary>
    /// Switches back to the garage.
    /// </summary>
    public IEnumerator ApplySettings()
    {
        return SwitchWorld(true, false);
    }

    public IEnumerator SwitchToPracticeWorld()
    {
        return SwitchWorld(false, false);
    }

    IEnumerator ConnectToInitialWorld()
    {
        yield return null;
        EnterWorld(true, false);
    }

    IEnumerator SwitchWorld(bool toMenus, bool multiplayer)
    {
        float start = Time.time;
        yield return _onWorldIsSwitching;
        while (Time.time - start < _worldSwitchLength)
            yield return null;
        EnterWorld(toMenus, multiplayer);
    }

    void EnterWorld(bool toMenus, bool multiplayer)
    {
        _inMenus = toMenus;
        _multiplayer = multiplayer;
        OnWorldJustSwitched(toMenus);
    }
}
