/*
 * Shows a body text and quits on request. SetBodyText fills the label, and Listen passes every
 * chain message to ProcessActionButton, where only ButtonType.QuitGame runs the action given to
 * SetQuitAction. Awake unlocks the cursor.
 */
using System;
using Svelto.Communication.SignalChain;
using UnityEngine;

public sealed class MaintenanceDialog : MonoBehaviour, IChainListener
{
	public UILabel bodyText;

	private Action QuitGameAction;

	private void Awake()
	{
		if (this.bodyText == null)
		{
			Debug.LogException(new Exception("AutoOnlineDialog Prefab does not have its bodyText label wired up. No error message will be displayed."));
		}
		Screen.lockCursor = false;
	}

	internal void SetBodyText(string text)
	{
		this.bodyText.text = text;
	}

	public void Listen<T>(T message)
	{
		this.ProcessActionButton(message);
	}

	private void ProcessActionButton(object message)
	{
		if (message is ButtonType)
		{
			ButtonType buttonType = (ButtonType)Convert.ToInt32(message);
			if (buttonType == ButtonType.QuitGame)
			{
				// SetQuitAction must have been called before a QuitGame message arrives.
				this.QuitGameAction();
			}
		}
	}

	internal void SetQuitAction(Action action)
	{
		this.QuitGameAction = action;
	}
}
