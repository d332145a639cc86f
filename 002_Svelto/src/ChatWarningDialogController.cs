/*
 * Shows a chat warning dialog from a prefab, one at a time across all instances through a static
 * flag; a call made while one is open is dropped, and its onClose never runs. Clicking OK clears
 * the flag, closes and destroys the dialog, requests no screen, then calls onClose.
 */
using System;
using Svelto.Context;
using Svelto.IoC;

internal sealed class ChatWarningDialogController : ControllerBase
{
	private static bool _isDialogOpen;

	[Inject]
	internal GuiScreenManager guiScreenManager
	{
		private get;
		set;
	}

	[Inject]
	internal GameObjectFactory gameObjectFactory
	{
		get;
		set;
	}

	public void OnDependenciesInjected()
	{
	}

	public void ShowWarning(string header, string body, Action onClose)
	{
		if (!_isDialogOpen)
		{
			_isDialogOpen = true;
			GenericErrorData data = new GenericErrorData();
			data.header = header;
			data.body = body;
			data.okButtonText = StringDecoder.GetString(-62488694);
			GenericErrorDialogue dialogue = gameObjectFactory.Build(Prefabs.ChatWarningDialog).GetComponent<GenericErrorDialogue>();
			data.onOkClicked += () =>
			{
				_isDialogOpen = false;
				dialogue.Close();
				guiScreenManager.RequestScreen(GuiScreens.None, GuiInputType.Toggle);
				UnityEngine.Object.Destroy(dialogue.gameObject);
				onClose();
			};
			guiScreenManager.SetShortCutMode(ShortCutMode.NoKeyboardInputAllowed);
			dialogue.Open(data);
		}
	}
}
