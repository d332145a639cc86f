/*
 * View for the repair prompt, driven by the injected AutoRepairScreen presenter. Start registers
 * this view as the presenter's Dialog and hides it. ShowRepairDialog fills in the costs and
 * affordability and shows it. ButtonType messages from the signal chain are passed on to the
 * presenter. isActive follows whether the dialog was last shown or hidden.
 */
using Svelto.Communication.SignalChain;
using UnityEngine;
using Svelto.IoC;
using System;

public sealed class AutoRepairDialog : MonoBehaviour, IChainListener
{
    [Inject]
    internal AutoRepairScreen Presenter
    {
        private get
        {
            return presenter;
        }
        set
        {
            presenter = value;
        }
    }

    public UILabel repairCostLabel;
    public UILabel repairCostGCLabel;
    public GameObject RPInActiveObj;
    public GameObject GCInActiveObj;
    public string repairCostPrefix = "Cost: ";
    public UIToggle autoRepairCheckBox;
    public UIButton okButton;

    bool isActive = false;
    AutoRepairScreen presenter;

    public void Listen<T>(T message)
    {
        if (message is ButtonType)
        {
            // T is generic, so the message is converted through Convert.ToInt32 and cast back to
            // the enum. Other message types are ignored.
            var buttonType = (ButtonType)Convert.ToInt32(message);
            Presenter.OnButtonClicked(buttonType);
        }
    }

    void Start()
    {
        // Presenter must be injected before Start, because it is used here without a check.
        Presenter.Dialog = this;
        Hide();
    }

    public void Hide()
    {
        isActive = false;
        gameObject.SetActive(false);
    }

    public bool IsActive()
    {
        return isActive;
    }

    public bool IsAutoRepairEnabled()
    {
        // Reads the checkbox live, so it reflects player edits made after ShowRepairDialog.
        return autoRepairCheckBox.value;
    }

    public void ShowRepairDialog(uint repairCost, bool affordRP, uint repairCostGC, bool affordGC, bool isAutoRepairEnabled)
    {
        isActive = true;

        repairCostLabel.text = repairCostPrefix + repairCost.ToString();
        repairCostGCLabel.text = repairCostPrefix + repairCostGC.ToString();

        RPInActiveObj.SetActive(!affordRP);
        // The GC warning always starts hidden, and only ShowNotEnoughGCDialog turns it on.
        GCInActiveObj.SetActive(false);

        if (okButton != null)
        {
            // okButton is optional. When set, it is clickable only when the RP cost is affordable.
            okButton.isEnabled = affordRP;
        }

        autoRepairCheckBox.value = isAutoRepairEnabled;
        gameObject.SetActive(true);
    }

    public void ShowNotEnoughGCDialog()
    {
        GCInActiveObj.SetActive(true);
    }
}
