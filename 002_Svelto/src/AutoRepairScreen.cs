/*
 * Modal auto-repair dialog screen run by the screen manager. ShowScreen asks the injected model
 * whether to prompt, then fills the dialog with both costs, whether each is affordable and the
 * saved auto-repair setting. OnButtonClicked turns the player's choice into a repair request,
 * saves the dialog's auto-repair checkbox and asks the navigator to close. HideScreen hides the
 * dialog and then notifies every closed listener. The model, navigator and settings arrive through
 * injected setters and must be set before ShowScreen or a button click.
 */
using System.Runtime.CompilerServices;
using Framework.ES;
using Svelto.IoC;

internal sealed class AutoRepairScreen : ScreenBase, IComponent {
    public AutoRepairDialog Dialog;
    /// <summary>
    /// Starts as an empty delegate so HideScreen can invoke it when no listener is registered.
    /// </summary>
    private System.Action screenListeners = delegate { };
    private AutoRepairModel model;
    private GuiScreenManager navigator;
    private AutoRepairSettings repairSettings;
    /// <summary>
    /// Adding and removing lock this instance; HideScreen invokes the listeners without the lock.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddClosedListener(System.Action listener) {
        screenListeners += listener;
    }
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveClosedListener(System.Action listener) {
        screenListeners -= listener;
    }
    [Inject]
    internal AutoRepairModel Model {
        private get {
            return model;
        }
        set {
            model = value;
        }
    }
    [Inject]
    internal GuiScreenManager Navigator {
        private get {
            return navigator;
        }
        set {
            navigator = value;
        }
    }
    [Inject]
    internal AutoRepairSettings RepairSettings {
        private get {
            return repairSettings;
        }
        set {
            repairSettings = value;
        }
    }
    [SpecialName]
    public GuiScreens GetScreen() {
        return GuiScreens.AutoRepairDialogue;
    }
    [SpecialName]
    public TopBarStyle GetTopBarStyle() {
        return TopBarStyle.Default;
    }
    [SpecialName]
    public ShortCutMode GetShortCutMode() {
        return ShortCutMode.OnlyEsc;
    }
    [SpecialName]
    public bool IsModal() {
        return true;
    }
    public ScreenResult ShowScreen() {
        if (!Model.ShouldShowAutoRepairPrompt()) return ScreenResult.NotShown;
        Dialog.ShowRepairDialog(Model.GetGoldCost(), Model.CanAffordGoldRepair(), Model.GetCreditCost(), Model.CanAffordCreditRepair(), RepairSettings.IsAutoRepairEnabled());
        return ScreenResult.Opened;
    }
    public bool HideScreen() {
        Dialog.Hide();
        screenListeners.Invoke();
        return true;
    }
    public bool IsScreenActive() {
        return Dialog.IsActive();
    }
    public void OnButtonClicked(ButtonType button) {
        // BuyRP requests the repair and closes at once; only the BuyGC path can fail and keep the
        // dialog open.
        if (button == ButtonType.BuyRP) {
            Model.RequestAutoRepair();
            RepairSettings.SetAutoRepairEnabled(Dialog.IsAutoRepairEnabled());
            Navigator.RequestScreen(GuiScreens.None, GuiInputType.Hide);
        }
        if (button == ButtonType.BuyGC) {
            bool isBought = Model.TryRepairWithCredits();
            if (isBought) {
                RepairSettings.SetAutoRepairEnabled(Dialog.IsAutoRepairEnabled());
                Navigator.RequestScreen(GuiScreens.None, GuiInputType.Hide);
            } else {
                // On a failed credit purchase the checkbox is not saved and the screen stays open.
                Dialog.ShowNotEnoughGCDialog();
            }
        }
        // Cancel closes without saving the auto-repair checkbox.
        if (button == ButtonType.Cancel) {
            Navigator.RequestScreen(GuiScreens.None, GuiInputType.Hide);
        }
    }
}
