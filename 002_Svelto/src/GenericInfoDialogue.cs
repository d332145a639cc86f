/*
 * The info dialog of the scene: it registers itself with the InfoDialogController on Start and
 * shows the texts of the error data it is opened with until it is closed. Its OK button (a
 * UIGenericButtonBroadcaster sending Confirm) runs the data's OK action and hides the dialog's
 * screen.
 */
using System;
using Svelto.Communication.SignalChain;
using Svelto.IoC;
using UnityEngine;

internal sealed class GenericInfoDialogue : MonoBehaviour, IChainListener
{
    internal GenericErrorData shownData;

    [Inject]
    internal InfoDialogController Controller { private get; set; }
    [Inject]
    internal GuiScreenManager ScreenService { private get; set; }

    public bool isOpen
    {
        get { return gameObject.activeSelf; }
    }

    void Start()
    {
        Controller.SetDialogue(this);
        Close();
    }

    public void Open(GenericErrorData data)
    {
        shownData = data;
        gameObject.SetActive(true);
    }

    public void Listen<T>(T message)
    {
        if (message is ButtonType && (ButtonType)Convert.ToInt32(message) == ButtonType.Confirm)
        {
            shownData.onOkClicked();
            ScreenService.RequestScreen(GuiScreens.Info, GuiInputType.Hide);
        }
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
