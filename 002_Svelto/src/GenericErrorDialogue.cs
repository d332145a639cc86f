/*
 * An error dialogue of the scene: Open shows the texts of the error data it is given until Close
 * hides it. Its OK button (a UIGenericButtonBroadcaster sending Confirm) runs the data's OK action,
 * which its opener gave: it closes the dialogue (the maintenance notice's quits the game).
 */
using System;
using Svelto.Communication.SignalChain;
using UnityEngine;

public sealed class GenericErrorDialogue : MonoBehaviour, IChainListener
{
    internal GenericErrorData shownData;

    public bool isOpen
    {
        get { return gameObject.activeSelf; }
    }

    internal void Open(GenericErrorData data)
    {
        shownData = data;
        gameObject.SetActive(true);
    }

    public void Listen<T>(T message)
    {
        if (message is ButtonType && (ButtonType)Convert.ToInt32(message) == ButtonType.Confirm)
            shownData.onOkClicked();
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
