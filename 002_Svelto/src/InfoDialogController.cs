/// <summary>
/// Serves the Info screen as a modal, with the top bar off screen and keyboard input blocked.
/// ShowError stores the error and asks the injected screen manager to show the Info screen. The
/// manager's later ShowScreen call opens the dialogue with that error, or reports NotShown if no
/// error was ever given. SetDialogue must run before any show, hide or active check.
/// </summary>
internal sealed class InfoDialogController : ScreenBase, Framework.ES.IComponent {
    private GenericInfoDialogue dialogue;
    private GenericErrorData errorData;
    private GuiScreenManager screenService;
    public ScreenResult ShowScreen() {
        // errorData is never cleared, so a later ShowScreen reopens the last error.
        if (errorData != null) {
            dialogue.Open(errorData);
            return ScreenResult.Opened;
        }
        return ScreenResult.NotShown;
    }
    public bool HideScreen() {
        dialogue.Close();
        return true;
    }
    public bool IsScreenActive() {
        return dialogue.isOpen;
    }
    public GuiScreens GetScreen() {
        return GuiScreens.Info;
    }
    public TopBarStyle GetTopBarStyle() {
        return TopBarStyle.OffScreen;
    }
    public ShortCutMode GetShortCutMode() {
        return ShortCutMode.NoKeyboardInputAllowed;
    }
    public bool IsModal() {
        return true;
    }
    [Svelto.IoC.Inject]
    internal GuiScreenManager ScreenService {
        private get {
            return screenService;
        }
        set {
            screenService = value;
        }
    }
    internal void SetDialogue(GenericInfoDialogue infoDialogue) {
        dialogue = infoDialogue;
    }
    public void ShowError(GenericErrorData error) {
        errorData = error;
        ScreenService.RequestScreen(GuiScreens.Info, GuiInputType.Show);
    }
}
