/*
 * Command that shows a generic error dialog for a chained GenericErrorRequest. The title and body
 * come from the string table by the request's reason, and the dialog is built from a prefab. OK
 * runs the dismiss-error command once and then tears the dialog down.
 */
using Svelto.IoC;

internal sealed class GenericErrorPresenter : CommandBase, ICommand {
    private GenericErrorRequest request;
    private bool isDismissed;
    private GenericErrorData errorData;
    private Svelto.Context.GameObjectFactory factory;
    private CommandFactory commandFactory;
    private GuiScreenManager screenManager;
    private AimTelemetry aimTelemetry;
    public GenericErrorPresenter(Svelto.Context.GameObjectFactory gameObjectFactory) {
        errorData = new GenericErrorData();
        errorData.okButtonText = StringDecoder.GetString(-62488694);
        // Registered in the constructor, so it runs before the close handler that Execute adds.
        // isDismissed keeps the dismiss command to a single run even if OK fires again.
        errorData.onOkClicked += () => {
            DismissError();
        };
        factory = gameObjectFactory;
    }
    [Inject]
    internal GuiScreenManager Navigator {
        private get {
            return screenManager;
        }
        set {
            screenManager = value;
        }
    }
    [Inject]
    internal CommandFactory Locator {
        private get {
            return commandFactory;
        }
        set {
            commandFactory = value;
        }
    }
    [Inject]
    internal AimTelemetry UiState {
        private get {
            return aimTelemetry;
        }
        set {
            aimTelemetry = value;
        }
    }
    public ICommand Chain<T>(T value) {
        request = value as GenericErrorRequest;
        return this;
    }
    public void Execute() {
        UiState.Suppress();
        errorData.header = StringTable.Instance.GetTitle(request.Reason);
        errorData.body = StringTable.Instance.GetBody(request.Reason);
        GenericErrorDialogue dialogue = factory.Build(Prefabs.GenericError).GetComponent<GenericErrorDialogue>();
        // Closes the dialog, restores navigation to no screen and destroys the built dialog
        // object.
        errorData.onOkClicked += () => {
            dialogue.Close();
            Navigator.RequestScreen(GuiScreens.None, GuiInputType.Toggle);
            UnityEngine.Object.Destroy(dialogue.gameObject);
        };
        // Keyboard shortcuts are blocked while the dialog is up, so OK is the way out.
        Navigator.SetShortCutMode(ShortCutMode.NoKeyboardInputAllowed);
        dialogue.Open(errorData);
    }
    private void DismissError() {
        if (!isDismissed) {
            DismissErrorCommand task = Locator.Create<DismissErrorCommand>();
            task.Execute();
            isDismissed = true;
        }
    }
}
