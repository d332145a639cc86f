internal sealed class InfoDialogController : ScreenBase, Framework.ES.IComponent {
    private GenericInfoDialogue dialogue;
    private GenericErrorData errorData;
    private GuiScreenManager screenService;
    public ScreenResult TryShow() {
        if (errorData != null) {
            dialogue.Open(errorData);
            return ScreenResult.Shown;
        }
        return ScreenResult.NotShown;
    }
    public bool Hide() {
        dialogue.Close();
        return true;
    }
    public bool IsDialogOpen() {
        return dialogue.isOpen;
    }
    public GuiScreens Screen() {
        return GuiScreens.Info;
    }
    public TopBarStyle TopBarMode() {
        return TopBarStyle.OffScreen;
    }
    public ShortCutMode ShortcutMode() {
        return ShortCutMode.NoKeyboardInputAllowed;
    }
    public bool ClosesOnBack() {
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
