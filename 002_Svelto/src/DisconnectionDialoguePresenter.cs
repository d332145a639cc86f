/*
 * Shows the multiplayer-disconnection error dialogue. The constructor builds the error data from
 * the string table. Execute logs the error with a stack trace, builds the dialogue prefab, wires
 * its OK handlers, blocks keyboard shortcuts and opens it. Pressing OK runs DismissErrorCommand at
 * most once per presenter, then closes and destroys the dialogue and clears the GUI screen.
 */
using Svelto.Context;
using Svelto.IoC;
using UnityEngine;

internal sealed class DisconnectionDialoguePresenter : ICommand
{
	/// <summary>
	/// Set after the first OK, so later OK presses do not run the dismiss command again.
	/// </summary>
	private bool mExitHappened;

	private GenericErrorData mClientMismatchError;

	private GameObjectFactory mGameObjectFactory;

	public DisconnectionDialoguePresenter(GameObjectFactory gameObjectFactory)
	{
		mClientMismatchError = new GenericErrorData();
		mClientMismatchError.header = StringTable.Instance.GetTitle(ServiceCodes.MULTIPLAYER_GAME_DISCONNECTION);
		mClientMismatchError.body = StringTable.Instance.GetBody(ServiceCodes.MULTIPLAYER_GAME_DISCONNECTION);
		mClientMismatchError.okButtonText = StringDecoder.GetString(-62488694);
		mClientMismatchError.onOkClicked += delegate
		{
			ClientMismatchPressedOK();
		};
		mGameObjectFactory = gameObjectFactory;
	}

	[Inject]
	public GameSettings BuildInfo { private get; set; }

	[Inject]
	public GuiScreenManager GuiNavigation { private get; set; }

	[Inject]
	public CommandFactory Container { private get; set; }

	public void Execute()
	{
		Analytics.LogErrorWithTrace(StringDecoder.GetString(-62499474) + MachineCatalog.DefaultIndex, StringDecoder.GetString(-62499572));
		GenericErrorDialogue component = mGameObjectFactory.Build(Prefabs.GenericError).GetComponent<GenericErrorDialogue>();
		// Plain assignment replaces the constructor's handler and any handlers from an earlier
		// Execute, so handlers do not pile up across calls. ClientMismatchPressedOK runs first,
		// before the dialogue is closed.
		mClientMismatchError.onOkClicked = ClientMismatchPressedOK;
		mClientMismatchError.onOkClicked += delegate
		{
			component.Close();
			GuiNavigation.RequestScreen(GuiScreens.None, GuiInputType.Toggle);
			// The dialogue object is destroyed after closing, so each Execute builds a fresh one.
			Object.Destroy(component.gameObject);
		};
		// Keyboard shortcuts stay disabled while the dialogue is up. This method never re-enables
		// them.
		GuiNavigation.SetShortCutMode(ShortCutMode.NoKeyboardInputAllowed);
		component.Open(mClientMismatchError);
	}

	private void ClientMismatchPressedOK()
	{
		if (!mExitHappened)
		{
			DismissErrorCommand dismissErrorCommand = Container.Create<DismissErrorCommand>();
			dismissErrorCommand.Execute();
			mExitHappened = true;
		}
	}
}
