/*
 * The platoon panel of the scene: it registers itself with the PlatoonSession on Start. It shows
 * the panel for a leader or a member, the leader, the members and invited players, the result of
 * the last action and the invite prompt, whose answer goes to the given callback. Its buttons:
 * InviteUser invites the player named in the name input, LeavePlatoon leaves the platoon, and
 * Confirm or Cancel answers the invite prompt.
 */
using System;
using System.Collections.Generic;
using Svelto.Communication.SignalChain;
using Svelto.IoC;
using UnityEngine;

internal sealed class PlatoonLayout : MonoBehaviour, IChainListener
{
    public enum LayoutMode
    {
        Leader,
        Member
    }

    internal LayoutMode mode;
    internal string leader;
    internal string localPlayer;
    internal HashSet<string> members = new HashSet<string>();
    internal HashSet<string> invited = new HashSet<string>();
    internal PlatoonActionResult lastResult;
    internal string inviter;
    internal Action<bool> onInviteAnswered;
    public UIInput nameInput;

    [Inject]
    internal PlatoonSession Platoon { private get; set; }

    void Start()
    {
        Platoon.SetLayout(this);
    }

    public void SetMode(LayoutMode layoutMode)
    {
        mode = layoutMode;
    }

    public void SetLeader(string leaderId)
    {
        leader = leaderId;
    }

    public void UpdateMembers(string localPlayerId, string leaderId, HashSet<string> memberIds, HashSet<string> invitedIds)
    {
        localPlayer = localPlayerId;
        leader = leaderId;
        members = memberIds;
        invited = invitedIds;
    }

    public void ShowResult(PlatoonActionResult result)
    {
        lastResult = result;
    }

    public void ShowInvitePrompt(string inviterName, Action<bool> onAnswer)
    {
        inviter = inviterName;
        onInviteAnswered = onAnswer;
    }

    public void Listen<T>(T message)
    {
        if (!(message is ButtonType))
            return;
        ButtonType button = (ButtonType)(object)message;
        if (button == ButtonType.InviteUser)
            Platoon.TryInvite(nameInput.value);
        else if (button == ButtonType.LeavePlatoon)
            Platoon.LeavePlatoon();
        else if ((button == ButtonType.Confirm || button == ButtonType.Cancel) && onInviteAnswered != null)
        {
            Action<bool> answer = onInviteAnswered;
            onInviteAnswered = null;
            answer(button == ButtonType.Confirm);
        }
    }
}
