/*
 * The friends panel of the scene: it binds itself to the FriendManager on Start. It holds the
 * friend entries it last showed, the last feedback message (an error with its text, or info) and
 * the pending invite count with the callback its answer goes to. Its InviteUser button sends a
 * friend invite to the player named in the name input.
 */
using System;
using Svelto.Communication.SignalChain;
using Svelto.IoC;
using UnityEngine;

internal sealed class FriendLayout : MonoBehaviour, IChainListener
{
    internal SavedEntries entries;
    internal FriendErrorCode lastError;
    internal string feedback;
    internal int pendingInvites;
    internal Action<bool> onPendingInvitesAnswered;
    public UIInput nameInput;

    [Inject]
    internal FriendManager Friends { private get; set; }

    void Start()
    {
        Friends.BindLayout(this);
    }

    public void RefreshUI(SavedEntries friendEntries)
    {
        entries = friendEntries;
    }

    public void ShowFeedback(FriendErrorCode error, string text)
    {
        lastError = error;
        feedback = text;
    }

    public void ShowInfoFeedback(string text)
    {
        feedback = text;
    }

    public void ShowPendingInvites(int count, Action<bool> onAnswer)
    {
        pendingInvites = count;
        onPendingInvitesAnswered = onAnswer;
    }

    public void Listen<T>(T message)
    {
        if (message is ButtonType && (ButtonType)(object)message == ButtonType.InviteUser)
            Friends.SendInvite(nameInput.value);
    }
}
