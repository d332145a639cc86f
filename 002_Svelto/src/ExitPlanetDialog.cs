/*
 * The exit planet dialog's view, on the prefab ExitDialogOpener builds: its teleport button leaves
 * the battle (RequestDispatcher: the loss is reported and the robot teleports out), its cancel
 * button closes the dialog.
 */
using System;
using Svelto.Communication.SignalChain;
using Svelto.IoC;
using UnityEngine;

public sealed class ExitPlanetDialog : MonoBehaviour, IChainListener
{
    [Inject]
    internal RequestDispatcher Requests { private get; set; }

    public void Listen<T>(T message)
    {
        if (!(message is ButtonType))
            return;
        ButtonType buttonType = (ButtonType)Convert.ToInt32(message);
        if (buttonType == ButtonType.Teleport)
            Requests.RequestStartup();
        if (buttonType == ButtonType.Teleport || buttonType == ButtonType.Cancel)
            Destroy(gameObject);
    }
}
